/*
 * Per-document hub that holds every manager, service, storage and generator used to edit one open
 * image. It also carries save-state and render-notification methods. Every component property has
 * a setter, so the parts can be assigned after the document object exists.
 */
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Services;
using Common.Infrastructure.Models.FlipRotate;

namespace Common.Core.Interfaces
{
	public interface IImageDocument
	{
		string ImagePath { get; }

		string Name { get; set; }

		int LastSavedHistoryStep { get; set; }

		/// <summary>
		/// Most members here are concrete manager and service classes. Only the interface-typed
		/// ones, such as ILayersManager, ILayersService, IMasksService and IImageStorage, can take
		/// a different implementation without a type change.
		/// </summary>
		HistoryManager HistoryManager { get; set; }

		BrushManager BrushManager { get; set; }

		CloneAndStampManager CloneAndStampManager { get; set; }

		PresetsManager PresetsManager { get; set; }

		WorkspacesManager WorkspacesManager { get; set; }

		PresetsStorage PresetsStorage { get; set; }

		INumberGeneratorService NumberGeneratorService { get; set; }

		IDocumentInfo DocumentInfo { get; set; }

		IImageStorage ImageStorage { get; set; }

		IDeserializeSpecific DeserializeSpecific { get; set; }

		ISerializeSpecific SerializeSpecific { get; set; }

		FiltersService FiltersService { get; set; }

		PresetsService PresetsService { get; set; }

		ILayersService LayersService { get; set; }

		IMasksService MasksService { get; set; }

		BrushService BrushService { get; set; }

		FlipRotateImageService FlipRotateImageService { get; set; }

		CloneAndStampService CloneAndStampService { get; set; }

		CropService CropService { get; set; }

		PickerService PickerService { get; set; }

		ILayersManager LayersManager { get; set; }

		CropManager CropManager { get; set; }

		MoveManager MoveManager { get; set; }

		ExportManager ExportManager { get; set; }

		MaskManager MaskManager { get; set; }

		PickerManager PickerManager { get; set; }

		DocumentManager DocumentManager { get; set; }

		HistoryService HistoryService { get; set; }

		/// <summary>
		/// Временный кеш
		/// </summary>
		ICacheManager CacheManager { get; set; }

		FlipRotateImageManager FlipRotateImageManager { get; set; }

		WorkspacesService WorkspacesService { get; set; }

		bool GetUnsavedChangesPresent();

		void CleanDocument();
		
		void SetSaveCheckPoint();

		void SetImageOrientation(FlipRotateInfo flipRotateInfo);

		/// <summary>
		/// RenderFinished and RenderStarted match the Action&lt;IRenderResult&gt; and
		/// Action&lt;IRenderSetting&gt; callback types on IProcessing, so these document methods
		/// can be assigned directly as those handlers.
		/// </summary>
		void RenderFinished(IRenderResult renderResult);

		void RenderStarted(IRenderSetting renderSettings);
	}
}
