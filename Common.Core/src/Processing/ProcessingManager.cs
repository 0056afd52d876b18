/*
 * Owns the background processing pipelines for one image and routes edit and render operations to
 * them. Init creates main, fit-to-screen, zoom and low pipelines that share the settings, the
 * flip-rotate info and the started and finished callbacks, and keeps them in a dictionary keyed by
 * each pipeline's Guid. While clone-and-stamp mode is on, zoom traffic goes to a separately
 * registered clone-and-stamp pipeline, and edits for the other pipelines are dropped. Render
 * requests take IDs from one shared generator. When every registered pipeline has reported that it
 * stopped, the all-stopped action runs once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Processing
{
    public class ProcessingManager : IProcessingManager, IDisposable
    {
        #region Privates

        /// <summary>
        /// Guards OnProcessingStopped, the callback through which pipelines report that they have
        /// stopped.
        /// </summary>
        private readonly object _syncLock = new object();
        private Guid _processingMainGuid;
        private Guid _processingFitToScreenGuid;
        private Guid _processingZoomGuid;
        private Guid _processingLowGuid;
        /// <summary>
        /// Stays Guid.Empty until EnterCloneAndStampMode registers a pipeline, and keeps its last
        /// value after ExitCloneAndStampMode.
        /// </summary>
        private Guid _processingCloneAndStampGuid;
        private Dictionary<Guid, IProcessing> _registeredProcessings;
        /// <summary>
        /// Gates zoom render requests only. IsRenderZoom sets it, and Init starts it false.
        /// </summary>
        private bool _isRenderZoom;
        /// <summary>
        /// While true, the fit-to-screen, low and zoom render adds enqueue nothing and return 0
        /// instead of an ID.
        /// </summary>
        private bool _isNoRender;
        private bool _isInCloneAndStampMode;
        private ProcessingSettings _processingSettings;
        private FlipRotateInfo _flipRotateInfo;

        private bool _disposed;
        private Action<IRenderSetting> _renderStarted;
        private Action<IRenderResult> _renderFinished;
        private IOpreationIdGenerator _idGenerator;

        /// <summary>
        /// Invoked at most once, because OnProcessingStopped clears it after the first call.
        /// </summary>
        private Action _allProcessingsStopped;

        #endregion

        public ProcessingManager(Action<IRenderSetting> renderStarted,
                                 Action<IRenderResult> renderFinished,
                                 Action allProcessingsStoppedAction,
                                 ProcessingSettings processingSettings,
                                 FlipRotateInfo flipRotateInfo)
        {
            if (processingSettings == null)
            {
                // Thrown as a plain Exception before any field is set or any pipeline is created.
                throw new Exception("ProcessingSettings is null");
            }

            _processingSettings = processingSettings;
            _flipRotateInfo = flipRotateInfo;
            _renderStarted = renderStarted;
            _renderFinished = renderFinished;
            _allProcessingsStopped = allProcessingsStoppedAction;
            Init();
        }

        public void SubscribeOnRenderFinished(Action<IRenderResult> renderFinished, ProcessingTypeEnum processingType)
        {
            // Each case adds a handler to a pipeline's RenderFinished. The indexer throws
            // KeyNotFoundException if that pipeline is not registered, for example clone-and-stamp
            // before EnterCloneAndStampMode. Main has no case, so it ends in
            // ArgumentOutOfRangeException. EnterCloneAndStampMode assigns RenderFinished with =,
            // so a clone-and-stamp subscription holds only if it is made after entering the mode.
            switch (processingType)
            {
                case ProcessingTypeEnum.FitToScreen:
                    var processingFitToScreen = _registeredProcessings[_processingFitToScreenGuid];
                    processingFitToScreen.RenderFinished += renderFinished;
                    break;

                case ProcessingTypeEnum.Low:
                    var processingLow = _registeredProcessings[_processingLowGuid];
                    processingLow.RenderFinished += renderFinished;
                    break;

                case ProcessingTypeEnum.Zoom:
                    var processingZoom = _registeredProcessings[_processingZoomGuid];
                    processingZoom.RenderFinished += renderFinished;
                    break;

                case ProcessingTypeEnum.CloneAndStamp:
                    var processingCloneAndStamp = _registeredProcessings[_processingCloneAndStampGuid];
                    processingCloneAndStamp.RenderFinished += renderFinished;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(processingType), processingType, null);
            }
        }

        #region Public Enqueue Operations

        /// <summary>
        /// Sends one edit to all four display pipelines. In clone-and-stamp mode, main,
        /// fit-to-screen and low drop it, and the zoom call forwards it to the clone-and-stamp
        /// pipeline.
        /// </summary>
        public void EnqueueOperationAllMain(ProcessingOperation operation)
        {
            EnqueueOperationMain(operation);
            EnqueueOperationFitToScreen(operation);
            EnqueueOperationLow(operation);
            EnqueueOperationZoom(operation);
        }

        public void EnqueueOperationsAllMain(IEnumerable<ProcessingOperation> operations)
        {
            EnqueueOperationsMain(operations);
            EnqueueOperationsFitToScreen(operations);
            EnqueueOperationsLow(operations);
            EnqueueOperationsZoom(operations);
        }

        public void EnqueueOperationZoom(ProcessingOperation operation)
        {
            //clone & stamp specific
            if (_isInCloneAndStampMode)
            {
                // In this mode the zoom pipeline gets nothing; the edit goes to the
                // clone-and-stamp pipeline instead.
                EnqueueOperationCloneAndStamp(operation);
                return;
            }

            var processingZoom = GetProcessing(_processingZoomGuid);
            processingZoom?.EnqueueOperation(operation);
        }

        public void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations)
        {
            //clone & stamp specific
            if (_isInCloneAndStampMode)
            {
                EnqueueOperationsCloneAndStamp(operations);
                return;
            }

            var processingZoom = GetProcessing(_processingZoomGuid);
            processingZoom?.EnqueueOperations(operations);
        }

        public void EnqueueOperationMain(ProcessingOperation operation)
        {
            //clone & stamp specific
            if (_isInCloneAndStampMode)
            {
                // Edits for this pipeline are discarded, not held, while the mode is on, so they
                // do not reach it after ExitCloneAndStampMode either.
                return;
            }

            // GetProcessing returns null once a pipeline has stopped and been removed, which makes
            // enqueuing to it a no-op.
            var processingMain = GetProcessing(_processingMainGuid);
            processingMain?.EnqueueOperation(operation);
        }

        public void EnqueueOperationsMain(IEnumerable<ProcessingOperation> operations)
        {
            //clone & stamp specific
            if (_isInCloneAndStampMode)
            {
                return;
            }

            var processingMain = GetProcessing(_processingMainGuid);
            processingMain?.EnqueueOperations(operations);
        }

        public void EnqueueOperationFitToScreen(ProcessingOperation operation)
        {
            //clone & stamp specific
            if (_isInCloneAndStampMode)
            {
                return;
            }

            var processingFitToScreen = GetProcessing(_processingFitToScreenGuid);
            processingFitToScreen?.EnqueueOperation(operation);
        }

        public void EnqueueOperationsFitToScreen(IEnumerable<ProcessingOperation> operations)
        {
            //clone & stamp specific
            if (_isInCloneAndStampMode)
            {
                return;
            }

            var processingFitToScreen = GetProcessing(_processingFitToScreenGuid);
            processingFitToScreen?.EnqueueOperations(operations);
        }

        public void EnqueueOperationLow(ProcessingOperation operation)
        {
            //clone & stamp specific
            if (_isInCloneAndStampMode)
            {
                return;
            }

            var processingLow = GetProcessing(_processingLowGuid);
            processingLow?.EnqueueOperation(operation);
        }

        public void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations)
        {
            //clone & stamp specific
            if (_isInCloneAndStampMode)
            {
                return;
            }

            var processingLow = GetProcessing(_processingLowGuid);
            processingLow?.EnqueueOperations(operations);
        }

        public void EnqueueOperationCloneAndStamp(ProcessingOperation operation)
        {
            // Enqueues regardless of the mode flag. If no clone-and-stamp pipeline is registered,
            // the operation is dropped.
            var processingZoom = GetProcessing(_processingCloneAndStampGuid);
            processingZoom?.EnqueueOperation(operation);
        }

        public void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations)
        {
            var processingZoom = GetProcessing(_processingCloneAndStampGuid);
            processingZoom?.EnqueueOperations(operations);
        }
        #endregion

        public void IsRenderZoom(bool isRenderZoom)
        {
            _isRenderZoom = isRenderZoom;
        }

        public void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing)
        {
            // The mode is set even when the argument is null, and routing then targets whatever
            // Guid was stored before. A new pipeline gets the shared started and finished
            // callbacks and the stop handler. Dictionary.Add throws ArgumentException if its Guid
            // is already registered.
            _isInCloneAndStampMode = true;

            if (cloneAndStampProcessing != null)
            {
                _registeredProcessings.Add(cloneAndStampProcessing.Guid, cloneAndStampProcessing);
                _processingCloneAndStampGuid = cloneAndStampProcessing.Guid;
                cloneAndStampProcessing.RenderStarted = _renderStarted;
                cloneAndStampProcessing.RenderFinished = _renderFinished;
                cloneAndStampProcessing.ProcessingStopped = OnProcessingStopped;
            }
        }

        public void ExitCloneAndStampMode()
        {
            // UnregisterProcessing only stops the pipeline. The pipeline leaves the dictionary and
            // is disposed when its stop is reported through OnProcessingStopped.
            _isInCloneAndStampMode = false;
            var cloneAndStampProcessing = GetProcessing(_processingCloneAndStampGuid);
            UnregisterProcessing(cloneAndStampProcessing);
        }

        public void SetRenderMaskZoom(uint idLayout, bool isRenderMask)
        {
            // Clone-and-stamp mode does not affect this call.
            var processingZoom = GetProcessing(_processingZoomGuid);
            processingZoom?.SetRenderMask(idLayout, isRenderMask);
        }

        #region Public Init, Stop And Dispose

        private void Init()
        {
            // The four pipelines are registered in the order main, fit-to-screen, zoom, low. Each
            // gets OnProcessingStopped as its stop handler through RegisterProcessing.
            _registeredProcessings = new Dictionary<Guid, IProcessing>();
            _idGenerator = new OpreationIdGenerator();

            var mainProcessing = new Processing(ProcessingTypeEnum.Main, _processingSettings, _flipRotateInfo);
            mainProcessing.RenderStarted = _renderStarted;
            mainProcessing.RenderFinished = _renderFinished;
            _processingMainGuid = mainProcessing.Guid;
            RegisterProcessing(mainProcessing);

            var fitToScreenProcessing = new Processing(ProcessingTypeEnum.FitToScreen, _processingSettings, _flipRotateInfo);
            fitToScreenProcessing.RenderStarted = _renderStarted;
            fitToScreenProcessing.RenderFinished = _renderFinished;
            _processingFitToScreenGuid = fitToScreenProcessing.Guid;
            RegisterProcessing(fitToScreenProcessing);

            var zoomProcessing = new Processing(ProcessingTypeEnum.Zoom, _processingSettings, _flipRotateInfo);
            zoomProcessing.RenderStarted = _renderStarted;
            zoomProcessing.RenderFinished = _renderFinished;
            _processingZoomGuid = zoomProcessing.Guid;
            RegisterProcessing(zoomProcessing);

            var lowProcessing = new Processing(ProcessingTypeEnum.Low, _processingSettings, _flipRotateInfo);
            lowProcessing.RenderStarted = _renderStarted;
            lowProcessing.RenderFinished = _renderFinished;
            _processingLowGuid = lowProcessing.Guid;
            RegisterProcessing(lowProcessing);

            _isRenderZoom = false;
            _isNoRender = false;
        }

        public void StopAddRenderOperations()
        {
            _isNoRender = true;
        }

        public void StartAddRenderOperations()
        {
            _isNoRender = false;
        }

        public ulong AddRenderOperationFitToScreen(RenderSetting renderSetting)
        {
            if (_isNoRender)
            {
                // A return of 0 signals that no render was queued.
                return 0;
            }

            // The ID comes from the operation itself, so it is returned even if the pipeline has
            // been removed and nothing was queued.
            var renderOperation = GetRenderOperation(renderSetting);
            var processingFitToScreen = GetProcessing(_processingFitToScreenGuid);
            processingFitToScreen?.EnqueueOperation(renderOperation);
            return renderOperation.GetID();
        }

        public ulong AddRenderOperationLow(RenderSetting renderSetting)
        {
            if (_isNoRender)
            {
                return 0;
            }

            var renderOperation = GetRenderOperation(renderSetting);
            var processingLow = GetProcessing(_processingLowGuid);
            processingLow?.EnqueueOperation(renderOperation);
            return renderOperation.GetID();
        }

        public ulong AddRenderOperationZoom(RenderSetting renderSetting)
        {
            if (_isNoRender)
            {
                // The checks run in order: stopped renders, then the zoom flag, then the mode. In
                // clone-and-stamp mode, a zoom request reaches the clone-and-stamp pipeline only
                // while zoom rendering is on and renders are not stopped.
                return 0;
            }

            if (!_isRenderZoom)
            {
                return 0;
            }

            //clone & stamp specific
            if (_isInCloneAndStampMode)
            {
                return AddRenderOperationCloneAndStamp(renderSetting);
            }

            var renderOperation = GetRenderOperation(renderSetting);
            var processingZoom = GetProcessing(_processingZoomGuid);
            processingZoom?.EnqueueOperation(renderOperation);
            return renderOperation.GetID();
        }

        public ulong AddRenderOperationCloneAndStamp(RenderSetting renderSetting)
        {
            //clone & stamp specific
            if (!_isInCloneAndStampMode)
            {
                return 0;
            }

            var renderOperation = GetRenderOperation(renderSetting);
            var cloneAndStampProcessing = GetProcessing(_processingCloneAndStampGuid);
            cloneAndStampProcessing?.EnqueueOperation(renderOperation);
            return renderOperation.GetID();
        }

        public ulong AddRenderOperationCopyProcessing(IProcessing processing, RenderSetting renderSetting)
        {
            // Bypasses all gating flags, and still creates an operation and returns its ID when
            // processing is null.
            var renderOperation = GetRenderOperation(renderSetting);
            processing?.EnqueueOperation(renderOperation);
            return renderOperation.GetID();
        }

        public void Dispose()
        {
            // A second call returns at once. After the registry is cleared every lookup returns
            // null, so enqueue and render calls queue nothing.
            if (_disposed)
            {
                return;
            }

            _isInCloneAndStampMode = false;
            _disposed = true;
            StopProcessings();
            lock (_syncLock)
            {
                _registeredProcessings.Clear();
            }
        }

        public void SetImageProcessorUpdateCallback(Action action)
        {
            // Registers the callback on the main pipeline's image processor.
            var processingLow = GetProcessing(_processingMainGuid);
            processingLow?.SetMiplImageProcessorUpdateCallback(action);
        }

        public void StopProcessings()
        {
            // The values are copied first because a pipeline's stop report removes it from the
            // dictionary, which could otherwise change the collection during the loop.
            List<IProcessing> processings;
            lock (_syncLock)
            {
                processings = _registeredProcessings.Values.ToList();
            }
            foreach (var processing in processings)
            {
                processing.StopProcessing();
            }
        }

        #endregion

        #region Private Processing

        public void RegisterProcessing(IProcessing processing)
        {
            if (processing == null)
            {
                throw new ArgumentNullException(nameof(processing));
            }

            // Dictionary.Add throws ArgumentException on a duplicate Guid. Registering also makes
            // the pipeline count toward the all-stopped check.
            _registeredProcessings.Add(processing.Guid, processing);
            processing.ProcessingStopped = OnProcessingStopped;
        }

        public void UnregisterProcessing(IProcessing processing)
        {
            processing?.StopProcessing();
        }

        public IProcessing CreateCopyProcessing(IProcessingExtended processing, ProcessingTypeEnum type, ProcessingSettings settings)
        {
            if (processing == null)
            {
                throw new ArgumentNullException(nameof(processing));
            }

            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // The copy gets its own copy of the source's image processor and the source's
            // flip-rotate info, then joins the registry. No routing Guid points to it, so it only
            // receives work through AddRenderOperationCopyProcessing or direct calls.
            var copyProcessing = new Processing(processing.CopyMiplImageProcessor(), type, settings, processing.FlipRotateInfo);
            RegisterProcessing(copyProcessing);
            return copyProcessing;
        }


        private IProcessing GetProcessing(Guid processingGuid)
        {
            // Returns null for unknown or removed Guids, including Guid.Empty before
            // clone-and-stamp mode is entered.
            lock (_syncLock)
            {
                _registeredProcessings.TryGetValue(processingGuid, out var processing);
                return processing;
            }
        }

        private void OnProcessingStopped(IProcessing processing)
        {
            // Removal, disposal and the empty check run under one lock, so two pipelines stopping
            // together cannot both miss the empty registry or both fire the action.
            lock (_syncLock)
            {
                _registeredProcessings.Remove(processing.Guid);
                processing.Dispose();
                if (CheckAllProcessingsAreStopped())
                {
                    _allProcessingsStopped?.Invoke();
                    _allProcessingsStopped = null;
                }
            }
        }

        private bool CheckAllProcessingsAreStopped()
        {
            return _registeredProcessings.Count == 0;
        }

        #endregion

        #region Private Create Operations

        private RenderOperation GetRenderOperation(RenderSetting renderSetting)
        {
            // Every pipeline's render IDs come from this one shared generator.
            return new RenderOperation(_idGenerator, renderSetting);
        }

        #endregion
    }
}
