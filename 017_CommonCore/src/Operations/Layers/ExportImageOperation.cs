/*
 * Queued step that exports the flattened image with the given export parameters and processor
 * settings, then runs the caller's callback on the processing thread.
 */
using System;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    public class ExportImageOperation : ProcessingOperation
    {
        private readonly MiplExportParameters _parameters;
        private readonly ImageProcessorSettingsWrapper _imageProcessorSettings;
        private readonly Action _exportFinished;

        public ExportImageOperation(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings,
            Action exportFinished)
        {
            _parameters = parameters;
            _imageProcessorSettings = imageProcessorSettings;
            _exportFinished = exportFinished;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            operationManager.ExportImage(_parameters, _imageProcessorSettings);
            _exportFinished?.Invoke();
        }
    }
}
