/*
 * Backs the second batch screen, writing each choice straight into the batch settings. The merge
 * settings are the editor's: alignment, ghost reduction with its amount, chromatic aberration
 * removal and colour denoise, starting from the program's merge preferences. The preset list holds
 * the visible groups' presets after a "no preset" entry and is read again each time the screen is
 * shown, so presets saved meanwhile appear; the amount is a percent. The export parameters are the
 * export dialog's (ExportParametersViewModel), but as the sets differ in size, the resize takes
 * its width and height as typed, the edge's length as the width for a resize to an edge. Process
 * starts the run once the resize has its size; Back returns to the sets.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Aurora.Core.Models.Settings;
using Common.BatchProcessing.Models;
using Common.Core.Containers;
using Common.Core.Interfaces.Filters;
using Common.ExportDialog.ViewModels;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace Common.BatchProcessing.ViewModels
{
    public class BatchHdrPropertiesViewModel : ExportParametersViewModel
    {
        private readonly BatchSettings _settings;
        private ObservableCollection<KeyValuePair<IFiltersGroupDTO, string>> _presetItems;

        public BatchHdrPropertiesViewModel(BatchSettings settings) : base(settings.ExportParameters)
        {
            _settings = settings;
            var hdrSettings = settings.HdrSettings;

            hdrSettings.IsAlignment = ApplicationSettings.Instance.IsAlignmentEnabled;
            hdrSettings.IsDenoiseEnabled = ApplicationSettings.Instance.IsColorDenoiseEnabled;
            hdrSettings.Amount = GhostReductionAmount.Medium;
            AmountItems = new ObservableCollection<KeyValuePair<GhostReductionAmount, string>>(
                System.Enum.GetValues(typeof(GhostReductionAmount)).Cast<GhostReductionAmount>()
                    .Select(amount => new KeyValuePair<GhostReductionAmount, string>(amount, amount.ToString().Translate())));
            IsChromaticAberrationRemovalVisible = ApplicationHelper.Instance.IsEnabled(PermissionEnum.OpticalCorrection);

            BackCommand = new DelegateCommand(() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.BatchProcessingLoad));
            ProcessCommand = new DelegateCommand(() => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.BatchProcessingProcess),
                () => ResizeType == ResizeTypes.ActualSize || (Width > 0 && (ResizeType != ResizeTypes.ExplicitDimensions || Height > 0)));
            CancelCommand = new DelegateCommand(BatchProcessingModule.CloseBatch);
        }

        public bool IsAlignment
        {
            get => _settings.HdrSettings.IsAlignment;
            set
            {
                _settings.HdrSettings.IsAlignment = value;
                RaisePropertyChanged(() => IsAlignment);
            }
        }

        public bool IsGhostReduction
        {
            get => _settings.HdrSettings.IsGhostReduction;
            set
            {
                _settings.HdrSettings.IsGhostReduction = value;
                RaisePropertyChanged(() => IsGhostReduction);
            }
        }

        public ObservableCollection<KeyValuePair<GhostReductionAmount, string>> AmountItems { get; }

        public GhostReductionAmount Amount
        {
            get => _settings.HdrSettings.Amount;
            set
            {
                _settings.HdrSettings.Amount = value;
                RaisePropertyChanged(() => Amount);
            }
        }

        public bool IsChromaticAberrationRemovalVisible { get; }

        /// <summary>
        /// Needs the optical correction permission as well as the check box.
        /// </summary>
        public bool IsChromaticAberrationRemoval
        {
            get => _settings.HdrSettings.IsChromaticAberrationRemoval;
            set
            {
                _settings.HdrSettings.IsChromaticAberrationRemoval = value && IsChromaticAberrationRemovalVisible;
                RaisePropertyChanged(() => IsChromaticAberrationRemoval);
            }
        }

        public bool IsDenoise
        {
            get => _settings.HdrSettings.IsDenoiseEnabled;
            set
            {
                _settings.HdrSettings.IsDenoiseEnabled = value;
                RaisePropertyChanged(() => IsDenoise);
            }
        }

        /// <summary>
        /// The null preset is the "no preset" entry.
        /// </summary>
        public ObservableCollection<KeyValuePair<IFiltersGroupDTO, string>> PresetItems
        {
            get => _presetItems;
            private set
            {
                _presetItems = value;
                RaisePropertyChanged(() => PresetItems);
            }
        }

        public IFiltersGroupDTO Preset
        {
            get => _settings.Preset;
            set
            {
                _settings.Preset = value;
                RaisePropertyChanged(() => Preset);
                RaisePropertyChanged(() => IsPresetSelected);
            }
        }

        public bool IsPresetSelected => Preset != null;

        public int PresetAmount
        {
            get => (int)((decimal)_settings.PresetAmount * 100);
            set
            {
                _settings.PresetAmount = value / 100d;
                RaisePropertyChanged(() => PresetAmount);
            }
        }

        protected override void OnResizeTypeChanged()
        {
            RaisePropertyChanged(() => IsWidthVisible);
            RaisePropertyChanged(() => IsHeightVisible);
            ProcessCommand.RaiseCanExecuteChanged();
        }

        public bool IsWidthVisible => ResizeType != ResizeTypes.ActualSize;

        public bool IsHeightVisible => ResizeType == ResizeTypes.ExplicitDimensions;

        /// <summary>
        /// The edge's length for a resize to an edge.
        /// </summary>
        public int Width
        {
            get => _parameters.Width;
            set
            {
                _parameters.Width = value;
                RaisePropertyChanged(() => Width);
                ProcessCommand.RaiseCanExecuteChanged();
            }
        }

        public int Height
        {
            get => _parameters.Height;
            set
            {
                _parameters.Height = value;
                RaisePropertyChanged(() => Height);
                ProcessCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand BackCommand { get; }

        public DelegateCommand ProcessCommand { get; }

        public DelegateCommand CancelCommand { get; }

        /// <summary>
        /// Reads the presets again; a chosen preset that is gone is dropped.
        /// </summary>
        public void OnNavigateTo()
        {
            var storage = AppStorages.PresetsStorage;
            var items = new ObservableCollection<KeyValuePair<IFiltersGroupDTO, string>>
            {
                new KeyValuePair<IFiltersGroupDTO, string>(null, "No preset".Translate())
            };
            foreach (var group in storage.GetGroups().Where(group => !group.IsHidden))
            {
                foreach (var preset in storage.GetPresetsGroup(group.Id))
                {
                    items.Add(new KeyValuePair<IFiltersGroupDTO, string>(preset, string.Format("{0} ({1})", preset.Name, group.Name)));
                }
            }

            var chosen = Preset;
            PresetItems = items;
            Preset = items.Any(item => item.Key == chosen) ? chosen : null;
        }
    }
}
