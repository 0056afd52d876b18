/*
 * The program's HDR merge preferences the merge dialog starts from: the exposures are aligned and
 * colour noise is not reduced.
 */
namespace Aurora.Core.Models.Settings
{
    public class ApplicationSettings
    {
        public static ApplicationSettings Instance { get; } = new ApplicationSettings();

        public bool IsAlignmentEnabled { get; } = true;

        public bool IsColorDenoiseEnabled { get; }
    }
}
