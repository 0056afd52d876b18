/*
 * Views and tool screens to navigate to, with None at 0.
 */
namespace Common.Infrastructure.Enums
{
	public enum NavigationToViewEnum
	{
		None        = 0,
		Tutorial    = 1,
		Login       = 2,
		LoadImage   = 3,
		Move        = 4,
		Brush       = 5,
		GradientMask= 6,
		RadialMask  = 7,
		Transform   = 8,
		Clone       = 9,
		Erase       = 10,
        Denoise     = 11,
        Crop        = 12,
		LuminosityMask = 13,
		HDRSelectDialog = 14,
		DodgeBurn = 15,
		SunRays = 16,
        SetOrientation=17,
		Gallery = 18,
		Picker = 19,
		Preview = 20,
		OpenCurve = 21,
		OpenLut = 22,
		OpenMask = 23,
		OpenTexture = 24,
		AddPreset = 25,
		EditPreset = 26,
		ViewPreset = 27,
		Filters = 28,
		Transformation = 29,
		HistoryInfo = 30,
		AutoRetouch = 31,
		ManualRetouch = 32,
		RedEye = 33,
		Eyelin = 34,
		DuplicateRetouch = 35,
		WonderColor = 36,
		// What the image view does with the mouse: the control types of its settings.
		PartImage = 52,
		ImagePicker = 53,
		DrawingBrush = 54,
		DrawingArea = 55,
		DrawingRectangle = 56,
		Selection = 57,
		FullImage = 58,
		Retouch = 59,
		// The views where export and print work lie from PhotoTransform to Photos in this order.
		PhotoTransform = 100,
		Photos = 199,
		// The document container's views: an empty view while a document loads, the editor once
		// it has loaded (one of the views where export and print work), and the open screen.
		Empty = 80,
		Editor = 180,
		Open = LoadImage,
		// The screen the merge dialog leaves for when no document is open.
		Welcome = LoadImage,
		// Other names the tool modes are called by.
		Gradient = GradientMask,
		LinearGradientEditMode = GradientMask,
		Radial = RadialMask,
		RadialGradientEditMode = RadialMask,
		Crop_Resizte = Crop,
		TransformObject = Move,
		BrushPermission = Brush,
		Eraser = Erase,
		MaskBrush = Brush,
		LumuniosityMask = LuminosityMask,
		// The editor as the views the colour picker, the dodge-and-burn tool and a mask mode
		// return to name it.
		SpectrLab = Editor,
		ViewAdjustment = Editor,
		EditLayer = Editor,
		MaskStyle = EditLayer,
		// Tool modules in which history undo and redo are held back, with Retouch above.
		Scale = 61,
		Clarity = 62,
		ScanToSave = 63,
		// The image view that applying a preset returns to is the editor.
		ViewImage = Editor,
		// The sign-in screen a trial copy shows after an export.
		SignIn = Login,
		// The file commands the toolbar's Open menu items belong to.
		Files = 37,
		// The dodge-and-burn tool as the main window names it; the top menu's brush items name the
		// brush tool DeblurModule and the dodge-and-burn tool DreamModule.
		DodgeAndBurn = DodgeBurn,
		DeblurModule = Brush,
		DreamModule = DodgeBurn,
		// The other edition's modules, where its menus enable their items: a 3D view and the
		// editing modules.
		View3dModule = 46,
		ContentModule = 120,
		ColorModule = 121,
		EnhanceModule = 122,
		LightModule = 123,
		DetailModule = 124,
		ColorAndToneModule = 125,
		VintageCameraModule = 126,
		VignetteAndBorderModule = 127,
		RetouchModule = 128,
		MappingsModule = 129,
		PickerModule = Picker,
		// The editing module, where the filters panel works, is the editor.
		Edit = Editor,
		// The dodge-and-burn filter's paint toggle stays on while this module is shown.
		View = DodgeBurn,
		// The start page shown before any image is open.
		StartPage = 91,
		// The batch-processing screens: the photos to process, their HDR settings and the run.
		BatchProcessingLoad = 42,
		BatchProcessingHdrProperties = 43,
		BatchProcessingProcess = 44,
		// The other edition's share screen, and its export views (where export and print work).
		ShareView = 45,
		ExportView = 110,
		ExportViewPhotoshop = 111,

	}
}
