/*
 * One setting of a filter as the panel's controls see it: its caption, range and default, the
 * engine effect and parameter it stands for, the value the control shows, that value as the user
 * reads it and the value the document holds. Value changes only the shown value; PreviewUpdateValue
 * shows a value on the image while the user drags, UpdateValue commits the shown value to the
 * document, SetVisualValue shows a value the document already holds and Reset shows the default.
 * The three events report changes of Value, ValueUI and ValueModel.
 */
using System;
using System.Windows.Media;

namespace Common.Filters.Interfaces
{
    public interface IEffectModel
    {
        string Name { get; }

        string ParamName { get; }

        string EffectName { get; }

        double MinValue { get; }

        double MaxValue { get; }

        double Default { get; }

        double Value { get; set; }

        double ValueUI { get; }

        double ValueModel { get; }

        /// <summary>
        /// Null when the setting has no background colours.
        /// </summary>
        Brush SliderBackground { get; }

        bool IsValueChanged { get; }

        event Action ValueChanged;

        event Action ValueUIChanged;

        event Action ValueModelChanged;

        void PreviewUpdateValue(double value);

        /// <summary>
        /// With isSaveHistory false the value is applied without a history step.
        /// </summary>
        void UpdateValue(bool isSaveHistory = true);

        void SetVisualValue(double value);

        void Reset();
    }
}
