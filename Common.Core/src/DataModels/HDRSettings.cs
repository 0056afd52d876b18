/*
 * The merge settings the HDR dialog hands on: ghost reduction with its amount and the reference
 * exposure (its index in EV order), alignment, chromatic aberration removal, colour denoise and
 * whether a single image may be merged on its own.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    public class HDRSettings
    {
        public GhostReductionAmount Amount { get; set; }
        public int ImageNumber { get; set; }
        public bool IsAlignment { get; set; }
        public bool SingleImageHDR { get; set; }
        public bool IsChromaticAberrationRemoval { get; set; }
        public bool IsGhostReduction { get; set; }
        public bool IsDenoiseEnabled { get; set; }
    }
}
