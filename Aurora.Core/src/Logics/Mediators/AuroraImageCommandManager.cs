/*
 * The image relays: turning and flipping the current document and its lens and defringe switches,
 * each through the document's own relay model.
 */
using Aurora.Core.Models.Mediators.Image;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Mediators
{
    public class AuroraImageCommandManager : ImageCommandManager
    {
        /// <summary>
        /// One rotate model type serves both turns, and its boolean picks the direction: true for
        /// RotateRight, false for RotateLeft.
        /// </summary>
        public override CommandMediator RotateRight { get; protected set; } = new AuroraRotateModel(true);
        public override CommandMediator RotateLeft { get; protected set; } = new AuroraRotateModel(false);
        /// <summary>
        /// Each flip direction has its own model type rather than a flag.
        /// </summary>
        public override CommandMediator FlipVertical { get; protected set; } = new AuroraFlipVerticalModel();
        public override CommandMediator FlipHorizontal { get; protected set; } = new AuroraFlipHorizontalModel();
        public override ParametricCommandMediator<double> FixLensDistortion { get; protected set; } = new AuroraFixLensDistortionModel();
        /// <summary>
        /// RemoveChromaticAberration alone is a plain ParametricCommandMediator&lt;double&gt; with
        /// no model assigned here, while lens distortion and defringe take their double values
        /// through their own models.
        /// </summary>
        public override ParametricCommandMediator<double> RemoveChromaticAberration { get; protected set; } = new ParametricCommandMediator<double>();
        public override ParametricCommandMediator<double> Defringe { get; protected set; } = new AuroraDefringeModel();
    }
}
