/*
 * Renders preset preview thumbnails for one layer on a background task. InitUpdatePreview creates
 * the pending list, the wake-up event and a cancellation token, then starts a loop. The loop
 * builds one PresetsUpdateModel and sleeps until an Enqueue call adds presets under _queueLock and
 * sets the event. Each pass takes the whole pending list, renders every preset, stores each image
 * in the shared preview cache and publishes it as UpdatePresetPreview through the Prism event
 * aggregator. StopUpdatePresetPreview cancels the token, stops the model and sets the event so
 * that the sleeping loop wakes and exits. Init must run before any Enqueue or Stop, because it
 * creates the list and the event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;
using Common.Core.Services;
using Common.Infrastructure.Logics;
using Prism.Events;

namespace Common.Core.Models
{
    /// <summary>
    /// Модель управления режимом Предпросмотра результатов обработки для пресетов
    /// </summary>
    public class QueuePresetsUpdate
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IProcessingManager _processingManager;
        private readonly IImageStorage _imageStorage;
        private ILayersManager _layersManager;
        private readonly INumberGeneratorService _numberGenerator;
        private PresetsUpdateModel _presetsUpdateModel;
        private readonly PresetsStorage _storage;
        /// <summary>
        /// Presets waiting to render; read and written only under _queueLock.
        /// </summary>
        private List<IFiltersGroupDTO> _presetsUpdates;
        /// <summary>
        /// Set when presets are added or on stop; the loop resets it before each pass.
        /// </summary>
        private ManualResetEventSlim _updateEnqueued;
        private CancellationTokenSource _cancelToken;
        private readonly object _queueLock = new object();
        private readonly ProcessingSettings _processingSettings;
        /// <summary>
        /// Shared with the caller. It is filled in render order and drained by the list overload of
        /// Enqueue.
        /// </summary>
        private readonly ConcurrentQueue<BitmapSource> _previewCache;

        /// <summary>
        /// Конструктор
        /// </summary>
        public QueuePresetsUpdate(IProcessingManager processingManager,
            ILayersManager layersManager,
            IImageStorage imageStorage,
            INumberGeneratorService numberGenerator,
            PresetsStorage storage,
            ProcessingSettings processingSettings,
            ConcurrentQueue<BitmapSource> previewCache)
        {
            // processingSettings is the only argument that is checked for null.
            _processingSettings = processingSettings ?? throw new ArgumentNullException(nameof(processingSettings));
            _storage = storage;
            _processingManager = processingManager;
            _layersManager = layersManager;
            _imageStorage = imageStorage;
            _numberGenerator = numberGenerator;
            // The aggregator comes from the static event container rather than from the
            // constructor.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _previewCache = previewCache;
        }

        /// <summary>
        /// Обновить миниатюры пресетов для заданного слоя
        /// </summary>
        /// <param name="layer">Слой</param>
        internal void InitUpdatePreview(ILayer layer)
        {
            if (layer is null)
            {
                return;
            }

            Init(layer.ID);
        }

        /// <summary>
        /// Поставить в очередь пресет для обновления его миниатюры
        /// </summary>
        /// <param name="preset">Пресет</param>
        internal void GetPreviewImage(IFiltersGroupDTO preset)
        {
            Enqueue(preset);
        }
        
        /// <summary>
        /// Поставить в очередь пресеты для обновления их миниатюры
        /// </summary>
        /// <param name="presets">Пресеты</param>
        internal void GetPreviewImage(IEnumerable<IFiltersGroupDTO> presets)
        {
            Enqueue(presets);
        }

        /// <summary>
        /// Выключить режим обновления миниатюр пресетов
        /// </summary>
        internal void StopUpdatePresetPreview()
        {
            _layersManager = null;
            // The token is cancelled before the event is set, so the loop sees the cancellation as
            // soon as it wakes.
            _cancelToken?.Cancel();
            _presetsUpdateModel?.StopUpdate();
            _updateEnqueued.Set();
        }

        private void Enqueue(IFiltersGroupDTO preset)
        {
            lock (_queueLock)
            {
                _presetsUpdates.Add(preset);
            }

            _updateEnqueued.Set();
        }
        
        private void Enqueue(IEnumerable<IFiltersGroupDTO> presets)
        {
            lock (_queueLock)
            {
                foreach (var preset in presets)
                {
                    // Cached images are matched to presets only by position: the n-th image
                    // dequeued is shown for the n-th preset. Every preset is still queued for a
                    // fresh render. For example, with 3 cached images and 5 presets, the first 3
                    // presets show cached images at once and all 5 are queued.
                    if (_previewCache.TryDequeue(out var preview)) //если получилось, то сразу показываем превью пресета из кэша
                    {
                        RaiseUpdatePresetPreview(preset.Uuid, preview);
                    }
                    _presetsUpdates.Add(preset);
                }
            }
            
            // Cached images beyond the number of presets are thrown away, so the renders that
            // follow refill an empty cache.
            while (!_previewCache.IsEmpty)
            {
                _previewCache.TryDequeue(out _);
            }

            _updateEnqueued.Set();
        }

        private void Init(uint layerID)
        {
            _cancelToken = new CancellationTokenSource();
            var token = _cancelToken.Token;
            _presetsUpdates = new List<IFiltersGroupDTO>();
            _updateEnqueued = new ManualResetEventSlim();
            // The task is started and not awaited, so Init returns at once.
            var task = new Task(() =>
            {
                RunQueue(layerID, token);
            });
            task.Start();
        }

        private void RunQueue(uint layerID, CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }

            // CreateModel returns null once a model exists, so only the first Init on an instance
            // runs a loop; later tasks end immediately.
            var model = CreateModel(layerID);
            if (model is null)
            {
                return;
            }

            if (token.IsCancellationRequested)
            {
                model.StopUpdate();
                return;
            }

            do
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Reset follows Wait. Presets added in between are not lost, because the pass
                // copies the whole list, and a Set that arrives after the Reset causes one more
                // pass.
                _updateEnqueued.Wait(); // ждем новые элементы
                _updateEnqueued.Reset();
                if (token.IsCancellationRequested)
                {
                    return;
                }

                UpdatePresetsPreviews(model, token);
            }
            while (!token.IsCancellationRequested);
        }

        private void UpdatePresetsPreviews(PresetsUpdateModel model, CancellationToken token)
        {
            var listCopy = new List<IFiltersGroupDTO>();
            lock (_queueLock)
            {
                // The list is copied and cleared under the lock, so Enqueue is never blocked
                // during slow renders.
                _presetsUpdates.ForEach(preset => listCopy.Add(preset));
                _presetsUpdates.Clear();
            }

            UpdatePresets(model, listCopy, token);
        }

        private void UpdatePresets(PresetsUpdateModel model, List<IFiltersGroupDTO> list,
            CancellationToken token)
        {
            // Обновляем миниатюры всех элементов
            foreach (var preview in list)
            {
                var uuid = preview.Uuid;

                // Cancellation is checked around every step, so a stop takes effect within at most
                // one render.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var image = model.GetPreviewImage(preview);

                if (token.IsCancellationRequested)
                {
                    return;
                }

                // Images go into the cache in render order, which is the order the list overload
                // of Enqueue relies on when it pairs them with presets.
                _previewCache.Enqueue(image); //помещаем в кэш даже с пустой картинкой, чтобы не пересчитывать пресет повторно

                if (token.IsCancellationRequested)
                {
                    return;
                }

                RaiseUpdatePresetPreview(uuid, image);

                if (token.IsCancellationRequested)
                {
                    return;
                }
            }
        }

        private PresetsUpdateModel CreateModel(uint idLayerSelect)
        {
            // At most one PresetsUpdateModel is created per instance, and StartUpdate runs for it
            // only once.
            if (_presetsUpdateModel is not null)
            {
                return null;
            }

            _presetsUpdateModel = new PresetsUpdateModel(_processingManager, _imageStorage, _layersManager,
                _numberGenerator, _processingSettings);
            _presetsUpdateModel.StartUpdate(idLayerSelect);
            return _presetsUpdateModel;
        }
        
        private void RaiseUpdatePresetPreview(string uuid, BitmapSource preview)
        {
            // Null previews are cached but never published.
            if (preview is not null)
            {
                _eventAggregator.GetEvent<UpdatePresetPreview>().Publish(
                    new PresetUpdatePreviewParameters(uuid, preview));
            }
        }
    }
}
