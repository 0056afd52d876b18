/*
 * The tone curves filter: one curve for all channels and one each for red, green and blue, each
 * kept as optional data (the gray adjuster followed by the knots' x and y). It also hands on the
 * document's curve histograms, the current ones and each new set the document renders.
 */
using System;
using Aurora.Filters.Models.Effects;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Filters
{
    public class Curves : FilterModel
    {
        public event Action<HistogramImages> HistogramImagesChanged;

        public Curves(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
            : base(filter, filtersGroupModel, document)
        {
            if (document?.ImageStorage != null)
            {
                document.ImageStorage.HistogramImagesChanged += images => HistogramImagesChanged?.Invoke(images);
            }
        }

        public OptionalDataModel RGB => GetOptionalData("CurveRGB");
        public OptionalDataModel Red => GetOptionalData("CurveRed");
        public OptionalDataModel Green => GetOptionalData("CurveGreen");
        public OptionalDataModel Blue => GetOptionalData("CurveBlue");

        public HistogramImages HistogramImages => _document?.ImageStorage?.HistogramImages;
    }
}
