/*
 * Forwards clone-and-stamp tool input to the clone-and-stamp manager. A controller is created for
 * a layout; then the brush settings, the mode and the clone and stamp points are set, and strokes,
 * previews, finish and cancel calls pass straight through. It adds no history step itself.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Localizer.Helpers;
using MiplWrapper;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Common.Core.Services
{
    public class CloneAndStampService
    {
        private HistoryService _historyService;
        private CloneAndStampManager _manager;

        private string _layoutName;
        private bool _isStroke;

        /// <summary>
        /// Reads the manager's layer ID on every access rather than storing a copy.
        /// </summary>
        public uint IDLayer => _manager.IDLayer;

        //CTOR
        public CloneAndStampService(HistoryService historyService, CloneAndStampManager manager)
        {
            if (historyService == null) throw new ArgumentNullException(nameof(historyService));
            if (manager == null) throw new ArgumentNullException(nameof(manager));
            _historyService = historyService;
            _manager = manager;
        }

        //Create MiplCloneAndStampController
        public void CreateMiplCloneAndStampController(ILayout layout)
        {
            // Resetting the stroke flag here makes every newly created controller start with no
            // strokes.
            _isStroke = false;
            // Only this overload stores the layout name; the ID overload below leaves any earlier
            // name in place.
            _layoutName = layout.Name;
            _manager.CreateMiplCloneAndStampController(layout.ID);
        }

        //Create MiplCloneAndStampController
        public void CreateMiplCloneAndStampController(uint layoutID)
        {
            _isStroke = false;
            _manager.CreateMiplCloneAndStampController(layoutID);
        }

        //Set Brush Setting
        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            _manager.SetBrushSetting(brushSetting);
        }

        //Set BrushMode
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _manager.SetBrushMode(brushMode);
        }

        //Set ClonePoint
        public void SetClonePoint(Point point)
        {
            _manager.SetClonePoint(point);
        }

        //Set StampPoint
        public void SetStampPoint(Point point)
        {
            _manager.SetStampPoint(point);
        }

        //Start Brush
        public void StartBrush()
        {
            _manager.StartBrush();
        }

        //Finish Processing
        public void FinishBrush(Action<BitmapSource> action)
        {
            // The callback receives the result as a BitmapSource; when it is called is decided by
            // the manager.
            _manager.FinishBrush(action);
        }

        //Cancel Brush
        public void CancelBrush()
        {
            _manager.CancelBrush();
        }

        //Stroke
        public void Stroke(Point point)
        {
            _manager.Stroke(point);

            // The flag is set on the first stroke and stays true until a controller is created
            // again.
            if (!_isStroke)
            {
                _isStroke = true;
            }
        }

        //Preview
        public void Preview(Point point)
        {
            // Previews forward the point without touching the stroke flag, so they never count as
            // strokes.
            _manager.Preview(point);
        }

        //Cancel Preview
        public void CancelPreview()
        {
            _manager.CancelPreview();
        }
    }
}
