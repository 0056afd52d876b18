/*
 * The layers panel's side of the current document's layer stack. It hooks the document that
 * NewDocumentCreated brings, or the one current when the model is made. It hears the layer changes
 * that the document's UIController raises and hands each on through its own events, by layer ID. A
 * new document is announced as LayersUpdated, followed by its current layer and layout. A history
 * step sets the layers' visibility without the controller, so after each step every layer's
 * visibility is handed on again. The current layer and layout, luminosity mask requests and the
 * brush module's state come from the application-wide events. Requests (select, opacity, move,
 * luminosity mask) go to the document's ILayersService by layer ID. Changes raised on another
 * thread are passed to the thread that made the model, in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Media.Imaging;
using Aurora.Core.Documents;
using Common.Core.Controllers;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Events.HistoryEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using MiplWrapper;
using Prism.Events;

namespace Aurora.Layers.Models
{
    public class LayersModel
    {
        #region Events
        public event Action LayersUpdated;
        public event Action<ILayer> CurrentLayerChanged;
        public event Action<ILayout> CurrentLayoutChanged;
        public event Action<ILayer, uint> LayerAdded;
        public event Action<uint> LayerRemoved;
        public event Action<uint, uint> LayerMoved;
        public event Action<uint, double> LayerOpacityChanged;
        public event Action<uint, BlendModeEnum> LayerBlendModeChanged;
        public event Action<uint, LayerEnabledEnum> LayerEnabledChanged;
        public event Action<uint, string> LayerNameChanged;
        public event Action<uint, BitmapSource> LayerMaskChanged;
        public event Action<uint> CreateLuminosityMask;
        public event Action IsBrushModeChanged;
        #endregion

        #region Fields
        private readonly SynchronizationContext _context;
        private readonly int _ownerThreadId;
        private IImageDocument _document;
        private UIController _uiController;
        #endregion

        /// <summary>
        /// True while the brush module is shown.
        /// </summary>
        public bool IsBrushMode { get; private set; }

        private ILayersService LayersService => _document?.LayersService;

        public LayersModel()
        {
            _context = SynchronizationContext.Current;
            _ownerThreadId = Thread.CurrentThread.ManagedThreadId;

            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
            eventAggregator.GetEvent<CurrentLayerChanged>().Subscribe(OnCurrentLayerChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<CurrentLayoutChanged>().Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<CreateLuminosityMaskEvent>().Subscribe(OnCreateLuminosityMask, ThreadOption.UIThread);
            eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModule, ThreadOption.UIThread);
            eventAggregator.GetEvent<UserChangedStep>().Subscribe(OnUserChangedStep, ThreadOption.UIThread);

            SetDocument(AuroraImageDocumentContainer.Instance.CurrentImageDocument);
        }

        #region Public methods
        /// <summary>
        /// The document's layers from the background up; none without a document.
        /// </summary>
        public IEnumerable<ILayer> GetLayers()
        {
            return _document?.LayersManager?.Layers ?? Enumerable.Empty<ILayer>();
        }

        public void SetCurrentLayer(uint layerID)
        {
            LayersService?.SetCurrentLayer(layerID);
        }

        public void SetCurrentLayout(uint layoutID)
        {
            LayersService?.SetCurrentLayout(layoutID);
        }

        /// <summary>
        /// Opacity is a fraction from 0 to 1; this one is recorded in the history.
        /// </summary>
        public void SetOpacity(uint layerID, double opacity)
        {
            LayersService?.SetLayerOpacity(layerID, opacity);
        }

        public void PreviewSetOpacity(uint layerID, double opacity)
        {
            LayersService?.PreviewUpdateOpacity(layerID, opacity);
        }

        public void MoveLayer(uint layerID, uint moveOverLayerID)
        {
            LayersService?.MoveLayer(layerID, moveOverLayerID);
        }

        public void AddLuminosityMaskToLayer(uint layerID)
        {
            LayersService?.SetLuminosityMask(layerID);
        }
        #endregion

        #region Private methods
        private void OnNewDocumentCreated(IImageDocument document)
        {
            SetDocument(document);

            LayersUpdated?.Invoke();

            var currentLayer = LayersService?.GetCurrentLayer();
            if (currentLayer != null)
            {
                CurrentLayerChanged?.Invoke(currentLayer);
            }

            var currentLayout = LayersService?.GetCurrentLayout();
            if (currentLayout != null)
            {
                CurrentLayoutChanged?.Invoke(currentLayout);
            }
        }

        /// <summary>
        /// The step's other layer changes came through the controller while it was applied.
        /// </summary>
        private void OnUserChangedStep()
        {
            foreach (var layer in GetLayers())
            {
                LayerEnabledChanged?.Invoke(layer.ID, layer.LayerEnabled);
            }
        }

        private void OnCurrentLayerChanged(ILayer layer)
        {
            CurrentLayerChanged?.Invoke(layer);
        }

        private void OnCurrentLayoutChanged(ILayout layout)
        {
            CurrentLayoutChanged?.Invoke(layout);
        }

        private void OnCreateLuminosityMask(uint layerID)
        {
            CreateLuminosityMask?.Invoke(layerID);
        }

        private void OnNavigationToModule(NavigationToViewEnum module)
        {
            bool isBrushMode = module == NavigationToViewEnum.Brush;
            if (isBrushMode == IsBrushMode)
            {
                return;
            }

            IsBrushMode = isBrushMode;
            IsBrushModeChanged?.Invoke();
        }

        /// <summary>
        /// Leaves the previous document's controller and hooks the new one's.
        /// </summary>
        private void SetDocument(IImageDocument document)
        {
            if (_uiController != null)
            {
                _uiController.LayerAdded -= OnLayerAdded;
                _uiController.LayerRemoved -= OnLayerRemoved;
                _uiController.LayerMoved -= OnLayerMoved;
                _uiController.LayerOpacityChanged -= OnLayerOpacityChanged;
                _uiController.LayerBlendModeChanged -= OnLayerBlendModeChanged;
                _uiController.LayerEnabledChanged -= OnLayerEnabledChanged;
                _uiController.LayerNameChanged -= OnLayerNameChanged;
                _uiController.LayerMaskChanged -= OnLayerMaskChanged;
            }

            _document = document;
            _uiController = (document as AuroraImageDocument)?.UIController;

            if (_uiController != null)
            {
                _uiController.LayerAdded += OnLayerAdded;
                _uiController.LayerRemoved += OnLayerRemoved;
                _uiController.LayerMoved += OnLayerMoved;
                _uiController.LayerOpacityChanged += OnLayerOpacityChanged;
                _uiController.LayerBlendModeChanged += OnLayerBlendModeChanged;
                _uiController.LayerEnabledChanged += OnLayerEnabledChanged;
                _uiController.LayerNameChanged += OnLayerNameChanged;
                _uiController.LayerMaskChanged += OnLayerMaskChanged;
            }
        }

        private void OnLayerAdded(LayerAddedParameters parameters)
        {
            OnOwnerThread(() => LayerAdded?.Invoke(parameters.Layer, parameters.AfterLayerID));
        }

        private void OnLayerRemoved(uint layerID)
        {
            OnOwnerThread(() => LayerRemoved?.Invoke(layerID));
        }

        private void OnLayerMoved(LayerMovedParameters parameters)
        {
            OnOwnerThread(() => LayerMoved?.Invoke(parameters.MovedLayerID, parameters.MovedOverLayerID));
        }

        private void OnLayerOpacityChanged(LayerOpacityChangedParameters parameters)
        {
            OnOwnerThread(() => LayerOpacityChanged?.Invoke(parameters.Layer.ID, parameters.Opacity));
        }

        private void OnLayerBlendModeChanged(LayerBlendModeChangedParameters parameters)
        {
            OnOwnerThread(() => LayerBlendModeChanged?.Invoke(parameters.Layer.ID, parameters.BlendMode));
        }

        private void OnLayerEnabledChanged(ILayer layer)
        {
            OnOwnerThread(() => LayerEnabledChanged?.Invoke(layer.ID, layer.LayerEnabled));
        }

        private void OnLayerNameChanged(LayerNameChangedParameters parameters)
        {
            OnOwnerThread(() => LayerNameChanged?.Invoke(parameters.LayerId, parameters.Name));
        }

        private void OnLayerMaskChanged(MaskChangedParameters parameters)
        {
            OnOwnerThread(() => LayerMaskChanged?.Invoke(parameters.IdLayer, parameters.Image));
        }

        /// <summary>
        /// Runs at once on the owner's thread, or when the model was made on a thread without a
        /// synchronization context; otherwise it is posted there, so the panel's lists change on
        /// their own thread.
        /// </summary>
        private void OnOwnerThread(Action action)
        {
            if (_context == null || Thread.CurrentThread.ManagedThreadId == _ownerThreadId)
            {
                action();
            }
            else
            {
                _context.Post(_ => action(), null);
            }
        }
        #endregion
    }
}
