/*
 * Queued brush step that applies a radial gradient to the mask of the brush controller's layer,
 * either as a preview or for good, as the isPreview flag says.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Brush
{
    public class ApplyRadialGradientOperation : ProcessingOperation
    {
        private readonly RadialGradientSettingWrapper _setting;
        private readonly bool _isPreview;

        public ApplyRadialGradientOperation(RadialGradientSettingWrapper setting, bool isPreview)
        {
            _setting = setting;
            _isPreview = isPreview;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ApplyRadialGradient(_setting, _isPreview);
        }
    }
}
