/*
 * Fetches a layer's mask thumbnail, and optionally its compressed mask bytes, from the processing
 * side as a blocking call. MaskUpdate queues a PauseOperation on the processing manager and waits
 * on a ManualResetEventSlim. The callback fills the fields and sets the event, so ImageMask and
 * CompressedMask are ready when MaskUpdate returns. MaskState returns the Guid passed to the
 * constructor unchanged.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Core.Operations;

namespace Common.Core.Models
{
    /// <summary>
    /// Модель для обновления миниатюры маски и получения данных маски
    /// </summary>
    public class MaskUpdateModel
    {
        private IProcessingManager _processingManager;
        private ManualResetEventSlim _resetPauseOperation;
        private BitmapSource _imageMask;
        private List<byte> _compressedMask;
        private uint _idLayer;
        /// <summary>
        /// When true, only the thumbnail is fetched, and CompressedMask keeps its previous value,
        /// which is null on a new instance.
        /// </summary>
        private bool _isUpdateOnlyPreview;

        /// <summary>
        /// Миниатюра маски
        /// </summary>
        public BitmapSource ImageMask => _imageMask;

        /// <summary>
        /// Данные маски
        /// </summary>
        public List<byte> CompressedMask => _compressedMask;

        /// <summary>
        /// Состояние маски после обновления
        /// </summary>
        public Guid MaskState { get; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="processingManager">Процессинг менеджер</param>
        /// <param name="maskState">Состояние маски</param>
        /// <param name="isUpdateOnlyPreview">Обновлять только миниатюру маски или и данные тоже</param>
        public MaskUpdateModel(IProcessingManager processingManager, Guid maskState, bool isUpdateOnlyPreview)
        {
            _processingManager = processingManager;
            _isUpdateOnlyPreview = isUpdateOnlyPreview;
            MaskState = maskState;
        }

        /// <summary>
        /// Начать процесс обновления
        /// </summary>
        /// <param name="idLayer">Идентификатор текущего слоя</param>
        public void MaskUpdate(uint idLayer)
        {
            // A new event per call, so a stale signal cannot end the wait early.
            _resetPauseOperation = new ManualResetEventSlim();
            Update(idLayer);
        }

        private void Update(uint idLayer)
        {
            _idLayer = idLayer;
            // The event is reset before the operation is queued, so only the Set from this
            // operation releases the wait.
            _resetPauseOperation.Reset();
            PauseOperation operation = new (GetLayerMaskProccessing);
            _processingManager.EnqueueOperationZoom(operation);
            // Waits with no timeout until the processing callback signals.
            _resetPauseOperation.Wait();
        }

        /// <summary>
        /// Вычислить данные о миниатюре маски и получить данные
        /// </summary>
        /// <param name="processing">Вычислитель</param>
        private void GetLayerMaskProccessing(IProcessingExtended processing)
        {
            _imageMask = processing.GetMaskThumbnail(_idLayer);
            if (!_isUpdateOnlyPreview)
            {
                // The mask bytes are read in the same processing step as the thumbnail, so both
                // come from one mask state.
                _compressedMask = processing.GetMask(_idLayer);
            }

            // Set last, so the caller is released only after both fields are written.
            _resetPauseOperation.Set();
        }
    }
}
