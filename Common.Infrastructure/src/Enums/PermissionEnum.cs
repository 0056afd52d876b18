/*
 * Features that can be allowed or withheld, grouped in source by regions for common, tools,
 * panels, export, lite and plugins. Values run from 0 to 34 with no gaps across the regions, and
 * each value is written out, so a new permission takes 35 and no existing value moves.
 */
namespace Common.Infrastructure.Enums
{
	public enum PermissionEnum
	{
        #region common

        //?load RAW images
        LoadRAWImages = 0,
        //?Load 32-bit images
        Load32bitImages = 1,
        //Load more than 3 image to HDR
        LoadMore3ImgesToHDR = 2,
        //Load documents
        LoadDocument = 3,
        //Save documents
        SaveDocument = 4,
        //Lightroom plugin
        LightroomPlugin = 5,
        //Photoshop plugin
        PhotoshopPlugin = 6,

        #endregion

        #region tools

        //Luminosity mask
        LuminosityMask = 7,
        //Linear gradient mask
        LinearGradientMask = 8,
        //Radial gradient mask
        RadialGradientMask = 9,
        //Feather density
        FeatherDensity = 10,
        //DodgeBurn
        DodgeBurn = 11,
        // ChromaticAbberationReduction
        ChromaticAbberationReduction = 12,
        //'Move', 'Rotate' and 'Clone and stamp'
        Transform = 13,
        //LensCorrection
        LensCorrection = 14,

        #endregion

        #region panels

        //history
        History = 15,
        //layers
        Layers = 16,
        //Presets library
        UserPresets = 17,
        /// <summary>
        /// The preset-collection permissions 18 to 20 sit beside UserPresets at 17 in the panels
        /// region.
        /// </summary>
        TreyRatcliffPresets = 18,
        CaptainKimoPresets = 19,
        SergeRamelliPresets = 20,
        NorlaRioPresets = TreyRatcliffPresets,
        DalbeTiaPresets = CaptainKimoPresets,
        SergeBribetixPresets = SergeRamelliPresets,

        #endregion

        #region export

        /// <summary>
        /// ExportNotOnlysRGB opens the export region at 21, ahead of resize, sharpen and batch at
        /// 22 to 24.
        /// </summary>
        ExportNotOnlysRGB = 21,
        //ResizeOnExport
        ResizeOnExport = 22,
        //SharpenOnExport
        SharpenOnExport = 23,
        //Batch processing
        BatchProcessing = 24,

        #endregion

        #region for lite

        /// <summary>
        /// The lite region holds values 25 to 29.
        /// </summary>
        ShowRightPanel = 25,
        HidePresetsList = 26,
        ToolsBesidesCrop = 27,
        LoadBracketsAsNewLayer = 28,
        LoadHDRImageFormats = 29,

        #endregion

        #region plugins

        //Install plugins window (either one enables it)
        PluginManagmentPlus4f = 30,
        PluginManagmentMinus4f = 31,
        //Extra .8bf filters on the Plugins menu
        ExtraPsPluginsPrimary = 32,
        ExtraPsPluginsSecondary = 33,

        #endregion

        AB_32679 = 34,

        // Other names the loaders use for the RAW permission.
        RawSupport = LoadRAWImages,
        AdobeLicense = LoadRAWImages,
        PhotoRaw = LoadRAWImages,
        Raw = LoadRAWImages,
        // Other names the extra filters panel uses for the lens correction and transform tools.
        FilterRBLensCorrection = LensCorrection,
        FilterTransform = Transform,

        // Other names the mask menus use for the mask permissions.
        RadialMask = RadialGradientMask,
        RadialEditor = RadialGradientMask,
        GradientMask = LinearGradientMask,
        GradientEditor = LinearGradientMask,
        LuminosityEditor = LuminosityMask,
        LinearMask = LinearGradientMask,

        // Other names the top menu uses for the layers and batch permissions.
        LayersFreatures = Layers,
        Batch = BatchProcessing,

        // The merge dialog's name for chromatic aberration removal.
        OpticalCorrection = ChromaticAbberationReduction,

        // The toolbar's name for the history permission.
        EditServicesHistory = History,

        // The name the layers panel uses for the layers permission.
        LayersPanel = Layers,

    }
}
