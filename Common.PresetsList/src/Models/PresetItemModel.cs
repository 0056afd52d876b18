/*
 * Wraps one preset's filter group DTO for the list and keeps the item's amount, favourite flag,
 * name and file path in step with it. Edits go into the DTO and are then passed to the owning
 * PresetsListModel; rename moves the files on disk here before telling the owner. When the file
 * system denies access, the user is offered an administrator restart, which launches an elevated
 * copy and shuts this one down.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Media;
using Common.Core.Containers;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;

namespace Common.PresetsList.Models
{
    public class PresetItemModel
    {
        private PresetsListModel _parent;
        private ImageSource _preview;
        public string PresetFilePath;

        /// <summary>
        /// Strength as a whole percent; the DTO holds it as a fraction, kept in step by SetAmount.
        /// </summary>
        public int Amount { get; set; }

        public bool IsFavorite { get; set; }

        public string Name { get; set; }

        public uint ID { get; }

        public IFiltersGroupDTO DTO { get; private set; }

        /// <summary>
        /// -1, the constructor's value, makes the list append the item; 0 or more is an insert
        /// index.
        /// </summary>
        public int Position { get; set; }


        public bool IsUserPreset { get; set; }

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event EventHandler ImageSourceChanged = (e, i) => { };

        public PresetItemModel(IFiltersGroupDTO dto, PresetsListModel parent)
        {
            DTO = dto;
            Name = dto.Name;

            if (dto.IdGroup == (int)GroupPresets.User)
            {
                IsUserPreset = true;
            }

            IsFavorite = dto.IsFavorite;
            _parent = parent;
            Position = -1;
            // The fraction is truncated: 0.999 gives 99, and SetAmount writes 0.99 back into the
            // DTO.
            SetAmount((int)((decimal)dto.Amount * 100));
            PresetFilePath = dto.PresetFilePath;
        }

        public ImageSource PictureSource
        {
            get { return _preview; }
            set
            {
                _preview = value;
                ImageSourceChanged(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Sends the new fraction to the owner's preview path; UpdateAmount uses the owner's update
        /// path instead.
        /// </summary>
        internal void PreviewUpdateAmount(int value)
        {
            SetAmount(value);

            _parent.PreviewUpdateFiltersAmount(DTO, DTO.Amount);
        }

        internal void UpdateAmount(int value)
        {
            SetAmount(value);

            _parent.UpdateFiltersAmount(DTO, DTO.Amount);
        }

        public void SetAmount(int value)
        {
            Amount = value;
            DTO.Amount = value / 100d;
        }

        internal void FavoriteChanged(bool value)
        {
            // Repeated calls with the value already in the DTO cause no write.
            if (value != DTO.IsFavorite)
            {
                DTO.IsFavorite = value;
                IsFavorite = value;
                _parent.UpdateFavorite(DTO, IsFavorite);
            }
        }

        public void DeletePreset()
        {
            _parent.DeleteCustomPreset(DTO);
        }

        public void UpdatePreset()
        {
            // Removes the stored custom preset first, then asks the owner to update a preset by
            // the same name.
            DeletePreset();
            _parent.UpdatePreset(Name);
        }

        internal void ShowInfolder()
        {
            FileSystemHelper.FileSelect(PresetFilePath);
        }

        internal void CopyPreset(string newFileFullPath)
        {
            // Only access denial is caught and leads to the administrator prompt; other errors
            // reach the caller.
            try
            {
                _parent.CopyCustomPreset(DTO, newFileFullPath);
            }
            catch (UnauthorizedAccessException)
            {
                AskAdminPermission();
            }
        }

        internal void RenamePreset(string newName)
        {
            try
            {
                var presetExt = Common.Core.Containers.AppStorages.AppSettings.GetPresetExtension(true);
                if (DTO.IsCompositePreset)
                {
                    // The file sits two folders inside the preset folder: with presetExt .x and
                    // path C:\P\Old.x\a\f.y, the folder C:\P\Old.x moves to C:\P\New.x and the
                    // path becomes C:\P\New.x\a\f.y.
                    var newPath = Path.GetFullPath(Path.Combine(this.PresetFilePath, @"..\..\.."));
                    var oldPath = Path.GetFullPath(Path.Combine(this.PresetFilePath, @"..\.."));
                    var path = $"{newPath}\\{newName}{presetExt}";

                    // Renaming to the current name moves nothing and returns before Name or the
                    // DTO change.
                    if (Equals(oldPath, path)) return;

                    Directory.Move(oldPath, path);
                    this.PresetFilePath = this.PresetFilePath.Replace(oldPath, path);

                }
                else
                {
                    // If the target file already exists, File.Move throws an IOException, which is
                    // not caught here.
                    var newPath = Path.GetDirectoryName(PresetFilePath) + "\\" + newName + presetExt;
                    File.Move(this.PresetFilePath, newPath);
                    this.PresetFilePath = newPath;
                }

                Name = newName;

                IFiltersGroupDTO newDTO = _parent.RenamePreset(PresetFilePath, Name);

                // A null result from the owner keeps the old DTO.
                if (newDTO != null)
                {
                    DTO = newDTO;
                }
            }
            catch (UnauthorizedAccessException)
            {
                AskAdminPermission();
            }
        }



        /// <summary>
        /// Gives a file dialog filter such as "Label (*.x)|*.x".
        /// </summary>
        internal string PresetDialogFilter
        {
            get
            {
                var presetExt = Common.Core.Containers.AppStorages.AppSettings.GetPresetExtension(true);
                var name = TranslatorExtension.ReplaceAppName(TranslatorExtension.Translate("<AppName> Preset File"));
                return string.Format("{0} (*{1})|*{1}", name, presetExt);
            }
        }

        private void AskAdminPermission()
        {
            // On OK an elevated copy is started and, once it starts, this instance shuts down;
            // Cancel changes nothing.
            if (MessageBox.Show(string.Format(TranslatorExtension.ReplaceAppName(TranslatorExtension.Translate("You need to run <AppName> as Administrator. Application will restart and system may ask you Administrator password to perform this action.")), new System.Object[0]), "", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                Elevate();
            }
        }

        private void Elevate()
        {
            // The shell's runas verb asks Windows to start this executable with administrator
            // rights in the current working directory; start failures, such as a declined prompt,
            // are swallowed.
            var proc = new ProcessStartInfo
            {
                UseShellExecute = true,
                WorkingDirectory = Environment.CurrentDirectory,
                FileName = System.Windows.Forms.Application.ExecutablePath,
                Verb = "runas"
            };

            try
            {
                Process.Start(proc);
                Application.Current.Shutdown();
            }
            catch
            { }
        }
    }
}
