/*
 * Asks the processing side whether a layer's mask is empty and blocks until the answer arrives.
 * MaskGetIsEmpty stores the layer id, queues a PauseOperation on the processing manager, and then
 * waits on a ManualResetEventSlim. The queued callback writes MaskEmptyParameters and sets the
 * event, so the result can be read as soon as MaskGetIsEmpty returns.
 */
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Operations;
using MiplWrapper;

namespace Common.Core.Models
{
    /// <summary>
    /// Модель для получения информации о ресурсах маски
    /// </summary>
    public class GetEmptyMaskModel
    {
        private MiplMaskEmptyParameters _maskEmptyParameters;
        private IProcessingManager _processingManager;
        private ManualResetEventSlim _resetPauseOperation;
        private uint _idLayer;

        /// <summary>
        /// Информация о ресурсах маски
        /// </summary>
        public MiplMaskEmptyParameters MaskEmptyParameters => _maskEmptyParameters;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="processingManager">Процессинг менеджер</param>
        public GetEmptyMaskModel(IProcessingManager processingManager)
        {
            _processingManager = processingManager;
        }

        /// <summary>
        /// Начать процесс обновления
        /// </summary>
        /// <param name="idLayer">Идентификатор текущего слоя</param>
        public void MaskGetIsEmpty(uint idLayer)
        {
            // Every call gets a fresh event, so a signal left over from an earlier query cannot
            // release this one.
            _resetPauseOperation = new ManualResetEventSlim();
            GetIsMaskEmpty(idLayer);
        }

        private void GetIsMaskEmpty(uint idLayer)
        {
            // The callback runs later on the processing side and reads the layer id from this
            // field.
            _idLayer = idLayer;
            _resetPauseOperation.Reset();
            PauseOperation operation = new (GetLayerMaskProccessing);
            _processingManager.EnqueueOperationZoom(operation);
            // Waits with no timeout until GetLayerMaskProccessing sets the event.
            _resetPauseOperation.Wait();
        }

        /// <summary>
        /// Вычислить информацию о ресурсах маски
        /// </summary>
        /// <param name="processing">Вычислитель</param>
        private void GetLayerMaskProccessing(IProcessingExtended processing)
        {
            _maskEmptyParameters = processing.GetMaskEmptyParameters(_idLayer);
            // Set only after the result is stored, so the released caller sees the new value.
            _resetPauseOperation.Set();
        }
    }
}
