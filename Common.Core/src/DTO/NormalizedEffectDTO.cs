/*
 * An effect whose value is also kept as a position relative to its own default (see
 * EffectDTONormalizeValueHelper), so a value can be carried over to an image with another default.
 * NormalizedValue is NaN until a normalized value is known.
 */
namespace Common.Core.DTO
{
	class NormalizedEffectDTO : EffectDTO
	{
		public double NormalizedValue { get; set; } = double.NaN;

		/// <summary>
		/// Takes over every value, converter and ID of the given effect, which is not changed.
		/// </summary>
		public NormalizedEffectDTO(EffectDTO effect)
		{
			Name = effect.Name;
			MinValue = effect.MinValue;
			MaxValue = effect.MaxValue;
			Default = effect.Default;
			Value = effect.Value;
			IsHidden = effect.IsHidden;
			IsNonLinearForRaw = effect.IsNonLinearForRaw;
			DefaultForNonlinearRaw = effect.DefaultForNonlinearRaw;
			SliderBackgroundList = effect.SliderBackgroundList;
			OptionalData = effect.OptionalData;
			OptionalDataDefault = effect.OptionalDataDefault;
			OptionalDataInfo = effect.OptionalDataInfo;
			OptionalDataType = effect.OptionalDataType;
			State = effect.State;
			EffectType = effect.EffectType;
			ActionDelay = effect.ActionDelay;
			ConverterToMipl = effect.ConverterToMipl;
			GetHistoryValue = effect.GetHistoryValue;
			ConverterFromUIToModel = effect.ConverterFromUIToModel;
			ConverterToUI = effect.ConverterToUI;
			ConverterToModel = effect.ConverterToModel;
			DoNotReset = effect.DoNotReset;
			LayerID = effect.LayerID;
			FilterID = effect.FilterID;
			EffectID = effect.EffectID;
			ParamName = effect.ParamName;
			EffectName = effect.EffectName;
		}
	}
}
