/*
 * The three develop toggles of a layer, mirrored from the RAW develop filter's
 * AutoLensCorrectionOn, ChromaticAberrationOn and DefringeOn parameters: 1 is on, 0 is off.
 */
namespace Common.Core.DataModels
{
	public class DevelopParameters
	{
		public double FixLensDistortion { get; set; }
		public double RemoveChromaticAberration { get; set; }
		public double Defringe { get; set; }
	}
}
