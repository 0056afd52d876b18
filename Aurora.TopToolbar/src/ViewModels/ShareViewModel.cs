/*
 * Backs the toolbar's share popup: the ways to share the open image, each a menu entry with its
 * icon and command. E-mail is the one way the program has; it is offered whenever the toolbar's
 * Share button is, and re-asks when the enabled-state model says the Share answer may have
 * changed.
 */
using System.Collections.ObjectModel;
using Aurora.TopToolbar.Models;
using Common.Infrastructure.Common;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Prism.Commands;

namespace Aurora.TopToolbar.ViewModels
{
    public class ShareViewModel : ObservableItem
    {
        private readonly TopToolbarEnabledModel _enabledModel;
        private readonly ShareModel _shareModel;
        private DelegateCommand _emailCommand;

        public ShareViewModel(TopToolbarEnabledModel enabledModel)
        {
            _enabledModel = enabledModel;
            _shareModel = new ShareModel();
            _enabledModel.SharePopupCanExecuteAction += EmailCommand.RaiseCanExecuteChanged;

            ShareItems = new ObservableCollection<CommonMenuItem>
            {
                new CommonMenuItem("Email".Translate(), EmailCommand)
                {
                    Image = PrepareImageHelper.IconForShare("pack://application:,,,/Aurora.TopToolbar;component/Resources/share_email@2x.png"),
                    WidthImage = 16,
                    HeightImage = 16,
                },
            };
        }

        public ObservableCollection<CommonMenuItem> ShareItems { get; }

        public DelegateCommand EmailCommand => _emailCommand ?? (_emailCommand = new DelegateCommand(EmailCommandExecute, _enabledModel.GetIsSharePopupCanExecute));

        private async void EmailCommandExecute()
        {
            await _shareModel.ShareByEmail();
        }
    }
}
