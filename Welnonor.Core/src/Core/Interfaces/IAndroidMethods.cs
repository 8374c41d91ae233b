/*
 * Platform hook with one member, a call that closes the app.
 */
namespace Welnonor.Core.Interfaces
{
	public interface IAndroidMethods
    {
        void CloseApp();
    }
}
