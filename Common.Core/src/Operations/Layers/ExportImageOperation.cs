/*
 * Queued step that exports the flattened image with the given export parameters and processor
 * settings, then runs the caller's callback on the processing thread. A caller that gives a
 * failure callback has it run instead when the export throws; without one the exception goes on.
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
        private readonly Action _exportFailed;

        public ExportImageOperation(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings,
            Action exportFinished, Action exportFailed = null)
        {
            _parameters = parameters;
            _imageProcessorSettings = imageProcessorSettings;
            _exportFinished = exportFinished;
            _exportFailed = exportFailed;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            try
            {
                operationManager.ExportImage(_parameters, _imageProcessorSettings);
            }
            catch (Exception) when (_exportFailed != null)
            {
                _exportFailed();
                return;
            }
            _exportFinished?.Invoke();
        }
    }
}
