/*
 * Queued step that adds a named effect with its own ID under a filter layer, passing the layer's
 * image. When parameters are given, their values and optional data (as they are when the
 * operation is made) are set on the new effect in the same step; callers that pass null set the
 * parameters with their own operations.
 */
using System.Collections.Generic;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class AddEffectOperation : ProcessingOperation
    {
        private readonly MiplImage _image;
        private readonly uint _idLayer;
        private readonly uint _idEffect;
        private readonly string _nameEffect;
        private readonly List<(string Name, float Value, object OptionalData)> _parameters;

        internal AddEffectOperation(MiplImage image, uint idLayer, uint idEffect, string nameEffect,
            IEnumerable<EffectDTO> parameters)
        {
            _image = image;
            _idLayer = idLayer;
            _idEffect = idEffect;
            _nameEffect = nameEffect;
            _parameters = parameters?.Cast<IEffectMIPL>()
                .Select(p => (p.ParamName, p.GetValue(), p.OptionalData))
                .ToList();
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.AddEffect(_image, _idLayer, _idEffect, _nameEffect);
            if (_parameters == null)
            {
                return;
            }

            foreach (var parameter in _parameters)
            {
                operationManager.SetEffectParameter(_idLayer, _idEffect, parameter.Name, parameter.Value);
                if (parameter.OptionalData != null)
                {
                    operationManager.SetParameterOptionalData(_idLayer, _idEffect, parameter.Name,
                        parameter.OptionalData);
                }
            }
        }
    }
}
