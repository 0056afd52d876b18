/*
 * Contract for a processor that runs on a rendering thread. Operations are queued one at a time or
 * in batches, and progress is reported through settable Action callbacks. StopProcessing ends the
 * work, and IsProcessingStopped reports that state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Common.Infrastructure.Enums;
using Common.Core.Operations;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Обработка изображения на rendering потоке
	/// </summary>
	public interface IProcessing : IDisposable
	{
		/// <summary>
		/// ProcessingStopped passes the IProcessing itself, so one handler can serve several
		/// processors and tell them apart by Guid.
		/// </summary>
		System.Guid Guid { get; }

		bool IsProcessingStopped { get; }		

		void EnqueueOperation(ProcessingOperation operation);

		void EnqueueOperations(IEnumerable<ProcessingOperation> operations);

		Rectangle GetUpdateRect();

		void SetRenderMask(uint idLayout, bool isRenderMask);

		/// <summary>
		/// Обработка на рендер потоке началась
		/// </summary>
		Action<IRenderSetting> RenderStarted { get; set; }

		/// <summary>
		/// Обработка на рендер потоке закончена
		/// </summary>
		Action<IRenderResult> RenderFinished { get; set; }

		/// <summary>
		/// Обработка на рендер потоке была остановлена
		/// </summary>
		Action<IProcessing> ProcessingStopped { get; set; }

		/// <summary>
		/// The update callback is set through a method rather than a property and takes no
		/// arguments.
		/// </summary>
		void SetMiplImageProcessorUpdateCallback(Action action);

		void StopProcessing();
	}
}
