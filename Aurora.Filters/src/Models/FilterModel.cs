/*
 * One filter of the current layer over the document's filter (IFilterDTO). It makes one setting
 * model for every effect of the filter and of its sub-filters, in that order: an OptionalDataModel
 * for an effect that carries optional data, an EffectModel for any other. The filter models in
 * Models.Filters name their settings by parameter name through GetEffect and GetOptionalData.
 * SetDTO follows a filter the document has replaced or changed. BatchReset shows every default and
 * raises FilterReset without telling the document; Reset also resets the filter in the document.
 * GetVisibleEffects lists the visible sliders for a filter that has no view model of its own, and
 * ToggleModule shows or leaves a tool module the filter works in. The filter is switched on or
 * off, faded (its opacity) and deleted through the document's filters service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aurora.Filters.Models.Effects;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Services;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;

namespace Aurora.Filters.Models
{
    public class FilterModel
    {
        #region Fields
        private IFilterDTO _dto;
        protected readonly FiltersGroupModel _filtersGroupModel;
        protected readonly IImageDocument _document;
        private readonly List<EffectModel> _effects;
        #endregion

        #region Events
        public event Action FilterReset;

        /// <summary>
        /// The list GetVisibleEffects returns has changed.
        /// </summary>
        public event Action VisibleEffectsChanged;
        #endregion

        #region Properties
        public List<IEffectModel> Effects => _effects.Cast<IEffectModel>().ToList();

        /// <summary>
        /// True when any effect of the filter or of its sub-filters differs from its default.
        /// </summary>
        public bool IsChanged => GetAllEffects(_dto).Any(effect => effect.IsEffectChanged());

        /// <summary>
        /// False while the user has switched the filter off.
        /// </summary>
        public bool IsEnabled => _dto.LayerEnabled == LayerEnabledEnum.Enable;

        internal FiltersService FiltersService => _document?.FiltersService;
        #endregion

        #region Constructors
        public FilterModel(IFilterDTO filter, FiltersGroupModel filtersGroupModel, IImageDocument document)
        {
            _dto = filter;
            _filtersGroupModel = filtersGroupModel;
            _document = document;
            _effects = GetAllEffects(filter).Select(CreateEffectModel).ToList();
        }
        #endregion

        #region Methods
        public IFilterDTO GetDTO()
        {
            return _dto;
        }

        /// <summary>
        /// Each setting takes the effect at its own place in the new filter; the filter and its
        /// sub-filters keep their effects in the same order.
        /// </summary>
        public void SetDTO(IFilterDTO filter)
        {
            _dto = filter;
            var effects = GetAllEffects(filter);
            for (int i = 0; i < Math.Min(effects.Count, _effects.Count); i++)
            {
                _effects[i].SetDTO(effects[i]);
            }
        }

        public void BatchReset()
        {
            _effects.ForEach(effect => effect.Reset());
            FilterReset?.Invoke();
        }

        public void Reset()
        {
            BatchReset();
            FiltersService?.ResetFilter(_dto);
        }

        /// <summary>
        /// Switches the filter on or off in the document, with a history step.
        /// </summary>
        public void SetEnabled(bool isEnabled)
        {
            FiltersService?.SetFilterEnabled(_dto.ParentLayerID, _dto.ID, _dto.Name, isEnabled);
        }

        /// <summary>
        /// Shows the filter at the given opacity, a fraction from 0 to 1, while it is being chosen;
        /// SetOpacity keeps it.
        /// </summary>
        public void PreviewUpdateOpacity(double opacity)
        {
            FiltersService?.PreviewUpdateOpacity(_dto.ParentLayerID, _dto.ID, opacity);
        }

        public void SetOpacity(double opacity)
        {
            FiltersService?.SetFilterOpacity(_dto.ParentLayerID, _dto.ID, _dto.Name, opacity);
        }

        /// <summary>
        /// Removes the filter from its layer, with a history step.
        /// </summary>
        public void Delete()
        {
            FiltersService?.DeleteFilter(_dto);
        }

        /// <summary>
        /// Makes the filter the current layout when the panel lets filters be picked.
        /// </summary>
        public void Select()
        {
            _filtersGroupModel?.SelectFilter(_dto);
        }

        /// <summary>
        /// The catalogue's extra data of the filter type for the parameter, such as the items of
        /// a combo box; null when there is none.
        /// </summary>
        public object GetExpandedData(string paramName)
        {
            object data = null;
            _document?.LayersService?.GetFilterExpandedData(_dto.ParentLayerID, _dto.FilterType)?.TryGetValue(paramName, out data);
            return data;
        }

        /// <summary>
        /// The slider settings that are not hidden.
        /// </summary>
        public virtual List<EffectModel> GetVisibleEffects()
        {
            return _effects.Where(effect => !effect.IsHidden && effect.EffectType == Common.Infrastructure.Enums.Effects.Slider
                                            && !(effect is OptionalDataModel)).ToList();
        }

        protected EffectModel GetEffect(string paramName)
        {
            return _effects.FirstOrDefault(effect => effect.ParamName == paramName);
        }

        protected OptionalDataModel GetOptionalData(string paramName)
        {
            return GetEffect(paramName) as OptionalDataModel;
        }

        /// <summary>
        /// Leaves the module when it is shown, for leaveTo or else for the module shown before;
        /// otherwise announces what the module works on and shows it.
        /// </summary>
        protected void ToggleModule(NavigationToViewEnum module, Action announce, NavigationToViewEnum? leaveTo = null)
        {
            if (NavigationManager.Instance.GetCurrentModule() == module)
            {
                if (leaveTo.HasValue)
                {
                    NavigationManager.Instance.NavigateToModule(leaveTo.Value);
                }
                else
                {
                    NavigationManager.Instance.NavigateToPreviousModule();
                }

                return;
            }

            announce();
            NavigationManager.Instance.NavigateToModule(module);
        }

        protected void RaiseVisibleEffectsChanged()
        {
            VisibleEffectsChanged?.Invoke();
        }

        private EffectModel CreateEffectModel(IEffectDTO effect)
        {
            if (effect.OptionalDataType != OptionalDataTypes.None)
            {
                return new OptionalDataModel(this, effect);
            }

            return new EffectModel(this, effect);
        }

        private static List<IEffectDTO> GetAllEffects(IFilterDTO filter)
        {
            var effects = new List<IEffectDTO>(filter.Effects);
            filter.SubFilters?.ForEach(subFilter => effects.AddRange(GetAllEffects(subFilter)));
            return effects;
        }
        #endregion
    }
}
