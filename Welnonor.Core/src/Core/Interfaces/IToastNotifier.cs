using System.Threading.Tasks;

namespace Welnonor.Core.Interfaces
{	
	/// <summary>
	///     A interface to manage local notifications to user
	/// </summary>
	public interface IToastNotifier
	{
		/// <summary>
		///     Shows the notification
		/// </summary>
		/// <param name="type">Notification type.</param>
		/// <param name="title">Title.</param>
              /// <param name="description">Description.</param>
              /// <param name="context">Context.</param>
		Task<bool> Notify(ToastNotificationType type, string title, string description, object context = null);
	}

    /// <summary>
    /// Kind of local toast to show. Platforms may style each kind differently.
    /// </summary>
    public enum ToastNotificationType
    {
        Info,
        Success,
        Error,
        Warning
    }
}
