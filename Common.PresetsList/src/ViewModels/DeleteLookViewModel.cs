/*
 * View model for the delete-look dialog: it builds the translated prompt from the look's name and
 * closes the window passed as the command parameter, setting a true result only for delete.
 */
using System.Windows;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace Common.PresetsList.ViewModels
{
    public class DeleteLookViewModel
    {
        private DelegateCommand<Window> _deleteCommand;
        private DelegateCommand<Window> _closeCommand;
       
        public DelegateCommand<Window> DeleteCommand =>
           _deleteCommand ?? (_deleteCommand = new DelegateCommand<Window>(DeleteCommandExecute));

        public DelegateCommand<Window> CloseCommand =>
            _closeCommand ?? (_closeCommand = new DelegateCommand<Window>(CloseCommandExecute));

        public string RemoveLookPros { get; set; }

        public DeleteLookViewModel(PresetItemViewModel look)
        {
            // With a null look RemoveLookPros stays null.
            if (look != null)
            {
                // The app flag picks one of two prompts, and the look name fills {0}, so a look
                // named Warm gives a prompt with 'Warm' quoted.
                var mainText = ApplicationHelper.Instance.IsAurora ?
                    "Remove Aurora HDR Look '{0}'?".Translate() : 
                    "Remove Look '{0}'?".Translate();
                RemoveLookPros = string.Format(mainText, look.Name);
            }
        }

        private void DeleteCommandExecute(Window dialogWindow)
        {
            // Setting DialogResult needs a window shown with ShowDialog, as ShowView does, and it
            // makes ShowView return true.
            dialogWindow.DialogResult = true;
            dialogWindow.Close();
        }

        private void CloseCommandExecute(Window dialogWindow)
        {
            dialogWindow.Close();
        }
    }
}
