/*
 * Renders the preview thumbnails of presets applied to one selected layer, one preset at a time
 * on the calling thread. StartUpdate queues a pause on the main processing and blocks until its
 * callback has registered a source processing: a copy of the main image processor that leaves out
 * the effects preset previews skip. GetPreviewImage gives each preset its own copy of that source,
 * lets a PresetUpdateModel build and render the preset on it, and unregisters the copy afterwards.
 * A preview covers the whole current image, fitted into a 200 by 200 thumbnail. StopUpdate
 * releases a blocked StartUpdate and unregisters the source, and previews asked for after it are
 * null.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Operations;
using Common.Infrastructure.Enums;

namespace Common.Core.Models.Presets
{
    public class PresetsUpdateModel
    {
        private static readonly Size PreviewMaxSize = new Size(200, 200);

        /// <summary>
        /// Guards the source processing and the stopped flag, so a copy is never taken from a
        /// source that StopUpdate is unregistering.
        /// </summary>
        private readonly object _sync = new object();
        private readonly IProcessingManager _processingManager;
        private readonly IImageStorage _imageStorage;
        private readonly ILayersManager _layersManager;
        private readonly INumberGeneratorService _numberGenerator;
        private readonly ProcessingSettings _processingSettings;
        /// <summary>
        /// Set once the source processing exists, or on stop.
        /// </summary>
        private readonly ManualResetEventSlim _resetEventSourceProcessing;
        private IProcessing _sourceProcessing;
        private uint _idLayerSelect;
        private bool _isStopped;

        public PresetsUpdateModel(IProcessingManager processingManager, IImageStorage imageStorage,
            ILayersManager layersManager, INumberGeneratorService numberGenerator, ProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings ?? throw new ArgumentNullException(nameof(processingSettings));
            _processingManager = processingManager ?? throw new ArgumentNullException(nameof(processingManager));
            _imageStorage = imageStorage;
            _layersManager = layersManager;
            _numberGenerator = numberGenerator;
            _resetEventSourceProcessing = new ManualResetEventSlim();
        }

        /// <summary>
        /// Blocks until the main queue has reached the pause, so the source holds every edit made
        /// before this call.
        /// </summary>
        public void StartUpdate(uint idLayerSelect)
        {
            _idLayerSelect = idLayerSelect;
            _resetEventSourceProcessing.Reset();
            _processingManager.EnqueueOperationMain(new PauseOperation(CreateSourceProcessing));
            _resetEventSourceProcessing.Wait();
        }

        /// <summary>
        /// Blocks until the preset's render has finished; null when updates have stopped or never
        /// started.
        /// </summary>
        public BitmapSource GetPreviewImage(IFiltersGroupDTO preset)
        {
            IProcessing copyProcessing;
            lock (_sync)
            {
                if (_isStopped || _sourceProcessing == null)
                {
                    return null;
                }

                copyProcessing = _processingManager.CreateCopyProcessing((IProcessingExtended)_sourceProcessing,
                    ProcessingTypeEnum.PresetRendering, _processingSettings);
            }

            var imageRect = new Rectangle(Point.Empty, _imageStorage.ImageInfo.CurrentImageSize);
            var presetUpdateData = new PresetUpdateData(_processingManager, _imageStorage, _layersManager,
                _numberGenerator, _idLayerSelect, copyProcessing, preset, GetPreviewSize(imageRect.Size), imageRect);

            var image = new PresetUpdateModel(_processingManager, presetUpdateData).GetPreviewImage();

            _processingManager.UnregisterProcessing(copyProcessing);
            return image;
        }

        public void StopUpdate()
        {
            lock (_sync)
            {
                _isStopped = true;
                if (_sourceProcessing != null)
                {
                    _processingManager.UnregisterProcessing(_sourceProcessing);
                    _sourceProcessing = null;
                }
            }

            _resetEventSourceProcessing.Set();
        }

        /// <summary>
        /// Runs on the main processing's thread. Nothing is made once StopUpdate has run.
        /// </summary>
        private void CreateSourceProcessing(IProcessingExtended processingMain)
        {
            lock (_sync)
            {
                if (!_isStopped)
                {
                    var processor = processingMain.CopyMiplImageProcessorForPreview(PresetUpdateModel.ListNoRenderEffects);
                    _sourceProcessing = new Common.Core.Processing.Processing(processor, ProcessingTypeEnum.PresetRendering,
                        _processingSettings, processingMain.FlipRotateInfo);
                    _processingManager.RegisterProcessing(_sourceProcessing);
                }
            }

            _resetEventSourceProcessing.Set();
        }

        /// <summary>
        /// Keeps the proportions and never enlarges: a 6000x4000 image gives 200x133, a 150x100
        /// image stays 150x100.
        /// </summary>
        private static Size GetPreviewSize(Size imageSize)
        {
            if (imageSize.Width <= 0 || imageSize.Height <= 0)
            {
                return imageSize;
            }

            var scale = Math.Min(1.0, Math.Min((double)PreviewMaxSize.Width / imageSize.Width,
                (double)PreviewMaxSize.Height / imageSize.Height));
            return new Size(Math.Max(1, (int)Math.Round(imageSize.Width * scale)),
                Math.Max(1, (int)Math.Round(imageSize.Height * scale)));
        }
    }
}
