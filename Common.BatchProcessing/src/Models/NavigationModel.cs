/*
 * Takes the program to the batch-processing screens and back. ShowBatch remembers the module the
 * program is in and opens the first batch screen, where the photos to process are chosen;
 * CloseBatch returns to the remembered module. CanShowBatch holds the edition's batch permission
 * and refuses while a batch screen is already shown, so the remembered module is never a batch
 * screen.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;

namespace Common.BatchProcessing.Models
{
    public class NavigationModel
    {
        /// <summary>
        /// Before the first ShowBatch, or when the batch was opened before any module was shown,
        /// closing returns to the open screen.
        /// </summary>
        private NavigationToViewEnum _returnModule = NavigationToViewEnum.Open;

        public void ShowBatch()
        {
            if (!CanShowBatch())
            {
                return;
            }

            var currentModule = NavigationManager.Instance.GetCurrentModule();
            _returnModule = currentModule == NavigationToViewEnum.None ? NavigationToViewEnum.Open : currentModule;
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.BatchProcessingLoad);
        }

        /// <summary>
        /// Does nothing outside the batch screens.
        /// </summary>
        public void CloseBatch()
        {
            if (IsBatchModule(NavigationManager.Instance.GetCurrentModule()))
            {
                NavigationManager.Instance.NavigateToModule(_returnModule);
            }
        }

        public bool CanShowBatch()
        {
            return ApplicationHelper.Instance.IsEnabled(PermissionEnum.BatchProcessing)
                   && !IsBatchModule(NavigationManager.Instance.GetCurrentModule());
        }

        private static bool IsBatchModule(NavigationToViewEnum module)
        {
            return module == NavigationToViewEnum.BatchProcessingLoad
                   || module == NavigationToViewEnum.BatchProcessingHdrProperties
                   || module == NavigationToViewEnum.BatchProcessingProcess;
        }
    }
}
