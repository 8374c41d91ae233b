using System;
using Welnonor.Core.Interfaces;
using Xamarin.Forms;

namespace Welnonor.Core.Services
{
    /// <summary>
    /// Messaging service.
    /// </summary>
    public class MessagingService : IMessagingService
    {
        #region Static members
        /// <summary>
        /// Created lazily by Current and never reset, so every caller of Current shares one sender
        /// and subscriber identity.
        /// </summary>
        static MessagingService instance;
        #endregion

        #region Static Methods

        public static void Init()
        {
            // The local value is never read; calling this has no effect on the lazily created
            // instance.
            var now = DateTime.UtcNow;
        }
        #endregion

        #region IMessagingService implementation

        /// <summary>
        /// Subscribe the specified message and callback.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="callback">Callback.</param>
        public void Subscribe(string message, Action<IMessagingService> callback)
        {
            // The subscriber is this instance, so each message key holds at most one subscription
            // per instance and a later Unsubscribe on the same instance removes it.
            MessagingCenter.Subscribe<MessagingService>(this, message, callback);
        }

        /// <summary>
        /// Subscribe the specified message and callback.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="callback">Callback.</param>
        public void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback)
        {
            // Subscriptions are keyed by both the message and TArgs; a send with a different
            // argument type does not reach this callback.
            MessagingCenter.Subscribe<MessagingService, TArgs>(this, message, callback);
        }

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="message">Message.</param>
        public void SendMessage(string message)
        {
            MessagingCenter.Send<MessagingService>(this, message);
        }

        /// <summary>
        /// Sends the message.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="args">Arguments.</param>
        public void SendMessage<TArgs>(string message, TArgs args)
        {
            // Only subscribers registered with the same TArgs receive this message.
            MessagingCenter.Send<MessagingService, TArgs>(this, message, args);
        }

        /// <summary>
        /// Unsubscribe the specified message.
        /// </summary>
        /// <returns>The unsubscribe.</returns>
        /// <param name="message">Message.</param>
        public void Unsubscribe(string message)
        {
            MessagingCenter.Unsubscribe<MessagingService>(this, message);
        }

        /// <summary>
        /// Unsubscribe the specified message.
        /// </summary>
        /// <returns>The unsubscribe.</returns>
        /// <param name="message">Message.</param>
        public void Unsubscribe<TArgs>(string message)
        {
            // TArgs must match the type used in Subscribe, otherwise the typed subscription stays
            // registered.
            MessagingCenter.Unsubscribe<MessagingService, TArgs>(this, message);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <value>The current.</value>
        public static MessagingService Current
        {
            // Not guarded against concurrent first access; two threads could each create an
            // instance and end up with different subscriber identities.
            get { return instance ?? (instance = new MessagingService()); }
        }
        #endregion
    }
}
