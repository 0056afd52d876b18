/*
 * Runs the clone-and-stamp retouching tool against its own processing pipeline.
 * CreateMiplCloneAndStampController must be called first: it blocks until the main queue has
 * copied its image processor into a clone-and-stamp processing and entered that mode, then blocks
 * again until the controller exists on the layer, and finally requests an initial render. After
 * that, brush, point and preview calls become operations on the zoom queue. Cancel, stroke and
 * preview calls also add a clone-and-stamp render; setting, start and finish calls do not.
 */
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.CloneAndStamp;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Common.Core.Managers
{
    public class CloneAndStampManager
    {
        private readonly IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        private IImageStorage _imageStorage;
        private CloneAndStampSettingsHelper _cloneAndStampSettingsHelper;
        /// <summary>
        /// Created anew by every CreateProcessing call and set from the main processing thread once
        /// the clone-and-stamp processing has been handed to the processing manager.
        /// </summary>
        private ManualResetEventSlim _copyProcessingEvent;
        /// <summary>
        /// Fixed to MASK_AND_LAYERS in the constructor and used for every render after an
        /// operation; the initial render in CreateMiplCloneAndStampController passes null instead.
        /// </summary>
        private ProcessingRenderEnum _processingRenderType;

        public uint IDLayer { get; private set; }

        public CloneAndStampManager(IProcessingManager processingManager, IImageStorage imageStorage)
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _processingManager = processingManager;
            _imageStorage = imageStorage;
            _processingRenderType = ProcessingRenderEnum.MASK_AND_LAYERS;

            Init();
        }

        public void CreateMiplCloneAndStampController(uint idLayer)
        {
            // Returns only after the main queue has run the copy, so the controller creation below
            // is enqueued after the switch to clone-and-stamp mode.
            CreateProcessing();

            IDLayer = idLayer;
            var controllerCreation = new ManualResetEventSlim();

            Enqueue(new CreateCloneAndStampControllerOperation(idLayer,
                () => { controllerCreation.Set(); }),
                false);

            // There is no timeout: the caller stays blocked until the operation invokes its
            // callback.
            controllerCreation.Wait();

            var renderSetting = _cloneAndStampSettingsHelper.CreateRenderSetting(_imageStorage.ImageState, null);

            _processingManager.AddRenderOperationCloneAndStamp(renderSetting);
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            Enqueue(new SetCloneAndStampBrushSettingOperation(brushSetting), false);
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            Enqueue(new SetCloneAndStampBrushModeOperation(brushMode), false);
        }

        public void SetClonePoint(Point point)
        {
            Enqueue(new SetClonePointOperation(point), false);
        }

        public void SetStampPoint(Point point)
        {
            Enqueue(new SetStampPointOperation(point), false);
        }

        public void StartBrush()
        {
            Enqueue(new StartCloneAndStampBrushOperation(), false);
        }

        /// <summary>
        /// The callback travels with the operation and is given a BitmapSource when that operation
        /// runs.
        /// </summary>
        public void FinishBrush(Action<BitmapSource> action)
        {
            Enqueue(new FinishCloneAndStampBrushOperation(action), false);
        }

        public void CancelBrush()
        {
            Enqueue(new CancelCloneAndStampBrushOperation(), true);
        }

        public void Stroke(Point point)
        {
            Enqueue(new StrokeCloneAndStampOperation(point), true);
        }

        public void Preview(Point point)
        {
            Enqueue(new PreviewCloneAndStampOperation(point), true);
        }

        public void CancelPreview()
        {
            Enqueue(new CancelPreviewCloneAndStampOperation(), true);
        }

        private void Init()
        {
            _cloneAndStampSettingsHelper = new CloneAndStampSettingsHelper();
        }

        /// <summary>
        /// There is no batching here, so every call goes straight to EnqueueCloneAndStampOperation
        /// in the order it was made.
        /// </summary>
        private void Enqueue(ProcessingOperation operation, bool isRender)
        {
            RaiseCloneAndStampOperationRequested(operation, isRender);
        }

        /// <summary>
        /// Public, so other code can push any operation through the same zoom-queue-plus-render
        /// path.
        /// </summary>
        public void EnqueueCloneAndStampOperation(ProcessingOperation operation, bool isRender)
        {
            _processingManager.EnqueueOperationZoom(operation);
            if (!isRender)
                return;

            // A render is only requested when isRender is true, for example after a stroke but not
            // after SetClonePoint.
            var renderSetting = _cloneAndStampSettingsHelper.CreateRenderSetting(_imageStorage.ImageState, _processingRenderType);

            _processingManager.AddRenderOperationCloneAndStamp(renderSetting);
        }

        private void RaiseCloneAndStampOperationRequested(ProcessingOperation operation, bool isRender)
        {
            EnqueueCloneAndStampOperation(operation, isRender);
        }

        private void CreateProcessing()
        {
            _copyProcessingEvent = new ManualResetEventSlim();

            var operation = new PauseOperation(
                processing =>
                {
                    CopyProcessing(processing);
                });

            _processingManager.EnqueueOperationMain(operation);
            // Blocks the calling thread until CopyProcessing has run on the main queue's thread
            // inside the pause operation.
            _copyProcessingEvent.Wait();
        }

        /// <summary>
        /// Runs on the main processing thread. The new processing starts from a copy of the main
        /// image processor and the main flip and rotate state.
        /// </summary>
        private void CopyProcessing(IProcessingExtended processingMain)
        {
            var copyMipl = processingMain.CopyMiplImageProcessor();

            ProcessingCloneAndStamp processingCloneAndStamp = new ProcessingCloneAndStamp(copyMipl, processingMain.FlipRotateInfo);

            _processingManager.EnterCloneAndStampMode(processingCloneAndStamp);
            // The event is set only after EnterCloneAndStampMode, so the waiting caller never
            // continues before the mode switch.
            _copyProcessingEvent.Set();
        }
    }
}
