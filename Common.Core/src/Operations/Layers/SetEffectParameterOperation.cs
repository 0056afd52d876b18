/*
 * Queued step that sets one parameter of an effect, addressed by filter, effect and parameter
 * name, and clears the processing cache afterwards when asked.
 */
using Common.Core.Interfaces;

namespace Common.Core.Operations.Layers
{
    public class SetEffectParameterOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly uint _idEffect;
        private readonly string _nameParameter;
        private readonly float _value;
        private readonly bool _clearCache;

        public SetEffectParameterOperation(uint idLayer, uint idEffect, string nameParameter, float value, bool clearCache)
        {
            _idLayer = idLayer;
            _idEffect = idEffect;
            _nameParameter = nameParameter;
            _value = value;
            _clearCache = clearCache;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.SetEffectParameter(_idLayer, _idEffect, _nameParameter, _value);
            if (_clearCache)
            {
                operationManager.ClearCache();
            }
        }
    }
}
