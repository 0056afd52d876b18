/*
 * Runs a batch, one set after another. A set is merged through the engine with the batch's merge
 * settings (a set of one photo becomes a single-image HDR, as in the editor) and then built on a
 * processing of its own through the base model's steps: the image layer, then an adjustment layer
 * above it with its opacity and amount, the develop filter with the preset's develop values, the
 * preset's other active filters and its amount, and the sharpening the export parameters ask for.
 * Each layer is enqueued before anything that names it, and every ID comes from the base model's
 * number generator. Last comes the export, which writes the set's file and disposes the
 * processing; the run waits for it on the base model's reset event. Each set gets a file of its
 * own in the output folder, named after its main (middle) exposure, with a number added when the
 * name is taken there or by an earlier set of the run. Cancelling stops a merge in progress and
 * the wait, and no further set is started. A set that cannot be merged or whose export fails is
 * reported, and the run goes on to the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Aurora.Core.Documents;
using Common.Core.Containers.Models;
using Common.Core.DataModels;
using Common.Core.Models.BatchProcessing.Base;
using Common.Core.Operations.Layers;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.BatchProcessing.Models
{
    public class BatchProcessingModel : BatchProcessingBaseModel
    {
        private readonly BatchSettingsHelper _settingsHelper = new BatchSettingsHelper();

        /// <summary>
        /// The processing reads only the histogram colour and the preset extensions from these;
        /// an export renders no histogram.
        /// </summary>
        private readonly ProcessingSettings _processingSettings =
            new ProcessingSettings(Color.Empty, AppSettings.PresetFileExtension, AppSettings.PresetGroupFileExtension);

        /// <summary>
        /// Reports the index of each set as it is started.
        /// </summary>
        /// <returns>The sets that could not be merged or written, in batch order.</returns>
        public List<BatchImageSet> Run(BatchSettings settings, IProgress<int> progress, CancellationToken token)
        {
            var failed = new List<BatchImageSet>();
            var usedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var sets = settings.Sets.ToList();

            for (var index = 0; index < sets.Count && !token.IsCancellationRequested; index++)
            {
                progress?.Report(index);
                var (image, parameters) = PrepareSet(sets[index], settings, usedPaths, token);
                if ((image == null || !ProcessSet(image, settings, parameters, token)) && !token.IsCancellationRequested)
                {
                    failed.Add(sets[index]);
                }
            }

            return failed;
        }

        /// <summary>
        /// Merges the set and chooses its file: in the export parameters' folder and format, at
        /// the size their resize asks for from the merged image's size. Gives no image, and no
        /// parameters, when the files cannot be merged or the batch is cancelled; a path handed
        /// out is added to usedPaths.
        /// </summary>
        internal (MiplImage Image, ExportParameters Parameters) PrepareSet(BatchImageSet set, BatchSettings settings,
            ISet<string> usedPaths, CancellationToken token)
        {
            var sortedPaths = HdrWrapper.SortPathsByEV(set.Paths.ToList());
            var mergeSettings = CreateMergeSettings(settings.HdrSettings, sortedPaths.Count);
            var loader = new HdrImageLoader();
            using (token.Register(() => mergeSettings.Cancel = true))
            {
                loader.LoadImage(sortedPaths, mergeSettings, null);
            }

            if (loader.Image == null)
            {
                return (null, null);
            }

            // The main exposure, as the loader and the document take it.
            var mainPath = sortedPaths[(sortedPaths.Count - 1) / 2].Key;
            var template = settings.ExportParameters;
            var parameters = template.Clone();
            var name = Path.GetFileNameWithoutExtension(mainPath);
            parameters.ExportFileName = name;
            for (var number = 2; File.Exists(parameters.ExportFilePath) || usedPaths.Contains(parameters.ExportFilePath); number++)
            {
                parameters.ExportFileName = string.Format("{0} ({1})", name, number);
            }

            usedPaths.Add(parameters.ExportFilePath);
            parameters.FilePathOriginalMiddle = mainPath;

            var size = ImageResizer.Resize(template.ResizeType, loader.Image.GetSize(), template.Width, template.Height);
            parameters.Width = size.Width;
            parameters.Height = size.Height;
            return (loader.Image, parameters);
        }

        /// <summary>
        /// The set is merged against its middle exposure.
        /// </summary>
        private static HDRSettingWrapper CreateMergeSettings(HDRSettings settings, int imagesCount)
        {
            return new HDRSettingWrapper
            {
                Alignment = settings.IsAlignment,
                ChromaticAberrations = settings.IsChromaticAberrationRemoval,
                Deghost = settings.IsGhostReduction,
                DeghostAmount = (int)settings.Amount,
                DeghostReferenceImageIndex = (imagesCount - 1) / 2,
                Denoise = settings.IsDenoiseEnabled,
                SingleImageHDR = settings.SingleImageHDR
            };
        }

        /// <summary>
        /// Returns when the export has written the file, has failed (false; the processing it
        /// leaves is disposed) or the batch is cancelled; a cancelled export still finishes on the
        /// processing's own thread.
        /// </summary>
        private bool ProcessSet(MiplImage image, BatchSettings settings, ExportParameters parameters, CancellationToken token)
        {
            var processing = new Processing(ProcessingTypeEnum.PROCESSING_SRC_SAVE, _processingSettings, null);

            var imageLayerID = _numberGenerator.GetNextID();
            processing.EnqueueOperation(new AddImageLayerOperation(image, imageLayerID));
            var layerID = _numberGenerator.GetNextID();
            processing.EnqueueOperation(new AddAdjustmentLayerOperation(layerID));

            SetLayerProperties(processing, layerID);
            AddDevelopLayer(processing, image, settings.Preset, layerID);
            if (settings.Preset != null)
            {
                AddPresetToPrecessing(processing, settings.Preset, image, layerID);
                SetPresetAmount(processing, settings.PresetAmount, layerID);
            }

            AddSharpenFilter(processing, image, parameters.SharpenType, image.GetIsRaw(), layerID);

            var renderSetting = _settingsHelper.CreateRenderSetting(image.GetSize(), new Size(parameters.Width, parameters.Height));
            _manualReset.Reset();
            var failed = false;
            processing.EnqueueOperation(new ExportImageOperation(parameters.CreateMiplExportParameters(null),
                renderSetting.ImageProcessorSettings, _manualReset.Set, () =>
                {
                    failed = true;
                    processing.Dispose();
                    _manualReset.Set();
                }));
            WaitHandle.WaitAny(new[] { _manualReset.WaitHandle, token.WaitHandle });
            return !failed;
        }
    }
}
