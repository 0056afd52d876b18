/*
 * A filter setting whose data is not a number but optional data: a curve's flat list of floats,
 * a texture or camera-profile path, a LUT file with its name (OptionalDataInfo). OptionalData is
 * what the control shows; setting it raises OptionalDataChanged, while
 * UpdateOptionalDataWithoutRaisingEvent stores data the control itself produced. UpdateValue
 * commits the data (and its info) to the document, with or without a history step;
 * PreviewUpdateValue shows other data on the image without keeping it. Reset shows the effect's
 * default data and raises OptionalDataReset; SetDTO raises OptionalDataChanged when the document's
 * data differs from what is shown, and so does SetVisualValue once the document holds new data (an
 * undo or redo), while a preview leaves the document's data and so the data being edited as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;

namespace Aurora.Filters.Models.Effects
{
    public class OptionalDataModel : EffectModel
    {
        #region Fields
        private object _optionalData;

        /// <summary>
        /// The document's data as last shown; the document replaces it when it takes other data.
        /// </summary>
        private object _heldData;
        #endregion

        #region Events
        public event Action OptionalDataChanged;
        public event Action OptionalDataReset;
        #endregion

        #region Properties
        public object OptionalData
        {
            get => _optionalData;
            set
            {
                _optionalData = value;
                OptionalDataChanged?.Invoke();
            }
        }

        public object OptionalDataInfo { get; set; }
        #endregion

        #region Constructors
        public OptionalDataModel(FilterModel parentFilter, IEffectDTO dto) : base(parentFilter, dto)
        {
            _optionalData = CopyOptionalData.Copy(dto.OptionalData, dto.OptionalDataType);
            OptionalDataInfo = dto.OptionalDataInfo;
            _heldData = dto.OptionalData;
        }
        #endregion

        #region Methods
        public void UpdateOptionalDataWithoutRaisingEvent(object optionalData)
        {
            _optionalData = optionalData;
        }

        public override void SetDTO(IEffectDTO dto)
        {
            base.SetDTO(dto);
            OptionalDataInfo = dto.OptionalDataInfo;
            ShowHeldData();
        }

        public override void SetVisualValue(double value)
        {
            base.SetVisualValue(value);
            if (!ReferenceEquals(_heldData, _dto.OptionalData))
            {
                ShowHeldData();
            }
        }

        public void PreviewUpdateValue(object optionalData)
        {
            ParentFilter.FiltersService?.PreviewSetOptionalData(_dto, optionalData);
        }

        public override void UpdateValue(bool isSaveHistory = true)
        {
            var filtersService = ParentFilter.FiltersService;
            if (filtersService == null)
            {
                return;
            }

            // Without data nothing is committed, but the return after a preview (isSaveHistory
            // false) still takes the previewed data back to the filter's own, even when that is none.
            if (_optionalData == null)
            {
                if (!isSaveHistory)
                {
                    PreviewUpdateValue(_dto.OptionalData);
                }

                return;
            }

            var filter = ParentFilter.GetDTO();
            _dto.OptionalData = CopyOptionalData.Copy(_optionalData, _dto.OptionalDataType);
            _dto.OptionalDataInfo = OptionalDataInfo;
            filtersService.SetParameterOptinalDataInfo(_dto);
            filtersService.SetOptionalDataEffect(filter.Name, filter.FilterType, _dto, isSaveHistory);
        }

        public override void Reset()
        {
            base.Reset();
            _optionalData = CopyOptionalData.Copy(_dto.OptionalDataDefault, _dto.OptionalDataType);
            OptionalDataInfo = null;
            OptionalDataReset?.Invoke();
        }

        private void ShowHeldData()
        {
            _heldData = _dto.OptionalData;
            if (!AreEqual(_optionalData, _heldData))
            {
                OptionalData = CopyOptionalData.Copy(_heldData, _dto.OptionalDataType);
            }
        }

        private static bool AreEqual(object shown, object held)
        {
            if (shown is List<float> shownList && held is List<float> heldList)
            {
                return shownList.SequenceEqual(heldList);
            }

            return Equals(shown, held);
        }
        #endregion
    }
}
