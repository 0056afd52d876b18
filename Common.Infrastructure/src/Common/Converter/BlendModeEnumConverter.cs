/*
 * Gives each blend mode its display name: an extension method maps known BlendModeEnum values to
 * an English label passed through TranslatorExtension.Translate, and any other value to its enum
 * identifier.
 */
using MiplWrapper;
using System;

namespace Common.Infrastructure.Common.Converter
{
    public static class BlendModeEnumConverter
    {
        /// <summary>
        /// Being an extension method, it is called as blendMode.GetName(). For listed modes, the
        /// result is whatever Translate returns for the English label, so the label strings here
        /// are its only input.
        /// </summary>
        public static String GetName(this BlendModeEnum blendMode)
        {
            switch (blendMode)
            {
                case BlendModeEnum.BlendNormal:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Normal");
                case BlendModeEnum.BlendMultiply:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Multiply");
                case BlendModeEnum.BlendColorBurn:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Color Burn");
                case BlendModeEnum.BlendScreen:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Screen");
                case BlendModeEnum.BlendOverlay:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Overlay");
                case BlendModeEnum.BlendSoftLight:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Soft Light");
                case BlendModeEnum.BlendDarken:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Darken");
                case BlendModeEnum.BlendHardLight:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Hard Light");
                case BlendModeEnum.BlendLighten:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Lighten");
                case BlendModeEnum.BlendDifference:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Difference");
                case BlendModeEnum.BlendSubtract:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Subtract");
                case BlendModeEnum.BlendLuminosity:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Luminosity");
                case BlendModeEnum.BlendHue:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Hue");
                case BlendModeEnum.BlendColor:
                    return global::Common.Localizer.Helpers.TranslatorExtension.Translate("Color");
                // Values without a case here return their member name through ToString,
                // untranslated; a value with no named member gives its number as text.
                default:
                    return blendMode.ToString();
            }
        }
    }
}
