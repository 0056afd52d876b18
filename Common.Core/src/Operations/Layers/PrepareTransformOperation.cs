/*
 * Queued step that prepares the foreground and background images for transforming one layer, each
 * with its own processor settings, and passes them to the caller's callback on the processing
 * thread.
 */
using System;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class PrepareTransformOperation : ProcessingOperation
    {
        private readonly uint _idLayer;
        private readonly ImageProcessorSettingsWrapper _foregroundSettings;
        private readonly ImageProcessorSettingsWrapper _backgroundSettings;
        private readonly Action<TransformImages> _prepared;

        public PrepareTransformOperation(uint idLayer, ImageProcessorSettingsWrapper foregroundSettings,
            ImageProcessorSettingsWrapper backgroundSettings, Action<TransformImages> prepared)
        {
            _idLayer = idLayer;
            _foregroundSettings = foregroundSettings;
            _backgroundSettings = backgroundSettings;
            _prepared = prepared;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            var images = operationManager.PrepareTransform(_idLayer, _foregroundSettings, _backgroundSettings);
            _prepared?.Invoke(images);
        }
    }
}
