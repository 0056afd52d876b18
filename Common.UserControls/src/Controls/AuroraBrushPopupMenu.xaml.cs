/*
 * Drives a toggle button that enters a mask-editing mode for the layer whose ID equals IdLayout.
 * Checking it either reselects the layer in the current mask mode or opens a context menu of mask
 * tools. Unchecking it closes the menu and, if this layer's mode was active, navigates to the
 * layer editor. SelectedLayout changes, Prism navigation events and the menu closing keep the
 * checked state and IsModeSelected in step. Every property callback funnels into CheckMode or
 * CheckButtonState, so setting one property can set others in turn, and the order of those sets
 * matters.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Prism.Commands;
using Prism.Events;

namespace Common.UserControls.Controls
{    
    public partial class AuroraBrushPopupMenu : UserControl
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Last layout given to CheckSelected; ChangeSelect reads it so it does not reselect a
        /// layer that is already selected.
        /// </summary>
        private ILayout _selectedLayout;

        #endregion Fields

        /// <summary>
        /// Each change runs CheckSelected, which matches IsModeSelected and the checked state to
        /// whether the new layout is this control's layer.
        /// </summary>
        public static readonly DependencyProperty SelectedLayoutProperty = DependencyProperty.Register(
            "SelectedLayout", typeof(ILayout), typeof(AuroraBrushPopupMenu),
            new PropertyMetadata(OnSelectedLayoutChanged));

        public static readonly DependencyProperty ChangeSelectCommandProperty = DependencyProperty.Register(
            "ChangeSelectCommand", typeof(DelegateCommand<object>), typeof(AuroraBrushPopupMenu));

        public static readonly DependencyProperty IsBrushButtonEnableProperty = DependencyProperty.Register(
            "IsBrushButtonEnable", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(true));

        public static readonly DependencyProperty IsButtonVisibleProperty = DependencyProperty.Register(
            "IsButtonVisible", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(true));
        /// <summary>
        /// ID of the layer this button serves; it defaults to 0, is compared with layout IDs and is
        /// passed to the luminosity mask.
        /// </summary>
        public static readonly DependencyProperty IdLayoutProperty = DependencyProperty.Register(
            "IdLayout", typeof(uint), typeof(AuroraBrushPopupMenu), new PropertyMetadata((uint) 0));
        /// <summary>
        /// Within this class it changes only through SetModeSelected. It decides whether unchecking
        /// navigates to EditLayer.
        /// </summary>
        public static readonly DependencyProperty IsModeSelectedProperty = DependencyProperty.Register(
            "IsModeSelected", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(false));

        /// <summary>
        /// The metadata default is a single collection shared by every instance; InitPopupMenuList
        /// assigns a fresh one on each load.
        /// </summary>
        public static readonly DependencyProperty PopupMenuListProperty = DependencyProperty.Register(
            "PopupMenuList", typeof(ObservableCollection<CommonMenuItem>), typeof(AuroraBrushPopupMenu), new PropertyMetadata(new ObservableCollection<CommonMenuItem>()));
        /// <summary>
        /// Bound two-way to the context menu's IsOpen, so the menu closing by any means runs
        /// CheckButtonState.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty = DependencyProperty.Register(
            "IsPopupOpen", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(false, OnIsPopupOpenChanged));


        /// <summary>
        /// Bound two-way to the toggle button's IsChecked, so each change, from a click or from
        /// this class, runs CheckMode.
        /// </summary>
        private static readonly DependencyProperty IsBrushButtonCheckedProperty = DependencyProperty.Register(
            "IsBrushButtonChecked", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(OnIsBrushButtonCheckedChanged));
        public AuroraBrushPopupMenu()
        {
            // Must be set before Init, which subscribes through it.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            InitializeComponent();
            Init();

            // A ContextMenu lives outside the control's visual tree, so its ElementName bindings
            // to PopupMenuControl and MenuButton resolve only through this shared name scope.
            NameScope.SetNameScope(contextMenu, NameScope.GetNameScope(this));
        }

        #region Public properties
        public DelegateCommand<object> ChangeSelectCommand
        {
            get { return (DelegateCommand<object>) GetValue(ChangeSelectCommandProperty); }
            set { SetValue(ChangeSelectCommandProperty, value); }
        }

        public bool IsModeSelected
        {
            get { return (bool) GetValue(IsModeSelectedProperty); }
            set { SetValue(IsModeSelectedProperty, value); }
        }

        public ILayout SelectedLayout
        {
            get { return (ILayout) GetValue(SelectedLayoutProperty); }
            set { SetValue(SelectedLayoutProperty, value); }
        }

        public uint IdLayout
        {
            get { return (uint) GetValue(IdLayoutProperty); }
            set { SetValue(IdLayoutProperty, value); }
        }

        public bool IsButtonVisible
        {
            get { return (bool)GetValue(IsButtonVisibleProperty); }
            set { SetValue(IsButtonVisibleProperty, value); }
        }
        
        public bool IsBrushButtonEnable
        {
            get { return (bool)GetValue(IsBrushButtonEnableProperty); }
            set { SetValue(IsBrushButtonEnableProperty, value); }
        }       
        
        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }
        
        public bool IsBrushButtonChecked
        {
            get { return (bool)GetValue(IsBrushButtonCheckedProperty); }
            set { SetValue(IsBrushButtonCheckedProperty, value); }
        }
        
        public ObservableCollection<CommonMenuItem> PopupMenuList
        {
            get { return (ObservableCollection<CommonMenuItem>)GetValue(PopupMenuListProperty); }
            set { SetValue(PopupMenuListProperty, value); }
        }


        #endregion Public properties

        #region Private methods
        private static void OnIsBrushButtonCheckedChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is AuroraBrushPopupMenu control))
            {
                return;
            }

            control.CheckMode();

        }

        private void CheckMode()
        {
            // Checking while Brush, Gradient or Radial is current selects this layer in that mode
            // with no menu. Checking in any other module opens the menu so a mode can be picked.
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

                // Navigates only when this layer's mode was active. CheckSelected and the
                // navigation handler clear IsModeSelected before they uncheck, so their unchecks
                // never navigate.
                if (IsModeSelected && IsMaskModeActive())
                {
                    NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.EditLayer);
                }
            }
        }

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

        private void CheckedButton()
        {
            if (!IsBrushButtonChecked)
            {
                // Setting the value runs OnIsBrushButtonCheckedChanged and so CheckMode;
                // UncheckedButton below does the same.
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

        private static void OnIsPopupOpenChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is AuroraBrushPopupMenu control))
            {
                return;
            }

            control.CheckButtonState();
        }

        private void CheckButtonState()
        {
            // The button stays checked while the menu is open. After the menu closes, it stays
            // checked only if a mask mode is current, so dismissing the menu without a choice
            // unchecks it.
            if (IsPopupOpen)
            {
                return;
            }

            if (!IsMaskModeActive())
            {
                UncheckedButton();
            }
        }

        private static void OnSelectedLayoutChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is AuroraBrushPopupMenu control))
            {
                return;
            }

            control.CheckSelected(control.SelectedLayout);
        }

        private void CheckSelected(ILayout layout)
        {
            // Stored before the checks so that CheckedButton, through CheckMode and ChangeSelect,
            // finds this layer already selected and does not run the select command again.
            _selectedLayout = layout;

            // With IdLayout 3, a layout with ID 5 or no layout clears the mode and unchecks the
            // button. Clearing the mode first keeps that uncheck from navigating to EditLayer.
            if (layout == null || layout.ID != IdLayout)
            {
                SetModeSelected(false);
                UncheckedButton();
                return;
            }

            // ID 3 while Radial is current marks the mode selected and checks the button. Outside
            // a mask mode nothing changes, so the previous checked state is kept.
            if (layout.ID == IdLayout && IsMaskModeActive())
            {
                SetModeSelected(true);
                CheckedButton();
            }
        }

        private void OnNavigationToModuleEvent(NavigationToViewEnum mode)
        {   
            // Brush, Gradient or Radial mark the mode selected only if this button is checked. Any
            // other module clears the mode before unchecking, so the uncheck does not navigate.
            switch (mode)
            {
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.Gradient:
                case NavigationToViewEnum.Radial:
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

     

        private void Brush(object obj)
        {
            // Each menu command runs ChangeSelectCommand with the control's DataContext, which the
            // menu items pass as their parameter, and then switches the mask mode.
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Brush);
        }

        private void Gradient(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Gradient);
        }

        private void Radial(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Radial);
        }

        private void Luminosity(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            // Unlike the other three commands, it passes IdLayout to the mask manager instead of a
            // navigation target.
            MaskModesManager.Instance.SetLuminocityMask(IdLayout);
        }

        private void ChangeSelect(object obj)
        {
            // Skips the select command and the navigation when this layer is already selected, as
            // it is when CheckSelected checked the button.
            if (_selectedLayout != null && _selectedLayout.ID == IdLayout)
                return;

            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToActualMode();
        }

        private void Init()
        {
            // UIThread delivers events on the dispatcher, where the handler may set dependency
            // properties. Passing false keeps only a weak reference, so the subscription does not
            // keep the control alive.
            _eventAggregator.GetEvent<NavigationToModuleEvent>()
              .Subscribe(OnNavigationToModuleEvent, ThreadOption.UIThread, false);
        }

        private bool IsMaskModeActive()
        {
            // Only Brush, Gradient and Radial count as mask modes; EditLayer and every other
            // module give false.
            var module = NavigationManager.Instance.GetCurrentModule();

            switch (module)
            {
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.Gradient:
                case NavigationToViewEnum.Radial:
                    return true;
                default:
                    return false;
            }
        }

        private void BrushPopupMenuLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, and each time the list is rebuilt from scratch
            // instead of appended to.
            InitPopupMenuList();
        }

        private void InitPopupMenuList()
        {
            // Brush is always offered. Radial, Gradient and Luminosity follow in that order when
            // their permissions are enabled, with a separator before Luminosity. With only
            // LuminosityMask enabled, the menu is Brush, separator, Luminosity Mask.
            PopupMenuList=new ObservableCollection<CommonMenuItem>();
            PopupMenuList.Add(new CommonMenuItem
            {
                Name = TranslatorExtension.Translate("Brush"),
                Command = new DelegateCommand<object>(Brush),
                MenuItemType = MenuItemTypeEnum.Item,
                WidthImage = 15,
                HeightImage = 13,
                Image = new BitmapImage(new Uri(@"pack://application:,,,/Common.UserControls;component/Resources/brush@2x.png", UriKind.Absolute))
            });

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.RadialMask))
            {
                PopupMenuList.Add(new CommonMenuItem
                {
                    Name = TranslatorExtension.Translate("Radial Mask"),
                    Command = new DelegateCommand<object>(Radial),
                    MenuItemType = MenuItemTypeEnum.Item,
                    WidthImage = 15,
                    HeightImage = 15,
                    Image = new BitmapImage(new Uri(@"pack://application:,,,/Common.UserControls;component/Resources/radial@2x.png", UriKind.Absolute))
                });
            }


            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.GradientMask))
            {
                PopupMenuList.Add(new CommonMenuItem
                {
                    Name = TranslatorExtension.Translate("Gradient Mask"),
                    Command = new DelegateCommand<object>(Gradient),
                    MenuItemType = MenuItemTypeEnum.Item,
                    WidthImage = 15,
                    HeightImage = 13,
                    Image = new BitmapImage(new Uri(@"pack://application:,,,/Common.UserControls;component/Resources/gradient@2x.png", UriKind.Absolute))
                });
            }

            if (ApplicationHelper.Instance.IsEnabled(PermissionEnum.LuminosityMask))
            {
                // This item carries only its type. The XAML trigger replaces its template with a
                // Separator, so it has no header, icon or command.
                PopupMenuList.Add(new CommonMenuItem
                {
                    MenuItemType = MenuItemTypeEnum.Separator
                });
                // Its icon is loaded from the Common.Styles assembly rather than this one.
                PopupMenuList.Add(new CommonMenuItem
                {
                    Name = TranslatorExtension.Translate("Luminosity Mask"),
                    Command = new DelegateCommand<object>(Luminosity),
                    MenuItemType = MenuItemTypeEnum.Item,
                    WidthImage = 15,
                    HeightImage = 15,
                    Image = new BitmapImage(new Uri(@"pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png", UriKind.Absolute))
                });
            }
        }
        #endregion Private methods
    }
}
