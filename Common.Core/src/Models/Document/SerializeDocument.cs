/*
 * Writes the document to its main property-list file as XML. The file holds a root dictionary of
 * bundle details and fixed flags, plus a history dictionary with the cached resource names, the
 * current level and the step array. Any keys the document-specific serializer appends follow.
 * Either the whole history or only the current step is written. The temporary collection in the
 * cache manager is cleaned first, and building the tree then adds to it the file names used by the
 * specific data and by the saved steps.
 */
using System;
using Common.Core.Interfaces;
using PListNet;
using PListNet.Nodes;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Common.Core.DataModels;
using Common.Core.DataModels.History;

namespace Common.Core.Models.Document
{
	/// <summary>
	/// Class for serialize document to file
	/// </summary>
	class SerializeDocument
	{
		private IImageDocument _document;
		/// <summary>
		/// Action name of the final array entry; the loader never reads the last entry's action
		/// name.
		/// </summary>
		private const string _forceSaveActionName = "--FORCE SAVE--";

		internal SerializeDocument(IImageDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			_document = document;
		}

		#region Public

		/// <summary>
		/// Saves the document.
		/// </summary>
		/// <param name="isHistorySave">if set to <c>true</c> [is history save].</param>
		public bool SaveDocument(bool isHistorySave = true)
		{
			try
			{
				// Runs before Serialize, which adds the files it references to the temporary
				// collection.
				_document.CacheManager.CleanCacheBeforeSave();
				PListNet.Nodes.DictionaryNode node = Serialize(isHistorySave);

				string mainFile = _document.CacheManager.MainFileDocumentPath;
				// The old file is deleted first because OpenOrCreate does not truncate, so a
				// shorter new file would otherwise keep the old file's trailing bytes.
				if (File.Exists(mainFile))
				{
					File.Delete(mainFile);
				}

				using (FileStream fs = File.Open(_document.CacheManager.MainFileDocumentPath, FileMode.OpenOrCreate))
				{
					var doc = node as PNode;
					PList.Save(doc, fs, PListFormat.Xml);
				}
			}
			catch (Exception)
			{
				// Any failure returns false, including one that happens after the old file was
				// deleted.
				return false;
			}

			return true;
		}

		#endregion

		#region Serialize

		private DictionaryNode Serialize(bool isHistorySave)
		{
			IDocumentInfo documentInfo = _document.DocumentInfo;
			// MPSaveHistoryToDocument and MPdeleteOrigResources are always written as false.
			DictionaryNode rootDictionary = new DictionaryNode
			{
				{"CFBundleIdentifier", new StringNode(documentInfo.CFBundleIdentifier)},
				{"CFBundleInfoDictionaryVersion", new StringNode(documentInfo.CFBundleInfoDictionaryVersion)},
				{"CFBundleName", new StringNode(documentInfo.CFBundleName)},
				{"CFBundlePackageType", new StringNode(documentInfo.CFBundlePackageType)},
				{"CFBundleShortVersionString", new StringNode(documentInfo.CFBundleShortVersionString)},
				{"CFBundleVersion", new StringNode(documentInfo.CFBundleVersion)},
				{"DocumentVersion", new StringNode(documentInfo.DocumentVersion)},
				{"MPHistoryDict", GetHistoryDict(isHistorySave)},
				{"MPMainBundleIdentifier", new StringNode(documentInfo.MPMainBundleIdentifier)},
				{"MPSaveHistoryToDocument", new BooleanNode(false)},
				{"MPdeleteOrigResources", new BooleanNode(false)},
			};

			SerializeSpecifice(rootDictionary);
			return rootDictionary;
		}

		/// <summary>
		/// Serializes the specifice.
		/// </summary>
		/// <param name="node">The node.</param>
		private void SerializeSpecifice(DictionaryNode node)
		{
			ISerializeSpecific serializeSpecific = _document.SerializeSpecific;

			serializeSpecific.AdditionData(node);
			// The specific serializer adds its own keys to the root, and its cached file names
			// join the temporary collection.
			_document.CacheManager.AddToTemporaryCollection(serializeSpecific.CachedFilesNames);
		}

		/// <summary>
		/// Gets the history dict.
		/// </summary>
		private DictionaryNode GetHistoryDict(bool isHistorySave)
		{
			ArrayNode historyDict = isHistorySave
				? SerializeHistorySteps()
				: SerializeOnlyCurrent();

			// A current-step-only array has a single entry, so its level is 0.
			int currentHistoryLevel = isHistorySave
				? _document.HistoryService.GetIndexOfCurrentHistoryStep()
				: 0;

			DictionaryNode node = new DictionaryNode
			{
				{"cachedTexturesDict", SerializeCachedResourcesCollection()},
				{"currentLevelOfHistory", new IntegerNode(currentHistoryLevel)},
				{"historyDicts", historyDict},
			};
			return node;
		}

		/// <summary>
		/// Serializes the cached resources collection.
		/// </summary>
		/// <returns></returns>
		private DictionaryNode SerializeCachedResourcesCollection()
		{
			DictionaryNode node = new DictionaryNode();
			// Written as key to resource name, the form the loader reads from cachedTexturesDict
			// back into the cache manager.
			foreach (CacheInfo info in _document.CacheManager.CachedCollectionList)
			{
				node.Add(info.Key, new StringNode(info.ResourceName));
			}

			return node;
		}

		/// <summary>
		/// Serializes the only current.
		/// </summary>
		private ArrayNode SerializeOnlyCurrent()
		{
			List<IHistoryStepInfo> stepList = _document.HistoryService.GetHistoryList().ToList();
			// Only the current step's guid is written, under the force-save name; on load, a
			// one-entry array gives that step the load-step name.
			int currentHistoryLevel = _document.HistoryService.GetIndexOfCurrentHistoryStep();

			DictionaryNode node = new DictionaryNode
			{
				{ "actionName", new StringNode(_forceSaveActionName) },
				{ "uuid", new StringNode(stepList[currentHistoryLevel].Guid) }
			};

			ArrayNode arrayNode = new ArrayNode();
			arrayNode.Add(node);
			return arrayNode;
		}

		/// <summary>
		/// Serializes the history steps.
		/// </summary>
		private ArrayNode SerializeHistorySteps()
		{
			// The list is reversed, and entry i pairs the guid of step i with the name and extra
			// info of step i+1: for steps A, B, C this writes {B, uuid A}, {C, uuid B}, then
			// {force save, uuid C}.
			List<IHistoryStepInfo> stepList = _document.HistoryService.GetHistoryList().Reverse().ToList();
			ArrayNode nodeArray = new ArrayNode();

			for (int i = 0; i < stepList.Count - 1; i++)
			{
				DictionaryNode node = new DictionaryNode();
				node.Add("actionName", new StringNode(stepList[i + 1].StepName));
				// Extra info is written only when non-empty, so the key is absent otherwise.
				if (!String.IsNullOrEmpty(stepList[i + 1].StepInfo))
				{
					node.Add("additionalInfo", new StringNode(stepList[i + 1].StepInfo));
				}

				node.Add("uuid", new StringNode(stepList[i].Guid));

				nodeArray.Add(node);
			}

			DictionaryNode lastNode = new DictionaryNode
			{
				{ "actionName", new StringNode(_forceSaveActionName) },
				{ "uuid", new StringNode(stepList[stepList.Count - 1].Guid) }
			};
			nodeArray.Add(lastNode);

			// The cached file names of every saved step go into the temporary collection; each
			// step is cast to HistoryStepInfo to reach them.
			stepList.ForEach(step => _document.CacheManager.AddToTemporaryCollection(((step as HistoryStepInfo).CachedFilesNames)));

			return nodeArray;
		}
		#endregion
	}
}
