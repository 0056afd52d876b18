/*
 * Exports the edited image, either flattened or as layers, with an optional sharpening filter
 * added just for the export. Each ExportImage call stores its inputs in fields, then blocks the
 * caller until a pause on the main queue has run. That pause creates a temporary copy processing
 * from the main one, adds the sharpening filter to the given layer and enqueues the export
 * operation. The export's completion callback clears the state, unregisters the copy and releases
 * the caller. Because the inputs live in shared fields, a second export started before the first
 * finishes would overwrite them.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Export;
using Common.Core.Operations;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;

namespace Common.Core.Managers
{
    public class ExportManager
    {
        /// <summary>
        /// Name handed to the extra-filter model when it builds the sharpening filter for each
        /// export.
        /// </summary>
        private const string SHARPENING = "MicroSharpnessAdjustmentLayer";
        private readonly IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        private ManualResetEventSlim _resetRenderImage;
        private IProcessing _copyProcessing;
        private ProcessingSettings _processingSettings;
        private ExportSettingsHelper _exportSettingsHelper;
        /// <summary>
        /// Output size handed to the export settings helper when the render settings for the export
        /// are built.
        /// </summary>
        private Size _resultSize;
        private ILayer _layer;
        private IFilterDTO _sharpeningFilterOnExport;
        private ExportExtraFilterModel _exportExtraFilterModel;
        private MiplExportParameters _parameters;
        private List<ILayer> _layers;

        public ExportManager(IProcessingManager processingManager, IImageStorage imageStorage, ProcessingSettings processingSettings, INumberGeneratorService numberGenerator)
        {
            if (processingSettings == null)
            {
                throw new Exception("ProcessingSettings is null");
            }

            _processingSettings = processingSettings;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;
            _exportExtraFilterModel = new ExportExtraFilterModel(numberGenerator);

            Init();
        }

        /// <summary>
        /// Runs a flattened export and returns only after the copy processing has finished it.
        /// </summary>
        public void ExportImage(MiplExportParameters parameters, Size size, ILayer layer, List<KeyValuePair<string , double>> effectsForSharpen)
        {
            _resultSize = size;
            // The sharpening filter is rebuilt from the given effect values on every export.
            _sharpeningFilterOnExport = _exportExtraFilterModel.CreateFilter(SHARPENING, effectsForSharpen);
            _layer = layer;
            _parameters = parameters;

            _resetRenderImage.Reset();

            var operation = new PauseOperation(processingMain =>
            {
                ExportProcessing(processingMain);
            });

            _processingManager.EnqueueOperationMain(operation);
            _resetRenderImage.Wait();
        }

        public void ExportImage(MiplExportParameters parameters, Size size,
            List<ILayer> layers, ILayer layer, List<KeyValuePair<string, double>> effectsForSharpen)
        {
            _resultSize = size;
            _sharpeningFilterOnExport = _exportExtraFilterModel.CreateFilter(SHARPENING, effectsForSharpen);
            _layer = layer;
            // Unlike the parameters and layer, the layer list is not cleared when the export
            // finishes.
            _layers = layers;
            _parameters = parameters;

            _resetRenderImage.Reset();

            var operation = new PauseOperation(processingMain =>
            {
                ExportLayeredProcessing(processingMain);
            });

            _processingManager.EnqueueOperationMain(operation);
            _resetRenderImage.Wait();
        }

        private void Init()
        {
            _resetRenderImage = new ManualResetEventSlim();
            _exportSettingsHelper = new ExportSettingsHelper();
        }

        /// <summary>
        /// Called only from the completion callback, so _copyProcessing is always set when this
        /// runs.
        /// </summary>
        private void CleanCopyProcessing()
        {
            _processingManager.UnregisterProcessing(_copyProcessing);
            _copyProcessing = null;
        }

        /// <summary>
        /// Runs on the main processing thread. The filter is added to the copy, using the layer's
        /// ID, before the export operation is queued on that copy.
        /// </summary>
        private void ExportLayeredProcessing(IProcessingExtended processingMain)
        {
            _copyProcessing = _processingManager.CreateCopyProcessing(processingMain,
                ProcessingTypeEnum.PROCESSING_SRC_SAVE,
                _processingSettings);

            _exportExtraFilterModel.AddFilterToProcessing(_copyProcessing, _layer,
                _sharpeningFilterOnExport, _layer.ID);

            _copyProcessing.EnqueueOperation(new ExportLayeredImageOperation(
                _parameters,
                _exportSettingsHelper.CreateRenderSettingForExport(_imageStorage, _resultSize).ImageProcessorSettings,
                _layers, ExportProsessingFinished));
        }

        /// <summary>
        /// Same steps as the layered variant, but it queues a flattened export that does not take
        /// the layer list.
        /// </summary>
        private void ExportProcessing(IProcessingExtended processingMain)
        {
            _copyProcessing = _processingManager.CreateCopyProcessing(processingMain,
                ProcessingTypeEnum.PROCESSING_SRC_SAVE,
                _processingSettings);

            _exportExtraFilterModel.AddFilterToProcessing(_copyProcessing, _layer,
                _sharpeningFilterOnExport, _layer.ID);

            _copyProcessing.EnqueueOperation(new ExportImageOperation(
                _parameters,
                _exportSettingsHelper.CreateRenderSettingForExport(_imageStorage, _resultSize)
                    .ImageProcessorSettings, ExportProsessingFinished));
        }

        /// <summary>
        /// The state is cleared and the copy is unregistered before the event is set, so the
        /// waiting caller resumes only after the copy is gone.
        /// </summary>
        private void ExportProsessingFinished()
        {
            _parameters = null;
            _layer = null;

            CleanCopyProcessing();
            _resetRenderImage.Set();
        }
    }
}
