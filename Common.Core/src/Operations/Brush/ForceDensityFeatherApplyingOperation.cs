/*
 * Queued brush step that makes the processing apply the density and feather of the mask settings
 * given earlier.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Brush
{
    public class ForceDensityFeatherApplyingOperation : ProcessingOperation
    {
        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ForceDensityFeatherApplying();
        }
    }
}
