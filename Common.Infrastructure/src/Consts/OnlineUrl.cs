/*
 * Web addresses and installer file names that the editors open or download, kept as compile-time
 * constants. Most come in pairs, one for each editor, and a third set with its own name prefix
 * mirrors some of them. Many links share a short path and differ only in a c_url query value from
 * 1 to 5, so one path serves several items. Changing a path therefore affects every constant that
 * shares it.
 */
namespace Common.Infrastructure.Consts
{
	internal static class OnlineUrl
	{
		#region Evderia online links

		/// <summary>
		/// Plain buy links with no query; the first-trial and activation links below reuse these
		/// paths with c_url=1 and c_url=2.
		/// </summary>
		public const string BuyAurora     = "http://fx.shortlinks.example/CM";
		public const string BuyLuminar    = "http://fx.shortlinks.example/C8";

		public const string TreyRatcliffBuyAurora = "http://fx.shortlinks.example/CT";

		/// <summary>
		/// Plug-in buy links; the third reuses the second one's path with c_url=1, so the two
		/// differ only by that query.
		/// </summary>
		public const string BuyAuroraFromPlugin               = "http://fx.shortlinks.example/Cf";
		public const string BuyLuminarFromPlugin              = "http://fx.shortlinks.example/CG";
		public const string BuyPhotolemur3FromPlugin          = "http://fx.shortlinks.example/CG?c_url=1";

        /// <summary>
        /// Each first-trial link is the matching buy link plus ?c_url=1.
        /// </summary>
        public const string OnFirstTrialAurora                = "http://fx.shortlinks.example/CM?c_url=1";
        public const string OnFirstTrialLuminar               = "http://fx.shortlinks.example/C8?c_url=1";

		public const string TreyRatcliffOnFirstTrialAurora    = "http://fx.shortlinks.example/CT?c_url=1";

        /// <summary>
        /// Activation links use the same paths with c_url=2.
        /// </summary>
        public const string OnActivatedAurora                 = "http://fx.shortlinks.example/CM?c_url=2";
        public const string OnActivatedLuminar                = "http://fx.shortlinks.example/C8?c_url=2";

		public const string TreyRatcliffOnActivatedAurora     = "http://fx.shortlinks.example/CT?c_url=2";

		/// <summary>
		/// Statistics endpoints on one host, told apart by path; the trial pair shares a trial path
		/// segment.
		/// </summary>
		public const string StatisticEvents                   = "https://stats-api.vendor.example/app/events";
		public const string StatisticOnHardware               = "https://stats-api.vendor.example/app/hardware";
		public const string StatisticOnFirstTrial             = "https://stats-api.vendor.example/app/trial/start";
		public const string StatisticOnActivation             = "https://stats-api.vendor.example/app/trial/activate";

		/// <summary>
		/// Purchase links end in uid= with an empty value, so any identifier has to be appended to
		/// the string.
		/// </summary>
		public const string PurchaseAurora                = "https://vendor.example/splash/buy/aurora-hdr-2019-windows-in-app-bundle?uid=";
		public const string PurchaseLuminar               = "https://vendor.example/splash/buy/luminar-2018-in-app-win?product=luminar_2018_main_win_imageedit_buy?uid=";

		/// <summary>
		/// Same text as the third set's plain buy link near the top.
		/// </summary>
		public const string TreyRatcliffPurchaseAurora    = "http://fx.shortlinks.example/CT";

		public const string UpgradeAurora                 = "https://aurora-site.example/upgrade";
		public const string UpgradeLuminar                = "https://shortlinks.example/luminar-discount?product=luminar_2018_main_win_imageedit_buy";

		/// <summary>
		/// Update hosts for each editor and edition; only the first is plain HTTP, and the rest are
		/// HTTPS cloud storage hosts.
		/// </summary>
		public const string UpdateServerAurora            = "http://aurorahdrwin.vendor.example";
		public const string UpdateServerAuroraExpress     = "https://aurorahdr2018express.s3-accelerate.amazonaws.com";
		public const string UpdateServerLuminar           = "https://luminar2018.s3-accelerate.amazonaws.com";
		public const string UpdateServerLuminarExpress    = "https://luminar2018express.s3-accelerate.amazonaws.com";

		/// <summary>
		/// Installer file names, one for each update host above and in the same order.
		/// </summary>
		public const string UpdateInstallerAurora         = "Aurora_Setup.exe";
		public const string UpdateInstallerAuroraExpress  = "Aurora_Express_Setup.exe";
		public const string UpdateInstallerLuminar        = "Luminar_2018_Setup.exe";
		public const string UpdateInstallerLuminarExpress = "Luminar_2018_Express_Setup.exe";

		/// <summary>
		/// Preset and LUT download links, one for each editor.
		/// </summary>
		public const string GetMorePresetsAurora = "http://fx.shortlinks.example/CK";
		public const string GetMorePresetsLuminar = "http://fx.shortlinks.example/C6";

		public const string GetLutFilesAurora = "http://fx.shortlinks.example/D7";
		public const string GetLutFilesLuminar = "http://fx.shortlinks.example/Co";

		/// <summary>
		/// Site home page, the only root address with no path.
		/// </summary>
		public const string EvderiaCom = "https://vendor.example/";

		public const string UpgradeAuroraFromExpress  = "http://fx.shortlinks.example/CV";

		/// <summary>
		/// Load-image links use three paths, the third for the express edition; each path is used
		/// plain for the tutorial, with c_url=1 for the user guide and with c_url=2 for more
		/// presets.
		/// </summary>
		public const string LoadImageTutorialAurora                = "http://fx.shortlinks.example/CH";
		public const string LoadImageTutorialLuminar               = "http://fx.shortlinks.example/C3";
		public const string LoadImageTutorialLuminarExpress        = "http://fx.shortlinks.example/Cr";

		public const string LoadImageUserGuideAurora               = "http://fx.shortlinks.example/CH?c_url=1";
		public const string LoadImageUserGuideLuminar              = "http://fx.shortlinks.example/C3?c_url=1";
		public const string LoadImageUserGuideLuminarExpress       = "http://fx.shortlinks.example/Cr?c_url=1";

		public const string LoadImageMorePresetsAurora             = "http://fx.shortlinks.example/CH?c_url=2";
		public const string LoadImageMorePresetsLuminar            = "http://fx.shortlinks.example/C3?c_url=2";
		public const string LoadImageMorePresetsLuminarExpress     = "http://fx.shortlinks.example/Cr?c_url=2";

		/// <summary>
		/// These are c_url=3 links; the first has a path found nowhere else in this list, and the
		/// other two reuse load-image paths.
		/// </summary>
		public const string LoadImageLuminarInAurora               = "http://fx.shortlinks.example/BJ?c_url=3";
		public const string LoadImageAuroraInLuminar               = "http://fx.shortlinks.example/C3?c_url=3";
		public const string LoadImagePhotolemurInLuminar           = "http://fx.shortlinks.example/Cr?c_url=3";

		/// <summary>
		/// In the account menu, one editor's log-in path differs from the path its other account
		/// items use, while the other editor uses one path for all of them.
		/// </summary>
		public const string MenuAccountLogInAurora                 = "http://fx.shortlinks.example/BW";
		public const string MenuAccountLogInLuminar                = "http://fx.shortlinks.example/Cd";

		/// <summary>
		/// The remaining account items take c_url 1 to 5 in the order listed.
		/// </summary>
		public const string MenuAccountQuickAccessAurora           = "http://fx.shortlinks.example/CQ?c_url=1";
		public const string MenuAccountQuickAccessLuminar          = "http://fx.shortlinks.example/Cd?c_url=1";

		public const string MenuAccountMySoftwareAurora            = "http://fx.shortlinks.example/CQ?c_url=2";
		public const string MenuAccountMySoftwareLuminar           = "http://fx.shortlinks.example/Cd?c_url=2";

		public const string MenuAccountPhotoContestsAurora         = "http://fx.shortlinks.example/CQ?c_url=3";
		public const string MenuAccountPhotoContestsLuminar        = "http://fx.shortlinks.example/Cd?c_url=3";

		public const string MenuAccountExclusiveVideosAurora       = "http://fx.shortlinks.example/CQ?c_url=4";
		public const string MenuAccountExclusiveVideosLuminar      = "http://fx.shortlinks.example/Cd?c_url=4";

		public const string MenuAccountContactEvderiaAurora         = "http://fx.shortlinks.example/CQ?c_url=5";
		public const string MenuAccountContactEvderiaLuminar        = "http://fx.shortlinks.example/Cd?c_url=5";

		/// <summary>
		/// In the help menu, the plain path is the user guide, c_url=1 is the videos and c_url=2 is
		/// the blog.
		/// </summary>
		public const string MenuHelpUserGuideAurora                = "http://fx.shortlinks.example/CN";
		public const string MenuHelpUserGuideLuminar               = "http://fx.shortlinks.example/Cb";

		public const string MenuHelpVideoTutorialsAurora           = "http://fx.shortlinks.example/CN?c_url=1";
		public const string MenuHelpVideoTutorialsLuminar          = "http://fx.shortlinks.example/Cb?c_url=1";

		public const string MenuHelpEvderiaBlogAurora               = "http://fx.shortlinks.example/CN?c_url=2";
		public const string MenuHelpEvderiaBlogLuminar              = "http://fx.shortlinks.example/Cb?c_url=2";

		#endregion
	}
}
