/*
 * The application-wide catalogues every document shares: the filter catalogue, the workspaces,
 * the texture previews, the presets with their groups, and the core settings. Each is made the
 * first time it is read, so reading one never touches files another needs. The filter catalogue
 * starts empty, and the program loads it (and the standard workspaces) from its resources at
 * start. The workspaces read the user's workspaces folder, the settings read their file in the
 * user's settings folder, and the presets load the program's and the user's preset folders.
 */
using System;
using System.Drawing;
using System.IO;
using Common.Core.Containers.Models;
using Common.Core.DataModels;
using Common.Core.Models.Filters;
using Common.Core.Services;
using Common.Core.Storages;
using Common.Infrastructure.Logics;

namespace Common.Core.Containers
{
    public static class AppStorages
    {
        private static readonly Lazy<FiltersInfo> _filtersInfo = new Lazy<FiltersInfo>(() => new FiltersInfo());

        private static readonly Lazy<FiltersPreviewCollection> _filtersPreviewCollection =
            new Lazy<FiltersPreviewCollection>(() => new FiltersPreviewCollection());

        private static readonly Lazy<AppSettings> _appSettings = new Lazy<AppSettings>(() =>
            AppSettings.Load(Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, "AppSettings.xml")));

        private static readonly Lazy<WorkspacesList> _workspacesList = new Lazy<WorkspacesList>(() =>
            new WorkspacesList(Path.Combine(ApplicationHelper.Instance.AppSettingsFolder, "Data", "Workspaces")));

        private static readonly Lazy<PresetsStorage> _presetsStorage = new Lazy<PresetsStorage>(CreatePresetsStorage);

        public static FiltersInfo FiltersInfo => _filtersInfo.Value;

        public static WorkspacesList WorkspacesList => _workspacesList.Value;

        public static FiltersPreviewCollection FiltersPreviewCollection => _filtersPreviewCollection.Value;

        public static AppSettings AppSettings => _appSettings.Value;

        /// <summary>
        /// Loaded from the preset folders when first read, so the filter catalogue must be loaded
        /// by then: presets are read against it.
        /// </summary>
        public static PresetsStorage PresetsStorage => _presetsStorage.Value;

        private static PresetsStorage CreatePresetsStorage()
        {
            var groups = new GroupPresetNamesCollection(ApplicationHelper.Instance.IsAurora);
            var settings = new ProcessingSettings(Color.Empty, AppSettings.PresetFileExtension, AppSettings.PresetGroupFileExtension);
            var storage = new PresetsStorage(new NumberGeneratorService(), groups, settings);
            storage.LoadPresetsFromStorage();
            return storage;
        }
    }
}
