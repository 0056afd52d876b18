/*
 * Develop options numbered 0 to 2: lens distortion, chromatic aberration and defringe.
 */
namespace Common.Infrastructure.Enums
{
	public enum DevelopParametersEnum
	{
		FixLensDistortion           = 0,
		RemoveChromaticAberration   = 1,
		Defringe                    = 2,
		AutoLensCorrection          = FixLensDistortion,
		ChromaticAberration         = RemoveChromaticAberration
	}
}
