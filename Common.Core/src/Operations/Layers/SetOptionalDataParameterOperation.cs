/*
 * Queued step that sets the optional data (curves, paths, lists and the like) of one effect
 * parameter, addressed by filter, effect and parameter name.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetOptionalDataParameterOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly uint _idEffect;
        private readonly string _nameParameter;
        private readonly object _optionalData;

        public SetOptionalDataParameterOperation(uint idLayer, uint idEffect, string nameParameter, object optionalData)
        {
            _idLayer = idLayer;
            _idEffect = idEffect;
            _nameParameter = nameParameter;
            _optionalData = optionalData;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetParameterOptionalData(_idLayer, _idEffect, _nameParameter, _optionalData);
        }
    }
}
