/*
 * Turns brush and mask painting requests into operations on the zoom processing queue and requests
 * zoom renders after operations that change the picture. A begin/end pair collects operations and
 * sends them as a single batch followed by one render. On the first StartBrush, and again after
 * FreeResources, a pause on the zoom queue copies the zoom image processor into the fit-to-screen,
 * main and low queues. Those copies come after reblend requests for the current layer, so the
 * other views catch up with the painting. Mask display is kept in step on the zoom and low queues.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.Brush;
using Common.Core.Operations.Layers;
using Common.Core.Operations.Mask;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;

namespace Common.Core.Managers
{
    public class BrushManager
    {
        private readonly IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        /// <summary>
        /// Exists only between BeginUpdate and EndUpdate; EndUpdate must follow BeginUpdate because
        /// the queue is created only there.
        /// </summary>
        private Queue<ProcessingOperation> _batchUpdateQueue;
        private IImageStorage _imageStorage;
        private bool _isBatchUpdateMode;
        private BrushSettingsHelper _brushSettingsHelper;
        private bool _isShowMask;
        /// <summary>
        /// True until the first StartBrush schedules the processor copy, and reset to true by
        /// FreeResources so the next stroke session copies again.
        /// </summary>
        private bool _isNeedCloneProcessing;
        private DispatcherTimer _timer;
        private int _countTick;
        private const int MaxTick = 3;

        /// <summary>
        /// Set by CreateMiplBrushController and used by the mask and reblend operations that
        /// follow.
        /// </summary>
        public uint IDLayer { get; private set; }

        public BrushManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;
            _isNeedCloneProcessing = true;

            Init();
        }

        /// <summary>
        /// Operations queued in batch mode lose their individual render flags; EndUpdate sends them
        /// all and always requests exactly one render.
        /// </summary>
        public void BeginUpdate()
        {
            _batchUpdateQueue = new Queue<ProcessingOperation>();
            _isBatchUpdateMode = true;
        }

        public void EndUpdate()
        {
            _isBatchUpdateMode = false;
            RaiseLayerBatchOperationRequested(_batchUpdateQueue);
        }

        public void CreateMiplBrushController(ILayout layout)
        {
            // A null layout would leave IDLayer unset, so it is rejected before any state changes.
            if (layout == null)
            {
                throw new ArgumentNullException(nameof(layout));
            }

            IDLayer = layout.ID;
            Enqueue(new CreateBrushControllerOperation(layout.ID), false);
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            Enqueue(new SetBrushSettingOperation(brushSetting), false);
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            Enqueue(new SetMaskSettingOperation(maskSetting), true);
        }

        public void ForceDensityFeatherApplying()
        {
            Enqueue(new ForceDensityFeatherApplyingOperation(), true);
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            Enqueue(new SetBrushModeOperation(brushMode), false);
        }

        public void StartBrush()
        {
            Enqueue(new StartBrushOperation(), false);

            // The pause goes directly to the zoom queue, after the start operation, so
            // CopyProcessorAndRender sees the processor as it is when the brush starts.
            if (_isNeedCloneProcessing)
            {
                PauseOperation operationZoom = new PauseOperation(CopyProcessorAndRender);
                _processingManager.EnqueueOperationZoom(operationZoom);
                _isNeedCloneProcessing = false;
            }
        }

        public void FinishBrush()
        {
            // RenderFitToScreen is passed as the completion callback, so the fit-to-screen view
            // reblends and renders the layer when the stroke is finished.
            Enqueue(new FinishBrushOperation(RenderFitToScreen), false);
        }

        public void CancelBrush()
        {
            Enqueue(new CancelBrushOperation(), true);
        }

        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            Enqueue(new ApplyLinearGradientOperation(setting, isPreview), true);
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            Enqueue(new ApplyRadialGradientOperation(setting, isPreview), true);
        }

        public void Stroke(System.Windows.Point point)
        {
            Enqueue(new StrokeOperation(point), true);
        }

        public void StartReceiveMask()
        {
            // The flag is remembered so that CopyProcessorAndRender can tell the low queue again
            // after it receives a new processor copy.
            _isShowMask = true;
            _processingManager.SetRenderMaskZoom(IDLayer, true);
            StartReceiveMaskForLowProcessing();

            // Unlike operation renders, which pass true, this render passes false to the settings
            // helper.
            var renderSetting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, false);
            _processingManager.AddRenderOperationZoom(renderSetting);
        }

        public void StopReceiveMask()
        {
            _isShowMask = false;
            // Stopping passes 0 where starting passed IDLayer, on both the zoom render setting and
            // the low queue.
            _processingManager.SetRenderMaskZoom(0, false);
            StopReceiveMaskForLowProcessing();
        }

        public void FreeResources()
        {
            _isNeedCloneProcessing = true;
            Enqueue(new ResetBrushOperation(), false);
        }

        public void SetBrushImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            Enqueue(new SetBrushImageOrientationOperation(flipRotateInfo.GetImageOrientation()), false);
        }

        private void Init()
        {
            _isShowMask = false;
            _brushSettingsHelper = new BrushSettingsHelper();
        }

        /// <summary>
        /// In batch mode the render flag is dropped, because the batch always renders once at the
        /// end.
        /// </summary>
        private void Enqueue(ProcessingOperation operation, bool isRender)
        {
            if (_isBatchUpdateMode)
            {
                _batchUpdateQueue.Enqueue(operation);
            }
            else
            {
                RaiseLayerOperationRequested(operation, isRender);
            }
        }
        /// <summary>
        /// Public entry for a single operation: it is always queued on the zoom queue, and a brush
        /// zoom render is added only when isRender is true.
        /// </summary>
        public void EnqueueBrushOperation(ProcessingOperation operation, bool isRender)
        {
            _processingManager.EnqueueOperationZoom(operation);

            if (!isRender)
            {
                return;
            }

            var renderSetting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);
            _processingManager.AddRenderOperationZoom(renderSetting);
        }

        /// <summary>
        /// Renders even for an empty batch, because the render is requested unconditionally.
        /// </summary>
        public void BatchBrushOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsZoom(operations);

            var renderSetting = _brushSettingsHelper.CreateRenderSettingForBrushZoom(_imageStorage.ImageState, true);
            _processingManager.AddRenderOperationZoom(renderSetting);
        }

        private void RaiseLayerOperationRequested(ProcessingOperation operation, bool isRender)
        {
            EnqueueBrushOperation(operation, isRender);
        }

        private void RaiseLayerBatchOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            BatchBrushOperationRequested(operations);
        }

        private void StartReceiveMaskForLowProcessing()
        {
            _processingManager.EnqueueOperationLow(new ShowMaskLayerInResultOperation(IDLayer));
        }

        private void StopReceiveMaskForLowProcessing()
        {
            _processingManager.EnqueueOperationLow(new ShowMaskLayerInResultOperation(0));
        }

        /// <summary>
        /// Runs on the zoom queue's thread. Each target queue first gets a reblend request for
        /// IDLayer and then its own processor copy; CopyMiplImageProcessor is called once per
        /// queue, so the three queues never receive the same result object.
        /// </summary>
        private void CopyProcessorAndRender(IProcessingExtended processingZoom)
        {
            _processingManager.EnqueueOperationFitToScreen(new LayerNeedReblendOperation(IDLayer));
            var operationFitToScreen = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationFitToScreen(operationFitToScreen);

            _processingManager.EnqueueOperationMain(new LayerNeedReblendOperation(IDLayer));
            var operationMain = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationMain(operationMain);

            _processingManager.EnqueueOperationLow(new LayerNeedReblendOperation(IDLayer));
            var operationLow = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationLow(operationLow);

            // The low queue is told again to show the mask when the mask is on, and this comes
            // after its processor copy in the queue.
            if (_isShowMask)
            {
                StartReceiveMaskForLowProcessing();
            }

            // Only the fit-to-screen view is rendered here; main and low receive their copies
            // without a render request.
            var renderSetting = _brushSettingsHelper.CreateRenderSettingForBrushFitToScreen(_imageStorage.ImageState);
            _processingManager.AddRenderOperationFitToScreen(renderSetting);
        }

        /// <summary>
        /// Runs as the FinishBrushOperation callback: it queues a reblend of the current layer on
        /// the fit-to-screen queue before that view renders.
        /// </summary>
        private void RenderFitToScreen()
        {
            _processingManager.EnqueueOperationFitToScreen(new LayerNeedReblendOperation(IDLayer));

            var renderSetting = _brushSettingsHelper.CreateRenderSettingForBrushFitToScreen(_imageStorage.ImageState);
            _processingManager.AddRenderOperationFitToScreen(renderSetting);
        }
    }
}
