/*
 * Lets the user pick a colour lookup table file and stores its path in the shared
 * OptionalDataModel. InitMenu builds a menu with load and download actions, the recent files from
 * CommonSettings and the bundled files from LutFilesCollection. Each file item loads on select and
 * previews through PreviewLutCommand. Loading writes the path and name to the model, records it as
 * recent, rebuilds the menu and commits; previews only send a preview value, and
 * ReturnLutPreviewCommand calls the model's UpdateValue with false. ButtonNameChanged gives the
 * view the caption to show.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Commands;
using Common.MVVM;
using Common.Filters.Helpers;
using Aurora.Filters.Models.Effects;
using Common.MVVM.DataModels;
using Common.Infrastructure.Common;
using Common.Core.Storages;
using System.Windows.Forms;
using Common.Core.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Settings;
using Common.MVVM.DataModels.Enums;
using Common.Localizer.Helpers;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    public class LutLoaderViewModel : ObservableItem
    {
        private readonly uint _parentID;
        private readonly OptionalDataModel _model;

        private string _lutFile;
        private List<CommonMenuItem> _baseLutFiles;
        private List<CommonMenuItem> _recentLutFiles;
        private ObservableCollection<CommonMenuItem> _lutMenuItems;
        private DelegateCommand<CommonMenuItem> _loadTextureCommand;
        private DelegateCommand<CommonMenuItem> _loadFileCommand;
        private DelegateCommand<CommonMenuItem> _downloadFilesCommand;
        private DelegateCommand<CommonMenuItem> _previewLutCommand;
        private DelegateCommand _returnLutPreviewCommand;

        public event Action<string> ButtonNameChanged;

        public LutLoaderViewModel(OptionalDataModel model)
        {
            // A null model is rejected at once because every member reads it. The current path
            // comes from OptionalData when it holds a string; otherwise LutFile stays null.
            _model = model ?? throw new ArgumentNullException(nameof(model));

            _parentID = _model.ParentFilter.GetDTO().ID;

            LutFile = _model.OptionalData as string;

            _model.OptionalDataChanged += SyncLutFileFromModel;
            _model.OptionalDataReset += NotifyValueReset;

            InitMenu();
        }



        #region Notification Properties

        /// <summary>
        /// Assigning a different path only raises the LutFile notification through
        /// NotifyValueChanged. It does not write the model; Loading does that itself.
        /// </summary>
        public string LutFile
        {
            get => _lutFile;
            set
            {
                if (_lutFile != value)
                {
                    _lutFile = value;
                    NotifyValueChanged();
                }
            }
        }

        public ObservableCollection<CommonMenuItem> LutMenuItems
        {
            get => _lutMenuItems;
            set
            {
                if (_lutMenuItems != value)
                {
                    _lutMenuItems = value;
                    RaisePropertyChanged(() => LutMenuItems);
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Commands are created on first access and reused, so all menu items built by InitMenu
        /// share single instances.
        /// </summary>
        public DelegateCommand<CommonMenuItem> LoadTextureCommand => _loadTextureCommand ?? (_loadTextureCommand =
            new DelegateCommand<CommonMenuItem>(LoadTextureCommandExecute));

        public DelegateCommand<CommonMenuItem> DownloadFilesCommand => _downloadFilesCommand ?? (_downloadFilesCommand =
            new DelegateCommand<CommonMenuItem>(DownloadFilesCommandExecute));

        public DelegateCommand<CommonMenuItem> LoadFileCommand => _loadFileCommand ?? (_loadFileCommand =
            new DelegateCommand<CommonMenuItem>(LoadFileCommandExecute));

        public DelegateCommand<CommonMenuItem> PreviewLutCommand => _previewLutCommand ?? (_previewLutCommand =
            new DelegateCommand<CommonMenuItem>((PreviewLutCommandExecute)));

        public DelegateCommand ReturnLutPreviewCommand => _returnLutPreviewCommand ?? (_returnLutPreviewCommand =
            new DelegateCommand(ReturnPreviewLutExecute));

        #endregion

        #region Command type methods

        private void LoadTextureCommandExecute(CommonMenuItem item)
        {
            using (OpenFileDialog dialog = OpenFileDialogHelper.CreateLutFileDialog())
            {
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Loading(dialog.FileName);
                }
            }
        }

        private void DownloadFilesCommandExecute(CommonMenuItem item)
        {
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlGetLutFiles);
        }

        private void LoadFileCommandExecute(CommonMenuItem item)
        {
            string path = (string)item.ItemData;
            Loading(path);
        }

        private void PreviewLutCommandExecute(CommonMenuItem item)
        {
            string path = (string)item.ItemData;
            PreviewLut(path);
        }

        private void ReturnPreviewLutExecute()
        {
            ReturnPreviewLut();
        }

        #endregion

        /// <summary>
        /// OptionalDataInfo, which Loading sets to the file name without extension, is used when it
        /// is a non-empty string. Otherwise the translated "Choose LUT" caption is returned.
        /// </summary>
        public string GetButtonName()
        {
            if (_model.OptionalDataInfo is string info && !String.IsNullOrEmpty(info))
            {
                return info;
            }

            return "Choose LUT".Translate();
        }

        private void RaiseButtonNameChanged(string buttonName)
        {
            ButtonNameChanged?.Invoke(buttonName);
        }

        /// <summary>
        /// Every menu item whose ItemData equals the path is checked and all others are unchecked,
        /// so a file in both the recent and bundled lists is checked in both.
        /// </summary>
        private void UpdateCheckedInRecentList(string selectedLutFile)
        {
            for (int i = 0; i < LutMenuItems.Count; i++)
            {
                var item = LutMenuItems[i];
                item.IsChecked = item.ItemData is string data && data == selectedLutFile;
            }
        }

        /// <summary>
        /// Records the file in the recent settings and rebuilds the whole menu, which re-applies
        /// the check marks from LutFile.
        /// </summary>
        private void SaveSettings(string selectedLutFile)
        {
            CommonSettings.Instance.AddRecentLutFiles(selectedLutFile);
            InitMenu();
        }

        /// <summary>
        /// For example, "luts/warm.cube" gives "warm".
        /// </summary>
        private string GetLutName(string pathToLutFile)
        {
            return System.IO.Path.GetFileNameWithoutExtension(pathToLutFile);
        }

        /// <summary>
        /// Menu order: custom-load action, separator, download action, separator, the "RECENT LUTS"
        /// label, the recent files, a separator only when recent files exist, then the bundled
        /// files.
        /// </summary>
        private void InitMenu()
        {
            List<CommonMenuItem> _items = new List<CommonMenuItem>()
            {
                new CommonMenuItem("Load Custom LUT File..." .Translate() , LoadTextureCommand, MenuItemTypeEnum.select),
                new CommonMenuItem("",  MenuItemTypeEnum.separator),
                new CommonMenuItem("Download New LUT Files...".Translate(), DownloadFilesCommand, MenuItemTypeEnum.select),
                new CommonMenuItem("",  MenuItemTypeEnum.separator),
                new CommonMenuItem("RECENT LUTS".Translate(), MenuItemTypeEnum.label),
            };

            CreateRecentList();

            _items.AddRange(_recentLutFiles);

            if (_recentLutFiles.Count > 0)
            {
                _items.Add(new CommonMenuItem("", MenuItemTypeEnum.separator));
            }

            CreateBaseList();

            _items.AddRange(_baseLutFiles);

            LutMenuItems = new ObservableCollection<CommonMenuItem>(_items);

            UpdateCheckedInRecentList(LutFile);
        }

        private void CreateRecentList()
        {
            _recentLutFiles = new List<CommonMenuItem>();

            List<string> buff = CommonSettings.Instance.GetRecentLutFiles();

            foreach (string path in buff)
            {
                _recentLutFiles.Add(
                    new CommonMenuItem(path, GetLutName(path) , LoadFileCommand, MenuItemTypeEnum.select, PreviewLutCommand)
                    );
            }
        }

        private void CreateBaseList()
        {
            _baseLutFiles = new List<CommonMenuItem>();

            IList<string> buff = LutFilesCollection.GetLutFiles();

            foreach (string path in buff)
            {
                _baseLutFiles.Add(
                    new CommonMenuItem(path, GetLutName(path), LoadFileCommand, MenuItemTypeEnum.select, PreviewLutCommand)
                    );
            }
        }

        #region Base Methods

        // When raise OptionalDataReset event
        private void NotifyValueReset()
        {
            // A reset clears the selected path; the setter raises the notification.
            LutFile = null;
        }

        // When raise OptionalDataChanged event
        private void SyncLutFileFromModel()
        {
            _lutFile = _model.OptionalData as string;
            NotifyValueChanged();
        }

        private void NotifyValueChanged()
        {
            RaisePropertyChanged(() => LutFile);
        }

        /// <summary>
        /// Empty paths are ignored. The model's data and info are set first, then LutFile, so the
        /// menu rebuilt in SaveSettings checks the new file. The caption event then carries the new
        /// name, and UpdateValue commits last.
        /// </summary>
        private void Loading(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                return;
            }

            _model.OptionalData = imagePath;
            _model.OptionalDataInfo = GetLutName(imagePath);

            LutFile = imagePath;

            SaveSettings(imagePath);

            RaiseButtonNameChanged(GetButtonName());

            _model.UpdateValue();
        }

        /// <summary>
        /// Sends only the path as a preview value; OptionalData and LutFile stay unchanged.
        /// </summary>
        private void PreviewLut(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                return;
            }

            _model.PreviewUpdateValue(imagePath);
        }

        private void ReturnPreviewLut()
        {
            _model.UpdateValue(false);
        }

        #endregion

    }
}
