/*
 * Maps an effect's value to a slider position and back. Bounds, default and value first pass
 * through ConverterToUI, and IsNonLinearForRaw then picks one of two mappings. The
 * piecewise-linear mapping keeps min and max and puts the default at 0, while the logarithmic one
 * spans -100 to 100 with the default at 0. Denormalizing reads NormalizedValue, inverts the same
 * mapping and converts back with ConverterToModel.
 */
using System;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DTO
{
	/// <summary>
	/// extension for NormalizedMFilter
	/// </summary>
	internal static class EffectDTONormalizeValueHelper
	{
		/// <summary>
		/// Normalize effect value
		/// </summary>
		/// <param name="effect">current effect</param>
		/// <param name="defaultValue">effect default value</param>
		/// <returns>normalized value</returns>
		internal static double NormalizeValue(this NormalizedEffectDTO effect, double defaultValue = double.NaN)
		{
			double max = effect.ConverterToUI(effect.MaxValue, effect);
			double min = effect.ConverterToUI(effect.MinValue, effect);

			// NaN means no default was passed, so the effect's own default is used; a passed
			// default is converted the same way.
			if (double.IsNaN(defaultValue))
			{
				defaultValue = effect.ConverterToUI(effect.Default, effect);
			}
			else
			{
				defaultValue = effect.ConverterToUI(defaultValue, effect);
			}

			double current = effect.ConverterToUI(effect.Value, effect);
			double normalized = effect.Default;
			if (effect.IsNonLinearForRaw)
			{
				normalized = NonLinearNormalize(current, min, max, defaultValue);
			}
			else
			{
				normalized = LinearNormalize(current, min, max, defaultValue);
			}

			return normalized;
		}

		/// <summary>
		/// Denormalize effect value
		/// </summary>
		/// <param name="effect">current effect</param>
		/// <param name="defaultValue">effect default value</param>
		/// <returns>denormalized value</returns>
		internal static double DenormalizeValue(this NormalizedEffectDTO effect, double defaultValue = double.NaN)
		{
			double max = effect.ConverterToUI(effect.MaxValue, effect);
			double min = effect.ConverterToUI(effect.MinValue, effect);

			if (double.IsNaN(defaultValue))
			{
				defaultValue = effect.ConverterToUI(effect.Default, effect);
			}
			else
			{
				defaultValue = effect.ConverterToUI(defaultValue, effect);
			}

			double denormalized = effect.Default;
			if (effect.IsNonLinearForRaw)
			{
				denormalized = NonLinearDenormalize(effect.NormalizedValue, min, max, defaultValue);
			}
			else
			{
				denormalized = LinearDenormalize(effect.NormalizedValue, min, max, defaultValue);
			}
			// The result goes back to model units through a float.
			denormalized = effect.ConverterToModel((float)denormalized, effect);

			return denormalized;
		}

		/// <summary>
		/// Linear filter value denormalization
		/// </summary>
		/// <param name="value">current filter value</param>
		/// <param name="minValue">minimal filter value</param>
		/// <param name="maxValue">maximum filter value</param>
		/// <param name="defultValue">default filter value</param>
		/// <returns>denormalized filter value</returns>
		private static double LinearDenormalize(double value, double minValue, double maxValue, double defultValue)
		{
			// 0 is the slider position of the default.
			double middle = 0;

			if (value >= middle)
			{
				// Inverts LinearNormalize: with min -100, max 100 and default 20, position 50
				// gives 20 + 50 * 80 / 100 = 60, and position -50 gives -100 + 50 * 120 / 100 =
				// -40.
				return defultValue + (value - middle) * (maxValue - defultValue) / (maxValue - middle);
			}
			else
			{
				return minValue + (value - minValue) * (defultValue - minValue) / (middle - minValue);
			}
		}

		/// <summary>
		/// Nonlinear filter value denormalization
		/// </summary>
		/// <param name="value">current filter value</param>
		/// <param name="minValue">minimal filter value</param>
		/// <param name="maxValue">maximum filter value</param>
		/// <param name="defultValue">default filter value</param>
		/// <returns>denormalized filter value</returns>
		private static double NonLinearDenormalize(double value, double minValue, double maxValue, double defultValue)
		{
			// Inverts NonLinearNormalize: with min 0, max 100 and default 20 the base is 80 / 20 =
			// 4, and position 66.1 gives 80 * 20 / 60 * (4^0.661 - 1) + 20 = 26.67 * 1.5 + 20 =
			// 60.
			return ((maxValue - defultValue) * (defultValue - minValue) / (maxValue + minValue - 2 * defultValue) * (Math.Pow((maxValue - defultValue) / (defultValue - minValue), (value) / 100) - 1) + defultValue);
		}

		/// <summary>
		/// Linear filter value normalization
		/// </summary>
		/// <param name="value">current filter value</param>
		/// <param name="minValue">minimal filter value</param>
		/// <param name="maxValue">maximum filter value</param>
		/// <param name="defultValue">default filter value</param>
		/// <returns>normalized filter value</returns>
		private static double LinearNormalize(double value, double minValue, double maxValue, double defultValue)
		{
			double middle = 0;

			// Values at or above the default map [default, max] onto [0, max], and lower ones map
			// [min, default] onto [min, 0]: with min -100, max 100 and default 20, value 60 gives
			// 40 * 100 / 80 = 50 and value -40 gives -100 + 60 * 100 / 120 = -50.
			if (value >= defultValue)
			{
				return middle + (value - defultValue) * (maxValue - middle) / (maxValue - defultValue);
			}
			else
			{
				return minValue + (value - minValue) * (middle - minValue) / (defultValue - minValue);
			}
		}

		/// <summary>
		/// Nonlinear filter value normalization
		/// </summary>
		/// <param name="value">current filter value</param>
		/// <param name="minValue">minimal filter value</param>
		/// <param name="maxValue">maximum filter value</param>
		/// <param name="defultValue">default filter value</param>
		/// <returns>normalized filter value</returns>
		private static double NonLinearNormalize(double value, double minValue, double maxValue, double defultValue)
		{
			// The logarithm base is (max - default) / (default - min), so the default gives 0, max
			// gives 100 and min gives -100: with min 0, max 100 and default 20, value 60 gives 100
			// * log(1 + 40 * 60 / 1600) / log 4 = 100 * log 2.5 / log 4, about 66.1.
			return (100 * Math.Log((value - defultValue) * (maxValue + minValue - 2 * defultValue) / ((maxValue - defultValue) * (defultValue - minValue)) + 1) / Math.Log((maxValue - defultValue) / (defultValue - minValue)));
		}
	}
}
