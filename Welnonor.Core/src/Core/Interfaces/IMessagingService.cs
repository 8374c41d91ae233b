using System;

namespace Welnonor.Core.Interfaces
{
    /// <summary>
    /// Messages between view models and the app, keyed by name and optionally carrying arguments.
    /// </summary>
    public interface IMessagingService
    {
        void Subscribe(string message, Action<IMessagingService> callback);

        void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback);

        void SendMessage(string message);

        void SendMessage<TArgs>(string message, TArgs args);

        void Unsubscribe(string message);

        void Unsubscribe<TArgs>(string message);
    }
}
