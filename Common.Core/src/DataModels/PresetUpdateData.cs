/*
 * Gathers in one read-only object everything needed to apply a preset: the processing, storage,
 * layer and number services, the id of the selected layer, a processing copy, the preset group
 * itself, and the size and rectangle to process. All values are fixed once the constructor runs.
 */
using System.Drawing;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels
{
    public class PresetUpdateData
    {
        public IProcessingManager ProcessingManager { get; }
        public IImageStorage ImageStorage { get; }
        public ILayersManager LayersManager { get; }
        public IProcessing CopyProcessing { get; }
        public uint IdLayerSelect { get; }
        public INumberGeneratorService NumberGenerator { get; }
        public IFiltersGroupDTO Preset { get; }
        public Size ImageProcessingSize { get; }
        public Rectangle ImageProcessingRect { get; }

        /// <summary>
        /// The parameter order differs from the property order, with numberGenerator coming before
        /// idLayerSelect. Callers must pass arguments by position to match this signature and not
        /// the property list.
        /// </summary>
        public PresetUpdateData(IProcessingManager processingManager, IImageStorage imageStorage,
            ILayersManager layersManager, INumberGeneratorService numberGenerator,
            uint idLayerSelect, IProcessing copyProcessing, IFiltersGroupDTO preset, Size imageProcessingSize,
            Rectangle imageProcessingRect)
        {
            this.ProcessingManager = processingManager;
            this.ImageStorage = imageStorage;
            this.NumberGenerator = numberGenerator;
            this.LayersManager = layersManager;
            this.IdLayerSelect = idLayerSelect;
            this.CopyProcessing = copyProcessing;
            this.Preset = preset;
            ImageProcessingSize = imageProcessingSize;
            ImageProcessingRect = imageProcessingRect;
        }
    }
}
