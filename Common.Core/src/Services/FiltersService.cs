/*
 * Applies user edits to the filters of image layers and records most of them as undo-history
 * steps. Each public method passes one change to the layers manager. Committing methods then build
 * a translated description and hand it to the history service. Preview methods and the wrap and
 * selection setters change the image without recording a step. Several methods cast the
 * filter to IFilterMIPL or the layers manager to IHistoryLayersManager, so the objects passed in
 * must implement those interfaces. Effects are found by parameter name, and the search also covers
 * sub-filters.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Converter;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using MiplWrapper;
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace Common.Core.Services
{
    public class FiltersService
    {
        #region Fields
        /// <summary>
        /// Both dependencies are required by the constructor and kept for the object's lifetime.
        /// The class holds no other state.
        /// </summary>
        private HistoryService _historyService;
        private ILayersManager _layersManager;
        #endregion Fields

        #region Properties
        /// <summary>
        /// This is the upper limit of visible filters on the current layer, checked by
        /// CanAddFilter. Hidden filters do not count toward it.
        /// </summary>
        private static int MaxFiltersCount
        {
            get { return 50; }
        }
        #endregion Properties


        #region Constructor
        public FiltersService(HistoryService historyService, ILayersManager layersManager)
        {
            if (historyService == null)
            {
                throw new ArgumentNullException(nameof(historyService));
            }
            if (layersManager == null)
            {
                throw new ArgumentNullException(nameof(layersManager));
            }
            _historyService = historyService;
            _layersManager = layersManager;
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// This is the neutral filters amount. SetFiltersAmount writes amounts to history as whole
        /// percentages, so this value appears there as 100.
        /// </summary>
        public int DefaultAmount
        {
            get { return 1; }
        }

        /// <summary>
        /// The filter is removed by its IFilterMIPL ID, so a filter that does not implement that
        /// interface throws InvalidCastException. Its name is read before the removal and used in
        /// the history text.
        /// </summary>
        public void DeleteFilter(IFilterDTO filter)
        {
            var filterID = ((IFilterMIPL)filter).ID;
            var filterName = filter.Name;
            _layersManager.RemoveFilter(filterID);
            var stepDescription = string.Format(TranslatorExtension.Translate("Filter {0}: Deleted"), filterName);
            _historyService.AddStep(stepDescription, null, true);
        }

        /// <summary>
        /// Clears every filter on the given layer in one call and records a single history step,
        /// not one per filter.
        /// </summary>
        public void DeleteAllFilters(ILayer layer)
        {
            _layersManager.RemoveAllFilter(layer.ID);
            var stepDescription = string.Format(TranslatorExtension.Translate("{0}: Deleted all filters"), layer.Name);
            _historyService.AddStep(stepDescription, null, true);
        }

        /// <summary>
        /// Here we add to PushGraphicsEngine new filter
        /// </summary>
        /// <param name="filterIdentifier"></param>
        /// <param name="filterName"></param>
        public void AddFilter(string filterIdentifier, string filterName)
        {
            // The filter is identified only by its identifier string; filterName supplies only the
            // history text.
            _layersManager.AddFilter(filterIdentifier);

            var stepDescription = string.Format(TranslatorExtension.Translate("{0}: Added Filter"), filterName);
            _historyService.AddStep(stepDescription, null, true);
        }

        /// <summary>
        /// Method To Return filters to their initial state
        /// </summary>
        /// <param name="filter"></param>
        public void AddFilter(IFilterDTO filter, ushort position)
        {
            // Adds a filter by name to the layer that owns the given filter, taken from its
            // IFilterMIPL parent. The step uses the preset wording rather than the added-filter
            // wording.
            var layerID = ((IFilterMIPL)filter).Parent.LayerID;
            ((IHistoryLayersManager)_layersManager).AddFilter(layerID, filter.Name, null);

            var stepDescription = string.Format(TranslatorExtension.Translate("{0}: Set Preset"), filter.Name);
            _historyService.AddStep(stepDescription, null, true);
        }

        /// <summary>
        /// With saveHistory false the reset is still applied, but no step is recorded.
        /// </summary>
        public void ResetFilter(IFilterDTO filter, bool saveHistory = true)
        {
            _layersManager.ResetFilter(filter.ParentLayerID, filter.ID);

            if (saveHistory)
            {
                var stepDescription = string.Format(TranslatorExtension.Translate("{0}: Reset"), filter.Name);
                _historyService.AddStep(stepDescription, null, true);
            }
        }

        public void SetBlendMode(uint layerID, IFilterDTO filter, BlendModeEnum blendMode)
        {
            _layersManager.SetFilterBlendMode(layerID, filter.ID, blendMode);

            var stepDescription = string.Format(TranslatorExtension.Translate("{0}: Blend"), filter.Name);
            // The description names the filter, and the second argument carries the readable name
            // of the new blend mode from BlendModeEnumConverter.
            _historyService.AddStep(stepDescription, BlendModeEnumConverter.GetName(blendMode), true);
        }

        public void ResetAllFilters(string layerName)
        {
            // Always resets the current layer. layerName only supplies the history text and is not
            // used to find the layer.
            _layersManager.ResetAllFilters(_layersManager.CurrentLayer.ID);

            var stepDescription = string.Format(TranslatorExtension.Translate("{0}: Filters resetted"), layerName);
            _historyService.AddStep(stepDescription, null, true);
        }

        /// <summary>
        /// Marks the filter as selected in the layers manager without recording a history step.
        /// </summary>
        public void SelectedFilter(IFilterDTO filter)
        {
            var filterID = ((IFilterMIPL)filter).ID;
            _layersManager.SelectFilter(filterID);
        }

        /// <summary>
        /// Commits the opacity with a step named after the filter, in whole percent as the row shows
        /// it; the wrap setter below records no step.
        /// </summary>
        public void SetFilterOpacity(uint layerID, uint filterID, string filterName, double opacity)
        {
            _layersManager.SetFilterOpacity(layerID, filterID, opacity);

            var stepDescription = string.Format(TranslatorExtension.Translate("{0}: Opacity + {1}"), filterName, (int)Math.Round(opacity * 100));
            _historyService.AddStep(stepDescription, null, true);
        }

        public void SetFiltersAmount(uint layerID, double newAmount)
        {
            _layersManager.SetFiltersAmount(layerID, newAmount);
            // The amount is written as a truncated percentage after the current layer's name. For
            // 0.756 the value is (int)75.6, which gives 75.
            _historyService.AddStep(_layersManager.CurrentLayer.Name + TranslatorExtension.Translate(": Filters Amount + ")
                + ((int)((decimal)newAmount * 100)).ToString(), null, true);
        }

        /// <summary>
        /// The translated template is picked by the new state before formatting, so the step reads
        /// either Enabled or Disabled.
        /// </summary>
        public void SetFilterEnabled(uint layerID, uint filterID, string filterName, bool isEnable)
        {
            _layersManager.SetFilterEnabled(layerID, filterID, isEnable);

            // add step to history
            string stepDescription = string.Format(isEnable ? TranslatorExtension.Translate("{0}: Enabled") : TranslatorExtension.Translate("{0}: Disabled"), filterName);
            _historyService.AddStep(stepDescription, null, true);
        }

        public void SetFilterWrapped(uint layerID, uint filterID, bool isFilterWrapped)
        {
            _layersManager.SetFilterWrapped(layerID, filterID, isFilterWrapped);
        }

        /// <summary>
        /// Preview methods apply a value to the image without recording history. The matching Set
        /// method commits the value and records a step.
        /// </summary>
        public void PreviewUpdateOpacity(uint layerID, uint filterID, double newOpacity)
        {
            _layersManager.PreviewSetOpacityFilter(layerID, filterID, newOpacity);
        }

        public void PreviewUpdateFiltersAmount(uint layerID, double newAmount)
        {
            _layersManager.PreviewSetFiltersAmount(layerID, newAmount);
        }

        public void ReorderFilter(IFilterDTO filter, IFilterDTO moveOverFilter)
        {
            // This list is read again after MoveFilter to find the moved filter and its new
            // position.
            var filters = _layersManager.CurrentLayer.FiltersGroup.Filters;
            var filterID = ((IFilterMIPL)filter).ID;

            IFilterDTO targetFilter = moveOverFilter;

            // Unchangeable filters cannot be move targets. The query skips the filters up to and
            // including the drop target, then the run of unchangeable filters
            // after it, and takes the next filter. For [B*, C*, D] with the drop on B*, the target
            // becomes D. If nothing remains, the target is null.
            if (targetFilter.IsFilterUnchangeable)
            {
                targetFilter = filters.SkipWhile(x => x.ID != moveOverFilter.ID)
                                        .Skip(1)
                                        .SkipWhile(x => x.IsFilterUnchangeable)
                                        .FirstOrDefault();
            }

            // Nothing moves when no target was found or the filter was dropped on itself.
            if (targetFilter != null && targetFilter.ID != filterID)
            {
                _layersManager.MoveFilter(filterID, targetFilter.ID);

                IFilterDTO movedFilter = filters.FirstOrDefault(x => x.ID == filterID);
                // History shows a 1-based position, so a filter that ends at index 2 is reported
                // as position 3.
                var stepDescription = string.Format(TranslatorExtension.Translate("{0}: Moved to Position    {1}"),
                movedFilter?.Name, (filters.IndexOf(movedFilter) + 1));
                _historyService.AddStep(stepDescription, null, true);
            }
        }

        public bool CanAddFilter()
        {
            if (_layersManager == null)
            {
                return false;
            }

            // Only filters that are not hidden on the current layer are counted. With 50 visible
            // filters the result is false, however many are hidden; with 49 visible it is true.
            return _layersManager.CurrentLayer.FiltersGroup.Filters.Count(f => !f.IsHidden) < MaxFiltersCount;
        }

        public void SetOptionalDataEffect(string filterName, Filters filterType, IEffectDTO effect, bool saveToHistory = true)
        {
            // The optional data is applied before the history check, so passing saveToHistory
            // false changes the image but records nothing.
            _layersManager.SetParameterOptionalData(effect, effect.OptionalData);

            if (!saveToHistory)
            {
                return;
            }

            // Material graph steps use the filter name as the description and OptionalDataInfo as
            // the value, which is null when it is not a string. Other types get a single "filter:
            // effect: text" description.
            if (filterType == Filters.MaterialGraph)
            {
                 _historyService.AddStep(filterName, effect.OptionalDataInfo as string);
            }
            else
            {
                // For filter types other than Texture, FilmCurve and Lut the text is empty, so the
                // description ends in ": ".
                var historyValue = GetHistoryInfoOptionalData(filterType);
                var stepDescription = filterName + ": " + effect.Name + ": " + historyValue;
                _historyService.AddStep(stepDescription, null, true);
            }
        }

        public void PreviewSetOptionalData(IEffectDTO effect, object newOptionalData)
        {
            _layersManager.PreviewSetOptionalData(effect, newOptionalData);
        }

        /// <summary>
        /// Stores the effect's current OptionalDataInfo in the layers manager without a history
        /// step.
        /// </summary>
        public void SetParameterOptinalDataInfo(IEffectDTO effect)
        {
            _layersManager.SetParameterOptionalDataInfo(effect, effect.OptionalDataInfo);
        }

        /// <summary>
        /// Derives temperature and tint from a sampled colour. The next overload does the same from
        /// an image position.
        /// </summary>
        public void SetTemperatureTintFromPixel(IFilterDTO filter, PixelRGBFloat pixel)
        {
            var temperatureTint = _layersManager.GetTemperatureTint(pixel);
            SetTemperatureTintFromPixel(filter, temperatureTint);
        }

        public void SetTemperatureTintFromPixel(IFilterDTO filter, Point pixelPosition)
        {
            var temperatureTint = _layersManager.GetTemperatureTint(pixelPosition);
            SetTemperatureTintFromPixel(filter, temperatureTint);
        }
        /// <summary>
        /// A null result changes nothing. Temperature and Tint are looked up separately in the
        /// filter and its sub-filters, and each is updated only when found. Each records its own
        /// history step when its value changes. Temperature goes through the FiltersHelper
        /// conversion first; tint is used as is.
        /// </summary>
        private void SetTemperatureTintFromPixel(IFilterDTO filter, TemperatureTintData temperatureTint)
        {
            if (temperatureTint == null) return;

            var temp = GetEffect(filter, "Temperature");
            if (temp != null)
            {
                UpdateEffect(filter.Name, temp, FiltersHelper.ConvertTemperatureForPickerToModel(temperatureTint.Temperature));
            }

            var tint = GetEffect(filter, "Tint");
            if (tint != null)
            {
                UpdateEffect(filter.Name, tint, temperatureTint.Tint);
            }
        }

        public void UpdateEffect(string filterName, IEffectDTO effect, double newValue, bool forceWriteToHistory=false)
        {
            // SetEffectParameter reports whether the value changed. A step is recorded only then,
            // or when forced, so setting an equal value leaves history untouched.
            bool isEffectChanged = ((IHistoryLayersManager)_layersManager).SetEffectParameter(effect, newValue);
            if (isEffectChanged || forceWriteToHistory)
            {
                SetEffectUpdatedHistoryStep(filterName, effect, newValue);
            }
        }

        /// <summary>
        /// Applies the value without any history step, whatever SetEffectParameter returns.
        /// </summary>
        public void UpdateEffect(IEffectDTO effect, double newValue)
        {
            ((IHistoryLayersManager)_layersManager).SetEffectParameter(effect, newValue);
        }

        private void SetEffectUpdatedHistoryStep(string filterName, IEffectDTO effect, double value)
        {
            var stepDescription = filterName + ": " + effect.Name;
            // If the effect has its own formatter, it produces the history value. Otherwise the
            // number is printed with invariant culture, so 0.5 is written "0.5" even on locales
            // that use a decimal comma.
            string historyValue = effect.GetHistoryValue != null ? effect.GetHistoryValue(value) : value.ToString(CultureInfo.InvariantCulture);

            _historyService.AddStep(stepDescription, historyValue);
        }

        public void UpdateEffects(string filterName, string stepDescription, System.Collections.Generic.IList<Tuple<IEffectDTO, double>> effectValuePairs)
        {
            // All pairs are applied in one call and produce a single step. filterName becomes the
            // description and stepDescription the second argument.
            _layersManager.SetEffectsParameters(effectValuePairs);

            _historyService.AddStep(filterName, stepDescription, true);
        }

        public void PreviewUpdateEffect(IEffectDTO effect, double nextValue)
        {
            _layersManager.PreviewSetEffectParameter(effect, nextValue);
        }


        /// <summary>
        /// Previews several effect values together without recording history.
        /// </summary>
        public void PreviewUpdateEffects(System.Collections.Generic.IList<Tuple<IEffectDTO, double>> effectValuePairs)
        {
            _layersManager.PreviewSetEffectsParameters(effectValuePairs);
        }

        /// <summary>
        /// returns description of optional data value (for update History, bind methods to enum)
        /// </summary>
        private string GetHistoryInfoOptionalData(Filters filterType)
        {
            // Maps a filter type to the text shown after the effect name. Types not listed return
            // an empty string.
            switch (filterType)
            {
                case Filters.Texture:
                    return TranslatorExtension.Translate("Set texture");

                case Filters.FilmCurve:
                    return TranslatorExtension.Translate("Curve Modified");

                case Filters.Lut:
                    return TranslatorExtension.Translate("Set lut file");

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Matches on ParamName, not Name. The filter's own effects are searched first, then each
        /// sub-filter in order, recursing into their sub-filters. The first match wins, and the
        /// result is null when nothing matches.
        /// </summary>
        private IEffectDTO GetEffect(IFilterDTO filter, string effectName)
        {
            // нужно искать также и в subfilters
            var temp = filter.Effects.FirstOrDefault(eff => eff.ParamName == effectName);
            if (temp == null && filter.SubFilters!=null)
            {
                foreach (var subFilter in filter.SubFilters)
                {
                    temp = GetEffect(subFilter, effectName);
                    if (temp != null)
                    {
                        break;
                    }
                }
            }
            return temp;
        }
        #endregion Methods
    }
}
