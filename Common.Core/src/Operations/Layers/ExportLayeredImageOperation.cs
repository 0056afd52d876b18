/*
 * Queued step that exports the image built from a chosen list of layers with the given export
 * parameters and processor settings, then runs the caller's callback on the processing thread.
 */
using System;
using System.Collections.Generic;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class ExportLayeredImageOperation : ProcessingOperation
    {
        private readonly MiplExportParameters _parameters;
        private readonly ImageProcessorSettingsWrapper _imageProcessorSettings;
        private readonly List<ILayer> _layers;
        private readonly Action _exportFinished;

        public ExportLayeredImageOperation(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings,
            List<ILayer> layers, Action exportFinished)
        {
            _parameters = parameters;
            _imageProcessorSettings = imageProcessorSettings;
            _layers = layers;
            _exportFinished = exportFinished;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ExportImage(_parameters, _imageProcessorSettings, _layers);
            _exportFinished?.Invoke();
        }
    }
}
