/*
 * Drives a toggle button whose context menu offers masking tools for the layer identified by
 * IdLayout, and keeps the button's checked state in step with the editor's current module. Several
 * inputs feed one state machine: the user checking the toggle, the menu closing, the bound
 * SelectedLayout changing, and navigation events from the event aggregator. Each path reads
 * NavigationManager's current module through IsMaskModeActive and then sets IsModeSelected and
 * IsBrushButtonChecked, and a change to the checked state runs CheckMode again. Menu entries are
 * built on Loaded, and each one runs ChangeSelectCommand before switching the mask mode through
 * MaskModesManager.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using Prism.Commands;
using Prism.Events;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Логика взаимодействия для BrushPopupMenu.xaml
    /// </summary>
    public partial class BrushPopupMenu : UserControl
    {
        /// <summary>
        /// Taken from the shared EventContainer in the constructor and used only to subscribe to
        /// navigation events in Init.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Last layout seen by CheckSelected; ChangeSelect compares its ID with IdLayout so that a
        /// layer which is already selected is not selected again.
        /// </summary>
        private ILayout _selectedLayout;

        public static readonly DependencyProperty SelectedLayoutProperty = DependencyProperty.Register("SelectedLayout", typeof(ILayout),
            typeof(BrushPopupMenu), new PropertyMetadata(OnSelectedLayoutChanged));

        public static readonly DependencyProperty ChangeSelectCommandProperty = DependencyProperty.Register("ChangeSelectCommand",
            typeof(DelegateCommand<object>), typeof(BrushPopupMenu));

        public static readonly DependencyProperty IsBrushButtonEnableProperty = DependencyProperty.Register("IsBrushButtonEnable",
            typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(true));

        public static readonly DependencyProperty IsButtonVisibleProperty = DependencyProperty.Register("IsButtonVisible",
            typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(true));

        public static readonly DependencyProperty IdLayoutProperty = DependencyProperty.Register("IdLayout",
            typeof(uint), typeof(BrushPopupMenu), new PropertyMetadata((uint)0));

        public static readonly DependencyProperty IsModeSelectedProperty = DependencyProperty.Register("IsModeSelected",
            typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(false));

        public static readonly DependencyProperty PopupMenuListProperty = DependencyProperty.Register("PopupMenuList",
            typeof(ObservableCollection<CommonMenuItem>), typeof(BrushPopupMenu),
            new PropertyMetadata(new ObservableCollection<CommonMenuItem>()));

        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register("IsPopupOpen",
            typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(false, OnIsPopupOpenChanged));

        /// <summary>
        /// Two-way bound to the ToggleButton's IsChecked in the XAML, so user clicks arrive here as
        /// changes and run CheckMode; the default is false.
        /// </summary>
        private static readonly DependencyProperty IsBrushButtonCheckedProperty = DependencyProperty.Register("IsBrushButtonChecked",
            typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(OnIsBrushButtonCheckedChanged));


        public BrushPopupMenu()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            InitializeComponent();
            Init();
            // A ContextMenu is not part of the control's visual tree, so its ElementName bindings
            // to PopupMenuControl would not resolve on their own; giving it this control's name
            // scope lets those bindings find the control.
            NameScope.SetNameScope(contextMenu, NameScope.GetNameScope(this));
        }

        public DelegateCommand<object> ChangeSelectCommand
        {
            get => (DelegateCommand<object>)GetValue(ChangeSelectCommandProperty);
            set => SetValue(ChangeSelectCommandProperty, value);
        }

        public bool IsModeSelected
        {
            get => (bool)GetValue(IsModeSelectedProperty);
            set => SetValue(IsModeSelectedProperty, value);
        }

        public ILayout SelectedLayout
        {
            get => (ILayout)GetValue(SelectedLayoutProperty);
            set => SetValue(SelectedLayoutProperty, value);
        }

        public uint IdLayout
        {
            get => (uint)GetValue(IdLayoutProperty);
            set => SetValue(IdLayoutProperty, value);
        }

        public bool IsButtonVisible
        {
            get => (bool)GetValue(IsButtonVisibleProperty);
            set => SetValue(IsButtonVisibleProperty, value);
        }

        public bool IsBrushButtonEnable
        {
            get => (bool)GetValue(IsBrushButtonEnableProperty);
            set => SetValue(IsBrushButtonEnableProperty, value);
        }

        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        public bool IsBrushButtonChecked
        {
            get => (bool)GetValue(IsBrushButtonCheckedProperty);
            set => SetValue(IsBrushButtonCheckedProperty, value);
        }

        public ObservableCollection<CommonMenuItem> PopupMenuList
        {
            get => (ObservableCollection<CommonMenuItem>)GetValue(PopupMenuListProperty);
            set => SetValue(PopupMenuListProperty, value);
        }

        private static void OnIsBrushButtonCheckedChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs args)
        {
            var control = sender as BrushPopupMenu;
            if (control == null)
            {
                return;
            }

            control.CheckMode();
        }

        /// <summary>
        /// Checking the button while a mask mode is already current selects this layer directly
        /// instead of opening the menu; otherwise the menu opens so the user can pick a tool.
        /// Unchecking closes the menu and, when this layer's mode is selected and a mask mode is
        /// current, moves the editor to the MaskStyle module.
        /// </summary>
        private void CheckMode()
        {
            if (IsBrushButtonChecked)
            {
                if (IsMaskModeActive())
                {
                    ChangeSelect(DataContext);
                }
                else
                {
                    ShowPopup();
                }
            }
            else
            {
                HidePopup();
                if (IsModeSelected && IsMaskModeActive())
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.MaskStyle);
                }
            }
        }

        /// <summary>
        /// Setting IsPopupOpen runs OnIsPopupOpenChanged, and the two-way binding opens or closes
        /// the ContextMenu.
        /// </summary>
        private void HidePopup()
        {
            SetValue(IsPopupOpenProperty, false);
        }

        private void ShowPopup()
        {
            SetValue(IsPopupOpenProperty, true);
        }

        private void SetModeSelected(bool isModeSelected)
        {
            if (IsModeSelected != isModeSelected)
            {
                SetValue(IsModeSelectedProperty, isModeSelected);
            }
        }

        /// <summary>
        /// These guards stop repeated calls from writing the same value; a real change runs
        /// OnIsBrushButtonCheckedChanged and therefore CheckMode.
        /// </summary>
        private void CheckedButton()
        {
            if (!IsBrushButtonChecked)
            {
                SetValue(IsBrushButtonCheckedProperty, true);
            }
        }
        
        private void UncheckedButton()
        {
            if (IsBrushButtonChecked)
            {
                SetValue(IsBrushButtonCheckedProperty, false);
            }
        }

        private static void OnIsPopupOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = sender as BrushPopupMenu;
            if (control == null)
            {
                return;
            }

            control.CheckButtonState();
        }

        /// <summary>
        /// Runs whenever the menu opens or closes. On close, the button is unchecked unless a mask
        /// mode is current, so dismissing the menu without picking a tool turns the toggle off.
        /// While a mask mode is current, the button keeps its state.
        /// </summary>
        private void CheckButtonState()
        {
            if (IsPopupOpen)
            {
                return;
            }

            if (!IsMaskModeActive())
            {
                UncheckedButton();
            }
        }

        private static void OnSelectedLayoutChanged(
            DependencyObject sender,
            DependencyPropertyChangedEventArgs args)
        {
            var control = sender as BrushPopupMenu;
            if (control == null)
            {
                return;
            }

            control.CheckSelected(control.SelectedLayout);
        }

        /// <summary>
        /// Reacts to a new SelectedLayout. A null layout, or one whose ID differs from IdLayout,
        /// clears the selection and unchecks the button. For example, with IdLayout 3, a layout of
        /// ID 3 and MaskBrush current, IsModeSelected becomes true and the button is checked. The
        /// CheckMode call that follows reaches ChangeSelect, which returns early because
        /// _selectedLayout already has ID 3. With ID 3 and no mask mode current, nothing changes.
        /// </summary>
        private void CheckSelected(ILayout layout)
        {
            _selectedLayout = layout;
            if (layout == null)
            {
                SetModeSelected(false);
                UncheckedButton();
                return;
            }

            if (layout.ID != IdLayout)
            {
                SetModeSelected(false);
                UncheckedButton();
                return;
            }

            if (layout.ID == IdLayout && IsMaskModeActive())
            {
                SetModeSelected(true);
                CheckedButton();
            }
        }
        
        /// <summary>
        /// Handles navigation published through the event aggregator on the UI thread. Entering the
        /// brush, gradient or radial modes marks this button's mode as selected only if the button
        /// is already checked. Every other module clears the selection and unchecks the button.
        /// </summary>
        private void OnNavigationToModuleEvent(NavigationToViewEnum mode)
        {
            switch (mode)
            {
                case NavigationToViewEnum.MaskBrush:
                case NavigationToViewEnum.GradientMask:
                case NavigationToViewEnum.RadialMask:
                    if (IsBrushButtonChecked)
                    {
                        SetModeSelected(true);
                    }

                    break;
                default:
                    SetModeSelected(false);
                    UncheckedButton();

                    break;
            }
        }

        /// <summary>
        /// Each tool first runs ChangeSelectCommand with the control's DataContext, which the XAML
        /// passes as CommandParameter, and then switches MaskModesManager to that tool's mode.
        /// </summary>
        private void Brush(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.MaskBrush);
        }

        private void Gradient(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientMask);
        }

        private void Radial(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialMask);
        }

        /// <summary>
        /// Unlike the other tools, the luminosity entry hands IdLayout to MaskModesManager instead
        /// of navigating to a mode.
        /// </summary>
        private void Luminosity(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.SetLuminocityMask(IdLayout);
        }

        /// <summary>
        /// Selects this layer again only when another layer, or none, is recorded as selected, and
        /// then asks MaskModesManager to return to its current mask mode.
        /// </summary>
        private void ChangeSelect(object obj)
        {
            if (_selectedLayout != null)
            {
                if (_selectedLayout.ID == IdLayout)
                {
                    return;
                }
            }

            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToActualMode();
        }


        private void Init()
        {
            // The final false keeps only a weak reference to this handler, so the subscription
            // alone does not keep the control alive.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleEvent, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// The four mask modules count as active; any other current module, including MaskStyle,
        /// does not.
        /// </summary>
        private bool IsMaskModeActive()
        {
            var currentModule = NavigationManager.Instance.GetCurrentModule();
            switch (currentModule)
            {
                case NavigationToViewEnum.MaskBrush:
                case NavigationToViewEnum.GradientMask:
                case NavigationToViewEnum.RadialMask:
                case NavigationToViewEnum.LumuniosityMask:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The menu list is rebuilt on every Loaded, which re-reads the permissions each time.
        /// Items are not duplicated because a new collection replaces the old one.
        /// </summary>
        private void BrushPopupMenuLoaded(object sender, RoutedEventArgs e)
        {
            InitPopupMenuList();
        }

        /// <summary>
        /// Brush is always offered, while radial, gradient and luminosity each depend on an
        /// ApplicationHelper permission. The separator is added only together with the luminosity
        /// item, so with luminosity disabled the menu ends without a separator.
        /// </summary>
        private void InitPopupMenuList()
        {
            PopupMenuList = new ObservableCollection<CommonMenuItem>();
            var brushPath = "pack://application:,,,/Common.UserControls;component/Resources/brush@2x.png";
            var brushMenu = new CommonMenuItem
            {
                Name = TranslatorExtension.Translate("Brush"),
                Command = new DelegateCommand<object>(Brush),
                MenuItemType = MenuItemTypeEnum.Item,
                WidthImage = 15,
                HeightImage = 13,
                Image = new BitmapImage(new Uri(brushPath)),

            };
            PopupMenuList.Add(brushMenu);

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.RadialEditor))
            {
                var radialGradient = "pack://application:,,,/Common.UserControls;component/Resources/radial@2x.png";
                var radialMenu = new CommonMenuItem
                {
                    Name = TranslatorExtension.Translate("Radial Mask"),
                    Command = new DelegateCommand<object>(Radial),
                    MenuItemType = MenuItemTypeEnum.Item,
                    WidthImage = 15,
                    HeightImage = 15,
                    Image = new BitmapImage(new Uri(radialGradient)),

                };
                PopupMenuList.Add(radialMenu);
            }

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.GradientEditor))
            {
                var gradientPath = "pack://application:,,,/Common.UserControls;component/Resources/gradient@2x.png";
                var gradientMenu = new CommonMenuItem
                {
                    Name = TranslatorExtension.Translate("Gradient Mask"),
                    Command = new DelegateCommand<object>(Gradient),
                    MenuItemType = MenuItemTypeEnum.Item,
                    WidthImage = 15,
                    HeightImage = 13,
                    Image = new BitmapImage(new Uri(gradientPath)),

                };
                PopupMenuList.Add(gradientMenu);
            }

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.LuminosityEditor))
            {
                PopupMenuList.Add(new CommonMenuItem()
                {
                    MenuItemType = MenuItemTypeEnum.Separator
                });

                // This icon is loaded from the Common.Styles assembly, while the other icons come
                // from Common.UserControls.
                var luminosityPath = "pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png";
                var luminosityMenu = new CommonMenuItem
                {
                    Name = TranslatorExtension.Translate("Luminosity Mask"),
                    Command = new DelegateCommand<object>(Luminosity),
                    MenuItemType = MenuItemTypeEnum.Item,
                    WidthImage = 15,
                    HeightImage = 15,
                    Image = new BitmapImage(new Uri(luminosityPath)),
                };
                PopupMenuList.Add(luminosityMenu);
            }
        }
    }
}
