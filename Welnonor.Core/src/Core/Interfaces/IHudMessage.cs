/*
 * Shows progress, success or error messages and dismisses the current one.
 */
namespace Welnonor.Core.Interfaces
{
	public interface IHudMessage
    {
		void DisplayProgress(string message);
        void DisplaySuccess(string message);
		void DisplayError(string message);
		void Dismiss();
    }
}
