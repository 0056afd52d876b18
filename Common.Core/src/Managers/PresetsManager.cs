/*
 * Creates presets from the current layer's filter group and runs the background generation of
 * their preview thumbnails. A new preset is a clone of the current layer's filters, with the DCP
 * effect's data optionally blanked. It is stored with the layer's opacity, reported back to the
 * layer and announced through PresetAdded. Previews come from a QueuePresetsUpdate model that is
 * replaced under _queueLock whenever the layer or group changes, and the old model is stopped
 * first. Every replacement shares the same preview cache queue, and preview requests made before
 * any model exists are ignored.
 */
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Core.Services;
using Common.Infrastructure.Logics;
using Prism.Events;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Media.Imaging;

namespace Common.Core.Managers
{
    public class PresetsManager : IDisposable
    {
        #region Private Parameters
        private IEventAggregator _eventAggregator;
        private IProcessingManager _processingManager;
        private ILayersManager _layersManager;
        private INumberGeneratorService _numberGenerator;
        private PresetsStorage _storage;
        /// <summary>
        /// Serializes LayerChanged and GroupChanged, so stopping one preview model and installing
        /// the next never interleave.
        /// </summary>
        private object _queueLock = new object();
        private QueuePresetsUpdate _model;
        private ProcessingSettings _processingSettings;

        /// <summary>
        /// Created once and handed to every QueuePresetsUpdate, so the cache survives each model
        /// replacement.
        /// </summary>
        private readonly ConcurrentQueue<BitmapSource> _previewCache;
        #endregion

        #region Public Methods
        public PresetsManager(IProcessingManager processingManager, ILayersManager layersManager, INumberGeneratorService numberGenerator, PresetsStorage storage, ProcessingSettings processingSettings)
        {
            if (processingSettings == null)
            {
                throw new Exception("ProcessingSettings is null");
            }
            _processingSettings = processingSettings;
            _storage = storage;
            _processingManager = processingManager;
            _layersManager = layersManager;
            _numberGenerator = numberGenerator;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            _previewCache = new ConcurrentQueue<BitmapSource>();
        }

        /// <summary>
        /// Returns null when there is no current layer, the clone fails or storage returns null.
        /// Otherwise it returns a clone of the stored preset rather than the stored instance.
        /// </summary>
        internal IFiltersGroupDTO AddNewPreset(string newPresetName, bool saveDcp = true)
        {
            var currentLayer = _layersManager.CurrentLayer;
            if (currentLayer == null)
            {
                return null;
            }
            var clonePreset = _layersManager.CloneFiltersGroupForNewPreset(currentLayer.ID);

            if (clonePreset == null)
                return null;

            // The DCP data is blanked on clonePreset before it goes to storage.
            if (!saveDcp)
                RemoveDcp(clonePreset, currentLayer);

            // The cast through object converts the storage result to the concrete FiltersGroupDTO.
            // It throws InvalidCastException if storage returns any other non-null type.
            var newPreset = (FiltersGroupDTO)(object)_storage.AddNewPreset(newPresetName, clonePreset, currentLayer.Opacity);
            if (newPreset == null)
            {
                return null;
            }

            // The layer is told about the stored preset first, and PresetAdded is published
            // afterwards.
            currentLayer.PresetCreated(newPreset);
 
            PresetAddedParamters evParams = new PresetAddedParamters(newPreset);
            _eventAggregator.GetEvent<PresetAdded>().Publish(evParams);
            return (IFiltersGroupDTO)newPreset.Clone();
        }

        private void RemoveDcp(IFiltersGroupDTO clonePreset, ILayer layer)
        {
            // GetDcpEffect picks the effect using layer.IsRaw. If there is no DCP effect, there is
            // nothing to blank.
            var dcpEffect = _layersManager.GetDcpEffect(clonePreset, layer.IsRaw);
            if (dcpEffect == null)
                return;
            dcpEffect.OptionalData = String.Empty;
            dcpEffect.OptionalDataInfo = String.Empty;
        }

        public bool IsDcpPresentInCurrentFilters()
        {
            var layer = _layersManager.CurrentLayer;
            if (layer == null)
                return false;

            // True only when the DCP effect exists and its OptionalData is a non-empty string; a
            // missing effect or non-string data gives false.
            return !string.IsNullOrEmpty(_layersManager.GetDcpEffect(layer.FiltersGroup, layer.IsRaw)?.OptionalData as string);
        }

        internal void GetPreviewImage(IFiltersGroupDTO preset)
        {
            _model?.GetPreviewImage(preset);
        }

        internal void GetPreviewImage(IEnumerable<IFiltersGroupDTO> presets)
        {
            _model?.GetPreviewImage(presets);
        }

        /// <summary>
        /// After Dispose, _processingManager is null, so layer changes are ignored from then on.
        /// </summary>
        internal void LayerChanged(ILayer layer)
        {
            if (_processingManager == null)
                return;

            lock (_queueLock)
            {
                StopUpdatePresetPreview();

                // A null layer only stops the running previews and starts none.
                if (layer == null || _processingManager == null)
                    return;

                // A fresh model is built for each layer from the layers manager's current
                // ImageStorage. InitUpdatePreview then starts previews for that layer.
                _model = new QueuePresetsUpdate(_processingManager, _layersManager, _layersManager.ImageStorage, _numberGenerator, _storage, _processingSettings, _previewCache);

                _model.InitUpdatePreview(layer);
            }
        }

        internal void GroupChanged(ILayer layer)
        {
            if (_processingManager == null)
                return;

            lock (_queueLock)
            {
                StopUpdatePresetPreview();

                if (layer == null || _processingManager == null)
                    return;

                _model = new QueuePresetsUpdate(_processingManager, _layersManager, _layersManager.ImageStorage, _numberGenerator, _storage, _processingSettings, _previewCache);
                _model.InitUpdatePreview(layer);
            }
        }

        public void StopUpdatePresetPreview()
        {
            _model?.StopUpdatePresetPreview();
        }

        /// <summary>
        /// References are cleared before stopping previews, so later LayerChanged or GroupChanged
        /// calls return early.
        /// </summary>
        public void Dispose()
        {
            lock (_queueLock)
            {
                _processingManager = null;
                _layersManager = null;
                _storage = null;
                _numberGenerator = null;

                StopUpdatePresetPreview();
            }
        }
        #endregion Public Methods
    }
}
