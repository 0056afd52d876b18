/*
 * Keeps the image's ordered list of layers, each holding a tree of filters, sub-filters and effect
 * parameters, and turns every change to that model into a ProcessingOperation for the processing
 * manager. A typical mutator finds the layer or filter by ID, updates the model, calls ChangeState
 * on the layer and on every filter on the path to the change, and then sends the operation through
 * Enqueue. Enqueue stores operations in a batch queue while a BeginUpdate/EndUpdate pair is open.
 * Otherwise it sends them at once to all main queues and adds fit-to-screen and zoom renders.
 * Preview changes go only to the low queue or only to the zoom queue. Queries that need a
 * processed result put an operation on the main queue and block the calling thread on an event
 * until the operation's callback hands the result back. All IDs for layers, filters and effects
 * come from one number generator, so a filter ID can be used wherever the processing side expects
 * a layer ID.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Containers;
using Common.Core.DTO;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Core.Extensions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Models.Image;
using Common.Core.Operations;
using Common.Core.Operations.CloneAndStamp;
using Common.Core.Operations.Layers;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Converter;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using MiplWrapper;
using System;
using System.Windows.Media;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using MiplWrapper.Helpers;

namespace Common.Core.Managers.Layers
{
    public class LayersManagerBase
    {
        /// <summary>
        /// Nesting depth of BeginUpdate calls. While it is above zero, Enqueue and
        /// EnqueueWithoutRender only store operations, and EndUpdate sends them when the depth
        /// returns to zero.
        /// </summary>
        private int _countBatchUpdateMode;

        protected IProcessingManager _processingManager;

        private IImageStorage _imageStorage;
        /// <summary>
        /// Created with a count of two in Init. LayerOperationsWaitRender resets it and waits until
        /// both the fit-to-screen queue and the zoom queue have reached the same pause operation.
        /// </summary>
        private CountdownEvent _countdownEvent;

        /// <summary>
        /// Collects operations while batching. It is replaced with a new queue only when the
        /// outermost BeginUpdate runs, so nested batches share one queue.
        /// </summary>
        private Queue<ProcessingOperation> _batchUpdateQueue;
        /// <summary>
        /// Sent to the low-resolution queue before the main batch queue when the outermost batch
        /// ends, and only if it is not empty.
        /// </summary>
        private Queue<ProcessingOperation> _batchUpdateLowQueue;

        /// <summary>
        /// Order matters: index 0 is the first layer, RemoveLayerBase, MoveLayerBase and the enable
        /// logic work on list positions, and the lens-correction rules treat index 0 and index 1
        /// specially.
        /// </summary>
        private List<Layer> _layers;
        /// <summary>
        /// Either the current layer itself or one of that layer's top-level filters.
        /// SetCurrentLayerBase, SetCurrentLayoutBase and SelectFilterBase keep it in step with
        /// _currentLayer and _currentFilter.
        /// </summary>
        private ILayout _currentLayout;
        private Layer _currentLayer;
        /// <summary>
        /// Null while the layer itself is selected. SelectFilterBase sets it, and both SetCurrent
        /// methods clear it.
        /// </summary>
        private IFilterDTO _currentFilter;

        /// <summary>
        /// Set by AddInitialImageLayer. GetPreferredCanvasSize, the temperature/tint reset and
        /// GetCurrentLoadState read it, so those need an initial image layer to exist first.
        /// </summary>
        protected MiplImage _image;

        private INumberGeneratorService _numberGenerator;
        private ICacheManager _cacheManager;
        private LayersSettingsHelper _layersSettingsHelper;

        #region Properties

        public IProcessingManager ProcessingManager
        {
            get { return _processingManager; }
        }

        public IImageStorage ImageStorage
        {
            get { return _imageStorage; }
        }

        public ILayer CurrentLayer
        {
            get { return _currentLayer; }
        }

        public ILayout CurrentLayout
        {
            get { return _currentLayout; }
        }

        public IFilterDTO CurrentFilter
        {
            get { return _currentFilter; }
        }

        /// <summary>
        /// Hands out the internal list typed as read-only, so later additions, removals and moves
        /// done by this class show through the same reference.
        /// </summary>
        public IReadOnlyCollection<ILayer> Layers
        {
            get { return _layers; }
        }

        #endregion Properties

        private object _lock = new object();
        #region Constructors
        /// <summary>
        /// Any null dependency throws NullReferenceException at construction. Init runs last
        /// because it calls ClearCache on the number generator assigned just above.
        /// </summary>
        public LayersManagerBase(IProcessingManager processingManager, ICacheManager cacheManager, IImageStorage imageStorage, INumberGeneratorService numberGenerator)
        {
            _processingManager = processingManager ?? throw new NullReferenceException();
            _imageStorage = imageStorage ?? throw new NullReferenceException();
            _numberGenerator = numberGenerator ?? throw new NullReferenceException();
            _cacheManager = cacheManager ?? throw new NullReferenceException();

            Init();
        }
        #endregion

        #region Base Methods
        /// <summary>
        /// Batches can nest. Only the outermost call creates fresh queues, and each call must be
        /// paired with EndUpdate or EndUpdateRenderOriginal. For example, Begin, Begin, End leaves
        /// the depth at 1 and sends nothing; the second End drops it to 0 and sends everything.
        /// </summary>
        public void BeginUpdate()
        {
            if (_countBatchUpdateMode == 0)
            {
                _batchUpdateQueue = new Queue<ProcessingOperation>();
                _batchUpdateLowQueue = new Queue<ProcessingOperation>();
            }
            _countBatchUpdateMode++;
        }

        /// <summary>
        /// At depth zero the low batch is sent first, with its own low render, and then the main
        /// batch goes through BatchLayerOperationRequested, which adds one fit-to-screen and one
        /// zoom render for the whole batch. Empty queues are not sent.
        /// </summary>
        public void EndUpdate()
        {
            _countBatchUpdateMode--;
            if (_countBatchUpdateMode == 0)
            {
                if (_batchUpdateLowQueue.Any())
                {
                    RaiseLayerLowBatchOperationRequested(_batchUpdateLowQueue);
                }
                if (_batchUpdateQueue.Any())
                {
                    RaiseLayerBatchOperationRequested(_batchUpdateQueue);
                }
            }
        }

        /// <summary>
        /// Ends batching at once, whatever the nesting depth, and sends the main batch through
        /// LayerOperationsWaitRender. That call blocks until both the fit-to-screen and zoom queues
        /// have worked through the batch and its renders.
        /// </summary>
        internal void EndUpdateWaitRender()
        {
            _countBatchUpdateMode = 0;
            RaiseLayerBatchOperationRequestedWaitRender(_batchUpdateQueue);
        }

        /// <summary>
        /// Works like EndUpdate, but the main batch is enqueued directly and rendered with the
        /// LayerOperationsWaitRender render kind. When doRenderLow is true, a low-resolution render
        /// is also queued.
        /// </summary>
        public void EndUpdateRenderOriginal(bool doRenderLow = false)
        {
            _countBatchUpdateMode--;
            if (_countBatchUpdateMode == 0)
            {
                if (_batchUpdateLowQueue.Any())
                {
                    RaiseLayerLowBatchOperationRequested(_batchUpdateLowQueue);
                }
                if (_batchUpdateQueue.Any())
                {
                    _processingManager.EnqueueOperationsAllMain(_batchUpdateQueue);
                    if (doRenderLow)
                    {
                        var settingLow = _layersSettingsHelper.CreateRenderSettingForLow(_imageStorage.ImageState);
                        _processingManager.AddRenderOperationLow(settingLow);
                    }
                    AddRenderFitToScreenZoom(ProcessingRenderEnum.LayerOperationsWaitRender);
                }
            }
        }

        /// <summary>
        /// The pause operation runs on the zoom queue. Its callback receives the zoom processing
        /// instance and copies its processor into the other queues through CopyProcessorAndRender,
        /// so the copy reflects everything the zoom queue had processed up to that point.
        /// </summary>
        public void CopyProcessorFromZoomBase()
        {
            var op = new PauseOperation(CopyProcessorAndRender);
            _processingManager.EnqueueOperationZoom(op);
        }

        /// <summary>
        /// Returns null when no layer has this ID. Only layers are searched, not filters.
        /// </summary>
        public ILayer GetLayer(uint layerID)
        {
            return _layers.FirstOrDefault(x => x.ID == layerID);
        }

        /// <summary>
        /// Size of the image stored by AddInitialImageLayer.
        /// </summary>
        public Size GetPreferredCanvasSize()
        {
            return _image.GetSize();
        }

        internal void SetLayerOriginalTextureModyfiedBase(ILayer layer)
        {
            ((Layer)layer).SetLayerOriginalTextureModyfied();
        }

        /// <summary>
        /// Finds a filter at any depth inside one layer's filter tree. Returns null if the layer or
        /// the filter is missing.
        /// </summary>
        protected internal IFilterDTO GetFilter(uint layerID, uint filterID)
        {
            return GetFilterByID(layerID, filterID);
        }

        /// <summary>
        /// Searches every layer in list order and returns the first filter found at any depth with
        /// this ID, or null if none has it.
        /// </summary>
        internal IFilterDTO GetFilter(uint filterID)
        {
            IFilterDTO result = null;
            for (int i = 0; i < _layers.Count; i++)
            {
                var filter = GetFilterByID(_layers[i].ID, filterID);
                if (filter != null)
                {
                    return filter;
                }
            }

            return result;
        }

        /// <summary>
        /// An unknown ID falls back to the first layer, and an empty layer list leaves the
        /// selection untouched. Selecting a layer also makes it the current layout and clears the
        /// current filter.
        /// </summary>
        protected internal void SetCurrentLayerBase(uint layerID)
        {
            var temp = _layers.Find(x => x.ID == layerID);
            if (temp == null)
            {
                temp = _layers.FirstOrDefault();
            }

            if (temp == null)
            {
                return;
            }
            _currentLayer = temp;
            _currentLayout = temp;
            _currentFilter = null;
        }

        /// <summary>
        /// An unknown ID is ignored. If the layout belongs to a different layer, that layer is
        /// selected through SetCurrentLayerBase. Otherwise only the filter selection is cleared.
        /// </summary>
        internal void SetCurrentLayoutBase(uint layoutID)
        {
            var temp = _layers.Find(x => x.ID == layoutID);
            if (temp == null)
            {
                return;
            }

            if (CurrentLayer != temp)
            {
                SetCurrentLayerBase(temp.ID);
                return;
            }

            _currentFilter = null;
            _currentLayout = temp;
        }

        /// <summary>
        /// Recomputes visibility around the current layer. Layers after it in the list become
        /// Invisible, earlier or equal ones that were Invisible return to None, and Disabled layers
        /// are left alone. The result lists the layers whose state changed. Example: for [A, B, C]
        /// with B current at index 1, C moves from None to Invisible, while an Invisible A would
        /// move back to None.
        /// </summary>
        protected internal List<ILayer> ChangeLayersEnabled(ILayer currentLayer)
        {
            var retVal = new List<ILayer>();

            if (currentLayer == null)
            {
                return retVal;
            }

            var indexCurrentLayer = _layers.IndexOf((Layer)currentLayer);
            _layers.ForEach((layer) =>
            {
                if (CheckLayerEnabled(layer, indexCurrentLayer))
                {
                    retVal.Add(layer);
                }
            });

            return retVal;
        }

        /// <summary>
        /// The layer is appended to the end of the list, and its AddImageLayerOperation goes
        /// through Enqueue, so it is rendered unless a batch is open. The image also becomes
        /// _image, which GetPreferredCanvasSize and the temperature/tint logic read.
        /// </summary>
        protected internal ILayer AddInitialImageLayer(MiplImage image, string cacheNameImageFile, string layerName, bool isHideLayer)
        {
            var id = _numberGenerator.GetNextID();
            var layer = new Layer(id, layerName, cacheNameImageFile, image, isHideLayer, true);
            _layers.Add(layer);
            Enqueue(new AddImageLayerOperation(image, id));
            _image = image;
            return layer;
        }

        /// <summary>
        /// The operation is sent even when no layer has this ID. In that case only the processing
        /// side is updated.
        /// </summary>
        public void SetImageMappingModeBase(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            var layer = _layers.FirstOrDefault(x => x.ID == layerId);
            if (layer != null)
            {
                layer.ImageMappingMode = imageMappingMode;
                layer.ChangeState();
            }
            Enqueue(new SetImageMappingModeOperation(layerId, imageMappingMode, ignoreRotation));
        }

        /// <summary>
        /// Uses the next free display number for the layer name. The add operation goes out without
        /// a render, and the new layer becomes the current layer, which also clears any filter
        /// selection.
        /// </summary>
        internal ILayer AddInitialAdjustmentLayer(MiplImage image)
        {
            var id = _numberGenerator.GetNextID();
            string cacheNameImageFile = ImageStorage.ImageInfo.FileName;
            var displayNumber = _numberGenerator.GetNextLayerNameNumber();
            var layer = new Layer(id, displayNumber);
            layer.SetImageSourceForInitialLayer(image, cacheNameImageFile);
            _layers.Add(layer);
            EnqueueWithoutRender(new AddAdjustmentLayerOperation(id));
            SetCurrentLayerBase(id);

            return layer;
        }

        /// <summary>
        /// Adds the RAWDevelop filter as a hidden filter at the first position. Returns null if the
        /// filter catalog has no entry for it.
        /// </summary>
        protected internal IFilterDTO AddInitialFilters(ILayer layer)
        {
            var initialFilter = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(FilterNamesCollection.ToFiltersName(Filters.RAWDevelop));

            if (initialFilter == null)
            {
                return null;
            }

            return AddFilter(layer, initialFilter, null, isFirstChild: true, isHidden: true);
        }

        /// <summary>
        /// A supplied ID is reused, for example when rebuilding from history, but a new display
        /// number is always drawn. If afterLayerID is not in the list, IndexOf returns -1 and the
        /// layer is inserted at index 0.
        /// </summary>
        protected internal ILayer AddAdjustmentLayerAfterLayerBase(uint afterLayerID, uint? id)
        {
            uint layerId;

            if (id.HasValue)
            {
                layerId = id.Value;
            }
            else
            {
                layerId = _numberGenerator.GetNextID();
            }

            var displayNumber = _numberGenerator.GetNextLayerNameNumber();
            var layer = new Layer(layerId, displayNumber);
            var index = _layers.IndexOf(_layers.Find(x => x.ID == afterLayerID));
            _layers.Insert(index + 1, layer);

            EnqueueWithoutRender(new AddAdjustmentLayerOperation(layerId, afterLayerID));

            return layer;
        }

        /// <summary>
        /// Same as AddImageLayerAfterLayerBase, with the hidden initial RAWDevelop filter added
        /// when the layer gets a new ID.
        /// </summary>
        internal ILayer AddImageLayerWithInitialFilterBase(AddImageLayerParameters parameters)
        {
            return AddImageLayerAfterLayerBase(parameters, true);
        }

        /// <summary>
        /// The Begin/End pair makes the layer operation, the filled mask asked for by IsNeedMask
        /// and any initial-filter operations go out as one batch with one render.
        /// </summary>
        protected internal ILayer AddImageLayerAfterLayerBase(AddImageLayerParameters parameters, bool addInitialFilters = false)
        {
            BeginUpdate();

            // Read before an ID is assigned below, so initial filters are added only to layers
            // created with a new ID, never to layers restored with a supplied one.
            bool isNewLayer = !parameters.Id.HasValue;
            if (!parameters.Id.HasValue)
            {
                parameters.Id = _numberGenerator.GetNextID();
            }

            var layer = new Layer(parameters);

            // If LayerAfterId is not found, IndexOf returns -1 and the new layer goes to index 0.
            var index = _layers.IndexOf(_layers.Find(x => x.ID == parameters.LayerAfterId));
            _layers.Insert(index + 1, layer);

            EnqueueWithoutRender(new AddImageLayerAfterLayerOperation(parameters));

            if (parameters.IsNeedMask)
            {
                SetFillMaskWith(layer.ID, 1f);
            }

            if (addInitialFilters && isNewLayer)
            {
                AddInitialFilters(layer);
            }

            EndUpdate();

            return layer;
        }

        /// <summary>
        /// Blocks the calling thread until the main queue runs the operation and its callback
        /// passes back the image. With no timeout, the wait lasts as long as the callback does not
        /// run.
        /// </summary>
        internal MiplImage PrepareEraseBase()
        {
            ManualResetEventSlim finished = new ManualResetEventSlim();
            MiplImage result = null;

            EnqueueOperationForMainWithoutRender(new PrepareEraseOperation(image =>
            {
                result = image;
                finished.Set();
            }), doRender: true);

            // The callback runs on the processing side, and the event makes the result written
            // there visible once Wait returns.
            finished.Wait();

            if (result == null)
            {
                return null;
            }

            return result;
        }

        internal void SetImageOrientationBase(ImageOrientationEnum imageOrientationEnum)
        {
            EnqueueWithoutRender(new SetImageOrientationOperation(imageOrientationEnum));
        }

        /// <summary>
        /// Changes only the model and its state. No operation is sent to the processing side.
        /// </summary>
        protected internal void SetLayerNameBase(ILayer layer, string name)
        {
            (layer as Layer).Name = name;
            (layer as Layer).ChangeState();
        }

        /// <summary>
        /// Returns null at once, without queuing anything, when the layer has no mask. Otherwise it
        /// waits for the erase result like PrepareEraseBase.
        /// </summary>
        internal MiplImage EraseBase(uint operateOnLayerID)
        {
            if (GetLayer(operateOnLayerID).Mask == null)
            {
                return null;
            }

            ManualResetEventSlim finished = new ManualResetEventSlim();
            MiplImage result = null;

            EnqueueOperationForMainWithoutRender(new EraseOperation(operateOnLayerID, image =>
            {
                result = image;
                finished.Set();
            }), doRender: true);

            finished.Wait();

            return result;
        }

        internal MiplImage PrepareCloneAndStampBase()
        {
            // The region of interest covers the whole current image, starting at the origin.
            var imageSize = _imageStorage.ImageInfo.CurrentImageSize;
            var processingROI = new Rectangle(Point.Empty, imageSize);

            ManualResetEventSlim finished = new ManualResetEventSlim();
            MiplImage result = null;

            EnqueueOperationForMainWithoutRender(new PrepareCloneAndStampOperation(processingROI, imageSize, image =>
            {
                result = image;
                finished.Set();
            }), doRender: true);

            finished.Wait();

            if (result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Uses the dedicated clone-and-stamp queue rather than the main one. Clone-and-stamp mode
        /// is left only after the result has arrived.
        /// </summary>
        internal MiplImage CompleteCloneAndStampBase()
        {
            ManualResetEventSlim finished = new ManualResetEventSlim();
            MiplImage result = null;

            EnqueueOperationCloneAndStamp(new CompleteCloneAndStampOperation(image =>
            {
                result = image;
                finished.Set();
            }));

            finished.Wait();

            _processingManager.ExitCloneAndStampMode();

            if (result == null)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// The ID may belong to a layer or to a filter, because both implement ILayout and share
        /// one ID space.
        /// </summary>
        internal ILayout SetLuminosityMaskBase(uint layoutID)
        {
            var layout = (ILayout)GetLayer(layoutID) ?? GetFilter(layoutID);

            if (layout == null)
            {
                return null;
            }

            using (var wait = new ManualResetEventSlim())
            {
                MiplMaskImage result = null;

                try
                {
                    // Runs in two steps on one event. It first gets an uncompressed mask from the
                    // main queue, then resets the event and waits again until the
                    // SetUncompressedMaskOperation callback confirms the processing side holds the
                    // mask.
                    EnqueueOperationForMainWithoutRender(new GetLuminosityMaskOperation(mask =>
                    {
                        result = mask;
                        wait.Set();
                    }), doRender: true);

                    wait.Wait();
                    wait.Reset();
                    Enqueue(new SetUncompressedMaskOperation(layoutID, result, () => wait.Set()));
                    wait.Wait();
                    // The model keeps only the compressed bytes. The uncompressed mask is disposed
                    // in finally, even if one of the steps throws.
                    layout.Mask = result.CompressMaskData();
                }
                finally
                {
                    result?.Dispose();
                }
            }

            return layout;
        }

        /// <summary>
        /// Blocks until the main queue returns the merged image at the current image size.
        /// </summary>
        internal MiplImage GetMergedImageBase()
        {
            ManualResetEventSlim task = new ManualResetEventSlim();
            MiplImage result = null;
            _processingManager.EnqueueOperationMain(new GetMergedImageOperation(_imageStorage.ImageInfo.CurrentImageSize, image =>
            {
                result = image;
                task.Set();
            }));

            task.Wait();

            return result;
        }

        /// <summary>
        /// Adjustment layers have no image file of their own, so the call is ignored for them.
        /// </summary>
        internal void SetLayerCacheNameImageFileBase(ILayer layer, string cacheNameImageFile)
        {
            if (layer.LayerType == LayerTypeEnum.Adjust)
            {
                return;
            }
            (layer as Layer).CacheNameImageFile = cacheNameImageFile;
        }

        /// <summary>
        /// Returns the layer now at the position just before the removed one, or at index 0.
        /// Example: in [A, B, C], removing C returns B; removing A also returns B, which has moved
        /// to index 0. The display number is released for reuse.
        /// </summary>
        protected internal ILayer RemoveLayerBase(uint layerID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            // Computed before removal because the position is needed after the list shrinks.
            var removedIndex = GetPosPreviosLayer(layer);
            var layerIndex = _layers.IndexOf(layer);
            _layers.Remove(layer);
            // Every layer from the removed position onward gets a new state, since the composite
            // of each of those layers changes.
            ChangeLayersStateAfterPos(layerIndex);

            _numberGenerator.RemoveLayerNameNumberFromUse(layer.DisplayNumber);

            Enqueue(new RemoveLayerOperation(layerID));

            return _layers.Count > 0 ? _layers[removedIndex] : null;

        }

        /// <summary>
        /// Missing layers or filters are ignored. A RAWDevelop filter on a non-adjustment layer is
        /// not removed: TryRemoveDevelopAdjustmentLayer hides and resets it instead.
        /// </summary>
        protected internal void RemoveFilterBase(ILayer layer, uint filterID)
        {
            if (layer == null)
            {
                return;
            }

            var filterForRemove = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);
            if (filterForRemove == null)
            {
                return;
            }


            // Stays 0 when the filter is kept hidden, so every filter of the layer is marked
            // changed. After a real removal, only the filters from the removed position onward are
            // marked.
            int layerIndex = 0;
            if (!TryRemoveDevelopAdjustmentLayer(layer, filterForRemove))
            {
                Enqueue(new RemoveFilterOperation(filterID));
                layerIndex = layer.FiltersGroup.Filters.IndexOf(filterForRemove);
                layer.FiltersGroup.Filters.Remove(filterForRemove);
            }
            (layer as Layer).ChangeState();
            ChangeFiltersStateAfterPos(layer, layerIndex);
        }

        internal void ChangeOriginal(MiplImageData imageData)
        {
            Enqueue(new SetImageAsOriginalOperation(imageData));
        }

        /// <summary>
        /// Clearing Uuid means SetPresetBase can no longer match this group to a preset, so the
        /// next preset selection is always applied.
        /// </summary>
        internal void SetIsPresetChanged(ILayer layer)
        {
            (layer as Layer).IsPresetChanged = true;
            (layer as Layer).FiltersGroup.Uuid = string.Empty;
        }

        /// <summary>
        /// A fresh random workspace ID means SetWorkspaceBase will not treat the layer as already
        /// showing the selected workspace.
        /// </summary>
        internal void SetIsWorkspaceChanged(ILayer layer)
        {
            (layer as Layer).IsWorkspaceChanged = true;
            (layer as Layer).SetWorkspaceId(Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Replaces the layer's whole filter group with a new one that has a fresh ID and no Uuid,
        /// and marks the preset as unchanged. No operations are sent here; the caller is expected
        /// to have created the filters through CreateNewFilterBase.
        /// </summary>
        internal IFiltersGroupDTO SetFilterGroupBase(ILayer layer, List<IFilterDTO> filters)
        {
            var l = layer as Layer;
            if (l == null)
            {
                return null;
            }

            l.FiltersGroup = new FiltersGroupDTO()
            {
                Filters = filters,

                ID = _numberGenerator.GetNextID()
            };

            l.ChangeState();
            l.IsPresetChanged = false;

            return l.FiltersGroup;
        }

        /// <summary>
        /// The layer is removed and inserted at the target's original index. Moving forward lands
        /// it after the target, moving backward lands it before. Example: in [A, B, C, D], moving A
        /// over C gives [B, C, A, D]; moving D over B gives [A, D, B, C]. Unknown IDs leave the
        /// list unchanged and send nothing.
        /// </summary>
        protected internal void MoveLayerBase(uint layerID, uint moveOverLayerID)
        {
            var indexLayerForMove = _layers.FindIndex(x => x.ID == layerID);
            if (indexLayerForMove == -1)
            {
                return;
            }

            var indexOverLayerForMove = _layers.FindIndex(x => x.ID == moveOverLayerID);
            if (indexOverLayerForMove == -1)
            {
                return;
            }

            var layerForMove = _layers[indexLayerForMove];
            _layers.RemoveAt(indexLayerForMove);
            _layers.Insert(indexOverLayerForMove, layerForMove);
            // Marks positions from the lower index up to, but not including, the higher one.
            ChangeLayersStateRange(indexLayerForMove, indexOverLayerForMove);
            
            Enqueue(new MoveLayerOperation(layerID, moveOverLayerID));
        }

        protected internal void SetLayerOpacityBase(uint layerID, double opacity)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            layer.Opacity = opacity;
            layer.ChangeState();

            Enqueue(new SetLayerOpacityOperation(layerID, opacity));
        }

        internal void SetFiltersAmountBase(uint layerID, double newAmount)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            layer.FiltersAmount = newAmount;
            layer.ChangeState();

            Enqueue(new SetFiltersAmountOperation(layerID, newAmount));
        }

        /// <summary>
        /// The filter's ID goes into SetLayerOpacityOperation, because filters and layers share one
        /// ID space. Missing layers or filters send nothing.
        /// </summary>
        protected internal void SetFilterOpacityBase(uint layerID, uint filterID, double opacity)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            (filter as FilterDTO).Opacity = opacity;
            ChangeStatesIfFilterChanged(layer, filterID);

            Enqueue(new SetLayerOpacityOperation(filterID, opacity));
        }

        protected internal void SetFilterEnabledBase(uint layerID, uint filterID, bool isEnable)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            // Enabling maps to None and disabling to Disabled, so a filter re-enabled here always
            // comes back as None.
            if (isEnable)
            {
                ((FilterDTO)filter).LayerEnabled = LayerEnabledEnum.None;
            }
            else
            {
                ((FilterDTO)filter).LayerEnabled = LayerEnabledEnum.Disabled;
            }
            ChangeStatesIfFilterChanged(layer, filterID);

            Enqueue(new SetLayerEnableOperation(filterID, isEnable));
        }

        /// <summary>
        /// Changes only the model flag. No operation and no state change follow.
        /// </summary>
        internal void SetFilterWrappedBase(uint layerID, uint filterID, bool isFilterWrapped)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            ((FilterDTO)filter).IsFilterWrapped = isFilterWrapped;
        }

        /// <summary>
        /// Sends disable operations without touching the model's LayerEnabled values. On a
        /// Background layer the first filter is skipped. Filters already Disabled are skipped, so
        /// the matching enable call below can restore only those that were on.
        /// </summary>
        internal void SetAllFilterDisableForExtraFilterBase(uint layerID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var layerFilters = layer.FiltersGroup.Filters.ToList();

            for (int i = 0; i < layerFilters.Count; i++)
            {
                if (i != 0 || layer.LayerType != LayerTypeEnum.Background)
                {
                    if (layerFilters[i].LayerEnabled != LayerEnabledEnum.Disabled)
                    {
                        Enqueue(new SetLayerEnableOperation(layerFilters[i].ID, false));
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of the call above. Only filters whose model state is None are re-enabled, so
        /// filters the user disabled stay off, and the first filter of a Background layer is
        /// skipped again.
        /// </summary>
        internal void SetAllFilterEnableForExtraFilterBase(uint layerID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var layerFilters = layer.FiltersGroup.Filters.ToList();

            for (int i = 0; i < layerFilters.Count; i++)
            {
                if (i != 0 || layer.LayerType != LayerTypeEnum.Background)
                {
                    if (layerFilters[i].LayerEnabled == LayerEnabledEnum.None)
                    {
                        Enqueue(new SetLayerEnableOperation(layerFilters[i].ID, true));
                    }
                }
            }
        }

        /// <summary>
        /// Works on a clone, so removing the first LensCorrections filter does not touch the
        /// layer's own group.
        /// </summary>
        internal IFiltersGroupDTO CloneFiltersGroupForNewPresetBase(uint layerID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            var filtersGroup = (IFiltersGroupDTO)layer.FiltersGroup.Clone();
            var filterLensCorrection = filtersGroup.Filters.FirstOrDefault(x => x.FilterType == Filters.LensCorrections);

            if (filterLensCorrection != null)
            {
                filtersGroup.Filters.Remove(filterLensCorrection);
            }

            return filtersGroup;
        }

        /// <summary>
        /// Besides the mode, the layer is flagged as having a changed blend mode, and the operation
        /// is rendered through Enqueue.
        /// </summary>
        protected internal void SetLayerBlendModeBase(uint layerID, BlendModeEnum blendMode)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            layer.BlendMode = blendMode;
            layer.IsBlendModeChanged = true;
            layer.ChangeState();

            Enqueue(new SetBlendModeOperation(layerID, blendMode));
        }

        /// <summary>
        /// Preview only. The blend mode is sent to the low queue with a low render, while the layer
        /// model keeps its stored mode.
        /// </summary>
        internal void PreviewBlendModeBase(uint layerID, BlendModeEnum blendMode)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            EnqueuePreview(new SetBlendModeOperation(layerID, blendMode));
        }

        /// <summary>
        /// Sends the stored mode back to the low queue without a render, then puts an empty pause
        /// on the zoom queue, which queues a zoom render when the zoom view can be processed.
        /// </summary>
        internal void ReturnBlendModeAfterPreviewBase(uint layerID, BlendModeEnum blendMode)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            EnqueuePreview(new SetBlendModeOperation(layerID, blendMode), false);
            EnqueueOperationOnlyForZoom(new PauseOperation());
        }

        /// <summary>
        /// A pause operation carries no change, but when no batch is open it still makes Enqueue
        /// queue fit-to-screen and zoom renders.
        /// </summary>
        internal void AddEmptyOperationBase()
        {
            Enqueue(new PauseOperation());
        }

        protected internal void SetFilterBlendModeBase(uint layerID, uint filterID, BlendModeEnum blendMode)
        {
            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            (filter as FilterDTO).BlendMode = blendMode;
            (filter as FilterDTO).IsBlendModeChanged = true;
            ChangeStatesIfFilterChanged(layerID, filterID);

            Enqueue(new SetBlendModeOperation(filterID, blendMode));
        }

        /// <summary>
        /// The direction is true when the layer comes after the current layer in the list.
        /// LayerEnableEnumConverter uses it with the present state to pick the new state, and
        /// ChangeLayerEnabled applies it.
        /// </summary>
        internal void ChangeLayerEnabledBase(uint layerID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }
            layer.ChangeState();

            bool direction = _layers.IndexOf(layer) > _layers.IndexOf(_currentLayer);
            var newEnable = LayerEnableEnumConverter.ChangeEnabledConvert(layer.LayerEnabled, direction);

            ChangeLayerEnabled(layer, newEnable);
        }

        /// <summary>
        /// History's counterpart of ChangeLayerEnabledBase: false makes the layer Disabled, true
        /// makes it None, and then Invisible again when it lies above the current layer.
        /// </summary>
        public void SetLayerEnabled(uint layerID, bool isEnable)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            ChangeLayerEnabled(layer, isEnable ? LayerEnabledEnum.None : LayerEnabledEnum.Disabled);
            CheckLayerEnabled(layer, _layers.IndexOf(_currentLayer));
        }

        /// <summary>
        /// Expects the dodge-and-burn filter to hold a BlackAndWhite sub-filter with BlackFilter
        /// and WhiteFilter children. If any part is missing, the resulting exception is rethrown
        /// with a "Changed layer logic." prefix. Nothing is done when the black filter already has
        /// a mask.
        /// </summary>
        internal void PrepareFilterDodgeBurnBase(uint layerID, uint filterDodgeBurnID)
        {
            try
            {
                var layer = _layers.Find(x => x.ID == layerID);
                var filterDodgeBurn = (layer.FiltersGroup.Filters.FirstOrDefault(x => x.ID == filterDodgeBurnID)).SubFilters.
                    FirstOrDefault(x => x.FilterType == Filters.BlackAndWhite);
                var filterBlack = (filterDodgeBurn.SubFilters.FirstOrDefault(x => x.FilterType == Filters.BlackFilter));
                var filterWhite = (filterDodgeBurn.SubFilters.FirstOrDefault(x => x.FilterType == Filters.WhiteFilter));

                if (filterBlack.Mask != null)
                {
                    return;
                }

                // Every black-filter parameter is set to 0 except the one named "A", which is set
                // to 1. Each value goes only to the zoom queue.
                filterBlack.Effects.ForEach((effect) =>
                {
                    var mipl = ((IEffectMIPL)effect);

                    if (mipl.ParamName == "A")
                    {
                        ((EffectDTO)effect).Value = 1.0;
                    }
                    else
                    {
                        ((EffectDTO)effect).Value = 0.0;
                    }

                    SetEffectParameterForDodgeBurn(layerID, filterBlack.ID, mipl.EffectID, mipl.ParamName, mipl.GetValue());
                    effect.ChangeState();
                });
                ChangeStatesIfFilterChanged(layer, filterBlack.ID);

                // Every white-filter parameter is set to 1, again only on the zoom queue.
                filterWhite.Effects.ForEach((effect) =>
                {
                    var mipl = ((IEffectMIPL)effect);

                    ((EffectDTO)effect).Value = 1.0;
                    SetEffectParameterForDodgeBurn(layerID, filterWhite.ID, mipl.EffectID, mipl.ParamName, mipl.GetValue());
                    effect.ChangeState();
                });
                ChangeStatesIfFilterChanged(layer, filterWhite.ID);

                ((FilterDTO)filterDodgeBurn).BlendMode = BlendModeEnum.Hue;
                EnqueueOperationOnlyForZoom(new SetBlendModeOperation(filterDodgeBurn.ID, BlendModeEnum.Hue), false);
                EnqueueOperationOnlyForZoom(new CreateMaskWithSizeOperation(filterBlack.ID, 0.5f));
            }
            catch (Exception ex)
            {
                throw new Exception("Changed layer logic. " + ex.Message);
            }

        }

        /// <summary>
        /// Unlike PreviewBlendModeBase, the model is updated here too. Only the low queue receives
        /// the operation, with a low render.
        /// </summary>
        internal void PreviewSetOpacityBase(uint layerID, double newOpacity)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }
            layer.Opacity = newOpacity;
            layer.ChangeState();

            EnqueuePreview(new SetLayerOpacityOperation(layerID, newOpacity));
        }

        internal void PreviewSetFiltersAmountBase(uint layerID, double newAmount)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }
            layer.FiltersAmount = newAmount;
            layer.ChangeState();

            EnqueuePreview(new SetFiltersAmountOperation(layerID, newAmount));
        }

        /// <summary>
        /// Missing filters are ignored. The filter's opacity is stored in the model and then
        /// previewed on the low queue.
        /// </summary>
        internal void PreviewSetOpacityFilterBase(uint layerID, uint filterID, double newOpacity)
        {
            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            (filter as FilterDTO).Opacity = newOpacity;
            ChangeStatesIfFilterChanged(layerID, filterID);

            EnqueuePreview(new SetLayerOpacityOperation(filterID, newOpacity));
        }

        /// <summary>
        /// Only a top-level RAWDevelop filter is searched for. A missing layer or filter is
        /// ignored.
        /// </summary>
        internal void SetDevelopParameterValueBase(uint layerID, string paramName, double value)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }
            var developFilter = layer.FiltersGroup.Filters.FirstOrDefault(filter => filter.FilterType == Filters.RAWDevelop);
            if (developFilter == null)
            {
                return;
            }

            SetDevelopParameterValue(layer, developFilter, paramName, value);
        }

        /// <summary>
        /// Finds the stored effect with the same ParamName and EffectName in the filter the given
        /// effect points to, marks the layer, the filter path and the effect as changed, and
        /// applies the history effect's value. That value may be normalized, see
        /// InternalSetEffectParameter.
        /// </summary>
        protected internal IEffectDTO SetEffectParameterBase(IEffectDTO effect, IEffectDTO historyEffect, bool clearCache = false)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            var filterFromCollection = filter.Effects.Find((y) => { return y.ParamName == effect.ParamName && y.EffectName == effect.EffectName; });

            ChangeStatesIfFilterChanged(layerID, filterID);
            filterFromCollection.ChangeState();

            return InternalSetEffectParameter(filterFromCollection, historyEffect, clearCache);
        }

        /// <summary>
        /// Same lookup as the overload above, but a plain value is written and sent. clearCache is
        /// passed through to the processing operation.
        /// </summary>
        protected internal IEffectDTO SetEffectParameterBase(IEffectDTO effect, double value, bool clearCache = false)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            var filterFromCollection = filter.Effects.Find((y) => { return y.ParamName == effect.ParamName && y.EffectName == effect.EffectName; });

            ChangeStatesIfFilterChanged(layerID, filterID);
            filterFromCollection.ChangeState();

            return InternalSetEffectParameter(filterFromCollection, value, clearCache);
        }

        /// <summary>
        /// Works on a clone, so the stored effect keeps its value and only the returned clone holds
        /// the preview value.
        /// </summary>
        public IEffectDTO PreviewSetEffectParameterBase(IEffectDTO effect, double value)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            var filterFromCollection = filter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);
            var result = (EffectDTO)filterFromCollection.Clone();
            result.Value = value;
            var mipl = (IEffectMIPL)result;

            ChangeStatesIfFilterChanged(layerID, filterID);

            // The lens-correction preview flag is set from the effect and parameter names before
            // any operation is queued.
            _layersSettingsHelper.SetIsLensCorrectionPreviewFlag(effect.EffectName, effect.ParamName);

            // Sharpening, Vignette and the two chromatic-aberration parameters of LensCorrections
            // are previewed on the zoom queue only. Every other parameter goes to the low queue
            // with a low render.
            if (filter.FilterType == Filters.Sharpening ||
                filter.FilterType == Filters.Vignette ||
                (filter.FilterType == Filters.LensCorrections &&
               (effect.ParamName == "ChromaticAberrationB" || effect.ParamName == "ChromaticAberrationR")))
            {
                SetPreviewEffectParameterWithoutLowRes(mipl.FilterID, mipl.EffectID, mipl.ParamName, mipl.GetValue());
            }
            else
            {
                SetPreviewEffectParameter(mipl.FilterID, mipl.EffectID, mipl.ParamName, mipl.GetValue());
            }

            return result;
        }

        /// <summary>
        /// Applies optional data to the stored effect after marking it and its filter path changed.
        /// Null data returns null and sends nothing.
        /// </summary>
        public IEffectDTO SetParameterOptionalDataBase(IEffectDTO effect, object optionalData)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            var filterFromCollection = filter.Effects.Find((y) => { return y.ParamName == effect.ParamName && y.EffectName == effect.EffectName; });

            ChangeStatesIfFilterChanged(layerID, filterID);
            filterFromCollection.ChangeState();

            return InternalSetParameterOptionalData(filterFromCollection, optionalData);
        }

        /// <summary>
        /// Stores only the descriptive info on the effect. No state change and no operation follow.
        /// </summary>
        public IEffectDTO SetParameterOptionalDataInfoBase(IEffectDTO effect, object optionalDataInfo)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            var filterFromCollection = filter.Effects.Find((y) => { return y.ParamName == effect.ParamName && y.EffectName == effect.EffectName; });

            return InternalSetParameterOptionalDataInfo(filterFromCollection, optionalDataInfo);
        }

        /// <summary>
        /// The preview operation carries the new optional data on a clone. The returned effect is
        /// the stored one, whose OptionalData is unchanged.
        /// </summary>
        public IEffectDTO PreviewSetOptionalDataBase(IEffectDTO effect, object newOptionalData)
        {
            uint layerID = ((EffectDTO)effect).LayerID;
            uint filterID = ((EffectDTO)effect).FilterID;

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            ChangeStatesIfFilterChanged(layerID, filterID);

            var filterFromCollection = filter.Effects.Find(y => y.ParamName == effect.ParamName && y.EffectName == effect.EffectName);
            var result = (EffectDTO)filterFromCollection.Clone();
            result.OptionalData = newOptionalData;
            var mipl = (IEffectMIPL)result;

            SetPreviewParameterOptinalData(mipl.FilterID, mipl.EffectID, mipl.ParamName, mipl.OptionalData);

            return filterFromCollection;
        }

        /// <summary>
        /// Missing layers or catalog entries return null. Adding RAWDevelop when the layer already
        /// has one unhides and returns the existing filter instead of creating a second one.
        /// </summary>
        protected internal IFilterDTO AddFilterBase(uint layerID, string filterName, IFilterDTO historyFilter)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            var filterInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfoByFilterName(filterName);

            if (filterInfo == null)
            {
                return null;
            }

            var filterType = FilterNamesCollection.ToFilterNamesEnum(filterInfo.Identifier);
            var resultDevelop = CheckDevelopAdjustmentLayer(filterType, layer);

            if (resultDevelop != null)
            {
                return resultDevelop;
            }

            // RAWDevelop is inserted at index 0 in the model and marked first-child for the
            // processing side. Every other filter is appended.
            var isFirstChild = IsFilterCanAddInFirstPosition(filterType);
            var isHidden = false;

            // A history filter keeps its hidden flag, and CreateNewFilterBase reuses its ID and
            // sub-filter layout.
            if (historyFilter != null)
            {
                isHidden = historyFilter.IsHidden;
            }

            var effectList = filterInfo.GetEffects(layer.LayerType, layer.IsRaw);

            string name = filterInfo.Name;

            // Raw layers use the catalog's raw display name when one is defined.
            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                name = filterInfo.NameRaw;
            }

            var filter = CreateNewFilterBase(layer, layer.ID,
                                               name, filterType, effectList, filterInfo.Child, historyFilter, isFirstChild: isFirstChild, isHidden: isHidden);

            if (isFirstChild)
            {
                layer.FiltersGroup.Filters.Insert(0, filter);
            }
            else
            {
                layer.FiltersGroup.Filters.Add(filter);
            }

            layer.ChangeState();

            return filter;
        }

        /// <summary>
        /// Builds new filters, with new IDs and new processing operations, from the workspace
        /// definition for this layer's type and raw state, and installs them as a fresh filter
        /// group with the workspace's identifier.
        /// </summary>
        protected internal IFiltersGroupDTO CreateFilterGroupBase(ILayer layer, WorkspaceInfo workspace)
        {
            var workspaceFiltersGroup = AppStorages.WorkspacesList.GetWorkspaceFiltersGroup(workspace, layer.LayerType, layer.IsRaw);

            (layer as Layer)?.SetWorkspaceId(workspace.Identifier);

            var filters = new List<IFilterDTO>();

            foreach (var filter in workspaceFiltersGroup.Filters)
            {
                var newFilter = (FilterDTO)CreateNewFilterBase(layer, layer.ID,
                                               filter.Name, filter.FilterType, filter.Effects.Cast<EffectDTO>().ToList(), filter.SubFilters, historyFilter: null);

                filters.Add(newFilter);
            }

            return SetFilterGroupBase(layer, filters);
        }

        /// <summary>
        /// Returns null for an unknown layer. Otherwise returns the workspace's filter group for
        /// that layer's type and raw state.
        /// </summary>
        IFiltersGroupDTO GetWorkspaceFilterGroupBase(uint layerID, string workspaceId)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }
            return AppStorages.WorkspacesList.GetWorkspaceFiltersGroup(workspaceId, layer.LayerType, layer.IsRaw);
        }

        /// <summary>
        /// A Background layer keeps its own lens correction. An adjustment layer at index 1 uses
        /// the one on the layer at index 0. Any other layer gets null. With isCreate, a missing
        /// lens-correction filter is added at the first position.
        /// </summary>
        internal IFilterDTO GetLensCorrectionBase(uint layerID, bool isCreate = false)
        {

            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            switch (layer.LayerType)
            {
                case LayerTypeEnum.Background:
                    return GetLensCorrection((Layer)layer, isCreate);
                case LayerTypeEnum.Adjust:
                    if (_layers.IndexOf(layer) == 1)
                    {
                        return GetLensCorrection(_layers[0], isCreate);
                    }
                    break;
            }

            return null;
        }

        /// <summary>
        /// Returns false whenever the application permission check fails. Otherwise it follows the
        /// same placement rule as GetLensCorrectionBase.
        /// </summary>
        internal bool IsCanContainLensCorrectionFilterBase(uint layerID)
        {
            if (!ApplicationHelper.Instance.IsEnabled(PermissionEnum.AB_32679))
            {
                return false;
            }

            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return false;
            }

            switch (layer.LayerType)
            {
                case LayerTypeEnum.Background:
                    return true;
                case LayerTypeEnum.Adjust:
                    return _layers.IndexOf(layer) == 1;
            }

            return false;
        }

        /// <summary>
        /// Only the current layer's top-level filters are searched. An unknown ID, or no current
        /// layer, sets both the current filter and the current layout to null.
        /// </summary>
        internal IFilterDTO SelectFilterBase(uint filterID)
        {
            var tmp = _currentLayer?.FiltersGroup.Filters.Where(x => x.ID == filterID).FirstOrDefault();
            _currentFilter = tmp;
            _currentLayout = tmp;

            return tmp;
        }

        /// <summary>
        /// Follows the dodge-and-burn structure down to the BlackFilter inside the BlackAndWhite
        /// sub-filter. Returns null if the BlackAndWhite sub-filter is missing.
        /// </summary>
        internal IFilterDTO GetFilterDodgeBurnBase(IFilterDTO filterDodgeBurn)
        {
            var group = filterDodgeBurn.SubFilters.FirstOrDefault(x => x.FilterType == Filters.BlackAndWhite);

            if (group == null)
            {
                return null;
            }

            return group.SubFilters.FirstOrDefault(x => x.FilterType == Filters.BlackFilter);
        }

        internal IFilterDTO GetParentFilterDodgeBurnBase(ILayer parentLayer)
        {
            if (parentLayer == null)
            {
                return null;
            }

            var layer = _layers.Find(x => x.ID == parentLayer.ID);
            if (layer == null)
            {
                return null;
            }

            return layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == Filters.DodgeBurn);
        }

        /// <summary>
        /// Resets every filter of the layer in place. The filters stay in the group and operations
        /// are sent for each reset.
        /// </summary>
        internal void ResetAllFiltersBase(uint layerID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            ResetFilterGroup(layer);
        }

        /// <summary>
        /// Only for the adjustment layer at index 1. It resets the whole filter group of the layer
        /// at index 0, which holds the lens correction, not only that one filter.
        /// </summary>
        internal void ResetLensCorrection(uint layerID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            if (IsFirstAdjustmentLayer(layer))
            {
                ResetFilterGroup(_layers[0]);
            }
        }

        internal void ResetFilterBase(uint layerID, uint filterID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return;
            }

            ResetFilter(layer, filter as FilterDTO);
        }

        /// <summary>
        /// The move operation is queued before the model changes. The model then uses the same
        /// remove-and-insert rule as MoveLayerBase, so moving forward lands after the target and
        /// moving backward lands before it.
        /// </summary>
        protected internal void MoveFilterBase(uint layerID, uint filterID, uint moveOverFilterID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            var filterIndex = layer.FiltersGroup.Filters.ToList().FindIndex(x => x.ID == filterID);
            var filterOverIndex = layer.FiltersGroup.Filters.ToList().FindIndex(x => x.ID == moveOverFilterID);

            Enqueue(new MoveFilterOperation(filterID, moveOverFilterID));

            var filterForMove = layer.FiltersGroup.Filters[filterIndex];
            layer.FiltersGroup.Filters.RemoveAt(filterIndex);
            layer.FiltersGroup.Filters.Insert(filterOverIndex, filterForMove);
            layer.ChangeState();

            ChangeFiltersStateRange(layer, filterIndex, filterOverIndex);
        }

        internal List<IFilterDTO> GetFiltersListDodgeBurnBase(ILayer layer)
        {
            return layer.FiltersGroup.Filters.Where(x => x.FilterType == Filters.DodgeBurn).ToList();
        }

        internal List<IFilterDTO> GetFiltersListSunLightRaysBase(ILayer layer)
        {
            return layer.FiltersGroup.Filters.Where(x => x.FilterType == Filters.SunRays).ToList();
        }

        /// <summary>
        /// Each layer is cloned into a new list, so the result can be changed without touching the
        /// managed layers.
        /// </summary>
        internal List<ILayer> CloneLayersBase()
        {
            var cloneLayers = new List<ILayer>();

            _layers.ForEach((x) => cloneLayers.Add(((Layer)x.Clone())));

            return cloneLayers;
        }

        /// <summary>
        /// Stores the mask bytes on the layer or filter and forwards them unchanged. A null mask is
        /// passed on as null.
        /// </summary>
        protected internal void SetMaskBase(ILayout layout, List<byte> mask)
        {
            layout.Mask = mask;
            Enqueue(new SetMaskOperation(layout.ID, mask));
        }

        /// <summary>
        /// Returns null and does nothing when the preset is null, the layer is unknown, or the
        /// layer already shows this preset unmodified. A matching non-empty Uuid with
        /// IsPresetChanged false counts as unmodified.
        /// </summary>
        internal IFiltersGroupDTO SetPresetBase(uint layerID, IFiltersGroupDTO presetData)
        {
            if (presetData == null)
            {
                return null;
            }
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            if ((!string.IsNullOrEmpty(layer.FiltersGroup.Uuid) && layer.FiltersGroup.Uuid == presetData.Uuid) && !layer.IsPresetChanged)
            {
                return null;
            }

            layer.IsPresetChanged = true;

            SetFiltersAmountBase(layerID, presetData.Amount);

            // The lens correction is handled separately because it may live on layer 0 rather than
            // on this layer. The filter is created at the first position when the preset carries
            // one.
            var filterLensCorrection = presetData.Filters.FirstOrDefault(x => x.FilterType == Filters.LensCorrections);
            if (filterLensCorrection != null)
            {
                var filterLens = GetLensCorrectionBase(layer.ID, isCreate: true);
                if (filterLens != null)
                {
                    InternalSetFilterValues(layerID, filterLensCorrection, filterLens);
                }
            }

            // Each existing filter takes values from the preset filter of the same type. A type
            // missing from the preset makes InternalSetFilterValues reset that filter, so a preset
            // also clears settings it does not mention.
            foreach (var filter in layer.FiltersGroup.Filters)
            {
                if (filter.FilterType != Filters.LensCorrections)
                {
                    var presetFilter = presetData.Filters?.FirstOrDefault(x => x.FilterType == filter.FilterType);

                    InternalSetFilterValues(layerID, presetFilter, filter);
                }
            }

            // A new random workspace ID plus IsWorkspaceChanged makes a later SetWorkspaceBase
            // re-apply the workspace even if the same one is chosen again.
            layer.IsPresetChanged = false;
            layer.IsWorkspaceChanged = true;
            layer.SetWorkspaceId(Guid.NewGuid().ToString());
            layer.FiltersGroup.Uuid = presetData.Uuid;
            layer.ChangeState();

            return layer.FiltersGroup;
        }

        /// <summary>
        /// Skipped when the workspace is unknown, or when it is already on the layer and unchanged.
        /// Otherwise every filter is removed and the workspace filters are added in order with
        /// their values.
        /// </summary>
        internal IFiltersGroupDTO SetWorkspaceBase(uint layerID, string workspaceId)
        {
            var workspaceFiltersGroup = GetWorkspaceFilterGroupBase(layerID, workspaceId);

            if (workspaceFiltersGroup == null)
            {
                return null;
            }

            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            if (layer.WorkspaceIdentifier == workspaceId && !layer.IsWorkspaceChanged)
            {
                return null;
            }

            // Iterates over a copy because RemoveFilterBase changes the list. A RAWDevelop filter
            // on a non-adjustment layer survives as a hidden, reset filter, and the AddFilterBase
            // call for RAWDevelop below unhides and reuses it.
            layer.FiltersGroup.Filters.ToList().ForEach(x => RemoveFilterBase(layer, x.ID));

            foreach (var filter in workspaceFiltersGroup.Filters)
            {
                var temp = AddFilterBase(layerID, FilterNamesCollection.ToFiltersName(filter.FilterType), null);

                if (temp != null)
                {
                    if (temp.FilterType == Filters.RAWDevelop)
                    {
                        InternalSetDevelopFilterValues(layerID, filter, temp);
                    }
                    else
                    {
                        InternalSetFilterValues(layerID, filter, temp);
                    }
                }
            }

            layer.IsWorkspaceChanged = false;
            layer.SetWorkspaceId(workspaceId);
            layer.FiltersGroup.Uuid = workspaceFiltersGroup.Uuid;
            layer.ChangeState();

            return layer.FiltersGroup;
        }

        /// <summary>
        /// Unlike SetPresetBase, this always rebuilds. The amount is restored from the layer's
        /// saved preset amounts, every filter is removed, and each preset filter is added and
        /// filled.
        /// </summary>
        internal IFiltersGroupDTO ForceSetPresetBase(uint layerID, IFiltersGroupDTO presetData)
        {
            if (presetData == null)
            {
                return null;
            }

            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            UpdateAmount(presetData, layer);

            layer.FiltersGroup.Filters.ToList().ForEach(x => RemoveFilterBase(layer, x.ID));

            if (presetData.Filters != null)
            {
                foreach (var filter in presetData.Filters)
                {
                    var filterInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(FilterNamesCollection.ToFiltersName(filter.FilterType));
                    var temp = AddFilterBase(layerID, FilterNamesCollection.ToFiltersName(filter.FilterType), null);

                    if (temp != null)
                    {
                        if (temp.FilterType == Filters.RAWDevelop)
                        {
                            InternalSetDevelopFilterValues(layerID, filter, temp);
                        }
                        else
                        {
                            InternalSetFilterValues(layerID, filter, temp);
                        }
                    }
                }
            }

            layer.IsPresetChanged = false;
            layer.IsWorkspaceChanged = true;
            layer.SetWorkspaceId(Guid.NewGuid().ToString());
            layer.FiltersGroup.Uuid = presetData.Uuid;

            layer.ChangeState();

            return layer.FiltersGroup;
        }

        /// <summary>
        /// Falls back to 1 when the layer has no stored amount for this preset's Uuid. Example: a
        /// saved entry of 0.4 gives 0.4, and no entry gives 1.
        /// </summary>
        void UpdateAmount(IFiltersGroupDTO presetData, Layer layer)
        {
            var amount = layer.LayerPresetAmounts.ContainsKey(presetData.Uuid) ? layer.LayerPresetAmounts[presetData.Uuid] : 1;
            SetFiltersAmountBase(layer.ID, amount);
        }

        /// <summary>
        /// Walks the list up to the target layer and keeps the last Background layer met on the
        /// way, the target included. Returns null if the target is missing or no Background layer
        /// comes at or before it.
        /// </summary>
        public TransformPreparedImages PrepareTransform(uint layerID)
        {
            Layer foregroundLayer = null;
            bool layerIdExist = false;
            foreach (var layer in _layers)
            {
                if (layer.LayerType == LayerTypeEnum.Background)
                {
                    foregroundLayer = layer;
                }
                if (layer.ID != layerID)
                {
                    continue;
                }
                layerIdExist = true;
                break;
            }

            if (!layerIdExist || foregroundLayer == null)
            {
                return null;
            }

            ManualResetEventSlim finished = new ManualResetEventSlim();
            TransformImages miplResult = null;

            // The foreground settings use the size of CurrentLayer, while the background uses the
            // current image size with cropping on. The call blocks until the main queue returns
            // both images.
            var fgSettings = GetTransformImageProcessorSettings(CurrentLayer.GetImageSize());
            var bgSettings = GetTransformImageProcessorSettings(_imageStorage.ImageInfo.CurrentImageSize);
            bgSettings.IsApplyCrop = true; // crop image

            EnqueueOperationForMainWithoutRender(new PrepareTransformOperation(foregroundLayer.ID, fgSettings, bgSettings, images =>
            {
                miplResult = images;
                finished.Set();
            }), doRender: true);

            finished.Wait();

            return new TransformPreparedImages()
            {
                ForegroundImageLayer = foregroundLayer,
                ForegroundImage = miplResult?.Foreground,
                BackgroundImage = miplResult?.Background
            };
        }

        /// <summary>
        /// Sizes above 1700 on either side are reduced to ImageResizing's fit-to-screen size.
        /// Smaller sizes are processed as they are. The region of interest always covers the full
        /// size given.
        /// </summary>
        private ImageProcessorSettingsWrapper GetTransformImageProcessorSettings(Size size)
        {
            var imageResizer = new ImageResizing();
            var imageSize = size.Width > 1700 || size.Height > 1700 ? imageResizer.GetFitToScreenImageSize(size) : size;

            return new ImageProcessorSettingsWrapper()
            {
                ProcessingROI = new Rectangle(Point.Empty, size),
                ProcessingSize = imageSize,
                FinalRect = Rectangle.Empty,
                IsApplyCrop = false,
                IsExportMode = false,
                IsLensCorrectionPreview = false,
                IsPreviewQuality = false,
                IsUseCache = false
            };
        }

        /// <summary>
        /// The model is updated only when the layer exists, but the operation is always sent. The
        /// matrix must be an AffineTransformWrapper, because the cast below throws otherwise.
        /// </summary>
        public void SetTransformMatrixBase(SetTransformMatrixParameters parameters)
        {
            var layer = _layers.FirstOrDefault(l => l.ID == parameters.LayerID);
            if (layer != null)
            {
                layer.TransformMatrix = parameters.Matrix;
                layer.ChangeState();
            }

            var matrix = (AffineTransformWrapper)parameters.Matrix;
            matrix.DocumentTransform = parameters.TransformFromDoc;
            matrix.AppendCropTransform = parameters.AppendCropTransform;
            matrix.PreferredCanvasSize = parameters.PreferredCanvasSize;
            matrix.IsOriginalLayer = parameters.IsOriginalLayer;

            Enqueue(new SetTransformMatrixOperation(parameters.LayerID, matrix));
        }

        /// <summary>
        /// Starts at Identity. The callback then overwrites it with whatever the main queue
        /// returns, null included.
        /// </summary>
        public Matrix? GetTransformMatrixBase(uint layerID, bool matrixForDoc)
        {
            ManualResetEventSlim finished = new ManualResetEventSlim();
            Matrix? affineTransform = Matrix.Identity;

            EnqueueOperationForMainWithoutRender(
                new GetTransformMatrixOperation(layerID, matrixForDoc, (Matrix? affineTransformMatrix) =>
                {
                    affineTransform = affineTransformMatrix;
                    finished.Set();
                }), doRender: true);

            finished.Wait();

            return affineTransform;
        }

        /// <summary>
        /// Uses the last enabled Background layer in the list. Returns null if there is none or it
        /// has no image source.
        /// </summary>
        protected TemperatureTintData GetTemperatureTintBase(Point pixelPosition)
        {
            var bottomLayer = _layers.LastOrDefault(l => l.LayerType == LayerTypeEnum.Background && l.LayerEnabled == LayerEnabledEnum.None);

            return bottomLayer?.ImageSource?.GetTemperatureTintForImagePoint(pixelPosition);
        }

        protected TemperatureTintData GetTemperatureTintBase(PixelRGBFloat pixel)
        {
            var bottomLayer = _layers.LastOrDefault(l => l.LayerType == LayerTypeEnum.Background && l.LayerEnabled == LayerEnabledEnum.None);

            return bottomLayer?.ImageSource?.GetTemperatureTintForImagePixel(pixel);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Parameters are grouped by EffectName. Each group gets one effect ID and one
        /// AddEffectOperation. Example: three parameters with two distinct effect names produce two
        /// IDs and two operations, with the two parameters that share a name also sharing an ID.
        /// </summary>
        List<IEffectDTO> CreateFilterEffectsList(ILayer layer, uint parentID, List<EffectDTO> infoEffectDTO)
        {
            List<IEffectDTO> effectList = new List<IEffectDTO>();

            var groupedEffects = infoEffectDTO.GroupBy(p => p.EffectName, x => x);

            foreach (var groupEffect in groupedEffects)
            {
                var effectID = _numberGenerator.GetNextID();
                var newGroupEffects = new List<EffectDTO>();
                foreach (var effect in groupEffect)
                {
                    var newEffect = CreateEffectDTO(layer, parentID, effectID, effect);
                    newGroupEffects.Add(newEffect);
                }

                CreateEffectInMipl((layer as Layer).ImageSource, parentID, effectID, groupEffect.Key, newGroupEffects);
                effectList.AddRange(newGroupEffects);
            }

            return effectList;
        }

        /// <summary>
        /// On raw Background layers, the Temperature and Tint parameters are wrapped in
        /// NormalizedEffectDTO so history values can be carried over relative to each image's own
        /// default.
        /// </summary>
        private EffectDTO CreateEffectDTO(ILayer layer, uint parentID, uint effectID, IEffectDTO effect)
        {
            var dto = layer.IsRaw && layer.LayerType == LayerTypeEnum.Background && (effect.ParamName == "Temperature" || effect.ParamName == "Tint")
                ? new NormalizedEffectDTO(((EffectDTO)effect).Clone() as EffectDTO)
                : ((EffectDTO)effect).Clone() as EffectDTO;
            dto.EffectID = effectID;
            dto.LayerID = layer.ID;
            dto.FilterID = parentID;
            CheckEffectDefault(layer, dto);
            dto.ChangeState();
            return dto;
        }

        /// <summary>
        /// Only on raw Background layers: the default comes from the image itself, is converted for
        /// parameters marked non-linear for raw, and the value is reset to that default.
        /// </summary>
        private void CheckEffectDefault(ILayer layer, EffectDTO effect)
        {
            if (!layer.IsRaw || layer.LayerType != LayerTypeEnum.Background)
            {
                return;
            }

            float defaultFromImage = ((Layer)layer).ImageSource.GetImageSpecificDefaultParameter(effect.EffectName, effect.ParamName);
                    
            if (effect.IsNonLinearForRaw)
            {
                effect.Default = effect.ConverterToModel(defaultFromImage, effect);
            }
            else
            {
                effect.Default = defaultFromImage;
            }
            effect.Value = effect.Default;
        }

        /// <summary>
        /// The AddFilterLayerOperation is queued before the effect and sub-filter operations, so
        /// the processing side already knows the filter when they arrive. A history filter supplies
        /// the ID and the sub-filter layout.
        /// </summary>
        private FilterDTO CreateNewFilterBase(ILayer layer, uint parentID, string name, Filters filterType,
            List<EffectDTO> effectsDTO, List<IFilterDTO> subFilters, IFilterDTO historyFilter, bool isFirstChild = false)
        {
            uint filterID = historyFilter?.ID ?? _numberGenerator.GetNextID();

            FilterDTO filterDTO = new FilterDTO(filterType, name, filterID, parentID, false, layerID: layer.ID);

            Enqueue(new AddFilterLayerOperation(parentID, filterID, isFirstChild));

            List<IFilterDTO> history = null;
            if (historyFilter != null)
            {
                history = historyFilter.SubFilters;
            }

            filterDTO.Effects = CreateFilterEffectsList(layer, filterID, effectsDTO);
            filterDTO.SubFilters = CreateSubFilters(layer, filterDTO.ID, subFilters, history);
            return filterDTO;
        }

        /// <summary>
        /// Same as the overload above, but sub-filters come from catalog info and the hidden flag
        /// is set at creation.
        /// </summary>
        private FilterDTO CreateNewFilterBase(ILayer layer, uint parentID, string name, Filters filterType,
            List<EffectDTO> effectsDTO, List<AdjustmentLayerInfo> subFilters, IFilterDTO historyFilter, bool isFirstChild = false, bool isHidden = false)
        {
            uint filterID = historyFilter?.ID ?? _numberGenerator.GetNextID();

            FilterDTO filterDTO = new FilterDTO(filterType, name, filterID, parentID, isHidden, layerID: layer.ID);

            Enqueue(new AddFilterLayerOperation(parentID, filterID, isFirstChild));

            List<IFilterDTO> history = null;
            if (historyFilter != null)
            {
                history = historyFilter.SubFilters;
            }

            filterDTO.Effects = CreateFilterEffectsList(layer, filterID, effectsDTO);
            filterDTO.SubFilters = CreateSubFilters(layer, filterDTO.ID, subFilters, history);

            return filterDTO;
        }

        /// <summary>
        /// The order matters: the filter's own data is reset first, then its sub-filters, then the
        /// develop flags and default camera profile for a RAWDevelop filter, and finally the filter
        /// path is marked changed.
        /// </summary>
        private void ResetFilter(ILayer layer, FilterDTO filterDTO)
        {
            ResetFilterData(filterDTO);
            ResetSubFilters(filterDTO.SubFilters);
            SetDevelopParameters(layer, filterDTO);
            ChangeStatesIfFilterChanged(layer, filterDTO.ID);
        }

        /// <summary>
        /// True only for the layer at index 1. The list must hold at least two layers.
        /// </summary>
        private bool IsFirstAdjustmentLayer(Layer layer)
        {
            return layer == _layers[1];
        }

        /// <summary>
        /// A null source resets the destination, except LensCorrections, which is left as it is. A
        /// null destination is ignored.
        /// </summary>
        private void InternalSetFilterValues(uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination)
        {
            if (filterDestination == null)
            {
                return;
            }

            if (filterSource == null)
            {
                if (filterDestination.FilterType == Filters.LensCorrections)
                {
                    return;
                }

                ResetFilterBase(filterDestination.ParentLayerID, filterDestination.ID);
                return;
            }

            InternalSetFilterProperties(layerID, filterSource, filterDestination);

            foreach (var effect in filterSource.Effects)
            {
                IEffectDTO destinationEffect = null;

                // One application ID matches effects by both ParamName and EffectName. All others
                // match by ParamName alone, taking the first hit.
                if (ApplicationHelper.Instance.ApplicationID == ApplicationIDEnum.PHOTOSHEP)
                {
                    destinationEffect = filterDestination.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName && x.EffectName == effect.EffectName);
                }
                else
                {
                    destinationEffect = filterDestination.Effects.FirstOrDefault(x => x.ParamName == effect.ParamName);
                }

                if (destinationEffect != null)
                {
                    InternalSetEffect(effect, destinationEffect);
                }
            }
            ((FilterDTO)filterDestination).ChangeState();

            if (filterSource.SubFilters == null || filterDestination.SubFilters == null)
            {
                return;
            }
            // Sub-filters are matched by FilterType, and the values are applied recursively. A
            // source sub-filter with no matching destination is skipped by the null check at the
            // top.
            for (int i = 0; i < filterSource.SubFilters.Count; i++)
            {
                var subfilter = filterDestination.SubFilters.FirstOrDefault(x => x.FilterType == filterSource.SubFilters[i].FilterType);
                InternalSetFilterValues(layerID, filterSource.SubFilters[i], subfilter);
            }
        }

        /// <summary>
        /// Only properties that differ send operations. The hidden flag and the mask are always
        /// synced first.
        /// </summary>
        private void InternalSetFilterProperties(uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination)
        {
            ((FilterDTO)filterDestination).SetIsHiddenFilter(filterSource.IsHidden);
            InternalSetMask(filterSource, filterDestination);

            if (filterSource.Opacity != filterDestination.Opacity)
            {
                SetFilterOpacityBase(layerID, filterDestination.ID, filterSource.Opacity);
            }
            if (filterSource.BlendMode != filterDestination.BlendMode)
            {
                SetFilterBlendModeBase(layerID, filterDestination.ID, filterSource.BlendMode);
            }
            if (filterSource.LayerEnabled != filterDestination.LayerEnabled)
            {
                SetFilterEnabledBase(layerID, filterDestination.ID, filterSource.LayerEnabled == LayerEnabledEnum.None);
            }
        }

        /// <summary>
        /// Masks are compared by their MaskState identifiers. The source mask is loaded from the
        /// cache resources. When neither side has a mask, only the state is cleared to Guid.Empty.
        /// Otherwise the mask, possibly null, is sent and the state follows it.
        /// </summary>
        private void InternalSetMask(IFilterDTO filterSource, IFilterDTO filterDestination)
        {
            if (filterDestination.MaskState.Equals(filterSource.MaskState))
            {
                return;
            }

            var mask = _cacheManager.GetMaskFromResources(filterSource.MaskState);

            if (mask == null && filterDestination.Mask == null)
            {
                ((FilterDTO)filterDestination).SetMaskStateFromHistory(Guid.Empty);
                return;
            }

            SetMaskBase(filterDestination, mask);
            var guid = mask == null    ? Guid.Empty : filterSource.MaskState;
            ((FilterDTO)filterDestination).SetMaskStateFromHistory(guid);
        }

        /// <summary>
        /// Works only when both filters are RAWDevelop and have sub-filters. Effects from all
        /// direct sub-filters are flattened and matched by ParamName alone, then the layer's
        /// develop flags and camera profile are applied again.
        /// </summary>
        private void InternalSetDevelopFilterValues(uint layerID, IFilterDTO filterSource, IFilterDTO filterDestination)
        {
            if (filterDestination == null || filterSource == null)
            {
                return;
            }

            if (filterSource.SubFilters == null || filterDestination.SubFilters == null)
            {
                return;
            }

            if (filterSource.FilterType != Filters.RAWDevelop || filterSource.FilterType != filterDestination.FilterType)
            {
                return;
            }

            InternalSetFilterProperties(layerID, filterSource, filterDestination);

            var listSourceEffects = new List<IEffectDTO>();

            filterSource.SubFilters.ForEach(x => listSourceEffects.AddRange(x.Effects));

            var listDestinationEffects = new List<IEffectDTO>();

            filterDestination.SubFilters.ForEach(x => listDestinationEffects.AddRange(x.Effects));

            foreach (var effect in listSourceEffects)
            {
                var destinationEffect = listDestinationEffects.FirstOrDefault(x => x.ParamName == effect.ParamName);

                if (destinationEffect != null)
                {
                    InternalSetEffect(effect, destinationEffect);
                }
            }

            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            SetDevelopParameters(layer, filterDestination);
        }

        /// <summary>
        /// Copies nothing when neither side differs from its default. Info and optional data are
        /// copied before the value. Normalized sources keep their normalized route, so values carry
        /// over relative to each image's default.
        /// </summary>
        private void InternalSetEffect(IEffectDTO effectSource, IEffectDTO effectDestination)
        {
            if (effectDestination == null || effectSource == null)
            {
                return;
            }

            bool source = ((EffectDTO)effectSource).IsEffectChanged();
            bool destination = ((EffectDTO)effectDestination).IsEffectChanged();

            if (!source && !destination)
            {
                return;
            }

            InternalSetParameterOptionalDataInfo(effectDestination, effectSource.OptionalDataInfo);
            InternalSetParameterOptionalData(effectDestination, effectSource.OptionalData);
            if (effectSource is NormalizedEffectDTO)
            {
                InternalSetEffectParameter(effectDestination, effectSource, clearCache: false);
            }
            else
            {
                InternalSetEffectParameter(effectDestination, effectSource.Value, clearCache: false);
            }
            effectDestination.ChangeState();
        }

        private IEffectDTO GetEffectDTO(IEffectDTO effectSource)
        {
            uint layerID = ((EffectDTO)effectSource).LayerID;
            uint filterID = ((EffectDTO)effectSource).FilterID;

            var filter = GetFilterByID(layerID, filterID);
            if (filter == null)
            {
                return null;
            }

            return filter.Effects.Find((y) => { return y.ParamName == effectSource.ParamName && y.EffectName == effectSource.EffectName; });
        }

        /// <summary>
        /// The first direct sub-filter that holds the parameter is used. The three toggle
        /// parameters are mirrored into the layer's DevelopParameters. The value is sent with
        /// clearCache set, and unknown parameter names send nothing.
        /// </summary>
        internal void SetDevelopParameterValue(ILayer layer, IFilterDTO developFilter, string paramName, double value)
        {
            IEffectDTO effect = null;

            foreach (var filter in developFilter.SubFilters)
            {
                effect = filter.Effects.FirstOrDefault(y => y.ParamName == paramName);
                if (effect != null)
                {
                    break;
                }
            }

            if (effect == null)
            {
                return;
            }

            switch (paramName)
            {
                case "DefringeOn":
                    layer.DevelopParameters.Defringe = value;
                    break;
                case "AutoLensCorrectionOn":
                    layer.DevelopParameters.FixLensDistortion = value;
                    break;
                case "ChromaticAberrationOn":
                    layer.DevelopParameters.RemoveChromaticAberration = value;
                    break;
            }

            ((EffectDTO)effect).Value = value;

            SetEffectParameter((effect as IEffectMIPL).FilterID, (effect as IEffectMIPL).EffectID, paramName, (float)value, true);
        }

        /// <summary>
        /// Falls back to the raw value unless both effects are normalized and the target layer is a
        /// Background layer. The history's normalized value is computed lazily against the target's
        /// default, stored on the target, and turned back into an absolute value for the target.
        /// </summary>
        private IEffectDTO InternalSetEffectParameter(IEffectDTO effectDTO, IEffectDTO historyEffect, bool clearCache = false)
        {
            var dtoNormalized = effectDTO as NormalizedEffectDTO;
            var historyNormalized = historyEffect as NormalizedEffectDTO;
            
            if (dtoNormalized == null || historyNormalized == null)
            {
                return InternalSetEffectParameter(effectDTO, historyEffect.Value, clearCache);
            }

            var layer = GetLayer(dtoNormalized.LayerID);
            
            if (layer == null || layer.LayerType != LayerTypeEnum.Background)
            {
                return InternalSetEffectParameter(effectDTO, historyEffect.Value, clearCache);
            }

            double value = double.NaN;

            if (double.IsNaN(historyNormalized.NormalizedValue))
            {
                historyNormalized.NormalizedValue = EffectDTONormalizeValueHelper.NormalizeValue(historyNormalized, dtoNormalized.Default);
            }

            dtoNormalized.NormalizedValue = historyNormalized.NormalizedValue;
            value = EffectDTONormalizeValueHelper.DenormalizeValue(historyNormalized, dtoNormalized.Default);

            return InternalSetEffectParameter(dtoNormalized, value, clearCache);
        }

        /// <summary>
        /// Writes the value, then sends the float that the effect's GetValue returns, which may
        /// differ from the stored double for converted parameters.
        /// </summary>
        private IEffectDTO InternalSetEffectParameter(IEffectDTO effectDTO, double value, bool clearCache = false)
        {
            ((EffectDTO)effectDTO).Value = value;
            var mipl = (IEffectMIPL)effectDTO;

            SetEffectParameter(mipl.FilterID, mipl.EffectID, mipl.ParamName, mipl.GetValue(), clearCache);

            return effectDTO;
        }

        /// <summary>
        /// Optional data is first cached, so image paths are replaced by cache paths, and only then
        /// stored and sent.
        /// </summary>
        private IEffectDTO InternalSetParameterOptionalData(IEffectDTO effectDTO, object optionalData)
        {
            if (optionalData == null)
            {
                return null;
            }

            var cachedOptionalData = CacheOptionalData(effectDTO, optionalData);
            ((EffectDTO)effectDTO).OptionalData = cachedOptionalData;

            var mipl = (IEffectMIPL)effectDTO;

            SetParameterOptinalData(mipl.FilterID, mipl.EffectID, mipl.ParamName, mipl.OptionalData);

            return effectDTO;
        }

        private IEffectDTO InternalSetParameterOptionalDataInfo(IEffectDTO effectDTO, object optionalDataInfo)
        {
            effectDTO.OptionalDataInfo = optionalDataInfo;

            return effectDTO;
        }

        /// <summary>
        /// Returns true only when the layer's state actually changed. Disabled layers never change
        /// here.
        /// </summary>
        private bool CheckLayerEnabled(Layer layer, int indexCurrentLayer)
        {
            int indexLayer = _layers.IndexOf(layer);
            switch (layer.LayerEnabled)
            {
                case LayerEnabledEnum.None:
                    if (indexCurrentLayer < indexLayer)
                    {
                        return ChangeLayerEnabled(layer, LayerEnabledEnum.Invisible);
                    }
                    break;
                case LayerEnabledEnum.Invisible:
                    if (indexCurrentLayer >= indexLayer)
                    {
                        return ChangeLayerEnabled(layer, LayerEnabledEnum.None);
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Iterates over a copy of the filter list and resets every filter, then marks the layer
        /// changed once.
        /// </summary>
        private void ResetFilterGroup(Layer layer)
        {
            foreach (var filter in layer.FiltersGroup.Filters.ToList())
            {
                ResetFilter(layer, filter as FilterDTO);
            }

            layer.ChangeState();
        }

        /// <summary>
        /// The operation is sent only when the boolean meaning of the state changes, while the
        /// stored state changes whenever the enum value differs. Example: a change between two
        /// states that ConvertToBool maps to the same value updates only the model.
        /// </summary>
        private bool ChangeLayerEnabled(Layer layer, LayerEnabledEnum layerEnabled)
        {
            bool enabled = LayerEnableEnumConverter.ConvertToBool(layer.LayerEnabled);
            bool newEnabled = LayerEnableEnumConverter.ConvertToBool(layerEnabled);
            if (enabled != newEnabled)
            {
                Enqueue(new SetLayerEnableOperation(layer.ID, newEnabled));
            }
            if (layer.LayerEnabled != layerEnabled)
            {
                layer.LayerEnabled = layerEnabled;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Preview images and image files are copied into the cache and their cached path is
        /// returned. A preview also registers a thumbnail for the filter when one loads. Every
        /// other type is copied through CopyOptionalData.
        /// </summary>
        private object CacheOptionalData(IEffectDTO effect, object optionalData)
        {
            string cachedOptionalData;
            switch (effect.OptionalDataType)
            {
                case OptionalDataTypes.PreviewImage:
                    cachedOptionalData = _cacheManager.AddImageFileToCache(optionalData as string);
                    var filterPreview = LoadingPreview(cachedOptionalData);
                    if (filterPreview != null)
                    {
                        _cacheManager.AddPreviewToFiltersPreviewCollection(((IEffectMIPL)effect).FilterID,
                                                              cachedOptionalData, optionalData as string, filterPreview);
                    }
                    return cachedOptionalData;
                case OptionalDataTypes.ImageFile:
                    cachedOptionalData = _cacheManager.AddImageFileToCache(optionalData as string);
                    return cachedOptionalData;
                default:
                    return CopyOptionalData.Copy(optionalData, effect.OptionalDataType);
            }
        }

        /// <summary>
        /// Loads the image at a 200 by 200 size with caching enabled.
        /// </summary>
        private BitmapSource LoadingPreview(string imagePath)
        {
            var size = new Size(200, 200);
            var loader = new PreviewLoader();
            return loader.LoadImage(imagePath, size, isCache: true);
        }

        private void CreateEffectInMipl(MiplImage image, uint filterID, uint effectID,
                                        string effectIdentifier, IEnumerable<EffectDTO> parameters)
        {
            Enqueue(new AddEffectOperation(image, filterID, effectID, effectIdentifier, parameters));
        }

        private void SetFillMaskWith(uint filterID, float value)
        {
            Enqueue(new CreateMaskWithSizeOperation(filterID, value));
        }

        /// <summary>
        /// Sends nothing when the layer is missing. Otherwise the parameter goes only to the zoom
        /// queue.
        /// </summary>
        private void SetEffectParameterForDodgeBurn(uint layerID, uint filterID, uint effectID, string parameterName, float newValue)
        {
            Layer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            EnqueueOperationOnlyForZoom(new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, clearCache: false));
        }

        private void SetEffectParameter(uint filterID, uint effectID, string parameterName, float newValue, bool clearCache = false)
        {
            Enqueue(new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, clearCache));
        }

        private void SetPreviewEffectParameter(uint filterID, uint effectID, string parameterName, float newValue)
        {
            EnqueuePreview(new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, clearCache: false));
        }

        private void SetPreviewEffectParameterWithoutLowRes(uint filterID, uint effectID, string parameterName, float newValue)
        {
            EnqueueOperationOnlyForZoom(new SetEffectParameterOperation(filterID, effectID, parameterName, newValue, clearCache: false));
        }

        private void SetParameterOptinalData(uint filterID, uint effectID, string parameterName, object optionalData)
        {
            Enqueue(new SetOptionalDataParameterOperation(filterID, effectID, parameterName, optionalData));
        }

        private void SetPreviewParameterOptinalData(uint filterID, uint effectID, string parameterName, object optionalData)
        {
            EnqueuePreview(new SetOptionalDataParameterOperation(filterID, effectID, parameterName, optionalData));
        }

        /// <summary>
        /// Reset runs first, so the blend mode and opacity sent afterwards are the reset values.
        /// </summary>
        private void ResetFilterData(FilterDTO filter)
        {
            filter.Reset();
            Enqueue(new SetBlendModeOperation(filter.ID, filter.BlendMode));
            Enqueue(new SetLayerOpacityOperation(filter.ID, filter.Opacity));
            Enqueue(new ResetFilterOperation(filter.ID));
        }

        /// <summary>
        /// Depth-first: children are reset before their parent. BlackFilter sub-filters also get
        /// their mask cleared on the processing side.
        /// </summary>
        private void ResetSubFilters(List<IFilterDTO> subFilterList)
        {
            if (subFilterList == null)
            {
                return;
            }

            subFilterList.ForEach(filter =>
            {
                ResetSubFilters(filter.SubFilters);
                ResetFilterData(filter as FilterDTO);

                if (filter.FilterType == Filters.BlackFilter)
                {
                    Enqueue(new SetMaskOperation(filter.ID, null));
                }
            });
        }

        /// <summary>
        /// Returns the layer's existing lens correction if it has one. Otherwise it is created at
        /// the first position only when isCreate is set, and null is returned when the catalog has
        /// no entry.
        /// </summary>
        private IFilterDTO GetLensCorrection(Layer layer, bool isCreate = false)
        {
            if (layer == null)
            {
                return null;
            }

            var filter = layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == Filters.LensCorrections);
            if (filter != null)
            {
                return filter;
            }

            var filterInfo = AppStorages.FiltersInfo.GetAdjustmentLayerInfo(FilterNamesCollection.ToFiltersName(Filters.LensCorrections));
            if (filterInfo == null)
            {
                return null;
            }
            if (isCreate)
            {
                return AddFilter(layer, filterInfo, historyFilter: null, isFirstChild: true);
            }
            return null;
        }

        private IFilterDTO GetSunLightRays(Layer layer)
        {
            if (layer == null)
            {
                return null;
            }

            return layer.FiltersGroup.Filters.FirstOrDefault(x => x.FilterType == Filters.SunRays);
        }

        /// <summary>
        /// Unlike AddFilterBase, this also applies the develop flags and default camera profile
        /// when the new filter is RAWDevelop.
        /// </summary>
        private IFilterDTO AddFilter(ILayer layer, AdjustmentLayerInfo filterInfo, IFilterDTO historyFilter, bool isFirstChild, bool isHidden = false)
        {
            if (filterInfo == null)
            {
                return null;
            }
            var filterType = FilterNamesCollection.ToFilterNamesEnum(filterInfo.Identifier);
            var effectList = filterInfo.GetEffects(layer.LayerType, layer.IsRaw);
            string name = filterInfo.Name;

            if (layer.IsRaw && !string.IsNullOrEmpty(filterInfo.NameRaw))
            {
                name = filterInfo.NameRaw;
            }

            var filter = CreateNewFilterBase(layer, layer.ID,
                                               name,
                                               filterType,
                                               effectList, filterInfo.Child, historyFilter, isFirstChild, isHidden: isHidden);

            if (isFirstChild)
            {
                layer.FiltersGroup.Filters.Insert(0, filter);
            }
            else
            {
                layer.FiltersGroup.Filters.Add(filter);
            }

			SetDevelopParameters(layer, filter);
            (layer as Layer).ChangeState();

            return filter;
        }

        /// <summary>
        /// Does nothing for filters other than RAWDevelop. Otherwise the layer's three develop
        /// toggles are pushed into the filter, then a default camera profile is set when needed.
        /// </summary>
        private void SetDevelopParameters(ILayer layer, IFilterDTO filter)
        {
            if (filter.FilterType != Filters.RAWDevelop)
            {
                return;
            }

            SetDevelopParameterValue(layer, filter, "AutoLensCorrectionOn", layer.DevelopParameters.FixLensDistortion);
            SetDevelopParameterValue(layer, filter, "ChromaticAberrationOn", layer.DevelopParameters.RemoveChromaticAberration);
            SetDevelopParameterValue(layer, filter, "DefringeOn", layer.DevelopParameters.Defringe);

            var dcpEffect = GetDcpEffect(filter, layer.IsRaw);

            SetDefaultDcp(dcpEffect);
        }

        /// <summary>
        /// Works only when the image load state is valid, only for a Texture parameter, and only
        /// when no existing profile file is set. The default profile is looked up from the camera
        /// name and model.
        /// </summary>
        private void SetDefaultDcp(IEffectDTO dcpEffect)
        {
            if(!_imageStorage.ImageState.ImageLoadState.IsValidInitialState)
            {
                return;
            }

            if(dcpEffect == null || dcpEffect.ParamName != "Texture")
            {
                return;
            }

            var dcpEffectValue = dcpEffect.OptionalData as string;

            if (!string.IsNullOrEmpty(dcpEffectValue) && File.Exists(dcpEffectValue))
            {
                return;
            }

            var cameraName = _imageStorage.ImageInfo.CameraName;
            var cameraModel = _imageStorage.ImageInfo.CameraModel;
            var profileName = DcpFilesCollection.GetDefaultProfile(cameraName, cameraModel);
            
            SetParameterOptionalDataBase(dcpEffect, profileName);
            SetParameterOptionalDataInfoBase(dcpEffect, profileName);
        }

        /// <summary>
        /// Returns null for non-raw images. Searches top-level filters and their direct sub-filters
        /// for the develop filter.
        /// </summary>
        protected IEffectDTO GetDcpEffectBase(IFiltersGroupDTO filtersGroup, bool isRaw)
        {
            if(!isRaw)
            {
                return null;
            }

            var allFilters = GetAllFiltersWithSubfilters(filtersGroup);
            var developFilter = allFilters.FirstOrDefault(filter => filter.FilterType == Filters.RAWDevelop);

            if (developFilter == null)
            {
                return null;
            }

            return GetDcpEffect(developFilter, isRaw);
        }

        /// <summary>
        /// RAWDevelop and DodgeBurnWithColor filters are searched, their own effects first and then
        /// those of their direct sub-filters.
        /// </summary>
        IEffectDTO GetDcpEffect(IFilterDTO filter, bool isRaw)
        {
            if(!isRaw || filter == null || (filter.FilterType != Filters.RAWDevelop && filter.FilterType != Filters.DodgeBurnWithColor))
            {
                return null;
            }

            var allEffectsWithSublayers = GetAllEffectsWithSublayers(filter);
            var dcpEffect = allEffectsWithSublayers.FirstOrDefault(effect => effect.ParamName == "Texture");
            return dcpEffect;
        }

        /// <summary>
        /// Covers only one level of sub-filters. Deeper filters are not included.
        /// </summary>
        List<IFilterDTO> GetAllFiltersWithSubfilters(IFiltersGroupDTO filtersGroup)
        {
            var allFilters = new List<IFilterDTO>(filtersGroup.Filters);
            filtersGroup.Filters.ToList().ForEach(filter => allFilters.AddRange(filter.SubFilters ?? new List<IFilterDTO>()));

            return allFilters;
        }

        List<IEffectDTO> GetAllEffectsWithSublayers(IFilterDTO filter)
        {
            var allEffects = new List<IEffectDTO>(filter.Effects);
            filter.SubFilters?.ForEach(sublayer => allEffects.AddRange(sublayer.Effects));

            return allEffects;
        }

        /// <summary>
        /// A history list, when given, replaces the source list and is walked by index. Each
        /// history entry is passed on so its ID and name are reused.
        /// </summary>
        private List<IFilterDTO> CreateSubFilters(ILayer layer, uint parentID, List<IFilterDTO> subFilters, List<IFilterDTO> historySubFilter)
        {
            List<IFilterDTO> filters = subFilters;
            if (historySubFilter != null)
            {
                filters = historySubFilter;
            }

            if (filters == null)
            {
                return null;
            }

            var subFiltersList = new List<IFilterDTO>();
            for (int i = 0; i < filters.Count; i++)
            {
                IFilterDTO filterDto = null;

                var name = filters[i].Name;
                if (historySubFilter != null)
                {
                    filterDto = historySubFilter[i];
                    name = historySubFilter[i].Name;
                }

                subFiltersList.Add(CreateNewFilterBase(layer, parentID,
                    name, filters[i].FilterType,
                    filters[i].Effects.Cast<EffectDTO>().ToList(), filters[i].SubFilters, filterDto));
            }

            return subFiltersList;
        }

        /// <summary>
        /// Returns null unless a RAWDevelop is requested and one already exists. The existing
        /// filter is then unhidden, and it and its layer are marked changed.
        /// </summary>
        private IFilterDTO CheckDevelopAdjustmentLayer(Filters filterType, ILayer layer)
        {
            if (filterType != Filters.RAWDevelop)
            {
                return null;
            }

            var historyFilter = layer.FiltersGroup.Filters.FirstOrDefault(filter => filter.FilterType == Filters.RAWDevelop);

            if (historyFilter == null)
            {
                return null;
            }

            ((FilterDTO)historyFilter).SetIsHiddenFilter(false);
            ((FilterDTO)historyFilter).ChangeState();
            ((Layer)layer).ChangeState();

            return historyFilter;
        }

        /// <summary>
        /// Adjustment layers return false, so their develop filter is really removed. Other layers
        /// keep it hidden and reset, and the method returns true.
        /// </summary>
        private bool TryRemoveDevelopAdjustmentLayer(ILayer layer, IFilterDTO filter)
        {
            if (filter.FilterType != Filters.RAWDevelop)
            {
                return false;
            }

            if (layer.LayerType == LayerTypeEnum.Adjust)
            {
                return false;
            }

            ((FilterDTO)filter).SetIsHiddenFilter(true);

            ResetFilter(layer, (FilterDTO)filter);

            return true;
        }

        private bool IsFilterCanAddInFirstPosition(Filters filterType)
        {
            if (filterType == Filters.RAWDevelop)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// History sub-filters are matched by index, so they must line up with the catalog's
        /// sub-filters. Raw layers use raw display names when defined.
        /// </summary>
        private List<IFilterDTO> CreateSubFilters(ILayer layer, uint parentID, List<AdjustmentLayerInfo> subFilters, List<IFilterDTO> historySubFilter)
        {
            if (subFilters == null)
            {
                return null;
            }

            var subFiltersList = new List<IFilterDTO>();
            for (int i = 0; i < subFilters.Count; i++)
            {
                IFilterDTO filterDto = null;

                if (historySubFilter != null)
                {
                    filterDto = historySubFilter[i];
                }

                var name = subFilters[i].Name;
                if (layer.IsRaw && !string.IsNullOrEmpty(subFilters[i].NameRaw))
                {
                    name = subFilters[i].NameRaw;
                }

                subFiltersList.Add(CreateNewFilterBase(layer, parentID,
                    name, subFilters[i].FilterType,
                    subFilters[i].GetEffects(layer.LayerType, layer.IsRaw).Cast<EffectDTO>().ToList(), subFilters[i].Child, filterDto, isFirstChild: false, isHidden: false));          
            }

            return subFiltersList;
        }

        internal void ChangeLayerMaskStateBase(ILayer layer)
        {
            (layer as Layer).ChangeMaskState();
            (layer as Layer).ChangeState();
        }

        internal void ChangeFilterMaskStateBase(IFilterDTO filter, uint layerID)
        {
            (filter as FilterDTO).ChangeMaskState();
            ChangeStatesIfFilterChanged(layerID, filter.ID);
        }

        /// <summary>
        /// Runs the mask update for the layer and stores the preview image. Unless the update is
        /// preview-only, the compressed mask is saved when the mask state is set, and it is cached
        /// under maskState when requested.
        /// </summary>
        internal BitmapSource LayerMaskUpdateBase(ILayer layerUpdate, Guid maskState, bool isUpdateOnlyPreview, bool isCacheMask)
        {
            if (layerUpdate == null)
            {
                return null;
            }

            var layer = layerUpdate as Layer;
            var maskUpdateModel = new MaskUpdateModel(_processingManager, maskState, isUpdateOnlyPreview);
            maskUpdateModel.MaskUpdate(layer.ID);
            layer.ImageMask = maskUpdateModel.ImageMask;

            if (!isUpdateOnlyPreview)
            {
                if (layer.MaskState != Guid.Empty)
                {
                    layer.Mask = maskUpdateModel.CompressedMask;
                }

                if (isCacheMask)
                {
                    _cacheManager.AddMaskToResources(maskState, maskUpdateModel.CompressedMask);
                }
            }

            return maskUpdateModel.ImageMask;
        }

        /// <summary>
        /// Returns null for an unknown layer. Otherwise the GetEmptyMaskModel query runs for that
        /// layer and its result is returned.
        /// </summary>
        internal MiplMaskEmptyParameters GetMaskEmptyParametersBase(uint layerID)
        {
            var layer = GetLayer(layerID);
            if (layer == null)
            {
                return null;
            }

            var maskEmptyModel = new GetEmptyMaskModel(_processingManager); 
            maskEmptyModel.MaskGetIsEmpty(layer.ID);
            return maskEmptyModel.MaskEmptyParameters;
        }

        /// <summary>
        /// The update runs once on the processing side. Then the model of the first layer holding
        /// the filter is updated, and null is returned when no layer holds it.
        /// </summary>
        internal BitmapSource FilterMaskUpdateBase(IFilterDTO filterUpdate, Guid maskState, bool isUpdateOnlyPreview, bool isCacheMask)
        {
            if (filterUpdate == null)
            {
                return null;
            }

            var maskUpdateModel = new MaskUpdateModel(_processingManager, maskState, isUpdateOnlyPreview);
            maskUpdateModel.MaskUpdate(filterUpdate.ID);

            foreach (var layer in _layers)
            {
                var filter = GetFilterByID(layer.ID, filterUpdate.ID);
                if (filter != null)
                {
                    var filterDto = filter as FilterDTO;
                    filterDto.ImageMask = maskUpdateModel.ImageMask;

                    if (!isUpdateOnlyPreview)
                    {
                        if (filterDto.MaskState != Guid.Empty)
                        {
                            filterDto.Mask = maskUpdateModel.CompressedMask;
                        }

                        if (isCacheMask)
                        {
                            _cacheManager.AddMaskToResources(maskState, maskUpdateModel.CompressedMask);
                        }
                    }

                    return maskUpdateModel.ImageMask;
                }
            }

            return null;
        }

        /// <summary>
        /// The countdown count of two matches the two queues, fit-to-screen and zoom, that
        /// LayerOperationsWaitRender waits on.
        /// </summary>
        private void Init()
        {
            _countdownEvent = new CountdownEvent(2);
            _countBatchUpdateMode = 0;
            _layers = new List<Layer>();
            _currentLayer = null;
            _numberGenerator.ClearCache();
            _layersSettingsHelper = new LayersSettingsHelper();
        }

        /// <summary>
        /// Searches the top-level filters first, then the whole tree depth-first.
        /// </summary>
        protected IFilterDTO GetFilterByID(uint layerID, uint filterID)
        {
            var layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            var filter = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);
            if (filter != null)
            {
                return filter;
            }

            return GetFilterByID(filterID, layer.FiltersGroup.Filters.ToList());
        }

        private IFilterDTO GetFilterByID(uint filterID, List<IFilterDTO> filtersList)
        {
            if (filtersList == null)
            {
                return null;
            }

            for (int i = 0; i < filtersList.Count; i++)
            {
                if (filtersList[i].ID == filterID)
                {
                    return filtersList[i];
                }

                var temp = GetFilterByID(filterID, filtersList[i].SubFilters);
                if (temp != null)
                {
                    return temp;
                }
            }

            return null;
        }

        private void ChangeStatesIfFilterChanged(uint layerID, uint filterID)
        {
            ILayer layer = _layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return;
            }

            ChangeStatesIfFilterChanged(layer, filterID);
        }

        /// <summary>
        /// The layer is always marked changed. A top-level match is marked directly. For a nested
        /// filter, the match and every filter on the path above it are marked.
        /// </summary>
        private void ChangeStatesIfFilterChanged(ILayer layer, uint filterID)
        {
            (layer as Layer).ChangeState();

            var mainFilter = layer.FiltersGroup.Filters.ToList().Find(x => x.ID == filterID);

            if (mainFilter != null)
            {
                (mainFilter as FilterDTO).ChangeState();
                return;
            }

            GetChangeStateFilterByID(filterID, layer.FiltersGroup.Filters.ToList());
        }

        /// <summary>
        /// Marks the matching filter and, while returning, each ancestor whose subtree held it.
        /// </summary>
        private IFilterDTO GetChangeStateFilterByID(uint filterID, List<IFilterDTO> filtersList)
        {
            if (filtersList == null)
            {
                return null;
            }

            for (int i = 0; i < filtersList.Count; i++)
            {
                if (filtersList[i].ID == filterID)
                {
                    (filtersList[i] as FilterDTO)?.ChangeState();
                    return filtersList[i];
                }

                var temp = GetChangeStateFilterByID(filterID, filtersList[i].SubFilters);
                if (temp != null)
                {
                    (filtersList[i] as FilterDTO)?.ChangeState();
                    return temp;
                }
            }

            return null;
        }

        /// <summary>
        /// Marks every layer from the given position to the end of the list.
        /// </summary>
        private void ChangeLayersStateAfterPos(int layerPos)
        {
            for (int i = layerPos; i < _layers.Count; i++)
            {
                _layers[i].ChangeState();
            }
        }

        /// <summary>
        /// The lower index is included and the higher one is not. Example: old 0 and new 2 mark
        /// positions 0 and 1.
        /// </summary>
        private void ChangeLayersStateRange(int oldPos, int newPos)
        {
            int start = oldPos;
            int end = newPos;

            if (start > end)
            {
                start = newPos;
                end = oldPos;
            }

            for (int i = start; i < end; i++)
            {
                _layers[i].ChangeState();
            }
        }

        private void ChangeFiltersStateAfterPos(ILayer layer, int filterPos)
        {
            for (int i = filterPos; i < layer.FiltersGroup.Filters.Count; i++)
            {
                ((FilterDTO)layer.FiltersGroup.Filters[i]).ChangeState();
            }
        }

        private void ChangeFiltersStateRange(ILayer layer, int oldPos, int newPos)
        {
            int start = oldPos;
            int end = newPos;

            if (start > end)
            {
                start = newPos;
                end = oldPos;
            }

            for (int i = start; i < end; i++)
            {
                ((FilterDTO)layer.FiltersGroup.Filters[i]).ChangeState();
            }
        }

        /// <summary>
        /// Returns the index just before the layer, or 0 for the first layer or a null layer.
        /// </summary>
        private int GetPosPreviosLayer(Layer layer)
        {
            if (layer == null)
            {
                return 0;
            }

            int index = _layers.IndexOf(layer);
            if (index > 0)
            {
                return index - 1;
            }

            return 0;
        }

        private void RaiseLayerPreviewOperationRequested(ProcessingOperation operation, bool doRender = true)
        {       
            EnqueuePreviewLayerOperation(operation, doRender);
        }

        private void RaiseLayerOperationRequested(ProcessingOperation operation)
        {
            EnqueueLayerOperation(operation, true);
        }

        private void RaiseLayerBatchOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            BatchLayerOperationRequested(operations);
        }

        private void RaiseLayerLowBatchOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            BatchLayerLowOperationRequested(operations);
        }

        private void RaiseLayerBatchOperationRequestedWaitRender(IEnumerable<ProcessingOperation> operations)
        {
            LayerOperationsWaitRender(operations);
        }

        private void EnqueuePreview(ProcessingOperation operation, bool doRender = true)
        {
            RaiseLayerPreviewOperationRequested(operation, doRender);
        }

        /// <summary>
        /// While a batch is open, the operation waits in the batch queue, and its render comes from
        /// EndUpdate. Otherwise it is sent to all main queues with fit-to-screen and zoom renders.
        /// </summary>
        private void Enqueue(ProcessingOperation operation)
        {
            if (_countBatchUpdateMode > 0)
            {
                _batchUpdateQueue.Enqueue(operation);
            }
            else
            {
                RaiseLayerOperationRequested(operation);
            }
        }

        /// <summary>
        /// Inside a batch this behaves like Enqueue. Outside a batch no render is queued.
        /// </summary>
        private void EnqueueWithoutRender(ProcessingOperation operation)
        {
            if (_countBatchUpdateMode > 0)
            {
                _batchUpdateQueue.Enqueue(operation);
            }
            else
            {
                EnqueueLayerOperation(operation, doRender: false);
            }
        }

        /// <summary>
        /// The low queue is used for previews. A low render is added only when doRender is true.
        /// </summary>
        private void EnqueuePreviewLayerOperation(ProcessingOperation operation, bool doRender = true)
        {
            _processingManager.EnqueueOperationLow(operation);

            if (doRender)
            {
                var setting = _layersSettingsHelper.CreateRenderSettingForLow(_imageStorage.ImageState);
                _processingManager.AddRenderOperationLow(setting);
            }
        }

        private void EnqueueOperationForMainWithoutRender(ProcessingOperation operation, bool doRender = true)
        {
            _processingManager.EnqueueOperationMain(operation);
        }

        private void EnqueueOperationCloneAndStamp(ProcessingOperation operation)
        {
            _processingManager.EnqueueOperationCloneAndStamp(operation);
        }

        /// <summary>
        /// Each queue receives its own copy of the zoom processor, so no two queues share one. Then
        /// one fit-to-screen render is queued.
        /// </summary>
        private void CopyProcessorAndRender(IProcessingExtended processingZoom)
        {
            var op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationFitToScreen(op);
            op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationMain(op);
            op = new SetMiplProcessorOperation(processingZoom.CopyMiplImageProcessor());
            _processingManager.EnqueueOperationLow(op);

            var setting = _layersSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState, ProcessingRenderEnum.ExecuteLayersOperationUsingImageStorage, _imageStorage.ImageState.GetImageSize());
            _processingManager.AddRenderOperationFitToScreen(setting);
        }

        /// <summary>
        /// The zoom render is added only when the zoom view can be processed.
        /// </summary>
        private void EnqueueOperationOnlyForZoom(ProcessingOperation operation, bool doRender = true)
        {
            _processingManager.EnqueueOperationZoom(operation);

            if (!doRender)
            {
                return;
            }

            var settingZoom = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
            if (_layersSettingsHelper.IsCanProcessingZoom(_imageStorage.ImageState))
            {
                _processingManager.AddRenderOperationZoom(settingZoom);
            }
        }

        private void EnqueueLayerOperation(ProcessingOperation operation, bool doRender = true)
        {
            _processingManager.EnqueueOperationAllMain(operation);

            if (!doRender)
            {
                return;
            }

            AddRenderFitToScreenZoom();
        }

        public void BatchLayerOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsAllMain(operations);
            AddRenderFitToScreenZoom();
        }

        public void BatchLayerLowOperationRequested(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsLow(operations);
            var setting = _layersSettingsHelper.CreateRenderSettingForLow(_imageStorage.ImageState);
            _processingManager.AddRenderOperationLow(setting);
        }

        /// <summary>
        /// Blocks until both the fit-to-screen and zoom queues have run the operations and their
        /// renders. The same pause instance goes into both queues, and each run signals the
        /// countdown once.
        /// </summary>
        public void LayerOperationsWaitRender(IEnumerable<ProcessingOperation> operations)
        {
            _processingManager.EnqueueOperationsAllMain(operations);
            var settingFitToScreen = _layersSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState, ProcessingRenderEnum.LayerOperationsWaitRender, _imageStorage.ImageState.GetImageSize());
            var settingZoom = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
            AddRenderLayerOperation(settingFitToScreen, settingZoom);

            _countdownEvent.Reset();
            var op = new PauseOperation(TriggerLoadFinished);
            _processingManager.EnqueueOperationFitToScreen(op);
            _processingManager.EnqueueOperationZoom(op);
            _countdownEvent.Wait();
        }

        /// <summary>
        /// The count check means that extra pause callbacks, beyond the two expected, do not signal
        /// the event past zero.
        /// </summary>
        private void TriggerLoadFinished(IProcessingExtended processingFitToScreen)
        {
            if (_countdownEvent.CurrentCount > 0)
            {
                _countdownEvent.Signal();
            }
        }

        #endregion Private mehods

        #region Protected methods
        protected void AddRenderFitToScreenZoom()
        {
            var settingFitToScreen = _layersSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState, ProcessingRenderEnum.ExecuteLayersOperationUsingImageStorage, _imageStorage.ImageState.GetImageSize());
            var settingZoom = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
            AddRenderLayerOperation(settingFitToScreen, settingZoom);
        }

        protected void AddRenderFitToScreenZoom(ProcessingRenderEnum renderEnum)
        {
            var settingFitToScreen = _layersSettingsHelper.CreateRenderSettingForFitToScreen(_imageStorage.ImageState, renderEnum, _imageStorage.ImageState.GetImageSize());
            var settingZoom = _layersSettingsHelper.CreateRenderSettingForZoom(_imageStorage.ImageState);
            AddRenderLayerOperation(settingFitToScreen, settingZoom);
        }

        /// <summary>
        /// The fit-to-screen render is always queued. The zoom render is queued only when the zoom
        /// view can be processed.
        /// </summary>
        private void AddRenderLayerOperation(RenderSetting fitToScreenSetting, RenderSetting zoomSetting)
        {
            _processingManager.AddRenderOperationFitToScreen(fitToScreenSetting);
            if (_layersSettingsHelper.IsCanProcessingZoom(_imageStorage.ImageState))
            {
                _processingManager.AddRenderOperationZoom(zoomSetting);
            }
        }

        public void SetShowColdPixelsBase(bool show)
        {
            Enqueue(new SetShowColdPixelsOperation(show));
        }

        public void SetShowHotPixelsBase(bool show)
        {
            Enqueue(new SetShowHotPixelsOperation(show));
        }

        /// <summary>
        /// True for every filter once the load state is valid. Before that, it is false only for
        /// RAWDevelop.
        /// </summary>
        private bool GetCanApplyRawDevelopChanges(Filters filter)
        {
            if (_imageStorage.ImageState.ImageLoadState.IsValidInitialState)
            {
                return true;
            }

            return filter != Filters.RAWDevelop;
        }

        /// <summary>
        /// Looks only in the current layer. An unknown filter gives false.
        /// </summary>
        private bool IsSharpeningFilter(uint filterID)
        {
            var filter = GetFilterByID(this.CurrentLayer.ID, filterID);
            if (filter == null)
            {
                return false;
            }

            return filter.FilterType == Filters.Sharpening;
        }

        /// <summary>
        /// Resets the filters on image load state change - Fix andThen re-apply.
        /// </summary>
        /// <returns>An re-applied filter (development filter).</returns>
        protected IList<IFilterDTO> ResetFiltersOnImageLoadStateChanged()
        {
            // Temperature and tint are read from the initial image. Every layer's filter tree is
            // walked to reset those defaults, and a single SetEffectContextOperation then hands
            // the processing side each layer's image source keyed by layer ID.
            var reApplyFilters = new List<IFilterDTO>();

            var temperatureTint = _image.GetTemperatureTintForImage();

            var dictionaryLayers = new Dictionary<uint, MiplImage>();

            for (int i = 0; i < _layers.Count; i++)
            {
                var layer = _layers[i];

                dictionaryLayers.Add(layer.ID, layer.ImageSource);

                for (int j = 0; j < layer.FiltersGroup.Filters.Count; j++)
                {
                    IFilterDTO filter = layer.FiltersGroup.Filters[j];
                    SetEffectContext(layer, filter, temperatureTint, reApplyFilters.Add);
                }
            }

            EnqueueWithoutRender(new SetEffectContextOperation(dictionaryLayers));

            return reApplyFilters;
        }

        /// <summary>
        /// Sub-filters are visited first. A DodgeBurnWithColor filter reports its parent for
        /// re-applying, which is null for a top-level one. A WhiteBalance filter reports itself.
        /// </summary>
        private void SetEffectContext(ILayer layer, IFilterDTO filter, TemperatureTintData data, Action<IFilterDTO> update, IFilterDTO parent = null)
        {
            if (filter.SubFilters != null)
            {
                for (int i = 0; i < filter.SubFilters.Count; i++)
                {
                    SetEffectContext(layer, filter.SubFilters[i], data, update, filter);
                }
            }

            if (filter.FilterType == Filters.DodgeBurnWithColor)
            {
                // fix
                ResetTemperateureTintForFilter(layer, filter, data);
                var dcpEffect = GetDcpEffect(filter, layer.IsRaw);
                SetDefaultDcp(dcpEffect);

                // re-apply
                update.Invoke(parent);
            }

            if (filter.FilterType == Filters.WhiteBalance)
            {
                // fix
                ResetTemperateureTintForFilter(layer, filter, data);
                
                // re-apply
                update.Invoke(filter);
            }
        }

        /// <summary>
        /// Each default moves to the image's value. A value the user had changed is restored and
        /// sent. An unchanged value follows the new default in the model only. Both effects must
        /// exist, because a missing one makes the lookup return null and the access throw.
        /// </summary>
        private void ResetTemperateureTintForFilter(ILayer layer, IFilterDTO filter, TemperatureTintData data)
        {
            var targetDefault = data.Temperature;
            var effect = GetEffectByName(filter.Effects, "Temperature");

            var prevValue = effect.Value;
            var wasChange = effect.IsEffectChanged();

            ResetRawDevelopEffectUIValue(effect, targetDefault);

            if (wasChange)
            {
                effect.Value = prevValue;
                InternalSetEffectParameter(effect, effect.Value, false);
            }

            targetDefault = data.Tint;

            effect = GetEffectByName(filter.Effects, "Tint");

            prevValue = effect.Value;
            wasChange = effect.IsEffectChanged();

            ResetRawDevelopEffectUIValue(effect, targetDefault);

            if (wasChange)
            {
                effect.Value = prevValue;
                InternalSetEffectParameter(effect, effect.Value, false);
            }
        }

        /// <summary>
        /// The raw value is converted to model units, and it becomes both the default and the
        /// current value.
        /// </summary>
        private void ResetRawDevelopEffectUIValue(EffectDTO effect, float value)
        {
            effect.Default = effect.ConverterToModel(value, effect);
            effect.Value = effect.Default;
        }

        /// <summary>
        /// Matches on ParamName, not EffectName, and returns null when nothing matches.
        /// </summary>
        private EffectDTO GetEffectByName(IList<IEffectDTO> effects, string effectName)
        {
            for (int i = 0; i < effects.Count; i++)
            {
                var effect = effects[i];
                if (effect.ParamName == effectName)
                {
                    return (EffectDTO)effect;
                }
            }

            return null;
        }

        protected MiplImageLoadStateEnum GetCurrentLoadState()
        {
            return _image.GetLoadState();
        }
        
        /// <summary>
        /// Disposes the image stored by AddInitialImageLayer and clears the reference, so repeated
        /// calls do nothing.
        /// </summary>
        public virtual void Dispose()
        {
            _image?.Dispose();
            _image = null;
        }
        #endregion Protected methods
    }
}
