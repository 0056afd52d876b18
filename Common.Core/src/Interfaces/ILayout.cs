/*
 * Common shape shared by layers and filters. It holds an ID, a name, mask bytes, opacity, blend
 * mode and enabled state. It also carries three Guid tokens: a render state, a mask state and a
 * history ID.
 */
using System;
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Interfaces
{
	public interface ILayout
	{
		uint ID { get; }

		string Name { get; }
		
		/// <summary>
		/// Mask is the only settable member, a List&lt;byte&gt; of the same type that SetMask
		/// accepts.
		/// </summary>
		List<byte> Mask { get; set; }

		double Opacity { get; }

		BlendModeEnum BlendMode { get; }

		bool IsBlendModeChanged { get; }

		/// <summary>
		/// включен или выключен ли слой/фильтр
		/// </summary>
		LayerEnabledEnum LayerEnabled { get; }

		/// <summary>
		/// Состояние слоя, которое должно меняться при любом изменении
		/// для отправки на обработку процессором
		/// </summary>
		Guid State { get; }

		/// <summary>
		/// Состояние слоя, которое должно меняться только при изменении до предыдущего состояния
		/// для отправки на обработку процессором
		/// </summary>
		Guid MaskState { get; }

		/// <summary>
		/// id в истории
		/// </summary>
		Guid HistoryId { get; }

		/// <summary>
		/// Флаг показа слоя взамен фильтра
		/// </summary>
		bool IsHidden { get; }
	}
}
