/*
 * Holds a history snapshot of the layer list, the current layer position, and the crop and
 * orientation applied at that step.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Collections.Generic;

namespace Common.Core.DataModels.History
{
    internal class HistoryLayers
    {
        public List<HistoryLayerInfo> Layers { get; set; }
        public int CurrentLayerPos { get; set; }
        public ICropAdjustment CropAdjustment { get; set; }
        public ImageOrientationEnum ImageOrientation { get; set; }
    }
}
