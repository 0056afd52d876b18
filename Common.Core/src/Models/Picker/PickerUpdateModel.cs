/*
 * Samples rendered colours in a small square around a picked pixel by running a separate copy of
 * the main image processing on a patch of the image. StartUpdate queues a pause on the main
 * processing, and its callback creates that copy and hooks RenderFinished. GetPickerMatrix then
 * computes a patch around the point and queues a render of it, keeping the patch geometry under
 * the render id. When a picker render finishes, its pixels are laid out into a fixed-size matrix
 * with null for cells outside the patch, and PreviewMatrixDataChaged is raised. StopUpdate unhooks
 * and unregisters the copy.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Core.DataModels;

namespace Common.Core.Models.Picker
{
    public class PickerUpdateModel
    {
        #region Fields

        private readonly object _sync = new object();
        /// <summary>
        /// Maps render id to (matrix rectangle, clipped matrix rectangle), both relative to the
        /// processing patch; entries are added per render and removed only by Clear when updates
        /// stop.
        /// </summary>
        private readonly Dictionary<ulong, Tuple<Rectangle, Rectangle>> _areaList;
        private readonly IProcessingManager _processingManager;
        /// <summary>
        /// Set once the copy processing exists, or on stop, which releases the background wait in
        /// StartUpdate.
        /// </summary>
        private readonly ManualResetEventSlim _resetEventCopyProcessing;
        private readonly ManualResetEventSlim _resetEventImageRender;
        private readonly Size _minProcessingSize = new Size(50, 50);
        private readonly ProcessingSettings _processingSettings;
        private readonly PickerSettingsHelper _pickerSettingsHelper;


        private readonly IImageStorage _imageStorage;
        /// <summary>
        /// InitSizes rounds this to odd dimensions so the matrix has a centre cell.
        /// </summary>
        private Size _matrixSize = new Size(5, 5);
        private IProcessing _copyProcessing;

        private Size _processingSize;
        private int _processingHalfWidth;
        private int _processingHalfHeight;

        private int _matrixHalfWidth;
        private int _matrixHalfHeight;

        private Rectangle _processingRect;
        private Rectangle _matrixRect;
        private Rectangle _matrixRectPart;

        private List<ColorData> _pickerMatrixPart;
        /// <summary>
        /// Highest render id delivered so far; results with an id at or below it are dropped.
        /// </summary>
        private ulong _lastRenderId;
        private bool _updateActive;

        #endregion



        /// <summary>
        /// Receives the matrix row by row, width times height entries, with null where no pixel was
        /// sampled.
        /// </summary>
        public Action<List<ColorData>> PreviewMatrixDataChaged;

        public PickerUpdateModel(IProcessingManager processingManager,
            IImageStorage imageStorage, ProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings ??
                                   throw new ArgumentNullException(nameof(processingSettings));
            _processingManager = processingManager ?? throw new ArgumentNullException(nameof(processingManager));
            _imageStorage = imageStorage ?? throw new ArgumentNullException(nameof(imageStorage));

            InitSizes();
            _pickerSettingsHelper = new PickerSettingsHelper();

            _resetEventImageRender = new ManualResetEventSlim();
            _resetEventCopyProcessing = new ManualResetEventSlim();

            _areaList = new Dictionary<ulong, Tuple<Rectangle, Rectangle>>();
        }

        private void InitSizes()
        {
            // Halving and then doubling plus one forces odd sizes: a 5x5 matrix stays 5x5 (half
            // 2), while a 6x6 request would become 7x7. The 50x50 minimum becomes a 51x51 patch,
            // widened only if the matrix is larger.
            _matrixHalfWidth = _matrixSize.Width / 2;
            _matrixHalfHeight = _matrixSize.Height / 2;
            _matrixSize = new Size(_matrixHalfWidth * 2 + 1, _matrixHalfHeight * 2 + 1);

            _processingHalfWidth = _minProcessingSize.Width / 2;
            _processingHalfHeight = _minProcessingSize.Height / 2;
            _processingHalfWidth = Math.Max(_processingHalfWidth, _matrixHalfWidth);
            _processingHalfHeight = Math.Max(_processingHalfHeight, _matrixHalfHeight);
            _processingSize = new Size(_processingHalfWidth * 2 + 1, _processingHalfHeight * 2 + 1);
        }

        public void GetPickerMatrix(Point pixelPosition)
        {
            // A rejected position renders nothing, so the last matrix sent stays in effect.
            if (!InitNewPosition(pixelPosition))
                return;

            ProcessPickerImage();
        }

        private bool InitNewPosition(Point pixelPosition)

        {
            Rectangle imageRect = new Rectangle(new Point(), _imageStorage.ImageInfo.CurrentImageSize);
            // Rejects points outside the image, images smaller than the patch in either dimension,
            // and points in the first row or column.
            if (!imageRect.Contains(pixelPosition) ||
                imageRect.Width < _processingSize.Width || imageRect.Height < _processingSize.Height ||
                pixelPosition.X == 0 || pixelPosition.Y == 0)
                return false;

            // The patch ends half a patch past the point, clamped to the last pixel, and starts
            // one full size before that, clamped to 0. E.g. for point (100,100) in a 1000x1000
            // image the centre is (125,125) and the patch is 51x51 from (74,74); near the right
            // edge, x=998 gives centre 999 and a patch from x=948.
            Point processingCenter = new Point(Math.Min(pixelPosition.X + _processingHalfWidth, imageRect.Width - 1),
                                               Math.Min(pixelPosition.Y + _processingHalfHeight, imageRect.Height - 1));
            Point processingLocation = new Point(Math.Max(processingCenter.X - _processingSize.Width, 0),
                                                 Math.Max(processingCenter.Y - _processingSize.Height, 0));
            _processingRect = new Rectangle(processingLocation, _processingSize);

            // For (100,100) and a 5x5 matrix the matrix starts at (97,97). The clipped part keeps
            // only what lies inside the patch and is shifted into patch coordinates, here (23,23).
            // For x=998 the matrix spans 995–999 but the patch ends before 999, so the part is 4
            // wide at x=47.
            Point matrixLocation = new Point(pixelPosition.X - _matrixHalfWidth - 1,
                                             pixelPosition.Y - _matrixHalfHeight - 1);
            _matrixRectPart = new Rectangle(matrixLocation, _matrixSize);
            _matrixRectPart.Intersect(_processingRect);
            _matrixRectPart.X = _matrixRectPart.X - processingLocation.X;
            _matrixRectPart.Y = _matrixRectPart.Y - processingLocation.Y;

            // Unclipped matrix, also in patch coordinates; both rectangles are stored per render
            // so each result can be mapped back to its own geometry.
            _matrixRect = new Rectangle(matrixLocation, _matrixSize);
            _matrixRect.X = _matrixRect.X - processingLocation.X;
            _matrixRect.Y = _matrixRect.Y - processingLocation.Y;
            return true;
        }

        public async void StartUpdate()
        {
            // The wait runs on a pool thread so the caller is not blocked. Reset comes first so an
            // earlier Set cannot let the wait through before the new copy exists. Because the
            // method is async void, exceptions here do not reach the caller.
            lock (_sync) _updateActive = true;
            await Task.Run(() =>
            {
                _resetEventCopyProcessing.Reset();
                var pauseOperation = new PauseOperation(CopyProcessing);
                _processingManager.EnqueueOperationMain(pauseOperation);
                _resetEventCopyProcessing.Wait();
            });
        }

        public void StopUpdate()
        {
            CleanCopyProcessing();
        }

        private void CleanCopyProcessing()
        {
            // Set first so that a StartUpdate still waiting is released even when the copy was
            // never created.
            _resetEventCopyProcessing?.Set();

            IProcessing copy;
            lock (_sync)
            {
                _updateActive = false;
                copy = _copyProcessing;
                _copyProcessing = null;
                _areaList.Clear();
            }

            if (copy == null) return;

            copy.RenderFinished -= PickerRenderFinished;
            _processingManager.UnregisterProcessing(copy);
        }

        private void ProcessPickerImage()
        {
            // Renders are queued only between the copy being created and StopUpdate.
            if (_copyProcessing != null)
                AddRenderOperation();
        }

        private void PickerRenderFinished(IRenderResult result)
        {
            // RenderFinished may deliver other processing types; only picker renders are used.
            if (result.ProcessingType != ProcessingTypeEnum.PickerRender)
                return;

            lock (_sync)
            {
                // A result whose id is not above the last delivered one is dropped, so a render
                // finishing late never replaces a newer matrix; the lock keeps this check and the
                // update together across callbacks.
                if (_lastRenderId >= result.RenderID) return;
                Tuple<Rectangle, Rectangle> area;
                if (!_areaList.TryGetValue(result.RenderID, out area)) return;
                _lastRenderId = result.RenderID;
                // Reads the clipped matrix area of the rendered patch as a flat row-major list that
                // GetPickerMatrix indexes into.
                _pickerMatrixPart = result.ImageCurrent.MiplImage.GetPixels(area.Item2).ToList();
                var matrix = GetPickerMatrix(area.Item1, area.Item2);
                RaisePreviewMatrixDataChaged(matrix);
            }
        }

        private void CopyProcessing(IProcessingExtended processingMain)
        {
            // Called by the PauseOperation with the main processing; setting the event afterwards
            // ends the wait in StartUpdate.
            lock (_sync)
            {
                if (_updateActive && _copyProcessing == null)
                {
                    _copyProcessing = _processingManager.CreateCopyProcessing(processingMain, ProcessingTypeEnum.PickerRender,
                        _processingSettings);
                    _copyProcessing.RenderFinished += PickerRenderFinished;
                }
            }
            _resetEventCopyProcessing.Set();
        }

        private void AddRenderOperation()
        {
            lock (_sync)
            {
                if (_copyProcessing == null)
                    return;

                RenderSetting renderSetting = 
                    _pickerSettingsHelper.CreateRenderSettingForPicker(_processingRect, _processingSize);

                // The geometry is stored under the returned id because the rectangle fields change
                // with each new position, possibly before earlier renders finish.
                ulong renderId = _processingManager.AddRenderOperationCopyProcessing(_copyProcessing, renderSetting);
                _areaList.Add(renderId, new Tuple<Rectangle, Rectangle>(_matrixRect, _matrixRectPart));
            }
        }

        private List<ColorData> GetPickerMatrix(Rectangle matrixRect, Rectangle matrixRectPart)
        {
            // The offsets place the clipped part inside the full matrix. In the right-edge case
            // the offset is (0,0) and the part is 4 wide, so column 4 of each row gets null. The
            // index (i - offsetY) * part width + (j - offsetX) walks the row-major pixel list.
            var offsetX = matrixRectPart.Location.X - matrixRect.Location.X;
            var offsetY = matrixRectPart.Location.Y - matrixRect.Location.Y;
            matrixRectPart.X = matrixRectPart.X - matrixRect.X;
            matrixRectPart.Y = matrixRectPart.Y - matrixRect.Y;

            var result = new List<ColorData>();
            // The loop bounds come from the _matrixRect field, which always has the fixed matrix
            // size, so every result has width times height entries.
            for (int i = 0; i < _matrixRect.Height; i++)
            {
                for (int j = 0; j < _matrixRect.Width; j++)
                {
                    ColorData color = matrixRectPart.Contains(new Point(j, i))
                        ? _pickerMatrixPart[(i - offsetY) * matrixRectPart.Width + (j - offsetX)]
                        : null;
                    result.Add(color);
                }
            }
            return result;
        }

        private void RaisePreviewMatrixDataChaged(List<ColorData> matrix)
        {
            PreviewMatrixDataChaged?.Invoke(matrix);
        }

    }
}
