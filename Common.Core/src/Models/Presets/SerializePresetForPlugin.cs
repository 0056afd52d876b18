/*
 * Writes the presets, grouped by preset group, as an XML property list for a host-application
 * plugin at ApplicationData\<WPF resource assembly name>\presets.xml. The root array alternates a
 * string holding the group name with an array of dicts. Each dict pairs an id key with the preset
 * UUID and a name key with the preset name.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;

namespace Common.Core.Models.Presets
{
    public class SerializePresetForPlugin
    {
        private const string _fileName = "presets.xml";
        private readonly XmlHelper _xmlHelper;
        private readonly string _filePath;

        public SerializePresetForPlugin()
        {
            // The path is fixed at construction from the roaming application-data folder, the
            // resource assembly name and presets.xml.
            _xmlHelper = new XmlHelper();
            var folderApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var appName = Application.ResourceAssembly.GetName().Name;
            _filePath = Path.Combine(folderApplicationData, appName, _fileName);
        }

        public void Serialize(IEnumerable<IFiltersGroupDTO> presets, IGroupPresetNamesCollection storageGroupPreset)
        {
            XmlAttribute docAttribute = _xmlHelper.CreateXmlAttribute("version", "1.0");
            XmlNode plistNode = _xmlHelper.CreateXmlNode("plist", null, docAttribute);
            XmlNode arrayNode = _xmlHelper.CreateXmlNode("array", null, null);

            // GroupBy keeps groups in the order of their first preset, so the group order in the
            // file follows the input order.
            var presetsByGroups = presets.GroupBy(x => x.IdGroup);
            foreach (var groupPreset in presetsByGroups)
            {
                int idGroupPreset = groupPreset.Key;
                GroupPreset preset = storageGroupPreset.GetGroupPreset(idGroupPreset);
                // A preset whose group id the storage does not know is dropped, together with its
                // group name.
                if (preset == null)
                    continue;
                string groupName = preset.Name;
                XmlNode stringNode = _xmlHelper.CreateXmlNode("string", groupName, null);
                XmlNode arrayNode2 = _xmlHelper.CreateXmlNode("array", null, null);
                // The name string is appended before its array, so each group reads as a name
                // followed by its preset list, e.g. ["A", [{id, name}, ...], "B", [...]].
                arrayNode.AppendChild(stringNode);
                foreach (IFiltersGroupDTO filterGroup in groupPreset)
                {
                    XmlNode dictNode = _xmlHelper.CreateXmlNode("dict", null, null);

                    XmlNode keyNode = _xmlHelper.CreateXmlNode("key", "id", null);
                    dictNode.AppendChild(keyNode);
                    XmlNode idNode = _xmlHelper.CreateXmlNode("string", filterGroup.Uuid, null);
                    dictNode.AppendChild(idNode);


                    XmlNode keyNode1 = _xmlHelper.CreateXmlNode("key", "name", null);
                    dictNode.AppendChild(keyNode1);
                    XmlNode nameNode = _xmlHelper.CreateXmlNode("string", filterGroup.Name, null);
                    dictNode.AppendChild(nameNode);

                    arrayNode2.AppendChild(dictNode);
                }

                arrayNode.AppendChild(arrayNode2);
            }

            plistNode.AppendChild(arrayNode);
            // The document is written to disk in a single save, only after every group has been
            // built.
            _xmlHelper.AppendDocument(plistNode);
            _xmlHelper.Save(_filePath);

        }

    }
}
