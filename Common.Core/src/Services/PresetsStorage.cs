/*
 * Keeps an in-memory catalogue of filter presets and their groups, backed by folders on disk.
 * LoadPresetsFromStorage fills it in a fixed order: built-in folders under the application base
 * directory, then the user folder as group 2 when permitted, then each unpacked pack under the
 * external folder as its own group, then favourites, and finally group 1 is handed to the plugin
 * serializer. Every preset file goes through LoadPreset, which parses a property list and records
 * the file path and composite flag, and AddPreset then stores it under a numeric id. Saving,
 * importing, copying and deleting change the disk and the catalogue together.
 */
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace Common.Core.Services
{
    public class PresetsStorage
    {
        IGroupPresetNamesCollection _storageGroupPreset;   // группы
        StoragePresets _storage; // мапинг пресетов на их группы
        /// <summary>
        /// Supplies ids for presets loaded from disk and the fresh uuids given to new and exported
        /// presets.
        /// </summary>
        INumberGeneratorService _numGenerator; // генератор id пресетов
        /// <summary>
        /// Separate counter, used here only for ids of newly added user presets, so those ids come
        /// from a different sequence than loaded ones.
        /// </summary>
        INumberGeneratorService _numPresetGenerator;
        string _userPresetsPath; // папка, где хранятся пресеты, добавленные пользователем
        /// <summary>
        /// Subfolder of a composite preset folder that holds the preset file and its resources.
        /// </summary>
        const string _contentPresetDirectory = "Contents\\";
        /// <summary>
        /// Base name of the preset file inside the Contents folder of a composite preset.
        /// </summary>
        const string _filePresetInfo = "preset";
        /// <summary>
        /// Each subfolder here is one unpacked pack and becomes its own group on load.
        /// </summary>
        string _externalPresetsPath;

        string _presetFileExtension;
        string _presetGroupFileExtension;
        List<string> _supportedPresetFileExtensions;
        List<string> _supportedPresetPackFileExtensions;

        /// <summary>
        /// Both folders sit under the roaming AppData folder named after the resource assembly and
        /// are created here so later enumeration does not throw. When the application flag is set,
        /// the Looks folders are used instead of Presets.
        /// </summary>
        public PresetsStorage(INumberGeneratorService numGen, IGroupPresetNamesCollection storageGroupPreset, ProcessingSettings processingSettings)
        {
            _numGenerator = numGen;
            _presetFileExtension = processingSettings.PresetFileExtension;
            _supportedPresetFileExtensions = processingSettings.SupportedPresetFileExtensions;
            _presetGroupFileExtension = processingSettings.PresetGroupFileExtension;
            _supportedPresetPackFileExtensions = processingSettings.SupportedPresetPackExtentsions;

            _numPresetGenerator = new NumberGeneratorService();
            _storage = new StoragePresets();
            _storageGroupPreset = storageGroupPreset;

            var userPresetsPath = ApplicationHelper.Instance.IsAurora ? "Data\\Looks\\Users" : "Data\\Presets\\Users";
            _userPresetsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.ResourceAssembly.GetName().Name, userPresetsPath);
            var externalPresetsPath = ApplicationHelper.Instance.IsAurora ? "Data\\Looks\\Extra" : "Data\\Presets\\Extra";
            _externalPresetsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Application.ResourceAssembly.GetName().Name, externalPresetsPath);

            if (!Directory.Exists(_userPresetsPath))
            {
                Directory.CreateDirectory(_userPresetsPath);
            }
            if (!Directory.Exists(_externalPresetsPath))
            {
                Directory.CreateDirectory(_externalPresetsPath);
            }
        }

        /// <summary>
        /// Favourites are restored only after every preset is in the catalogue, and the plugin
        /// export runs last. Any exception ends loading at that point and is only written to the
        /// debug output, so the catalogue keeps whatever was added before it.
        /// </summary>
        public void LoadPresetsFromStorage()
        {
            try
            {
                LoadMainPreset();

                if (ApplicationHelper.Instance.IsEnabled(Infrastructure.Enums.PermissionEnum.UserPresets))
                {
                    LoadUserPresetsFromFolder();
                }

                LoadExternalPreset();
                _storage.LoadFavoriteFromSettings();
                SerializePresetForPlugin();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception while load presets: " + ex.Message);
            }
        }

        /// <summary>
        /// Group 2 is the user group, the same id that LoadUserPresetsFromFolder uses. SaveToFile
        /// may append a number to the name, so the returned preset's Name can differ from
        /// newPresetName. Returns null when writing failed, after SaveToFile has already shown a
        /// message.
        /// </summary>
        internal IFiltersGroupDTO AddNewPreset(string newPresetName, IFiltersGroupDTO preset, double amount)
        {
            // не должно быть двух пресетов с одинаковыми именами, если есть ищем новое имя
            string presetName = ReplaceIllegalChartersInPresetName(newPresetName);
            var typedPreset = (FiltersGroupDTO)preset;
            typedPreset.Name = presetName;
            typedPreset.IdGroup = (int)GroupPresets.User;
            typedPreset.Amount = amount;
            typedPreset.IsFavorite = false;
            // A fresh uuid keeps the new preset from sharing its identity with the preset it was
            // made from.
            typedPreset.Uuid = _numGenerator.GetNextGUID();

            var presetWithNewName = (FiltersGroupDTO)SaveToFile(typedPreset);
            if (presetWithNewName == null)
            {
                return null;
            }

            // What gets stored is the object reloaded from disk, so it carries the saved path and
            // composite flag.
            AddPreset((int)_numPresetGenerator.GetNextID(), presetWithNewName);
            SerializePresetForPlugin();
            return presetWithNewName;
        }

        /// <summary>
        /// Parses a single file without adding it to the catalogue; any failure gives null.
        /// </summary>
        internal IFiltersGroupDTO GetPresetFromFile(string pathToFile, string presetName, int idGroup)
        {
            return LoadPreset(pathToFile, presetName, idGroup);
        }

        internal IFiltersGroupDTO UpdatePresetByUuid(IFiltersGroupDTO preset, int idGroup)
        {
            return _storage.UpdatePresetByUuid(preset, idGroup);
        }

        internal bool IsUserPresetExist(string presetName)
        {
            return _storage.IsUserPresetExist(presetName);
        }

        /// <summary>
        /// Load all presets in external storage folder
        /// </summary>
        private void LoadExternalPreset()
        {
            // Each subfolder becomes a group first, and its presets are then loaded under the id
            // that group received.
            var pathToExternalPreset = _externalPresetsPath;
            if (!Directory.Exists(pathToExternalPreset))
            {
                Directory.CreateDirectory(pathToExternalPreset);
            }

            foreach (var folder in Directory.GetDirectories(pathToExternalPreset).ToList())
            {
                int idGroup = AddGroupPreset(folder);
                LoadPresetsFromFolder(folder, idGroup);
            }
        }

        /// <summary>
        /// Load standart presets
        /// </summary>
        private void LoadMainPreset()
        {
            // GetMainDirectoryNames maps group ids to folder names under the base directory;
            // missing folders are skipped, and the whole step is skipped when the root folder is
            // absent.
            var workingDirectoryPath = ApplicationHelper.Instance.IsAurora ? "Data\\Looks\\" : "Data\\Presets\\";
            var mainpathToPreset = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, workingDirectoryPath);
            if (!Directory.Exists(mainpathToPreset))
            {
                return;
            }
            
            var mainGroups = _storageGroupPreset.GetMainDirectoryNames();
            foreach (var dirName in mainGroups)
            {
                var currentDirPath = Path.Combine(mainpathToPreset, dirName.Value);
                if (Directory.Exists(currentDirPath))
                {
                    LoadPresetsFromFolder(currentDirPath, dirName.Key);
                }
            }
        }

        private void LoadUserPresetsFromFolder()
        {
            LoadPresetsFromFolder(_userPresetsPath, 2);
        }

        /// <summary>
        /// Top-level files are named after their own file name. Each subfolder is treated as one
        /// composite preset: every matching file at any depth gets the subfolder's name minus its
        /// extension, so a folder "Warm.ext" yields presets named "Warm". Extension matching is
        /// exact and case-sensitive, including the leading dot.
        /// </summary>
        private void LoadPresetsFromFolder(string path, int idGroup)
        {
            foreach (var file in Directory.GetFiles(path, "*")
                .Where(file => _supportedPresetFileExtensions.Contains(Path.GetExtension(file))).ToList())
            {
                LoadPresetFromFile(file, Path.GetFileNameWithoutExtension(file), idGroup);
            }

            foreach (var d in Directory.GetDirectories(path))
            {
                var files = Directory.GetFiles(d, "*", SearchOption.AllDirectories)
                    .Where(file => _supportedPresetFileExtensions.Contains(Path.GetExtension(file))).ToList();
                var compositeName = Path.GetFileName(d);
                compositeName = Path.GetFileNameWithoutExtension(compositeName);
                foreach (var file in files)
                {
                    LoadPresetFromFile(file, compositeName, idGroup, true);
                }
            }
        }

        /// <summary>
        /// Добавление группы из файла
        /// </summary>
        private int AddGroupPreset(string path, bool isStandartPreset = false)
        {
            var groupName = GetGroupName(path);
            return _storageGroupPreset.Add(groupName, isStandartPreset, false, false, Path.Combine(path, "icon@2x.png"), path);
        }

        /// <summary>
        /// The name defaults to the folder name. It is replaced by the GroupName entry of
        /// PresetsInfo.plist when that file exists and gives a non-empty value, and any read or
        /// parse error falls back to the folder name.
        /// </summary>
        private string GetGroupName(string pathToGroupPreset)
        {
            FileStream stream = null;
            var result = Path.GetFileName(pathToGroupPreset);
            try
            {
                var pathToPlistFile = Path.Combine(pathToGroupPreset, "PresetsInfo.plist");
                if (!File.Exists(pathToPlistFile))
                {
                    return result;
                }
                stream = File.Open(pathToPlistFile, FileMode.Open, FileAccess.Read);
                var presetGroupName = PListParseHelper.GetValueStringNode(PList.Load(stream) as DictionaryNode, "GroupName");
                if (presetGroupName != string.Empty)
                {
                    result = presetGroupName;
                }
            }
            catch
            {
                // skipped
            }
            finally
            {
                stream?.Close();
            }

            return result;
        }

        internal string GetGroupDisplayName(string name)
        {
            return _storageGroupPreset.GetGroupDsplayName(name);
        }

        /// <summary>
        /// Unreadable files are skipped silently; each loaded preset gets the next id from
        /// _numGenerator.
        /// </summary>
        private void LoadPresetFromFile(string pathToFile, string presetName, int idGroup, bool isComposite = false)
        {
            var preset = LoadPreset(pathToFile, presetName, idGroup, isComposite);

            if (preset == null)
            {
                return;
            }

            AddPreset((int)_numGenerator.GetNextID(), (FiltersGroupDTO)preset);
        }

        private void AddPreset(int idPreset, FiltersGroupDTO dataPreset)
        {
            _storage.Add(idPreset, dataPreset);
        }

        public IFiltersGroupDTO GetPreset(int idPreset)
        {
            return _storage.GetValue(idPreset);
        }

        /// <summary>
        /// Возвращает пресет по его уникальному идентификатору
        /// </summary>
        public IFiltersGroupDTO GetPresetByUuid(string uuid)
        {
            return _storage.GetPreset(uuid);
        }

        /// <summary>
        /// Получить все группы
        /// </summary>
        public IEnumerable<GroupPreset> GetGroups()
        {
            return _storageGroupPreset.GetAllGroupPresets();
        }

        public void UpdatePresetFavorite(string uuid, bool isFavorite)
        {
            _storage.UpdatePresetFavorite(uuid, isFavorite);
        }

        /// <summary>
        /// A path whose file name is empty is rejected up front. Any failure to open or parse the
        /// file, or a null result from the deserializer (which then throws on the next assignment),
        /// is caught, and the method returns null.
        /// </summary>
        private IFiltersGroupDTO LoadPreset(string path, string presetName, int idGroup, bool isComposite = false)
        {
            IFiltersGroupDTO result = null;

            FileStream stream = null;
            if(string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(path)))
            {
                return null;
            }
            try
            {
                stream = File.Open(path, FileMode.Open, FileAccess.Read);
                // The file's folder is passed along so the deserializer can resolve resources next
                // to the preset file.
                result = LoadPreset(stream, Path.GetDirectoryName(path), presetName, idGroup);
                result.PresetFilePath = path;
                result.IsCompositePreset = isComposite;
            }
            catch
            {
                // skipped
            }
            finally
            {
                stream?.Close();
            }

            return result;
        }

        public int GetPresetPositionInGroup(string uuid, int idGroup)
        {
            return _storage.GetPresetPositionInGroup(uuid, idGroup);
        }

        /// <summary>
        /// Imports a zip pack. Returns -1 for a missing file, an unsupported extension or a failed
        /// unzip. "Film.zip" is unpacked into &lt;external&gt;\Film. When Add returns -1, the id of
        /// an already registered group with the same name is returned and its presets are not
        /// loaded again.
        /// </summary>
        public int AddNewGroup(string fileName)
        {
            var idGroup = -1;
            if (!File.Exists(fileName))
            {
                return idGroup;
            }

            var extension = Path.GetExtension(fileName);
            if (!_supportedPresetPackFileExtensions.Contains(extension))
            {
                return idGroup;
            }

            var destination = Path.Combine(_externalPresetsPath, Path.GetFileNameWithoutExtension(fileName));
            if (!UnZipGroupFile(fileName, destination))
            {
                return idGroup;
            }

            idGroup = AddGroupPreset(destination);
            if (idGroup == -1)
            {
                var group = _storageGroupPreset.GetGroup(GetGroupName(destination));
                if (group == null)
                {
                    return idGroup;
                }

                return group.Id;
            }

            LoadPresetsFromFolder(destination, idGroup);
            return idGroup;
        }

        public void CopyPreset(IFiltersGroupDTO preset, string newPlacePath)
        {
            var folderName = Path.GetDirectoryName(preset.PresetFilePath);
            if (preset.IsCompositePreset)
            {
                var newPath = Path.Combine(newPlacePath, _contentPresetDirectory, Path.GetFileName(preset.PresetFilePath));
                FileSystemHelper.DirectoryCopy(Path.GetFullPath(Path.Combine(folderName, "..")), newPlacePath, new List<string> { newPath }, true);
                newPlacePath = newPath;
            }

            TryExportPreset(preset as FiltersGroupDTO, newPlacePath);
        }

        /// <summary>
        /// A composite preset removes its whole folder, the parent of Contents. The catalogue is
        /// updated only after the disk delete, so if the delete throws, the preset stays listed.
        /// </summary>
        public void DeletePreset(IFiltersGroupDTO preset)
        {
            var folderName = Path.GetDirectoryName(preset.PresetFilePath);
            if (preset.IsCompositePreset)
            {
                Directory.Delete(Path.GetFullPath(Path.Combine(folderName, "..")), true);
            }
            else
            {
                File.Delete(preset.PresetFilePath);
            }
            _storage.RemovePreset(preset);
        }

        /// <summary>
        /// The group and its presets leave the catalogue first, and folder deletion is best-effort.
        /// PathToPresetsGroup holds a full path, which Path.Combine returns unchanged. If the lock
        /// check reports a lock or an IOException occurs, the files remain on disk while the group
        /// is gone from the catalogue.
        /// </summary>
        public void DeleteGroup(GroupPreset group)
        {
            _storageGroupPreset.Remove(group);
            _storage.RemovePresetsByGroup(group.Id);
            var pathToFolder = Path.Combine(_externalPresetsPath, group.PathToPresetsGroup);
            DeletePresetPackFolder(pathToFolder);
        }

        private void DeletePresetPackFolder(string path)
        {
            try
            {
                if (!IsFilesInFolderLocked(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (IOException)
            {
                
            }
        }

        private bool IsFilesInFolderLocked(string path)
        {
            bool isLocked = false;
            if (Directory.Exists(path))
            {
                DirectoryInfo info = new DirectoryInfo(path);
                foreach (FileInfo fileInf in info.GetFiles("*.*", SearchOption.AllDirectories))
                {
                    isLocked = isLocked || IsFileLocked(fileInf);
                }
            }
            return isLocked;
        }

        /// <summary>
        /// Tries an exclusive read open; an IOException, whether from a lock or a missing file,
        /// counts as locked. Other exceptions such as UnauthorizedAccessException propagate to the
        /// caller.
        /// </summary>
        private bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None);
            }
            catch (IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                stream?.Close();
            }

            //file is not locked
            return false;
        }

        /// <summary>
        /// Entry names are decoded as UTF-8. Zero-length entries, such as directory entries, are
        /// skipped. Existing files are overwritten. Any exception returns false and leaves already
        /// extracted files in place.
        /// </summary>
        private bool UnZipGroupFile(string sourceArchiveFileName, string destination)
        {
            try
            {
                if (!Directory.Exists(destination))
                {
                    Directory.CreateDirectory(destination);
                }
                // The trailing separator makes the prefix test exact: root "C:\X\Film\" rejects
                // "C:\X\Film2\a" as well as entries that climb out through "..".
                var destinationRoot = Path.GetFullPath(destination).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                using (ZipArchive archive = ZipFile.Open(sourceArchiveFileName, ZipArchiveMode.Read, Encoding.UTF8))
                {
                    foreach (ZipArchiveEntry file in archive.Entries.ToList())
                    {
                        if (file.Length > 0)
                        {
                            var fileDest = Path.Combine(destination, ReplaceIllegalCharters(file.FullName));
                            if (!Path.GetFullPath(fileDest).StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                            var dest = Path.GetDirectoryName(fileDest);
                            if (!Directory.Exists(dest))
                            {
                                Directory.CreateDirectory(dest);
                            }

                            // Entries under __MACOSX are not extracted, although their folders
                            // were already created above.
                            if (!fileDest.Contains("__MACOSX"))
                            {
                                file.ExtractToFile(fileDest, true);
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Replaces '?', ':' and all invalid path and file-name characters with '_' so the name can
        /// be used as a file name, e.g. "Warm/Cool: v2" becomes "Warm_Cool_ v2".
        /// </summary>
        private string ReplaceIllegalChartersInPresetName(string presetName)
        {
            var invalidFileNameChars = "?:" + new string(Path.GetInvalidPathChars()) + new string(Path.GetInvalidFileNameChars());
            Regex containsABadCharter = new Regex(string.Format("[{0}]", Regex.Escape(invalidFileNameChars)));
            return containsABadCharter.Replace(presetName, "_");
        }

        /// <summary>
        /// Only invalid path characters plus '?' and ':' are replaced, so separators survive and
        /// the archive's folder layout is kept, e.g. "a:b/c.x" becomes "a_b/c.x".
        /// </summary>
        private string ReplaceIllegalCharters(string pathName)
        {
            var invalidFileNameChars = "?:" + new string(Path.GetInvalidPathChars());
            Regex containsABadCharter = new Regex(string.Format("[{0}]", Regex.Escape(invalidFileNameChars)));
            return containsABadCharter.Replace(pathName, "_"); 
        }

        public IEnumerable<IFiltersGroupDTO> GetPresetsGroup(int idGroup)
        {
            return _storage.GetPresetsGroup(idGroup);
        }

        /// <summary>
        /// If the root node is not a dictionary, null is passed on to the deserializer.
        /// </summary>
        internal IFiltersGroupDTO LoadPreset(Stream stream, string path, string presetName, int idGroup)
        {
            return DeserializePreset.GetPreset(PList.Load(stream) as DictionaryNode, path, presetName, idGroup);
        }

        /// <summary>
        /// Picks a unique name by appending a counter, "Warm", "Warm1", "Warm2" and so on. A name
        /// clashes with any file in the user folder that has the same base name, or with a
        /// composite folder named name plus extension. When the folder had to be created, no check
        /// is made because it starts empty.
        /// </summary>
        internal IFiltersGroupDTO SaveToFile(FiltersGroupDTO preset)
        {
            string fileName = preset.Name;
            var filesPath = OpenOrCreateFolder(_userPresetsPath);
            ushort i = 1;
            while (FileIsExists(filesPath, _userPresetsPath, fileName))
            {
                fileName = string.Format("{0}{1}", preset.Name, i++);
            }

            preset.Name = fileName;
            var presetFile = fileName + _presetFileExtension;
            // Composite layout: <user>\<name><ext>\Contents\preset<ext>, used whenever the
            // serializer collected resources.
            var currentPath = Path.Combine(_userPresetsPath, presetFile, _contentPresetDirectory);
            var serializePreset = new SerializePreset(preset, preset.Priority, currentPath);
            var node = serializePreset.Serialize();
            var path = Path.Combine(currentPath, _filePresetInfo + _presetFileExtension);
            var isComposite = true;
            if(serializePreset.ListResources.Count == 0)
            {
                // With no resources, the preset is a single file <user>\<name><ext> instead.
                currentPath = _userPresetsPath;
                path = Path.Combine(_userPresetsPath, presetFile);
                isComposite = false;
            }
            try
            {
                using (FileStream stream = File.Open(path, FileMode.OpenOrCreate))
                {
                    PList.Save(node, stream, PListFormat.Xml);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(TranslatorExtension.Translate("Error, preset is not saved.") + "\n" + ex.Message, TranslatorExtension.ReplaceAppName("<AppName>"));
                return null;
            }

            // Reloading from disk gives the caller a preset carrying its file path and composite
            // flag; if the reload fails, the result is null.
            return LoadPreset(path, preset.Name, (int)GroupPresets.User, isComposite);
        }

        /// <summary>
        /// Copies the preset's property list to destinationPath, overwriting any existing file. The
        /// uuid is replaced so the copy gets its own identity. Returns false for a null preset, an
        /// empty path or any error, after showing a message.
        /// </summary>
        internal bool TryExportPreset(FiltersGroupDTO preset, string destinationPath)
        {
            if (preset == null || string.IsNullOrEmpty(destinationPath))
            {
                return false;
            }

            try
            {
                DictionaryNode node;
                using (FileStream stream = File.Open(preset.PresetFilePath, FileMode.Open, FileAccess.Read))
                {
                    node = PList.Load(stream) as DictionaryNode;
                    node["uuid"] = new StringNode(_numGenerator.GetNextGUID());
                }
                if (node != null)
                {
                    using (FileStream stream = File.Open(destinationPath, FileMode.Create))
                    {
                        PList.Save(node, stream, PListFormat.Xml);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(TranslatorExtension.Translate("Error, preset is not saved.") + "\n" + ex.Message, TranslatorExtension.ReplaceAppName("<AppName>"));
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Returns the folder's file paths, or null when the folder had to be created; FileIsExists
        /// treats null as no clash.
        /// </summary>
        private IEnumerable<string> OpenOrCreateFolder(string path)
        {
            var result = new List<string>();
            if (Directory.Exists(path))
            {
                result.AddRange(Directory.EnumerateFiles(path));
                return result;
            }

            Directory.CreateDirectory(path);
            return null;
        }

        /// <summary>
        /// Base names are compared case-insensitively across all extensions, so
        /// "Warm.txt" also blocks the name "Warm".
        /// </summary>
        private bool FileIsExists(IEnumerable<string> filesPath, string userPresetsPath, string fileName)
        {
            if (filesPath == null)
            {
                return false;
            }

            if (Directory.Exists(Path.Combine(userPresetsPath, fileName + _presetFileExtension)))
            {
                return true;
            }

            return filesPath.Any(path => Path.GetFileNameWithoutExtension(path).Equals(fileName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Передает пресеты в плагин
        /// </summary>
        private void SerializePresetForPlugin()
        {
            var serializePreset = new SerializePresetForPlugin();
            var presets = GetPresetsGroup(1);
            serializePreset.Serialize(presets, _storageGroupPreset);
        }
    }
}
