/*
 * Reads a document back from its property-list main file. The root dictionary is loaded first. The
 * cached resource names under the history dictionary are then registered with the document's cache
 * manager, and the bundle details and the document-specific initial data are applied. Finally the
 * history steps are rebuilt and the current step's file is loaded. The first stage that fails
 * stops the load and reports through LastError and ErrorInfo; every private step reads the
 * document stored by LoadDocument, so LoadDocument must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Models.HistoryStep;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
	/// <summary>
	/// Class for deserialize document from file.
	/// </summary>
	class DeserializeDocument
	{
		private DocumentParserModel _documentParserModel;

		private CachedFilesParserModel _cachedFilesParserModel;

		/// <summary>
		/// Set by LoadDocument and read by every parsing step.
		/// </summary>
		private IImageDocument _document;

		/// <summary>
		/// Last parsing error code.
		/// </summary>
		public DocumentErrorsEnum LastError { get; private set; }
		
		/// <summary>
		/// Store any error info.
		/// </summary>
		public string ErrorInfo { get; private set; }
		
		/// <summary>
		/// Initialize a new instance of the <see cref="DeserializeDocument"/> class.
		/// </summary>
		public DeserializeDocument()
		{
			Init();
		}

		#region Public

		/// <summary>
		/// Loads the document from file.
		/// </summary>
		/// <param name="document">The document.</param>
		public bool LoadDocument(IImageDocument document)
		{
			bool isSuccess = false;
			// A null document returns false without touching LastError or ErrorInfo.
			if (document == null)
			{
				return isSuccess;
			}

			_document = document;
			ErrorInfo = String.Empty;

			// A missing or unreadable file yields a null root, which ParseDocument turns into
			// false.
			DictionaryNode rootNode = Helpers.Files.PListHelper.GetRootNodeFromFile(document.CacheManager.MainFileDocumentPath);

			isSuccess = ParseDocument(rootNode);

			return isSuccess;
		}

		#endregion

		#region Private

		/// <summary>
		/// Initializes helper classes.
		/// </summary>
		private void Init()
		{
			_documentParserModel = new DocumentParserModel();
			_cachedFilesParserModel = new CachedFilesParserModel();
		}

		/// <summary>
		/// Parses the document.
		/// </summary>
		/// <param name="rootNode">The root node.</param>
		private bool ParseDocument(DictionaryNode rootNode)
		{
			bool isSuccessful = false;
			// A missing root returns false without changing LastError.
			if (rootNode == null || _document == null)
			{
				return isSuccessful;
			}

			// Preset so that an exception thrown inside the document-specific loader leaves
			// UnknownError as the recorded cause.
			LastError = DocumentErrorsEnum.UnknownError;

			try
			{
				PListParseHelper.GetValueBooleanNode(rootNode, "MPdeleteOrigResources");

				DictionaryNode historyNode = PListParseHelper.GetDictionaryNode(rootNode, "MPHistoryDict");
				CreateCachedResourcesCollection(historyNode);

				_documentParserModel.SetDocumentInfo(rootNode, _document);

				// The document-specific loader reads the same root node; on failure its message is
				// copied into ErrorInfo so the caller sees it here.
				LastError = _document.DeserializeSpecific.LoadInitial(rootNode, _document);
				if (LastError != DocumentErrorsEnum.None)
				{
					ErrorInfo = _document.DeserializeSpecific.ErrorInfo;
					return false;
				}

				LastError = ParseHistorySteps(historyNode);
				if (LastError != DocumentErrorsEnum.None)
				{
					return false;
				}

				// True only when both the specific loader and the history steps returned None.
				isSuccessful = true;
			}
			catch (Exception)
			{
				// Any exception ends the load with false, and ErrorInfo stays empty in that case.
				return isSuccessful;
			}

			return isSuccessful;
		}

		/// <summary>
		/// Creates the cached resources collection.
		/// </summary>
		/// <param name="node">The node.</param>
		private void CreateCachedResourcesCollection(DictionaryNode node)
		{
			DictionaryNode cachedResourcesCollection = PListParseHelper.GetDictionaryNode(node, "cachedTexturesDict");
			if (cachedResourcesCollection == null)
			{
				return;
			}

			foreach (KeyValuePair<string, PNode> cachedResource in cachedResourcesCollection)
			{
				// Each entry maps a cache key to a resource name string; a value that is not a
				// StringNode makes this access throw, which ParseDocument reports as failure.
				_document?.CacheManager?.AddLoadingCacheName(cachedResource.Key, (cachedResource.Value as StringNode).Value);
			}
		}

		/// <summary>
		/// Parses step for history dictionary node.
		/// </summary>
		/// <param name="historyNode">The history dictionary node.</param>
		private DocumentErrorsEnum ParseHistorySteps(DictionaryNode historyNode)
		{
			int currentLevelOfHistory = (int)PListParseHelper.GetValueLongNode(historyNode, "currentLevelOfHistory");
			ArrayNode historyArray = PListParseHelper.GetArrayNode(historyNode, "historyDicts");

			List<HistoryStepInfo> stepList = GetHistorySteps(historyArray);

			// An out-of-range stored level falls back to the first step: with three steps, a
			// stored level of 5 or -1 becomes 0.
			if (currentLevelOfHistory < 0 || currentLevelOfHistory >= stepList.Count)
			{
				currentLevelOfHistory = 0;
			}

			// With no steps this index throws, and the load fails through ParseDocument's catch.
			string stepFilePath = _document.CacheManager.GetNameHistoryStepFile(stepList[currentLevelOfHistory].Guid);

			DeserializeHistoryStep historyStep = new DeserializeHistoryStep(_document);
			DocumentErrorsEnum errorCode = historyStep.SetHistoryStep(stepFilePath);

			// The history is built from the full step list even when the step file failed to load;
			// the error code is still returned.
			_document.HistoryService.CreateHistory(stepList, currentLevelOfHistory);

			if (errorCode != DocumentErrorsEnum.None)
			{
				ErrorInfo = historyStep.ErrorInfo;
			}
			else
			{
				// The step file gave the layers their saved states, but only the layers' own
				// filters took its values. With new layer states the step is applied again as Undo
				// applies one, which adds the step's other filters with their files.
				_document.LayersManager.Layers.ToList().ForEach(layer => (layer as Layer).ChangeState());
				_document.HistoryManager.HistoryCurrentStepChanged(stepList[currentLevelOfHistory]);
			}

			return errorCode;
		}

		/// <summary>
		/// Gets the list of history steps.
		/// </summary>
		/// <param name="historyArray">The history array.</param>
		private List<HistoryStepInfo> GetHistorySteps(ArrayNode historyArray)
		{
			List<HistoryStepInfo> stepList = new List<HistoryStepInfo>();
			if (historyArray == null)
			{
				return stepList;
			}

			HistoryStepInfo firstNode = CreateHistoryStepInfoForFirstStep(historyArray);
			if (firstNode == null)
			{
				return stepList;
			}

			stepList.Add(firstNode);

			// Each step's guid comes from its own entry, but its action name and extra info come
			// from the entry before it, matching what SerializeHistorySteps writes: entries {B,
			// uuid A}, {C, uuid B}, {force save, uuid C} become step A, step B named B and step C
			// named C.
			for (int i = 1; i < historyArray.Count; i++)
			{
				string stepGuid = PListParseHelper.GetValueStringNode(historyArray[i] as DictionaryNode, "uuid");
				string additionalInfo = PListParseHelper.GetValueStringNode(historyArray[i - 1] as DictionaryNode, "additionalInfo");
				string actionName = PListParseHelper.GetValueStringNode(historyArray[i - 1] as DictionaryNode, "actionName");

				string stepNameFile = _document.CacheManager.GetNameHistoryStepFile(stepGuid);
				HistoryStepInfo info = new HistoryStepInfo(stepGuid, actionName, additionalInfo,
					_cachedFilesParserModel.GetCachedFilesNames(stepNameFile, _document), String.Empty);

				stepList.Add(info);
			}

			return stepList;
		}

		/// <summary>
		/// Creates the history step info for first step.
		/// </summary>
		/// <param name="historyArray">The history array.</param>
		private HistoryStepInfo CreateHistoryStepInfoForFirstStep(ArrayNode historyArray)
		{
			// A single-entry array is what a current-step-only save writes, so that step gets the
			// load-step name; otherwise the first step gets the first-step name, since no earlier
			// entry carries its name.
			string actionName = historyArray.Count == 1
				? _document.HistoryService.LoadDocumentStepName
				: _document.HistoryService.FirstStepName;

			string stepGuid = PListParseHelper.GetValueStringNode(historyArray[0] as DictionaryNode, "uuid");
			string stepNameFile = _document.CacheManager.GetNameHistoryStepFile(stepGuid);

			HistoryStepInfo info =
				new HistoryStepInfo(stepGuid, actionName, String.Empty,
					_cachedFilesParserModel.GetCachedFilesNames(stepNameFile, _document), String.Empty);

			return info;
		}

		#endregion
	}
}
