/*
 * Read-only app identity: name, version name and code, and package name.
 */
namespace Welnonor.Core.Interfaces
{
    public interface IAppInformation
    {
        string AppName { get; }

        string AppVersionName { get; }

        string AppVersionCode { get; }

        string PackageName { get; }
    }
}
