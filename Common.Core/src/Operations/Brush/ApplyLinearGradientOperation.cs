/*
 * Queued brush step that applies a linear gradient to the mask of the brush controller's layer,
 * either as a preview or for good, as the isPreview flag says.
 */
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Brush
{
    public class ApplyLinearGradientOperation : ProcessingOperation
    {
        private readonly LinearGradientSettingWrapper _setting;
        private readonly bool _isPreview;

        public ApplyLinearGradientOperation(LinearGradientSettingWrapper setting, bool isPreview)
        {
            _setting = setting;
            _isPreview = isPreview;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ApplyLinearGradient(_setting, _isPreview);
        }
    }
}
