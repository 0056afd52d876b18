/*
 * Describes one effect slider for the editor: its range, default and current values, visibility,
 * optional data, and a Guid state for history. Delegate converters map values between UI, model
 * and MIPL. It is cloneable.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    public interface IEffectDTO : ICloneable
    {
        string Name { get; }

        string ParamName { get; }

        string EffectName { get; }

        double MinValue { get; }

        double MaxValue { get; }

        double Default { get; }

        double Value { get; }

        double DefaultForNonlinearRaw { get; }

        bool IsHidden { get; set; }

        bool IsNonLinearForRaw { get; set; }

        // for sliders of type PickColor
        object OptionalData { get; set; }

        // Optional parameter for set default data for complex slider
        object OptionalDataDefault { get; set; }

        // Optional parameter for mask
        object OptionalDataInfo { get; set; }

        /// <summary>
        /// Guid state that ChangeState renews and SetStateFromHistory sets back from a history
        /// entry.
        /// </summary>
        Guid State { get; }

        List<string> SliderBackgroundList { get; }

        OptionalDataTypes OptionalDataType { get; }

        Effects EffectType { get; }

        TimeSpan ActionDelay { get; set; }

        /// <summary>
        /// ConverterToMipl yields the float for MIPL from the whole DTO and ConverterToModel maps a
        /// float back to a double, while the two UI converters map doubles between UI and model,
        /// each also receiving the DTO.
        /// </summary>
        Func<IEffectDTO, float> ConverterToMipl { get; set; }

        Func<double, IEffectDTO, double> ConverterToUI { get; set; }

        Func<double, IEffectDTO, double> ConverterFromUIToModel { get; set; }

        Func<float, IEffectDTO, double> ConverterToModel { get; set; }

        Func<double, string> GetHistoryValue { get; set; }

        void ChangeState();

        void SetStateFromHistory(Guid guid);

        bool IsEffectChanged();

        bool DoNotReset { get; }
    }
}
