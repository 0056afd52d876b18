/*
 * Carries what applying a history step produces: mask IDs to refresh, active layer and its
 * position, orientation, crop and preferred canvas size; only this assembly sets it.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Core.Models.History {
    public class SetHistoryStepResult {
        public List<uint> UpdateMaskPreviewLayoutList { get; internal set; }
        public int CurrentLayerPos { get; internal set; }
        public ImageOrientationEnum ImageOrientation { get; internal set; }
        public ICropAdjustment CropAdjustment { get; internal set; }
        public ILayer CurrentLayer { get; internal set; }
        public Size PreferredCanvasSize { get; internal set; }
    }
}
