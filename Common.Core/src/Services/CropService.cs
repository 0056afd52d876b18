/*
 * Applies a crop through the crop manager and records it as one translated history step. It also
 * passes along the manager's uncropped image for fit-to-screen display.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Localizer.Helpers;
using System;
using System.Threading.Tasks;

namespace Common.Core.Services
{
    public class CropService
    {
        private HistoryService _historyService;
        private CropManager _cropManager;

        //CTOR
        public CropService(HistoryService historyService, CropManager cropManager)
        {
            if (historyService == null) throw new ArgumentNullException(nameof(historyService));
            if (cropManager == null) throw new ArgumentNullException(nameof(cropManager));
            _historyService = historyService;
            _cropManager = cropManager;
        }

        //Crop Image
        public void CropImage(ICropAdjustment cropAdjustment)
        {
            //Crop
            _cropManager.CropImage(cropAdjustment);

            // The step is added only after CropImage returns, so if the crop throws, no step is
            // recorded.
            _historyService.AddStep(TranslatorExtension.Translate("Crop: Apply"), null, true);
        }

        //Fit To Screen Without Crop
        public async Task<ImageVary> GetFitToScreenWithoutCropAsync()
        {
            // Awaits the manager and records no history step.
            return await _cropManager.GetImageWithoutCropAsync();
        }
    }
}
