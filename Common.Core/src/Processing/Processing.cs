/*
 * Puts a native image processor behind one facade for a layered editor. Most public members pass
 * layer, effect, filter, mask, crop and transform calls straight to ProcessorWrapper, which Init
 * creates. Brush and mask editing go through a single cached brush controller bound to one layer.
 * Calls that replace that layer's mask save its brush settings, dispose it and rebuild it
 * afterwards. Render runs one pass: raise RenderStarted, work out the update rectangle, run
 * processing, then gather the result image, optional original, histograms and GL mask, and raise
 * RenderFinished. AbortProcessing and Dispose can cut the pass short; Dispose and both exports
 * null ProcessorWrapper, so forwarding calls must not follow them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Core.Interfaces;
using Common.Core.Models;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Core.Processing
{
    /// <summary>
    /// Обработка
    /// </summary>
    public class Processing : IProcessing, IProcessingExtended
    {
        /// <summary>
        /// Stays true until the first FitToScreen render has built its bitmaps, then turns false,
        /// so later FitToScreen renders skip CreateBitmap.
        /// </summary>
        private bool _firstRenderFitToScreen = true;
        /// <summary>
        /// Used only by the two ExportImage overloads, which pass it the finished image or image
        /// list to write to a file.
        /// </summary>
        private MiplModels.CommonWrapper _commonWrapper;
        /// <summary>
        /// Built in Init from the settings' histogram background; RenderHistograms hands it the
        /// last result image when a render asks for histograms.
        /// </summary>
        private MiplModels.HistogramWrapper _histogramWrapper;
        /// <summary>
        /// At most one live controller, bound to the layer in its IdLayer; null means no brush
        /// session, and most brush methods then do nothing. ResetBrush disposes and nulls it, the
        /// mask-replacing methods rebuild it, and its IdLayer decides which layer GetUpdateRect and
        /// RenderGLMask treat as active.
        /// </summary>
        private MiplModels.BrushControllerWrapper _brushController;
        /// <summary>
        /// Created in Init with this instance as owner; its QueueStopped event drives
        /// OnQueueStopped. Dispose nulls it, which is why EnqueueOperation and StopProcessing reach
        /// it through a null-conditional.
        /// </summary>
        private RenderQueueProcessing _queueProcessing;
        /// <summary>
        /// The constructor requires it to be non-null; here only its HistogramBackground is read,
        /// in Init, and Dispose drops the reference.
        /// </summary>
        private DataModels.ProcessingSettings _processingSettings;
        /// <summary>
        /// Set together with _idRenderMaskLayout by SetRenderMask and read only during Render; when
        /// true, Render attaches a GL mask of that layer to the result.
        /// </summary>
        private bool _isRenderMask;
        /// <summary>
        /// Zero is treated as "no layer" by RenderMask and RenderGLMask, which then return null.
        /// </summary>
        private uint _idRenderMaskLayout;
        /// <summary>
        /// Volatile so a Dispose on one thread is seen by checks in Render, SetLayerNeedReblend or
        /// SetMiplImageProcessorUpdateCallback on another without a stale cached value.
        /// </summary>
        private volatile bool _disposed;
        /// <summary>
        /// The initializer is overwritten by Init, which makes it true only for FullScreenPreview;
        /// every ImageVary built by Render receives this value.
        /// </summary>
        private bool _isLowResolution = true;

        /// <summary>
        /// Действия выполняемые при начале рендеринга
        /// </summary>
        public Action<IRenderSetting> RenderStarted { get; set; }

        /// <summary>
        /// Действия выполняемые при завершении рендеринга
        /// </summary>
        public Action<IRenderResult> RenderFinished { get; set; }

        /// <summary>
        /// Действия выполняемые при остановке обработки
        /// </summary>
        public Action<IProcessing> ProcessingStopped { get; set; }

        /// <summary>
        ///  Модели поворота, отражения изображения
        /// </summary>
        protected FlipRotateInfo _flipRotateInfo;

        /// <summary>
        /// Информация об отражении и повороте.
        /// </summary>
        public FlipRotateInfo FlipRotateInfo
        {
            // A new value takes effect at the next use: PrepareTransform, GetMaskThumbnail and
            // each ImageVary built during Render all read the field at call time.
            get => _flipRotateInfo;
            set => _flipRotateInfo = value;
        }

        /// <summary>
        /// Идентификатор обработки.
        /// </summary>
        public Guid Guid { get; private set; }

        /// <summary>
        ///  Тип текущей обработки (превью, полноразмерная обработка, превью полноэкранного режима).
        /// </summary>
        private ProcessingTypeEnum _processingType;

        /// <summary>
        /// Тип текущей обработки (превью, полноразмерная обработка, превью полноэкранного режима, превью в зуме).
        /// </summary>
        protected ProcessingTypeEnum ProcessingType
        {
            // Set once by the constructor before Init, which derives _isLowResolution from it, so
            // a later change here would not alter the resolution choice; Render copies it into
            // each result.
            get => _processingType;
            set => _processingType = value;
        }


        /// <summary>
        /// Была ли обработка прервана
        /// </summary>
        public bool IsProcessingStopped { get; private set; }

        /// <summary>
        /// Миплровкий процессор
        /// </summary>
        protected MiplModels.ProcessorWrapper ProcessorWrapper { get; set; }

        /// <summary>
        /// True only while Render's processing step runs and only if the render settings allow it;
        /// Render clears it as soon as StartProcessing returns, and GetCanAbortRendering reports
        /// it.
        /// </summary>
        private volatile bool _canAbortRendering;
        /// <summary>
        /// Reset to false at the start of each Render and set by AbortProcessing; Render checks it
        /// after processing to drop the result and skip RenderFinished.
        /// </summary>
        private volatile bool _isRenderAborted;

        /// <summary>
        /// Конструктор создания обработки
        /// </summary>
        /// <param name="processingType">Тип обработки</param>
        /// <param name="processingSettings">Настройки обработки</param>
        /// <param name="flipRotateInfo"></param>
        public Processing(ProcessingTypeEnum processingType, DataModels.ProcessingSettings processingSettings, FlipRotateInfo flipRotateInfo)
        {
            // The null check runs before Init, which reads HistogramBackground from these
            // settings.
            _processingSettings = processingSettings ?? throw new ArgumentNullException(nameof(processingSettings));
            _flipRotateInfo = flipRotateInfo;

            // Must be assigned before Init, because Init picks the resolution mode from it.
            ProcessingType = processingType;

            // Init creates ProcessorWrapper, the queue and the histogram and common wrappers;
            // every forwarding method below relies on this having run.
            Init();
        }

        /// <summary>
        /// Конструктор создания обработки
        /// </summary>
        /// <param name="miplProcessor">Экземпляр миплового процессора</param>
        /// <param name="processingType">Тип обработки</param>
        /// <param name="processingSettings">Настройки обработки</param>
        /// <param name="flipRotateInfo"></param>
        public Processing(MiplImageProcessor miplProcessor, ProcessingTypeEnum processingType, DataModels.ProcessingSettings processingSettings, FlipRotateInfo flipRotateInfo) : this(processingType, processingSettings, flipRotateInfo)
        {
            // The chained constructor has already run Init, so ProcessorWrapper exists when the
            // processor is handed to it here.
            SetMiplImageProcessor(miplProcessor);
        }

        /// <summary>
        /// Создает копию МиплВОго процессора (для чтения влоеренных данных)
        /// </summary>
        /// <returns></returns>
        public MiplImageProcessor CopyMiplImageProcessor()
        {
            // The copy is made by the wrapper from its current processor state, so layers and
            // parameters set before this call are part of it.
            return ProcessorWrapper.GetCopyImageProcessor();
        }

        /// <summary>
        /// Создает копию миплового процессора для режима превью без рендеринга эффекта
        /// </summary>
        /// <param name="noRenderEffectsNames">список названий эффектов на которых приложение делает вырезы в стеке</param>
        /// <returns>Мипловый процессор</returns>
        public MiplImageProcessor CopyMiplImageProcessorForPreview(List<string> noRenderEffectsNames)
        {
            // The names list goes to the wrapper unchanged; which effects are left out of the
            // preview copy is decided there.
            return ProcessorWrapper.GetCopyProcessorForPreview(noRenderEffectsNames);
        }

        /// <summary>
        /// Установить мипловый процессор
        /// </summary>
        /// <param name="processor">Мипловый процессор</param>
        public void SetMiplProcessor(MiplImageProcessor processor)
        {
            ProcessorWrapper.SetMiplProcessor(processor);
        }

        /// <summary>
        /// Установить необходимость рендера результата слоя в виде маски
        /// </summary>
        /// <param name="idLayout"></param>
        /// <param name="isRenderMask"></param>
        public void SetRenderMask(uint idLayout, bool isRenderMask)
        {
            // Stored only; nothing renders until the next Render reads these two fields.
            _idRenderMaskLayout = idLayout;
            _isRenderMask = isRenderMask;
        }

        /// <summary>
        /// Получить список параметров эффекта
        /// </summary>
        /// <param name="idLayer">идентификатор адъюст-слоя</param>
        /// <param name="idEffect">идентификатор эффекта</param>
        /// <returns></returns>
        public List<MiplParameter> GetEffectParameters(uint idLayer, uint idEffect) { return ProcessorWrapper.GetEffectParameters(idLayer, idEffect); }

        /// <summary>
        /// Установить значение параметра эффекта
        /// </summary>
        /// <param name="idLayer">идентификатор адъюст-слоя</param>
        /// <param name="idEffect">идентификатор эффекта</param>
        /// <param name="nameParameter">имя параметра</param>
        /// <param name="value">значение параметра</param>
        public void SetEffectParameter(uint idLayer, uint idEffect, string nameParameter, float value)
        {
            // Writes a single named float parameter of one effect on one adjustment layer; the new
            // value shows from the next render.
            ProcessorWrapper.SetParameterValue(idLayer, idEffect, nameParameter, value);
        }

        /// <summary>
		/// Установить коллбэк для изменения данных параметра
		/// </summary>
		/// <param name="idLayer">идентификатор адъюст-слоя</param>
		/// <param name="idEffect">идентификатор эффекта</param>
		/// <param name="nameParameter">имя параметра</param>
		/// <param name="optionalData">объект который будет хранить данные</param>
		public void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData)
        {
            // The object is passed through untouched and is tied to the same layer, effect and
            // parameter triple as SetEffectParameter.
            ProcessorWrapper.SetParameterOptionalData(idLayer, idEffect, nameParameter, optionalData);
        }

        /// <summary>
        /// Установить вторые слои
        /// </summary>
        /// <param name="pairs">описание слоёв (id -> слой)</param>
        public void SetEffectContext(Dictionary<uint, MiplImage> pairs)
        {
            ProcessorWrapper.SetEffectContext(pairs);
        }

        /// <summary>
        /// Добавить слой корректировки
        /// </summary>
        /// <param name="idLayer">Уникальный идентификатор слоя</param>
        public void AddAdjustmentLayer(uint idLayer)
        {
            // This overload lets the wrapper choose the position; the two-argument overload
            // inserts after a given layer instead.
            ProcessorWrapper.AddAdjustmentLayer(idLayer);
        }

        /// <summary>
        /// Добавить корректирующий слой после слоя с id=insertAfterId
        /// </summary>
        /// <param name="idLayer">Уникальный идентификатор слоя</param>
        /// <param name="insertAfterId">Идентификатор после которого добавится корректирующий слой</param>
        public void AddAdjustmentLayer(uint idLayer, uint insertAfterId)
        {
            ProcessorWrapper.AddAdjustmentLayer(idLayer, insertAfterId);
        }

        /// <summary>
        /// Добавить слой изображения
        /// </summary>
        /// <param name="miplImage">Изображение</param>
        /// <param name="idLayer">Уникальный идентификатор слоя</param>
        public void AddImageLayer(MiplImage miplImage, uint idLayer)
        {
            ProcessorWrapper.AddImageLayer(miplImage, idLayer);
        }

        /// <summary>
		/// Заменяет исходное изображение
		/// </summary>
		/// <param name="miplImageData"></param>
		public void SetImageAsOriginal(MiplImageData miplImageData)
        {
            ProcessorWrapper.SetImageAsOriginal(miplImageData);
        }

        /// <summary>
        /// Добавить слой изображения
        /// </summary>
        /// <param name="miplImage">Изображение</param>
        /// <param name="idLayer">Уникальный идентификатор слоя</param>
        /// <param name="parameters">Параметры слоя</param>
        public void AddImageLayer(MiplImage miplImage, uint idLayer, AddLayerParameters parameters)
        {
            // Same as the two-argument overload, with extra layer parameters passed through to the
            // wrapper.
            ProcessorWrapper.AddImageLayer(miplImage, idLayer, parameters);
        }

        /// <summary>
        /// Устанавливает способ спозиционирования результата обработки относительно оригинального изображения
        /// </summary>
        /// <param name="layerId">Уникальный идентификатор слоя</param>
        /// <param name="imageMappingMode">способ позиционирования</param>
        /// <param name="ignoreRotation">игнорировать поворот</param>
        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            ProcessorWrapper.SetImageMappingMode(layerId, imageMappingMode, ignoreRotation);
        }

        /// <summary>
        /// Добавить фильтр на слой корректировок, первым в список фильтров
        /// </summary>
        /// <param name="idParentLayer">Уникальный идентификатор слоя корректировок</param>
        /// <param name="idLayer">Уникальный идентификатор фильтра</param>
        public void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer)
        {
            ProcessorWrapper.AddFilterLayerFirstChild(idParentLayer, idLayer);
        }

        /// <summary>
        /// Добавить фильтр на слой корректировок
        /// </summary>
        /// <param name="idParentLayer">Уникальный идентификатор слоя корректировок</param>
        /// <param name="idLayer">Уникальный идентификатор фильтра</param>
        public void AddFilterLayer(uint idParentLayer, uint idLayer)
        {
            ProcessorWrapper.AddFilterLayer(idParentLayer, idLayer);
        }

        /// <summary>
        /// Удалить слой корректировок или фильтра
        /// </summary>
        /// <param name="idLayer">Уникальный идентификатор слоя корректировок или фильтра</param>
        public void RemoveLayer(uint idLayer)
        {
            // Takes either an adjustment-layer id or a filter id, as the summary above says;
            // RemoveFilter and RemoveEffect are the narrower variants.
            ProcessorWrapper.RemoveLayer(idLayer);
        }

        /// <summary>
        /// Удаляет   все слои корректировок и фильтров вышележащие контрольного слоя корректировок
        /// </summary>
        /// <param name="idLayer">Сontrol layer ID</param>

        public void RemoveAllAboveLayer(uint idLayer)
        {
            ProcessorWrapper.RemoveAllAboveLayer(idLayer);
        }

        /// <summary>
        /// Удалить фильтр
        /// </summary>
        /// <param name="idFilter">Уникальный идентификатор фильтра</param>
        public void RemoveFilter(uint idFilter)
        {
            ProcessorWrapper.RemoveFilter(idFilter);
        }

        /// <summary>
        /// Удалить эффект
        /// </summary>
        /// <param name="layoutID">Идентификатор адъюст-слоя</param>
        /// <param name="effectID">Идентификатор эффекта</param>
        public void RemoveEffect(uint layoutID, uint effectID)
        {
            ProcessorWrapper.RemoveEffect(layoutID, effectID);
        }

        /// <summary>
        /// Поместить фильтр над другим фильтром
        /// </summary>
        /// <param name="idFilter">Уникальный идентификатор фильтра</param>
        /// <param name="idMovedOver">Уникальный идентификатор фильтра над которым мы хотим его поставить</param>
        public void MoveFilter(uint idFilter, uint idMovedOver)
        {
            ProcessorWrapper.MoveFilter(idFilter, idMovedOver);
        }

        /// <summary>
        /// Поменять местами два слоя
        /// </summary>
        /// <param name="idLayer">Уникальный идентификатор слоя</param>
        /// <param name="idMovedOver">Уникальный идентификатор слоя с которым поменяем местами</param>
        public void MoveLayer(uint idLayer, uint idMovedOver)
        {
            ProcessorWrapper.MoveLayer(idLayer, idMovedOver);
        }

        /// <summary>
        /// Получить положение слоя
        /// </summary>
        /// <param name="idLayer"></param>
        /// <returns>положение слоя слоя</returns>    
        public int GetLayerPosition(uint idLayer)
        {
            return ProcessorWrapper.GetLayerPosition(idLayer);
        }

        /// <summary>
        /// Сбросить параметры фильтра
        /// </summary>
        /// <param name="idFilter">Уникальный идентификатор фильтра</param>
        public void ResetFilterParameters(uint idFilter)
        {
            ProcessorWrapper.ResetParametersValues(idFilter);
        }

        /// <summary>
        /// Добавить эффект
        /// </summary>
        /// <param name="image">Изображение для данных слоя</param>
        /// <param name="idLayer">Идентификатор адъюст-слоя</param>
        /// <param name="idEffect">Идентификатор эффекта</param>
        /// <param name="nameEffect">Название эффекта</param>
        public void AddEffect(MiplImage image, uint idLayer, uint idEffect, string nameEffect)
        {
            ProcessorWrapper.AddEffect(image, idLayer, idEffect, nameEffect);
        }

        /// <summary>
        /// Установить параметры кадрирования и поворота
        /// </summary>
        /// <param name="cropAdjustment">Параметры кадрирования и поворота</param>
        public void SetCropDescription(ICropAdjustment cropAdjustment)
        {
            // A null adjustment is passed on as a null description, which clears the crop in the
            // wrapper instead of building an empty setting.
            if (cropAdjustment == null)
            {
                ProcessorWrapper.SetCropDescription(null);
                return;
            }

            // Only angle, location and size are copied; the angle is narrowed from the
            // adjustment's type to float, for example 12.5 stays 12.5f.
            CropSettingWrapper cropSetting = new CropSettingWrapper();
            cropSetting.CropAngle = (float)cropAdjustment.CropAngle;
            cropSetting.CropLocation = cropAdjustment.CropLocation;
            cropSetting.CropSize = cropAdjustment.CropSize;

            ProcessorWrapper.SetCropDescription(cropSetting);
        }

        /// <summary>
        /// Создать контроллер кисти
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя</param>
        public void CreateMiplBrushController(uint idLayer)
        {
            // The new controller replaces the reference that every brush method uses, and its
            // IdLayer becomes the active brush layer for update rectangles and mask rendering.
            _brushController?.Dispose();
            _brushController = ProcessorWrapper.CreateBrushController(idLayer);
        }

        /// <summary>
        /// Создать контроллер кисти с параметрами
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя</param>
        /// <param name="settings">Параметры кисти</param>
        public void CreateMiplBrushController(uint idLayer, BrushSettingWrapper settings)
        {
            // SetMask and PasteMask use this overload to rebuild a controller with the brush
            // settings saved from the one they disposed.
            _brushController?.Dispose();
            _brushController = ProcessorWrapper.CreateBrushController(idLayer, settings);
        }

        /// <summary>
        /// Получить область, которая изменилась на последнем штрихе
        /// </summary>
        /// <returns></returns>
        public Rectangle GetUpdateRect()
        {
            // With no controller this returns Rectangle.Empty, which the render-settings overload
            // treats as "nothing changed", so an only-updated render then stops early.
            if (_brushController == null)
                return Rectangle.Empty;

            // The rectangle is asked for by the controller's layer id, so it covers the last
            // stroke on the active brush layer only.
            return ProcessorWrapper.GetUpdateRect(_brushController.IdLayer);
        }

        /// <summary>
        /// Задать текущие настройки кисти
        /// </summary>
        /// <param name="brushSetting"></param>
        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            // Like the other brush methods, this does nothing when no controller exists instead of
            // creating one.
            if (_brushController == null)
                return;

            _brushController.SetBrushSetting(brushSetting);
        }

        /// <summary>
        /// Задать текущие настройки маски
        /// </summary>
        /// <param name="maskSetting"></param>
        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            if (_brushController == null)
                return;

            _brushController.SetMaskSetting(maskSetting);
        }

        /// <summary>
        /// Forwards straight to the current controller, so it must be called only after
        /// CreateMiplBrushController has made one.
        /// </summary>
        public void ForceDensityFeatherApplying()
        {
            _brushController.ForceDensityFeatherApplying();
        }

        /// <summary>
        /// Установить режим работы кисти
        /// </summary>
        /// <param name="brushMode"></param>
        public void SetBrushMode(BrushModeEnum brushMode)
        {
            if (_brushController == null)
                return;

            _brushController.SetBrushMode(brushMode);
        }

        /// <summary>
        /// Начало использования кисти
        /// </summary>
        public void StartBrush()
        {
            // A stroke session runs StartBrush, then Stroke for each point, then FinishBrush or
            // CancelBrush; all four do nothing without a controller.
            if (_brushController == null)
                return;

            _brushController.StartStroke();
        }

        /// <summary>
        /// Конец использования кисти
        /// </summary>
        public void FinishBrush()
        {
            if (_brushController == null)
                return;

            _brushController.FinishStroke();
        }

        /// <summary>
        /// Отмена последнего штриха
        /// </summary>
        public void CancelBrush()
        {
            if (_brushController == null)
                return;

            // Cancels through the controller, as the summary says for the last stroke; the
            // controller itself stays alive.
            _brushController.CancelStroke();
        }

        /// <summary>
        /// Мазок кистью
        /// </summary>
        /// <param name="point"></param>
        public void Stroke(Point point)
        {
            if (_brushController == null)
                return;

            // Each point is passed on as given; the resulting changed area is later read through
            // GetUpdateRect.
            _brushController.Stroke(point);
        }

        /// <summary>
        /// Сброс кисти
        /// </summary>
        public void ResetBrush()
        {
            if (_brushController == null)
                return;

            // Disposing first and then nulling makes every guarded brush method a no-op until a
            // new controller is created.
            _brushController.Dispose();
            _brushController = null;
        }

        /// <summary>
        /// Очистить маску слоя
        /// </summary>
        /// <param name="layerID"></param>
        public void ClearMask(uint layerID)
        {
            // The current controller is reused only when it belongs to layerID;
            // IsNeedCreateNewBrushController then finishes its open stroke first. Otherwise a
            // temporary controller is made for the layer and disposed after clearing, leaving
            // _brushController untouched. Example: active brush on layer 5, ClearMask(7) builds
            // and disposes a controller for 7, and layer 5's brush keeps working.
            var finalBrushController = _brushController;
            var isNeedCreateNewBrushController = IsNeedCreateNewBrushController(layerID);

            if (isNeedCreateNewBrushController)
            {
                finalBrushController = ProcessorWrapper.CreateBrushController(layerID);
            }

            // Either the reused or the temporary controller clears the mask; only the temporary
            // one is disposed afterwards.
            finalBrushController.ClearMask();

            if (isNeedCreateNewBrushController)
            {
                finalBrushController.Dispose();
            }
        }

        /// <summary>
        /// Заполнить маску слоя
        /// </summary>
        /// <param name="layerID"></param>
        public void FillMask(uint layerID)
        {
            // Same reuse-or-temporary scheme as ClearMask, so filling another layer's mask never
            // touches the active brush controller.
            var finalBrushController = _brushController;
            var isNeedCreateNewBrushController = IsNeedCreateNewBrushController(layerID);

            if (isNeedCreateNewBrushController)
            {
                finalBrushController = ProcessorWrapper.CreateBrushController(layerID);
            }

            finalBrushController.FillMask();

            if (isNeedCreateNewBrushController)
            {
                finalBrushController.Dispose();
            }
        }

        /// <summary>
        /// Создать маску по размерам входного изображения
        /// </summary>
        /// <param name="layerID"></param>
        /// <param name="value">значение цвета/непрозрачности по маске</param>
        public void CreateMaskWithSize(uint layerID, float value)
        {
            // The value is the colour or opacity the new mask is filled with, sized to the input
            // image by the wrapper.
            ProcessorWrapper.CreateMaskWithSize(layerID, value);
        }


        /// <summary>
        /// Удалить маску
        /// </summary>
        /// <param name="layerID"></param>
        public void RemoveMask(uint layerID)
        {
            ProcessorWrapper.RemoveMask(layerID);
        }

        /// <summary>
        /// Получить маску в байтах
        /// </summary>
        /// <param name="layerID"></param>
        /// <returns></returns>
        public List<byte> GetMask(uint layerID)
        {
            // Returns the wrapper's byte form of the mask; SetMask with a byte list is the
            // matching setter.
            return ProcessorWrapper.GetMask(layerID);
        }

        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerID)
        {
            return ProcessorWrapper.GetMaskEmptyParameters(layerID);
        }

        /// <summary>
        /// Установить маску сжатой битовой маской
        /// </summary>
        /// <param name="layerID"></param>
        /// <param name="compressedMask"></param>
        public void SetMask(uint layerID, List<byte> compressedMask)
        {
            // When the active controller belongs to this layer, its brush settings are saved and
            // it is disposed before the mask is replaced, then a controller is rebuilt with those
            // settings. Example: brush active on layer 3, SetMask(3) saves, resets, sets and
            // recreates; SetMask(4) leaves the layer-3 controller alone.
            bool needCreateForLayer = false;
            BrushSettingWrapper bws = null;
            if (_brushController != null && _brushController.IdLayer == layerID)
            {
                bws = _brushController.GetBrushSetting();
                ResetBrush();
                needCreateForLayer = true;
            }

            // At this point no controller for layerID is alive, because it was disposed just above
            // if it existed.
            ProcessorWrapper.SetMask(layerID, compressedMask);

            if (needCreateForLayer)
            {
                // The rebuilt controller gets the saved settings, so the user's brush choices
                // survive the mask replacement.
                CreateMiplBrushController(layerID, bws);
            }
        }

        /// <summary>
        /// Начать линейный градиент
        /// </summary>
        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            if (_brushController == null)
                return;
            // The isPreview flag is passed through to the controller; with no controller the
            // gradient is ignored.
            _brushController.ApplyLinearGradient(setting, isPreview);
        }

        /// <summary>
        /// Начать радиальный градиент
        /// </summary>
        /// <param name="setting"></param>
        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            if (_brushController == null)
                return;
            _brushController.ApplyRadialGradient(setting, isPreview);
        }

        /// <summary>
        /// Повернуть кисть
        /// </summary>
        /// <param name="imageOrientation"></param>
        public void SetBrushImageOrientation(ImageOrientationEnum imageOrientation)
        {
            // Null-conditional, so without a controller the orientation change is simply dropped.
            _brushController?.SetBrushImageOrientation(imageOrientation);
        }

        /// <summary>
        /// Инвертировать вокруг кадра маску активного слоя.
        /// </summary>
        /// <param name="layerID"></param>
        public void InvertMask(uint layerID)
        {
            // Same reuse-or-temporary controller scheme as ClearMask and FillMask.
            var finalBrushController = _brushController;
            var isNeedCreateNewBrushController = IsNeedCreateNewBrushController(layerID);

            if (isNeedCreateNewBrushController)
            {
                finalBrushController = ProcessorWrapper.CreateBrushController(layerID);
            }

            finalBrushController.InvertMask();

            if (isNeedCreateNewBrushController)
            {
                finalBrushController.Dispose();
            }
        }

        /// <summary>
        /// Вставить маску в слой из буфера
        /// </summary>
        /// <param name="layerID"></param>
        public void PasteMask(uint layerID)
        {
            // Same save, reset, apply and recreate sequence as SetMask, because pasting also
            // replaces the layer's mask.
            bool needCreateForLayer = false;
            BrushSettingWrapper bws = null;
            if (_brushController != null && _brushController.IdLayer == layerID)
            {
                bws = _brushController.GetBrushSetting();
                ResetBrush();
                needCreateForLayer = true;
            }

            ProcessorWrapper.PasteMask(layerID);

            if (needCreateForLayer)
            {
                CreateMiplBrushController(layerID, bws);
            }
        }

        /// <summary>
        /// Скопировать маску текущего слоя в буфер
        /// </summary>
        /// <param name="layerID"></param>
        public void CopyMask(uint layerID)
        {
            // Copying reads the mask only, so the active controller is left as it is.
            ProcessorWrapper.CopyMask(layerID);
        }

        /// <summary>
        /// Получить информацию включен ли слой или нет
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя</param>
        /// <returns>Состояние</returns>
        public bool IsLayerEnabled(uint idLayer)
        {
            return ProcessorWrapper.IsLayerEnabled(idLayer);
        }

        /// <summary>
        /// Получить информацию нужно ли вычислять блендинг для данного слоя
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя</param>
        /// <returns>Состояние</returns>
        public bool IsLayerNeedBlend(uint idLayer)
        {
            return ProcessorWrapper.IsLayerNeedBlend(idLayer);
        }

        /// <summary>
        /// Установить состояние включен-выключен
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя</param>
        /// <param name="enabled">Состояниме слоя</param>
        public void SetLayerEnabled(uint idLayer, bool enabled)
        {
            ProcessorWrapper.SetLayerEnabled(idLayer, enabled);
        }

        /// <summary>
        /// Получить рук-но слоя
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя</param>
        /// <returns>Рук-но</returns>
        public uint GetLayerLevel(uint idLayer)
        {
            return ProcessorWrapper.GetLayerLevel(idLayer);
        }

        /// <summary>
        /// Получить текущую прозрачность слоя
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя</param>
        /// <returns>Прозрачность</returns>
        public float GetLayerOpacity(uint idLayer)
        {
            return ProcessorWrapper.GetLayerOpacity(idLayer);
        }

        /// <summary>
        /// Установить текущий метод смешивания
        /// </summary>
        /// <param name="layerID">Идентификатор слоя</param>
        /// <param name="blendMode">Вид смешивания</param>
        public void SetBlendMode(uint layerID, BlendModeEnum blendMode)
        {
            ProcessorWrapper.SetBlendMode(layerID, blendMode);
        }

        /// <summary>
        /// Устанавливает ориентацию изображения
        /// </summary>
        /// <param name="imageOrientationEnum"></param>
        public void SetImageOrientation(ImageOrientationEnum imageOrientationEnum)
        {
            ProcessorWrapper.SetImageOrientation(imageOrientationEnum);
        }

        /// <summary>
        /// высвобождает кэш обработки
        /// </summary>
        public void ClearCache()
        {
            // Clears the wrapper's processing cache as a whole; SetTransformMatrix, both exports
            // and nothing else here call the same FullClear.
            ProcessorWrapper.FullClear();
        }

        /// <summary>
        /// Подготовить слои для трансформирования
        /// </summary>
        /// <param name="layerID">Идентификатор слоя</param>
        /// <param name="foregroundSettings">Настройка миплового процессора фоном</param>
        /// <param name="backgroundSettings">Настройка миплового процессора слоем</param>
        /// <returns></returns>
        public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings)
        {
            // The wrapper renders both images for the layer with the two separate settings
            // objects.
            TransformImages transformImages = ProcessorWrapper.PrepareTransform(layerID, foregroundSettings, backgroundSettings);

            // Only the background is flipped and rotated to match _flipRotateInfo; the foreground
            // is returned as the wrapper produced it.
            transformImages.Background = FlipRotateHelper.ApplyFlipRotateTransform(transformImages.Background, _flipRotateInfo);

            return transformImages;
        }

        /// <summary>
        /// Задать в слой новую матрицу трансформирования
        /// </summary>
        /// <param name="layerID">Идентификатор слоя</param>
        /// <param name="transform">Матрица трансформирования</param>
        public void SetTransformMatrix(uint layerID, AffineTransformWrapper transform)
        {
            ProcessorWrapper.SetTransformMatrix(layerID, transform);
            // The cache is cleared right after the matrix changes, so the next render cannot reuse
            // results computed with the old transform.
            ProcessorWrapper.FullClear();
        }

        /// <summary>
        /// Получить матрицу трансформирования
        /// </summary>
        /// <param name="layerID">Идентификатор слоя</param>
        /// <param name="matrixForDoc">если матрица предназначена для сохранения в файл, то true (необходимо конвертировать из стандарта jpeg (где y - вертикаль сверху вниз)</param>
        /// <returns>Трнасформирование или null если ошибка</returns>
        public Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc)
        {
            // Per the parameter note, true asks the wrapper for a matrix converted for saving to a
            // file, and null comes back on failure.
            return ProcessorWrapper.GetTransformMatrix(layerID, matrixForDoc);
        }

        /// <summary>
        /// Показать маску слоя как результат
        /// </summary>
        /// <param name="layerID">Идентификатор слоя</param>
        public void ShowMaskLayerInResult(uint layerID)
        {
            ProcessorWrapper.SetShowMaskLayer(layerID);
        }

        /// <summary>
        /// Установить прозрачность слоя
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя</param>
        /// <param name="opacity">Прозрачность</param>
        public void SetLayerOpacity(uint idLayer, float opacity)
        {
            ProcessorWrapper.SetLayerOpacity(idLayer, opacity);
        }

        /// <summary>
        /// Установить интенсивность фильтров
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя-фильтра</param>
        /// <param name="amount">Интенсивность фильтров</param>
        public void SetFiltersAmount(uint idLayer, float amount)
        {
            ProcessorWrapper.SetFiltersAmount(idLayer, amount);
        }

        /// <summary>
        /// Получить миниатюру маски слоя
        /// </summary>
        /// <param name="idLayer">Идентификатор слоя-с маской</param>
        public System.Windows.Media.Imaging.BitmapSource GetMaskThumbnail(uint idLayer)
        {
            // A null thumbnail is returned as null before any transform is applied.
            var thumbnail = ProcessorWrapper.GetMaskThumbnailData(idLayer);
            
            if (thumbnail == null)
                return null;
            
            // The thumbnail gets the same flip and rotation as the displayed image, so it matches
            // what the user sees.
            thumbnail = FlipRotateHelper.ApplyFlipRotateTransform(thumbnail, _flipRotateInfo);
            
            // Freezing a WPF BitmapSource makes it read-only and usable from threads other than
            // the one that built it; objects that cannot freeze are returned unfrozen.
            if (thumbnail.CanFreeze)
                thumbnail.Freeze();
            
            return thumbnail;
        }

        /// <summary>
        /// Подготовить картинку для стирания объектов
        /// </summary>
        /// <returns>Ошибка</returns>
        public MiplImage PrepareErase()
        {
            return ProcessorWrapper.PrepareErase();
        }

        /// <summary>
        /// Применить эффект удаления объектов
        /// </summary>
        /// <param name="operateOnLayerID">Идентификатор слоя, в котором происходит удаление объектов</param>
        /// <param name="progress">Функция, дающая возможность узнать процент выполнения операции.</param>
        /// <returns>Ошибка</returns>
        public MiplImage Erase(uint operateOnLayerID, ImageInpaintProgressDelegate progress = null)
        {
            // The optional delegate is passed on for progress reporting; without it the operation
            // runs with no progress callback.
            return ProcessorWrapper.Erase(operateOnLayerID, progress);
        }

        /// <summary>
        /// Подготовить картинку для клонирования/штампа
        /// </summary>
        /// <returns>Ошибка</returns>
        public MiplImage PrepareCloneAndStamp()
        {
            return ProcessorWrapper.PrepareCloneAndStamp();
        }

        /// <summary>
        /// Подготовить картинку для клонирования/штампа
        /// </summary>
        /// <param name="imageProcessingRect">Область на изображении, которую необходимо сохранить</param>
        /// <param name="imageResultSize">Ожидаемый размер результата</param>
        /// <param name="applyCrop">Применить кадрирование</param>
        public MiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
        {
            // The rectangle is the area to keep, the size is the expected result size, and
            // applyCrop decides whether the crop is applied first.
            return ProcessorWrapper.PrepareCloneAndStamp(imageProcessingRect, imageResultSize, applyCrop);
        }

        /// <summary>
        /// Получить маску по яркости RGBA.
        /// Если все пиксели маски в результате равны одному значению, возвращается null.
        /// </summary>
        /// <returns>Маска.</returns>
        public MiplMaskImage GetLuminosityMask()
        {
            return ProcessorWrapper.GetLuminosityMask();
        }

        /// <summary>
        /// Установить маску слоя
        /// </summary>
        /// <param name="layerID">Идентификатор слоя</param>
        /// <param name="mask">Маска</param>
        public void SetMask(uint layerID, MiplMaskImage mask)
        {
            // Same controller save, reset and rebuild as the byte-list SetMask, here for a mask
            // image object.
            bool needCreateForLayer = false;
            BrushSettingWrapper bws = null;
            if (_brushController != null && _brushController.IdLayer == layerID)
            {
                bws = _brushController.GetBrushSetting();
                ResetBrush();
                needCreateForLayer = true;
            }

            ProcessorWrapper.SetMask(layerID, mask);

            if (needCreateForLayer)
            {
                CreateMiplBrushController(layerID, bws);
            }
        }

        /// <summary>
        /// Инициализация класса
        /// </summary>
        private void Init()
        {
            // Each instance gets a new identifier at construction.
            Guid = Guid.NewGuid();

            _commonWrapper = new MiplModels.CommonWrapper();
            _histogramWrapper = new MiplModels.HistogramWrapper(_processingSettings.HistogramBackground);

            // The queue gets this instance as its owner, and its stop event is routed to
            // OnQueueStopped, which marks the processing stopped.
            _queueProcessing = new RenderQueueProcessing(this);
            _queueProcessing.QueueStopped += OnQueueStopped;

            // The wrapper starts without a native processor; the second constructor or
            // SetMiplImageProcessor supplies one.
            ProcessorWrapper = new MiplModels.ProcessorWrapper();

            // Only FullScreenPreview renders in low resolution; every other processing type uses
            // full resolution.
            _isLowResolution = false;

            if (ProcessingType == ProcessingTypeEnum.FullScreenPreview)
            {
                _isLowResolution = true;
            }


        }

        /// <summary>
        /// Рендер
        /// </summary>
        /// <param name="operationID"></param>
        /// <param name="renderSettings">Параметры рендеринга</param>
        public virtual void Render(ulong operationID, RenderSetting renderSettings)
        {
            // A cancelled render returns before any state change or event, so neither
            // RenderStarted nor RenderFinished is raised.
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.CanceledRender))
            {
                return;
            }

            // Abortability comes from the settings, and the abort flag is reset so an abort from
            // an earlier render cannot cancel this one.
            _canAbortRendering = renderSettings.GetIsRenderAbortable();
            _isRenderAborted = false;

            using (new MiplScopeProfiler("MiplRender"))
            {
                // RenderStarted fires before the update-rectangle check and the processing step,
                // so a render that returns early or is aborted raises a start with no matching
                // finish.
                RaiseRenderStarted(renderSettings);

                var renderResult = new DataModels.RenderResult(operationID);
                renderResult.ProcessingType = this.ProcessingType;
                renderResult.ProcessingRender = renderSettings.ProcessingRender;

                var imageProcessorSettings = renderSettings.ImageProcessorSettings;
                // FinalRect is written into the caller's settings object, and processing reads it
                // from there; Rectangle.Empty here means no limited update area.
                imageProcessorSettings.FinalRect = GetUpdateRect(renderSettings);               

                // Skips processing when only the updated area was asked for but nothing changed;
                // listeners get RenderStarted without RenderFinished.
                if (IsNeedRenderCheckUpdateRect(renderSettings) == false)
                {
                    _canAbortRendering = false;
                    return;
                }

                // Processing runs to completion or until AbortProcessing interrupts it.
                RenderImage(imageProcessorSettings);

                // From here on the render can no longer be aborted; GetCanAbortRendering reports
                // false.
                _canAbortRendering = false;

                // An abort or a Dispose during processing drops the result: no images are gathered
                // and RenderFinished is not raised.
                if (_isRenderAborted || _disposed)
                {
                    return;
                }

                // The main result covers the processing ROI and FinalRect at the requested result
                // size; the mask step below depends on this object existing.
                renderResult.ImageCurrent = GetRenderResultImage(imageProcessorSettings.ProcessingROI, imageProcessorSettings.FinalRect, renderSettings.ImageResultSize);

                using (new MiplScopeProfiler("RenderOriginalImage"))
                {
                    // The original image is built only when the flag asks for it; otherwise
                    // ImageOriginal stays unset.
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginal))
                    {
                        renderResult.ImageOriginal = RenderOriginalImage(imageProcessorSettings.ProcessingROI, imageProcessorSettings.ProcessingSize);
                    }
                }

                using (new MiplScopeProfiler("RenderHistogram"))
                {
                    // Histograms are taken from the last result image just produced, so they
                    // always match this render's output.
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
                    {
                        renderResult.HistogramImages = RenderHistograms();
                    }
                }

                // With mask rendering on, the mask-property-changed flag is removed from the
                // result, and the GL mask of the chosen layer is attached to the current image.
                if (_isRenderMask)
                {
                    using (new MiplScopeProfiler("RenderMask"))
                    {
                        //сбрасываем действия с рендером маски
                        renderResult.ProcessingRender &= ~ProcessingRenderEnum.MaskPropertyChanged;
                        // RenderGLMask can return null when no layer id is set or the brush is on
                        // another layer; IsMaskRender is still set true in that case.
                        renderResult.ImageCurrent.GLImageMask = RenderGLMask(imageProcessorSettings.ProcessingROI, imageProcessorSettings.FinalRect);
                        renderResult.ImageCurrent.IsMaskRender = true;
                    }
                }

                // создаем BitmapSource только раз, не дергая поток UI - на нем все это будет очень сильно тормозить
                if (ProcessingType == ProcessingTypeEnum.FitToScreen && _firstRenderFitToScreen)
                {
                    // Runs only on the first FitToScreen render; both images are null-checked
                    // because the original exists only when requested.
                    using (new MiplScopeProfiler("RenderBitmapSourceForFitToScreen"))
                    {
                        renderResult.ImageCurrent?.CreateBitmap();
                        renderResult.ImageOriginal?.CreateBitmap();
                        // Cleared so every later FitToScreen render leaves bitmap creation to the
                        // consumer.
                        _firstRenderFitToScreen = false;
                    }
                }

                using (new MiplScopeProfiler("RaiseRenderFinished"))
                {
                    // Listeners get the finished result; StopProcessing and Dispose null this
                    // callback, so a render ending after them notifies no one.
                    RaiseRenderFinished(renderResult);
                }
            }
        }

        /// <summary>
        /// Without RenderOnlyUpdatedRect the result is Rectangle.Empty. With it, the brush's
        /// changed area is taken, and an empty area returns at once. The wrapper maps the area into
        /// processing coordinates only when a controller exists and the flags equal
        /// RenderOnlyUpdatedRect exactly. Example: flags RenderOnlyUpdatedRect plus RenderHistogram
        /// return the unmapped rectangle, because the equality test fails while HasFlag passes.
        /// </summary>
        private Rectangle GetUpdateRect(RenderSetting renderSettings)
        {
            Rectangle updatedRect = Rectangle.Empty;
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOnlyUpdatedRect))
            {
                updatedRect = GetUpdateRect();

                if (updatedRect == Rectangle.Empty)
                    return updatedRect;
            }

            return _brushController != null && renderSettings.ProcessingRender == ProcessingRenderEnum.RenderOnlyUpdatedRect
                ? ProcessorWrapper.GetUpdatedRect(_brushController.IdLayer, updatedRect, renderSettings.ImageProcessorSettings.ProcessingROI, renderSettings.ImageProcessorSettings.ProcessingSize)
                : updatedRect;
        }

        /// <summary>
        /// Returns false only for an only-updated-area render whose FinalRect came out empty; a
        /// full render with an empty FinalRect still proceeds.
        /// </summary>
        private bool IsNeedRenderCheckUpdateRect(RenderSetting renderSettings)
        {
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOnlyUpdatedRect) && renderSettings.ImageProcessorSettings.FinalRect == Rectangle.Empty)
                return false;
            return true;
        }

        /// <summary>
        /// Добавить необходимые операции в очередь на завершение
        /// </summary>
        public void EnqueueOperations(IEnumerable<ProcessingOperation> operations)
        {
            // The whole sequence goes to the queue owned by this instance; the queue runs it
            // later.
            _queueProcessing.Enqueue(operations);
        }

        /// <summary>
        /// Задать экземпляр обработки
        /// </summary>
        /// <param name="processor"></param>
        internal void SetMiplImageProcessor(MiplImageProcessor processor)
        {
            // Forwards to the wrapper; the second constructor uses this right after Init.
            ProcessorWrapper.SetMiplImageProcessor(processor);
        }

        /// <summary>
        /// Добавит необходимую операцию в очередь на завершение
        /// </summary>
        public void EnqueueOperation(ProcessingOperation operation)
        {
            // After Dispose nulls the queue, the operation is silently dropped.
            _queueProcessing?.Enqueue(operation);
        }


        /// <summary>
        /// True when there is no controller or it belongs to another layer, so the caller must
        /// build a temporary one. Otherwise the current controller's stroke is finished here as a
        /// side effect and false is returned, so mask operations act on a completed stroke.
        /// </summary>
        private bool IsNeedCreateNewBrushController(uint layerID)
        {
            if (_brushController == null)
            {
                return true;
            }

            if (_brushController.IdLayer != layerID)
            {
                return true;
            }

            _brushController.FinishStroke();
            return false;
        }

        /// <summary>
        /// Выполняет действия при начале рендеринга
        /// </summary>
        protected void RaiseRenderStarted(IRenderSetting setting)
        {
            // Raised synchronously on the rendering thread; a null delegate is skipped.
            RenderStarted?.Invoke(setting);
        }

        /// <summary>
        /// Выполняет действия по завершении рендеринга
        /// </summary>
        protected void RaiseRenderFinished(IRenderResult result)
        {
            RenderFinished?.Invoke(result);
        }

        /// <summary>
        /// Получить гистограммы
        /// </summary>
        /// <returns></returns>
        private DataModels.HistogramImages RenderHistograms()
        {
            // Reads the wrapper's last result, so this is only meaningful after StartProcessing in
            // the same Render.
            MiplImage miplImage = ProcessorWrapper.GetLastResultMiplImage();
            return _histogramWrapper.GenerateHistograms(miplImage);
        }

        /// <summary>
        /// Задать настройку и запустить обработку
        /// </summary>
        /// <param name="imageProcessorSettings"></param>
        private void RenderImage(ImageProcessorSettingsWrapper imageProcessorSettings)
        {
            // The settings carry the ROI, size and FinalRect set by Render; the call returns once
            // processing ends or is aborted.
            ProcessorWrapper.StartProcessing(imageProcessorSettings);
        }


        /// <summary>
        /// Получить результат обработки
        /// </summary>
        /// <returns></returns>
        private DataModels.ImageVary GetRenderResultImage(Rectangle imageProcessingRect, Rectangle imageUpdateRect, Size resultSize)
        {
            // Profiler sections nest: the outer section opened here is closed by the last
            // ProfileEnd, after the two inner sections.
            MiplProfiler.ProfileBegin("RenderResultGLImage");

            // The result keeps both the processing rectangle and the update rectangle, plus the
            // flip/rotate info and resolution mode that apply to the image.
            DataModels.ImageVary imageVary = new DataModels.ImageVary(imageProcessingRect, imageUpdateRect, _flipRotateInfo, _isLowResolution);

            MiplProfiler.ProfileBegin("GetResultGLImage");
            // The GL image is requested at the result size, while the raw image data is read
            // separately below.
            MiplGLImage miplTexture = ProcessorWrapper.GetResultGLImage(resultSize);
            MiplProfiler.ProfileEnd();
            imageVary.GLImage = miplTexture;
            imageVary.ResultSize = resultSize;
            MiplProfiler.ProfileBegin("GetLastResultMiplImageData");
            imageVary.MiplImage = ProcessorWrapper.GetLastResultMiplImageData();
            MiplProfiler.ProfileEnd();
            MiplProfiler.ProfileEnd();

            return imageVary;
        }

        /// <summary>
        /// Получить исходное изображение
        /// </summary>
        /// <returns></returns>
        private DataModels.ImageVary RenderOriginalImage(Rectangle imageRect, Size imageSize)
        {
            // The original uses Rectangle.Empty as its update area, since it is always taken whole
            // for the given rectangle and size.
            DataModels.ImageVary origin = new DataModels.ImageVary(imageRect, Rectangle.Empty, _flipRotateInfo, _isLowResolution);

            using (new MiplScopeProfiler("GetOriginalGLImage"))
            {
                origin.GLImage = ProcessorWrapper.GetOriginalGLImage(imageRect, imageSize);
            }

            using (new MiplScopeProfiler("GetOriginalMiplImageData"))
            {
                origin.MiplImage = ProcessorWrapper.GetOriginalMiplImageData();
            }

            return origin;
        }

        /// <summary>
        /// Получить результат в виде маски
        /// </summary>
        /// <returns></returns>
        private float[][] RenderMask(Rectangle imageRect, Rectangle finalRect)
        {
            // A zero layer id means no mask layer was chosen; when a brush controller is on
            // another layer, nothing is returned either.
            if (_idRenderMaskLayout == 0)
                return null;

            if (_brushController != null && _brushController.IdLayer != _idRenderMaskLayout)
                return null;

            return ProcessorWrapper.GetMask(_idRenderMaskLayout, finalRect);
        }

        /// <summary>
        /// Получить результат в виде маски
        /// </summary>
        /// <returns></returns>
        private MiplGLImageMask RenderGLMask(Rectangle imageRect, Rectangle finalRect)
        {
            // Same rules as RenderMask: no chosen layer or a brush on a different layer yields
            // null, otherwise the GL mask is cut to FinalRect.
            if (_idRenderMaskLayout == 0)
                return null;

            if (_brushController != null && _brushController.IdLayer != _idRenderMaskLayout)
                return null;

            return ProcessorWrapper.GetGLMask(_idRenderMaskLayout, finalRect);
        }

        /// <summary>
        /// Установить необходимость показа цветовых выбросов
        /// </summary>
        /// <param name="show"></param>
        public void SetShowColdPixels(bool show)
        {
            // Switches the wrapper's display of such pixels; it shows from the next render.
            ProcessorWrapper.SetShowColdPixels(show);
        }

        /// <summary>
        /// Установить необходимость показа цветовых выбросов
        /// </summary>
        /// <param name="show"></param>
        public void SetShowHotPixels(bool show)
        {
            ProcessorWrapper.SetShowHotPixels(show);
        }

        /// <summary>
        /// Запись результирующего изображения
        /// </summary>
        public void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings)
        {
            // The export image is built with the caller's settings.
            var exportImage = ProcessorWrapper.GetExportImage(imageProcessorSettings);

            // The image is written out, the cache is cleared and this instance is disposed, so
            // each instance can export only once and must not be used afterwards.
            _commonWrapper.WriteImageToFile(exportImage, parameters);

            ProcessorWrapper.FullClear();

            this.Dispose();
        }

        /// <summary>
        /// Экспорт в Psd c коллекцией слоёв
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="imageProcessorSettings"></param>
        /// <param name="layers"></param>
        public void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers)
        {
            // One image per layer is produced by raising opacities step by step: all layers but
            // the first are set to 0, then each in turn is set to 1 before an export. Every image
            // is therefore cumulative. Example: layers A, B, C give images of A, of A+B, and of
            // A+B+C, all at full opacity.
            var Images = new List<MiplImage>();

            foreach (var layer in layers.Skip(1))
            {
                SetLayerOpacity(layer.ID, 0);
            }

            foreach (var layer in layers)
            {
                SetLayerOpacity(layer.ID, 1);

                var exportImage = ProcessorWrapper.GetExportImage(imageProcessorSettings);

                // A null export is skipped, so the list can hold fewer images than there are
                // layers.
                if (exportImage != null)
                    Images.Add(exportImage);
            }

            // Every layer gets its own stored opacity back after the passes, restoring the state
            // that previews render from.
            foreach (var layer in layers)
            {
                SetLayerOpacity(layer.ID, (float)layer.Opacity);
            }

            // The list overload writes all collected images in one file; afterwards the cache is
            // cleared and the instance disposed, as with the single-image export.
            _commonWrapper.WriteImageToFile(Images, parameters);
            ProcessorWrapper.FullClear();
            this.Dispose();
        }

        /// <summary>
        /// Builds export settings covering the whole current crop from the origin, with crop
        /// applied, export mode on, and no preview quality, lens-correction preview or cache; the
        /// image comes from the wrapper's export path.
        /// </summary>
        public MiplImage GetCurrentImage(Size size)
        {
            var imageProcessorSettingsWrapper = new ImageProcessorSettingsWrapper();
            var currentCrop = ProcessorWrapper.GetCropDescription();

            imageProcessorSettingsWrapper.ProcessingROI = new Rectangle(System.Drawing.Point.Empty, currentCrop.CropSize);
            imageProcessorSettingsWrapper.ProcessingSize = currentCrop.CropSize;
            imageProcessorSettingsWrapper.FinalRect = Rectangle.Empty;
            imageProcessorSettingsWrapper.IsApplyCrop = true;
            imageProcessorSettingsWrapper.IsExportMode = true;
            imageProcessorSettingsWrapper.IsLensCorrectionPreview = false;
            imageProcessorSettingsWrapper.IsPreviewQuality = false;
            imageProcessorSettingsWrapper.IsUseCache = false;

            return ProcessorWrapper.GetExportImage(imageProcessorSettingsWrapper);
        }

        /// <summary>
        /// Does nothing after Dispose, and the null-conditional also covers a missing wrapper.
        /// </summary>
        public void SetLayerNeedReblend(uint layerID)
        {
            if (this._disposed)
            {
                return;
            }

            this.ProcessorWrapper?.SetLayerNeedReblend(layerID);
        }

        /// <summary>
        /// Установить коллбэк обновления миплового процессора
        /// </summary>
        /// <param name="action"></param>
        public void SetMiplImageProcessorUpdateCallback(Action action)
        {
            // The callback is set only while the instance is not disposed.
            if (!this._disposed)
            {
                ProcessorWrapper.SetUpdateCallback(action);
            }
        }

        /// <summary>
        /// Reads the volatile flag that Render sets, so callers on another thread see its current
        /// value.
        /// </summary>
        public bool GetCanAbortRendering()
        {
            return _canAbortRendering;
        }

        /// <summary>
        /// Прерывает текущую обработку
        /// </summary>
        public void AbortProcessing()
        {
            // The flag is set before the wrapper is told to abort, so when processing returns,
            // Render already sees the abort and drops the result; the null-conditional makes this
            // callable after Dispose.
            _isRenderAborted = true;
            this.ProcessorWrapper?.AbortProcessing();
        }

        public void ChangeCanvasSize(Size oldCanvasSize)
        {
            // The previous canvas size is passed so the wrapper can relate the old layout to the
            // new one.
            this.ProcessorWrapper.ChangeCanvasSize(oldCanvasSize);
        }

        public void Dispose()
        {
            // Runs the cleanup in Dispose(bool) and suppresses finalization.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Остановка обработки
        /// </summary>
        public void StopProcessing()
        {
            // отмена текущей отрисовки, потому что outofmemory в отдельной ветке
            // крашит котнейнер, а в Dispose ветку обработки не ловим
            this.AbortProcessing();
            // Clearing the callback after the abort means a render still running ends without
            // notifying anyone; the queue is stopped afterwards.
            this.RenderFinished = null;
            _queueProcessing?.StopProcessing();
        }

        private void OnQueueStopped()
        {
            // The flag is set before listeners are invoked, so a ProcessingStopped handler already
            // reads IsProcessingStopped as true.
            IsProcessingStopped = true;
            ProcessingStopped?.Invoke(this);
        }

        /// <summary>
        /// Высвобождение ресурсов
        /// </summary>
        /// <param name="disposing">Флаг, устанавлиющий были ли высвобождены управляемые ресурсы</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls return at once, because the flag is set during the first run.
            if (_disposed)
            {
                return;
            }

            // The queue is stopped before the wrapper is disposed, so no queued work starts on a
            // released processor.
            _queueProcessing?.StopProcessing();

            if (_brushController != null)
            {
                _brushController.Dispose();
            }
            _processingSettings = null;
            _queueProcessing = null;
            this.RenderStarted = null;
            this.RenderFinished = null;
            // Set before the wrapper is released, so checks of _disposed elsewhere see true before
            // ProcessorWrapper becomes null.
            _disposed = true;
            // After this, ProcessorWrapper is null; forwarding methods without a null-conditional
            // must not be called.
            this.ProcessorWrapper.Dispose();
            this.ProcessorWrapper = null;
            this._commonWrapper = null;
            this._histogramWrapper = null;
        }

        #region CloneAndStamp

        /// <summary>
        /// Задать текущие настройки кисти
        /// </summary>
        /// <param name="brushSetting"></param>
        public virtual void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting)
        { }

        /// <summary>
        /// Установить режим работы кисти
        /// </summary>
        /// <param name="brushMode"></param>
        public virtual void SetCloneAndStampBrushMode(BrushModeEnum brushMode)
        { }

        /// <summary>
        /// Превью для мазка кистью
        /// </summary>
        /// <param name="point"></param>
        public virtual void PreviewCloneAndStamp(Point point)
        { }

        public virtual void CreateMiplCloneAndStampController(uint idLayer)
        { }

        public virtual void SetClonePoint(Point point)
        { }

        public virtual void SetStampPoint(Point point)
        { }

        public virtual void StartCloneAndStampBrush()
        { }

        public virtual void FinishCloneAndStampBrush()
        { }

        public virtual void CancelCloneAndStampBrush()
        { }

        public virtual void StrokeCloneAndStamp(Point point)
        { }

        public virtual void CancelPreviewCloneAndStamp()
        { }

        public virtual void ResetCloneAndStampBrush()
        { }

        public virtual MiplImage GetCloneAndStampFullResult()
        {
            return null;
        }

        #endregion CloneAndStamp
    }
}
