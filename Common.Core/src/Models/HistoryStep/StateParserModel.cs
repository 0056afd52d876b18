/*
 * Reads document-level settings from a history step's root dictionary: orientation, preferred
 * canvas size taken from the first stored layer, and the crop description. Crop values are
 * collected by key, truncated to integers, and converted from the document's coordinate system
 * into the app's crop adjustment through CropDataConverter.
 */
using Common.Core.DataModels;
using Common.Core.Helpers;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Document;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;
using System;
using System.Drawing;

namespace Common.Core.Models.HistoryStep {
    public class StateParserModel {
        public ImageOrientationEnum GetImageOrientation(DictionaryNode rootNode) {
            int orientation = (int)rootNode.GetValueLongNode("kMPHistoryDictionaryOrientationKey");
            // Values outside the enum become Undefined instead of an undefined enum value.
            if (!Enum.IsDefined(typeof(ImageOrientationEnum), orientation)) {
                return ImageOrientationEnum.Undefined;
            }
            return (ImageOrientationEnum)orientation;
        }

        public Size GetPreferredCanvasSize(DictionaryNode rootNode) {
            var layers = rootNode.GetArrayNode("Layers");
            // The size comes only from the first entry of the Layers array, where it is stored as
            // a string.
            DictionaryNode layer = layers[0] as DictionaryNode;
            string value = layer.GetValueStringNode("PreferredCanvasSize");
            Size size = CommonHelper.ParseSizeFromString(value);
            return size;
        }

        public ICropAdjustment GetCropDescription(DictionaryNode rootNode) {
            // Stays null when the step has no CropDescription.
            ICropAdjustment result = null;
            DictionaryNode cropDescrition = rootNode.GetDictionaryNode("CropDescription");
            if (cropDescrition != null) {
                Size cropSize = new Size();
                Point cropLocation = new Point();
                Size imageSize = new Size();
                double cropAngle = 0;
                // Aspect-ratio keys and unknown keys are ignored, and missing keys leave zero.
                // Real values are truncated toward zero, so 120.7 becomes 120. Keys must match the
                // stored spelling, including "Widht".
                foreach (var item in cropDescrition) {
                    switch (item.Key) {
                        case "aspectRatioHeight":
                            break;
                        case "aspectRatioWidht":
                            break;
                        case "cropRectHeight":
                            cropSize.Height = (int)((item.Value as RealNode).Value);
                            break;
                        case "cropRectWidht":
                            cropSize.Width = (int)((item.Value as RealNode).Value);
                            break;
                        case "cropRectX":
                            cropLocation.X
                                = (int)((item.Value as RealNode).Value);
                            break;
                        case "cropRectY":
                            cropLocation.Y = (int)((item.Value as RealNode).Value);
                            break;
                        case "imageSizeHeight":
                            imageSize.Height = (int)((item.Value as RealNode).Value);
                            break;
                        case "imageSizeWidht":
                            imageSize.Width = (int)((item.Value as RealNode).Value);
                            break;
                        case "rotation":
                            // Kept as a double in document units and converted later.
                            cropAngle = (item.Value as RealNode).Value;
                            break;
                    }
                }
                result = GetCropAdjustment(cropSize, cropLocation, imageSize, cropAngle);
            }
            return result;
        }

        /// <summary>
        /// The location is converted with the raw document angle, not the converted one, and the
        /// centre is then derived from the converted location and the crop size.
        /// </summary>
        private static CropAdjustment GetCropAdjustment(Size cropSize, Point cropLocation, Size imageSize, double cropAngle) {
            double angle = CropDataConverter.AngleConvertFromDocument(cropAngle);
            //convert crop location from document system to app system
            Point point = CropDataConverter.CropLocationFromDocument(cropAngle, cropLocation, imageSize, cropSize);
            Point location = CropDataConverter.GetCenterCrop(cropSize, point);
            return new CropAdjustment {
                CropAngle = angle,
                CropLocation = point,
                CropSize = cropSize,
                CropCenter = location
            };
        }
    }
}
