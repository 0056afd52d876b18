/*
 * Lists the cached files that one saved history step refers to by loading the step's plist and
 * walking it depth first. Every dictionary entry keyed TexturePath, HistoryTextureName or
 * HistoryMaskName with a non-empty string is turned into a path by the document's cache manager.
 * Non-empty paths are collected in the order they are met. These are the keys
 * HistoryStepSerializer writes, so masks inside nested SubLayersStates are found too.
 */
using System;
using System.Collections.Generic;
using Common.Core.Helpers.Files;
using PListNet.Nodes;
using Common.Core.Interfaces;
using PListNet;

namespace Common.Core.Models.Document
{
    public class CachedFilesParserModel
    {
        /// <summary>
        /// Set on each GetCachedFilesNames call and read by AddNodeToList during the walk.
        /// </summary>
        private IImageDocument _document;

        public List<string> GetCachedFilesNames(string fileName, IImageDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            _document = document;
            var result = new List<string>();
            var rootNode = PListHelper.GetRootNodeFromFile(fileName);

            // A file that yields no root gives an empty list.
            if (rootNode != null)
            {
                SearchCachedFilesInStep(rootNode, result);
            }

            return result;
        }

        private void SearchCachedFilesInStep(object node, List<string> list)
        {
            if (node == null)
            {
                return;
            }

            if (node is ArrayNode)
            {
                foreach (PNode item in (node as ArrayNode))
                {
                    SearchCachedFilesInStep(item, list);
                }
            }
            else if (node is DictionaryNode)
            {
                foreach (KeyValuePair<string, PNode> keyValuePair in (node as DictionaryNode))
                {
                    // Each key is checked before descending into its value, so string values get
                    // matched and containers get walked.
                    AddNodeToList(keyValuePair, list);
                    SearchCachedFilesInStep(keyValuePair.Value, list);
                }
            }
        }

        private void AddNodeToList(KeyValuePair<string, PNode> keyValuePair, List<string> list)
        {
            if (keyValuePair.Key == "TexturePath" || keyValuePair.Key == "HistoryTextureName" ||
                keyValuePair.Key == "HistoryMaskName")
            {
                var key = (keyValuePair.Value as StringNode)?.Value;
                if (!String.IsNullOrEmpty(key))
                {
                    string cachdedFile = _document.CacheManager.GetPathFileByKey(key);
                    if (!string.IsNullOrEmpty(cachdedFile))
                    {
                        // Duplicates are kept, so a file used by two layers appears twice.
                        list.Add(cachdedFile);
                    }
                }
            }
        }
    }
}
