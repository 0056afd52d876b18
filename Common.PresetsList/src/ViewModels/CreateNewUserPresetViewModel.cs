/*
 * Backs the dialog that saves the current layer's filters as a new user preset, opened from the
 * filters panel. The name is typed and checked against the user presets by a
 * RenamePresetViewModel, as in the rename dialog, and only a confirmed free name is saved through
 * the document's PresetsService, which then announces the new preset to the presets list.
 */
using Common.Core.Services;
using Common.Localizer.Helpers;
using Common.PresetsList.Views;

namespace Common.PresetsList.ViewModels
{
    public class CreateNewUserPresetViewModel
    {
        /// <summary>
        /// Made anew for each dialog, for the service it is shown with.
        /// </summary>
        public RenamePresetViewModel NameInput { get; private set; }

        public string Title => "Save Filters as Look".Translate();

        public string NewPresetName => "Look Name:".Translate();

        /// <summary>
        /// Without a document there is no service, no dialog and nothing to save.
        /// </summary>
        public void ShowWindow(PresetsService presetsService)
        {
            if (presetsService == null)
            {
                return;
            }

            var nameInput = new RenamePresetViewModel(presetsService);
            // The name starts empty, so the save command must be asked again as it is typed.
            nameInput.PropertyChanged += (sender, args) => nameInput.RenameCommand.RaiseCanExecuteChanged();
            NameInput = nameInput;

            var window = new CreateNewUserPresetView { DataContext = this };
            var result = window.ShowView();

            if (result.HasValue && result.Value)
            {
                presetsService.SavePreset(nameInput.Name);
            }
        }
    }
}
