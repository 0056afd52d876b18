/*
 * Queued step that hands the processing the image of each layer, keyed by layer ID, as the context
 * the effects work from.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class SetEffectContextOperation : ProcessingOperation
    {
        private readonly Dictionary<uint, MiplImage> _pairs;

        public SetEffectContextOperation(Dictionary<uint, MiplImage> pairs)
        {
            _pairs = pairs;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetEffectContext(_pairs);
        }
    }
}
