/*
 * Keeps the ordered list of history steps and tracks which one is current, handling undo, redo,
 * jumps and new steps. Undo and redo move the current pointer by one index through ToStep, which
 * only informs HistoryManager and restores nothing here. Adding a step first snapshots the
 * document through HistoryStepSerializer, then deletes every step after the current one, so a new
 * step after an undo discards the redo branch. A snapshot taken without saving, as for the
 * original-image step, is held back and written just before the next saved step.
 */
using Common.Core.DataModels;
using Common.Core.DataModels.History;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.HistoryStep;
using Common.Localizer.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Models.History {
    public class HistoryService {
        public readonly string FirstStepName = "Original Image".Translate();
        public readonly string LoadDocumentStepName = "Load document".Translate();
        protected HistoryStepSerializer HistoryStepSerializer;
        /// <summary>
        /// Snapshot from a step created with doSave false; it stays pending until a later saved
        /// step writes it first.
        /// </summary>
        private SerializedDocumentState _notSavedImageState;

        /// <summary>
        /// Oldest first, so index 0 is the earliest step.
        /// </summary>
        protected List<HistoryStepInfo> HistorySteps { get; set; }
        protected HistoryManager HistoryManager { get; }
        protected IImageDocument Document { get; }
        protected HistoryStepInfo CurrentHistoryStep { get; set; }

        public HistoryService(HistoryManager historyManager, IImageDocument document) {
            if (historyManager == null) {
                throw new ArgumentNullException(nameof(historyManager));
            }

            if (document == null) {
                throw new ArgumentNullException(nameof(document));
            }

            HistoryManager = historyManager;
            Document = document;
            Init();
        }

        public void Undo() {
            // IndexOf gives -1 when no step is current, so Undo then does nothing.
            int index = HistorySteps.IndexOf(CurrentHistoryStep);
            if (index > 0) {
                ToStep(HistorySteps[index - 1].Guid);
            }
        }

        public bool GetCanUndo() {
            int index = HistorySteps.IndexOf(CurrentHistoryStep);
            if ((index > 0)) {
                return true;
            } else {
                return false;
            }
        }

        public bool GetCanRedo() {
            int index = HistorySteps.IndexOf(CurrentHistoryStep);
            if ((index < (HistorySteps.Count - 1))) {
                return true;
            } else {
                return false;
            }
        }

        public void Redo() {
            // With no current step, index is -1, so Redo moves to the first step when any exist.
            int index = HistorySteps.IndexOf(CurrentHistoryStep);
            if (index < HistorySteps.Count - 1) {
                ToStep(HistorySteps[index + 1].Guid);
            }
        }

        /// <summary>
        /// Does nothing when the requested step is already current. An unknown name leaves the
        /// current step unchanged but still notifies HistoryManager.
        /// </summary>
        public virtual void ToStep(string fileName) {
            if (CurrentHistoryStep != null && CurrentHistoryStep.Guid == fileName) {
                return;
            }
            var item = HistorySteps.FirstOrDefault(x => x.Guid == fileName);
            if (item != null) {
                CurrentHistoryStep = item;
            }
            HistoryManager.HistoryCurrentStepChanged(CurrentHistoryStep);
        }

        public virtual void AddStep(string stepName, string stepInfo = null, bool doSave = true) {
            var item = CreateHistoryStep(stepName, stepInfo, Document, false, doSave);
            if (item == null) {
                return;
            }
            // Truncation happens after the snapshot is taken, and the removed steps' files are
            // deleted from the cache.
            DeleteNextStepsAfterCurrent();
            HistorySteps.Add(item);
            CurrentHistoryStep = item;
            HistoryManager.HistoryStepsChanged(GetHistoryList(), CurrentHistoryStep.Guid);
        }

        /// <summary>
        /// Appends the loaded steps; an out-of-range currentStep falls back to the first step.
        /// Example: 3 steps with currentStep 5 selects step 0. With nothing loaded, no notification
        /// is sent.
        /// </summary>
        public void CreateHistory(List<HistoryStepInfo> steps, int currentStep) {
            HistorySteps.AddRange(steps);
            if (HistorySteps.Count == 0) {
                return;
            }

            if ((currentStep >= 0) && (currentStep < HistorySteps.Count)) {
                CurrentHistoryStep = HistorySteps[currentStep];
            } else {
                CurrentHistoryStep = HistorySteps[0];
            }
            HistoryManager.HistoryStepsChanged(GetHistoryList(), CurrentHistoryStep?.Guid);
        }

        public IEnumerable<IHistoryStepInfo> GetHistoryList() {
            // Reversed so the newest step comes first.
            return HistorySteps.Cast<IHistoryStepInfo>().Reverse();
        }

        public int GetIndexOfCurrentHistoryStep() {
            return HistorySteps.IndexOf(CurrentHistoryStep);
        }

        /// <summary>
        /// Also true for -1 when no step is current.
        /// </summary>
        public bool IsCheckPoint(int checkPoint) {
            var index = HistorySteps.IndexOf(CurrentHistoryStep);
            return checkPoint == index;
        }

        public void CreateFirstStep() {
            AddStep(FirstStepName, null, doSave: false);
        }

        protected virtual void DeleteNextStepsAfterCurrent() {
            int index = HistorySteps.IndexOf(CurrentHistoryStep);
            // Example: current index 2 of 5 deletes the files of steps 3 and 4, then
            // RemoveRange(3, 2) drops their entries.
            if (index + 1 >= HistorySteps.Count) {
                return;
            }

            for (int i = index + 1; i < HistorySteps.Count; i++) {
                HistoryStepSerializer.DeleteHistoryStep(Document.CacheManager.GetNameHistoryStepFile(HistorySteps[i].Guid));
            }

            HistorySteps.RemoveRange(index + 1, HistorySteps.Count - index - 1);
        }

        /// <summary>
        /// Each step gets a new GUID that names its cache file. A pending unsaved snapshot is
        /// written before the new one; if that write fails, it stays pending and is retried on the
        /// next saved step. File names and hash are read from the serializer after serializing.
        /// </summary>
        protected HistoryStepInfo CreateHistoryStep(string stepName, string stepInfo, IImageDocument document, bool computeHash = false, bool doSave = true) {
            string guid = Guid.NewGuid().ToString();
            SerializedDocumentState imageState = HistoryStepSerializer.SerializeDocumentState(document.CacheManager.GetNameHistoryStepFile(guid), computeHash);
            if (!doSave) {
                _notSavedImageState = imageState;
            } else {
                if (HistoryStepSerializer.TrySaveSerializedDocumentState(_notSavedImageState)) {
                    _notSavedImageState = null;
                }
                if (!HistoryStepSerializer.TrySaveSerializedDocumentState(imageState)) {
                    return null;
                }
            }
            return new HistoryStepInfo(guid, stepName, stepInfo, HistoryStepSerializer.CachedFilesNames, HistoryStepSerializer.StepHash);
        }

        private void Init() {
            HistorySteps = new List<HistoryStepInfo>();
            // The serializer is bound to this service's document.
            HistoryStepSerializer = new HistoryStepSerializer(Document);
        }
    }
}
