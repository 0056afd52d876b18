/*
 * Base of the view model of one filter in the filters panel, over the filter model GetModel
 * returns. It gives the panel the filter's caption, whether it is shown at all (the hidden develop
 * filter is not), whether it holds changed settings, whether it is expanded and its mask, its
 * on/off switch and amount, plus commands to reset the filter, to keep its amount, to delete it
 * and to pick it as the layout a mask tool paints on. Settings lists the setting view models the
 * derived class exposes as properties (sliders, check boxes, combo boxes, toggles and the LUT and
 * texture loaders), in the order the class declares them, so the panel shows them with one
 * template per kind of setting.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Aurora.Filters.Models;
using Aurora.Filters.ViewModels.BaseEffects;
using Common.MVVM;
using Prism.Commands;

namespace Aurora.Filters.ViewModels
{
    public abstract class BaseFilterViewModel : ObservableItem
    {
        #region Fields
        private bool _isShowFilter = true;
        private BitmapSource _imageMask;
        private List<object> _settings;
        private DelegateCommand _resetCommand;
        private DelegateCommand _selectFilterCommand;
        private DelegateCommand<double?> _setOpacityCommand;
        private DelegateCommand _deleteCommand;
        #endregion

        #region Properties
        public string Caption => GetModel()?.GetDTO().Name;

        public bool IsVisible => GetModel() != null && !GetModel().GetDTO().IsHidden;

        public bool IsChanged => GetModel()?.IsChanged == true;

        /// <summary>
        /// The filter's on/off switch; setting it switches the filter in the document.
        /// </summary>
        public bool IsFilterEnabled
        {
            get => GetModel()?.IsEnabled == true;
            set => GetModel()?.SetEnabled(value);
        }

        /// <summary>
        /// The filter's amount in percent, which is its opacity. The amount slider writes it while
        /// it moves, and that is shown on the image; SetOpacityCommand keeps the value.
        /// </summary>
        public double Opacity
        {
            get => (GetModel()?.GetDTO().Opacity ?? 1) * 100;
            set => GetModel()?.PreviewUpdateOpacity(value / 100);
        }

        public bool IsShowFilter
        {
            get => _isShowFilter;
            set
            {
                _isShowFilter = value;
                RaisePropertyChanged(() => IsShowFilter);
            }
        }

        public BitmapSource ImageMask
        {
            get => _imageMask;
            set
            {
                _imageMask = value;
                RaisePropertyChanged(() => ImageMask);
            }
        }

        public virtual List<object> Settings => _settings ?? (_settings = GetType().GetProperties()
            .Where(p => p.GetIndexParameters().Length == 0 && IsSetting(p.PropertyType))
            .Select(p => p.GetValue(this))
            .Where(setting => setting != null)
            .ToList());
        #endregion

        #region Commands
        public DelegateCommand ResetCommand => _resetCommand ?? (_resetCommand = new DelegateCommand(() => GetModel()?.Reset()));

        public DelegateCommand SelectFilterCommand => _selectFilterCommand ?? (_selectFilterCommand = new DelegateCommand(() => GetModel()?.Select()));

        /// <summary>
        /// Takes the amount in percent.
        /// </summary>
        public DelegateCommand<double?> SetOpacityCommand => _setOpacityCommand ?? (_setOpacityCommand =
            new DelegateCommand<double?>(opacity => GetModel()?.SetOpacity(opacity.Value / 100)));

        public DelegateCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new DelegateCommand(() => GetModel()?.Delete()));
        #endregion

        #region Methods
        public abstract FilterModel GetModel();

        public void SetIsShowFilter(bool isShowFilter)
        {
            IsShowFilter = isShowFilter;
        }

        /// <summary>
        /// Refreshes what the panel shows of the filter after the document changed it.
        /// </summary>
        public virtual void UpdateFilter()
        {
            RaisePropertyChanged(() => Caption);
            RaisePropertyChanged(() => IsChanged);
            RaisePropertyChanged(() => IsFilterEnabled);
            RaisePropertyChanged(() => Opacity);
        }

        protected object GetExpandedEffectData(string paramName)
        {
            return GetModel()?.GetExpandedData(paramName);
        }

        private static bool IsSetting(System.Type type)
        {
            return typeof(BaseEffectViewModel).IsAssignableFrom(type)
                   || type == typeof(TextureLoaderViewModel)
                   || type == typeof(LutLoaderViewModel);
        }
        #endregion
    }
}
