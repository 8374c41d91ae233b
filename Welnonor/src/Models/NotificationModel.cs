/*
 * Notification model with no members; instances carry no data of their own.
 */
namespace Welnonor.Models
{
    public class NotificationModel
    {
    }
}
