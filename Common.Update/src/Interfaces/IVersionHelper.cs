/*
 * Contract for comparing a version string with the running application's version.
 */
namespace Common.Update.Interfaces
{
    public interface IVersionHelper
    {
        bool IsVersionActual(string version);

        string GetApplicationVersion();
    }
}
