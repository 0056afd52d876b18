/*
 * Holds one adjustable effect parameter: its range, default and current value, optional structured
 * data with its own default, and converters between model, UI and the value passed onward. It can
 * clone itself with separate lists and optional data, and report whether it differs from its
 * default. It also carries a State guid that is renewed on each change or restored from history.
 */
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.DTO
{
	/// <summary>
	/// Data transfer object for filter
	/// </summary>
	class EffectDTO : IEffectDTO, ICloneable, IEffectMIPL
	{
		public string Name { get; set; }

		public double MinValue { get; set; }

		public double MaxValue { get; set; }

		public double Default { get; set; }

		public double Value { get; set; }

		public bool IsHidden { get; set; }

		public bool IsNonLinearForRaw { get; set; }

		public double DefaultForNonlinearRaw { get; set; }

		public List<string> SliderBackgroundList { get; set; }

		public object OptionalData { get; set; }

		public object OptionalDataDefault { get; set; }

		public object OptionalDataInfo { get; set; }

		public OptionalDataTypes OptionalDataType { get; set; }

		public Guid State { get; protected set; }

		public Effects EffectType { get; set; }

		public TimeSpan ActionDelay { get; set; }

		public Func<IEffectDTO, float> ConverterToMipl { get; set; }

		public Func<double, string> GetHistoryValue { get; set; }

		public Func<double, IEffectDTO, double> ConverterFromUIToModel { get; set; }

		public Func<double, IEffectDTO, double> ConverterToUI { get; set; }

		public Func<float, IEffectDTO, double> ConverterToModel { get; set; }

		public bool DoNotReset { get; set; }

		public uint LayerID { get; set; }

		public uint FilterID { get; set; }

		public uint EffectID { get; set; }

		public string ParamName { get; set; }

		public string EffectName { get; set; }

		public object Clone()
		{
			// MemberwiseClone shares every reference, so the slider list and the three
			// optional-data fields are replaced with fresh copies; the delegates stay shared, and
			// a null list becomes an empty one in the clone.
			EffectDTO clone = (EffectDTO)MemberwiseClone();
			clone.SliderBackgroundList = new List<string>();
			clone.OptionalDataInfo = CopyOptionalData.CopyOptionalDataInfo(OptionalDataInfo, clone.OptionalDataType);
			clone.OptionalDataDefault = CopyOptionalData.Copy(OptionalDataDefault, clone.OptionalDataType);
			clone.OptionalData = CopyOptionalData.Copy(OptionalData, clone.OptionalDataType);

			if (SliderBackgroundList != null)
			{
				clone.SliderBackgroundList.AddRange(SliderBackgroundList);
			}

			return clone;
		}

		public void ChangeState()
		{
			State = Guid.NewGuid();
		}

		public bool IsEffectChanged()
		{
			// Effects flagged DoNotReset never count as changed.
			if (DoNotReset)
			{
				return false;
			}

			switch (OptionalDataType)
			{
				case OptionalDataTypes.None:
					{
						return Value != Default;
					}
				case OptionalDataTypes.ColorBalance:
				case OptionalDataTypes.Curves:
					{
						string valueStr = OptionalData as string;
						string defaultStr = OptionalDataDefault as string;

						// Null and empty both count as unset, so two unset values are unchanged;
						// otherwise any string difference, such as null against "x", counts as a
						// change.
						return !(String.IsNullOrEmpty(valueStr) && String.IsNullOrEmpty(defaultStr)) 
							&& (valueStr != defaultStr);
					}
				case OptionalDataTypes.ControlPoints:
					{
						List<float> controlPointsList = OptionalData as List<float>;
						List<float> controlPointsDefaultList = OptionalDataDefault as List<float>;
						if (controlPointsList == null || controlPointsDefaultList == null) return false;

						// Both lists are sorted first, so {0.2, 0.1} equals {0.1, 0.2}; a missing
						// list counts as unchanged.
						bool isEqual = controlPointsList.OrderBy(x => x).SequenceEqual(controlPointsDefaultList.OrderBy(x => x));
						return !isEqual;
					}

				default:
					return false;
			}
		}

		public void SetStateFromHistory(Guid guid)
		{
			State = guid;
		}

		public float GetValue()
		{
			// When set, the converter replaces the plain cast of Value.
			if (ConverterToMipl != null)
			{
				return ConverterToMipl(this);
			}

			return (float)Value;
		}

	}
}
