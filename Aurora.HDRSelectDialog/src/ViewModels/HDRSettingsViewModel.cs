/*
 * Holds the settings popup's choices: the bracket names and the chosen reference shot, the
 * ghost-reduction amounts and the chosen amount, and switches for ghost reduction, color denoise
 * and chromatic aberration removal. HDRSelectViewModel fills it through SetImagesNames,
 * SetShowGhostReduction and IsShowDenoise as loading goes on. At merge time it reads the
 * selections back as list indexes to build the merge settings. Each setter raises change
 * notification only when the value really differs, so setting the same value again causes no
 * rebinding.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Aurora.Core.Models.Settings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace Aurora.HDRSelectDialog.ViewModels
{
    public class HDRSettingsViewModel : ObservableItem
    {
        private ObservableCollection<string> _imagesNameList;
        /// <summary>
        /// Holds the translated GhostReductionAmount names in declaration order; GetHDRSettings
        /// turns the chosen entry's index back into the enum, so this order must match the enum.
        /// </summary>
        private ObservableCollection<string> _amountList;
        /// <summary>
        /// Holds one entry of ImagesNameList; its index there becomes the reference image number
        /// sent to the merge.
        /// </summary>
        private string _selectedImage;
        private string _selectedAmount;
        private bool _isGhostReduction;
        private bool _isShowGhostReduction;
        private bool _isDenoise;
        private bool _isShowDenoise;
        private bool _isChromaticAberrationRemoval;

        public HDRSettingsViewModel()
        {
            Init();
        }

        public ObservableCollection<string> ImagesNameList
        {
            get => _imagesNameList;
            set
            {
                if (_imagesNameList != value)
                {
                    _imagesNameList = value;
                    RaisePropertyChanged(() => ImagesNameList);
                }
            }
        }

        public ObservableCollection<string> AmountList
        {
            get => _amountList;
            set
            {
                if (_amountList != value)
                {
                    _amountList = value;
                    RaisePropertyChanged(() => AmountList);
                }
            }
        }

        public bool IsShowGhostReduction
        {
            get => _isShowGhostReduction;
            set
            {
                if (_isShowGhostReduction != value)
                {
                    _isShowGhostReduction = value;
                    RaisePropertyChanged(() => IsShowGhostReduction);
                }
            }
        }

        public bool IsChromaticAberrationRemoval
        {
            get => _isChromaticAberrationRemoval;
            set
            {
                if (_isChromaticAberrationRemoval != value)
                {
                    _isChromaticAberrationRemoval = value;
                    RaisePropertyChanged(() => IsChromaticAberrationRemoval);
                }
            }
        }

        /// <summary>
        /// Is computed from the OpticalCorrection permission on each read and has no backing field,
        /// so it changes only when a change notification is raised by hand.
        /// </summary>
        public bool IsChromaticAberrationRemovalVisible => 
            ApplicationHelper.Instance.IsEnabled(PermissionEnum.OpticalCorrection);

        public bool IsGhostReduction
        {
            get => _isGhostReduction;
            set
            {
                if (_isGhostReduction != value)
                {
                    _isGhostReduction = value;
                    RaisePropertyChanged(() => IsGhostReduction);
                }
            }
        }

        public bool IsDenoise
        {
            get => _isDenoise;
            set
            {
                if (_isDenoise != value)
                {
                    _isDenoise = value;
                    RaisePropertyChanged(() => IsDenoise);
                }
            }
        }

        public bool IsShowDenoise
        {
            get => _isShowDenoise;
            set
            {
                if (_isShowDenoise != value)
                {
                    _isShowDenoise = value;
                    RaisePropertyChanged(() => IsShowDenoise);
                }
            }
        }

        public string SelectedAmount
        {
            get => _selectedAmount;
            set
            {
                if (_selectedAmount != value)
                {
                    _selectedAmount = value;
                    RaisePropertyChanged(() => SelectedAmount);
                }
            }
        }

        public string SelectedImage
        {
            get => _selectedImage;
            set
            {
                if (_selectedImage != value)
                {
                    _selectedImage = value;
                    RaisePropertyChanged(() => SelectedImage);
                }
            }
        }

        /// <summary>
        /// Replaces the whole name list and selects the middle entry, taking the lower one when the
        /// count is even: 5 names give ceil(2.5)-1 = 2, the third; 4 names give ceil(2.0)-1 = 1,
        /// the second.
        /// </summary>
        public void SetImagesNames(IEnumerable<string> list)
        {
            ImagesNameList = new ObservableCollection<string>(list);
            var middleIndex = (int)System.Math.Ceiling(ImagesNameList.Count / 2.0) - 1;

            // An empty list gives ceil(0)-1 = -1, so no selection is made and SelectedImage keeps
            // its previous value.
            if (middleIndex > -1 && middleIndex < ImagesNameList.Count)
            {
                SelectedImage = ImagesNameList[middleIndex];
            }
        }

        public void SetShowGhostReduction(bool isShow)
        {
            IsShowGhostReduction = isShow;
        }

        private void Init()
        {
            // Enum.GetNames returns the members in declaration order, which keeps display index
            // and enum value in step.
            var ghostReductionAmounts = new List<string>(
                System.Enum.GetNames(typeof(GhostReductionAmount)));

            // Only the display text is translated; the list's positions still follow the enum.
            ghostReductionAmounts = ghostReductionAmounts.ConvertAll(
                amount => amount.Translate());

            AmountList = new ObservableCollection<string>(ghostReductionAmounts);
            // Starts on the second amount, so GhostReductionAmount needs at least two members or
            // this indexer throws.
            SelectedAmount = AmountList[1];
            // Denoise starts from the saved application setting, while its visibility waits for
            // the load to find a RAW file.
            IsDenoise = ApplicationSettings.Instance.IsColorDenoiseEnabled;
            
            // Forces bindings to reread the permission-based visibility, since no setter ever
            // notifies it.
            RaisePropertyChanged(() => IsChromaticAberrationRemovalVisible);
        }
    }
}
