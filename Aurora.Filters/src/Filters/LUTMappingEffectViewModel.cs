/*
 * Connects a colour look-up-table filter to its panel. A LutLoaderViewModel built over the model's
 * texture supplies the load menu and a button label, which this class mirrors into FileName.
 * Amount and contrast sliders and a saturation check box sit alongside it. The label is refreshed
 * whenever the loader reports a new name and whenever the model raises FilterReset, which also
 * clears the check marks on every LUT menu item.
 */
using Aurora.Filters.Models;
using Aurora.Filters.Models.Filters;
using Aurora.Filters.ViewModels.BaseEffects;
using Common.Core.DataModels;
using Common.MVVM.DataModels;

namespace Aurora.Filters.ViewModels.Filters
{
    public class LUTMappingEffectViewModel : BaseFilterViewModel
    {
        #region private members
        private LUTMappingEffect _model;
        private string _fileName;
        private LutLoaderViewModel _lutLoaderViewModel;
        #endregion private members

        #region .ctor
        public LUTMappingEffectViewModel(LUTMappingEffect model)
        {
            _model = model;
            Init();
        }
        #endregion .ctor;

        #region properties
        public LutLoaderViewModel LutLoaderViewModel
        {
            get { return _lutLoaderViewModel; }
            set
            {
                if (_lutLoaderViewModel != value)
                {
                    _lutLoaderViewModel = value;
                    RaisePropertyChanged(() => LutLoaderViewModel);
                }
            }
        }
        public SliderViewModel Amount { get; set; }
        public SliderViewModel Contrast { get; set; }
        public CheckboxViewModel Saturation { get; set; }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                // The comparison only guards the assignment. Notification is raised on every set,
                // so a repeated name still refreshes the binding.
                if (value != _fileName)
                {
                    _fileName = value;
                }

                RaisePropertyChanged(() => FileName);
            }
        }
        #endregion properties
        #region public overriden methods
        public override FilterModel GetModel()
        {
            return _model;
        }
        #endregion public methods


        #region private methods
        private void Init()
        {
            // Init writes the backing field directly, so no LutLoaderViewModel property
            // notification fires during construction.
            _lutLoaderViewModel = new LutLoaderViewModel(_model.Texture);
            _lutLoaderViewModel.ButtonNameChanged += OnButtonNameChanged;
            // Neither handler is detached in this class, so the loader and the model keep
            // references to this view model for as long as they live.
            _model.FilterReset += OnFilterReset;
            FileName = _lutLoaderViewModel.GetButtonName();

            Amount = new SliderViewModel(_model.Amount);
            Contrast = new SliderViewModel(_model.Contrast);
            Saturation = new CheckboxViewModel(_model.Saturation);
        }

        #endregion private methods
        #region private events

        /// <summary>
        /// Reuses OnButtonNameChanged with the loader's current name. It then unchecks every menu
        /// item so that no LUT appears selected after the reset.
        /// </summary>
        private void OnFilterReset()
        {
            OnButtonNameChanged(_lutLoaderViewModel.GetButtonName());

            foreach (CommonMenuItem menuItem in _lutLoaderViewModel.LutMenuItems)
            {
                menuItem.IsChecked = false;
            }
        }

        private void OnButtonNameChanged(string buttonName)
        {
            FileName = buttonName;
        }
        #endregion private events
    }
}
