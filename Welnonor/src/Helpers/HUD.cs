/*
 * Progress overlay scoped by a using block: construction shows it after a 100 ms delay, and
 * Dispose hides it.
 */
using System;
using System.Threading.Tasks;

namespace Welnonor.Helpers
{
    public class HUD : IDisposable
    {
        bool _cancel;

        public HUD(string message)
        {
            StartHud(message);
        }

        async private void StartHud(string message)
        {
            await Task.Delay(100);
            // If Dispose ran during the delay, the overlay is never shown, so work finishing
            // within 100 ms shows nothing.
            if (_cancel)
            {
                _cancel = false;
                return;
            }

            _cancel = false;
            App.Current.Hud.DisplayProgress(message);
        }

        public void Dispose()
        {
            _cancel = true;

            App.Current.Hud.Dismiss();
        }
    }
}
