/*
 * Supplies the application's outbound links and opens them. Link properties are evaluated on each
 * read and pick their text from ApplicationHelper's product ID, edition and IsNorlaRio flag, so
 * none of them is cached. OpenUrl is the only method: it hands a link to the shell and, when that
 * throws, launches a browser executable directly.
 */
using Common.Infrastructure.Enums;
using System;
using System.Diagnostics;
using System.IO;

namespace Common.Infrastructure.Logics
{
    public class UrlManager
    {
        #region Singleton
        private static UrlManager _instance;
        private static object syncRoot = new object();
        #endregion

        #region Static

        /// <summary>
        /// Double-checked locking: later reads skip the lock, and the inner null test stops two
        /// racing threads from each creating an instance.
        /// </summary>
        public static UrlManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new UrlManager();
                        }
                    }
                }

                return _instance;
            }
        }
        #endregion

        #region Const

        string _iexplorerPath => @"C:\Program Files\Internet Explorer\IEXPLORE.EXE";
        string _iexplorerArgs => @"-nohome -new";

        /// <summary>
        /// Same tests as ApplicationHelper.IsAurora and IsExpress, re-read on every access;
        /// _clientId is embedded only in UrlPurchase.
        /// </summary>
        bool _isAurora => ApplicationHelper.Instance.ApplicationID == ApplicationIDEnum.Aurora2018;
        bool _isExpress => ApplicationHelper.Instance.ApplicationVersion == ApplicationVersionEnum.Express;
        string _clientId => ApplicationHelper.Instance.ClientId;
        #endregion

        #region Constructors
        private UrlManager() { }
        #endregion

        #region Methods
        public void OpenUrl(string url)
        {
            // Null or empty links are ignored silently, so callers can pass a property value
            // without checking it first.
            if (String.IsNullOrEmpty(url))
                return;

            try
            {
                // Process.Start with a bare string goes through the shell in .NET Framework, so
                // the link opens in whatever handler is registered for its scheme.
                Process.Start(url);
            }
            catch (Exception)
            {
                // Any failure of the shell launch falls back to the fixed IEXPLORE.EXE path, but
                // only when that file exists; otherwise the link is dropped without notice, and a
                // failure of the fallback is swallowed too, so OpenUrl does not throw.
                if (File.Exists(_iexplorerPath))
                {
                    try
                    {
                        // The link is wrapped in double quotes so it reaches the browser as one
                        // argument, and embedded quotes become %22 so they cannot end that
                        // wrapping early; for example, a"b is passed as "a%22b" after the -nohome
                        // -new switches.
                        ProcessStartInfo processStartInfo = new ProcessStartInfo()
                        {
                            FileName = _iexplorerPath,
                            Arguments = _iexplorerArgs + " \"" + url.Replace("\"", "%22") + "\""
                        };

                        Process.Start(processStartInfo);
                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }
        #endregion

        #region General

        public string UrlEvderiaCom => "https://evderia.example/";

        #endregion

        #region Buy links

        /// <summary>
        /// Three-way choice: IsAurora with IsNorlaRio, IsAurora without it, and any other product;
        /// the edition does not affect buy links.
        /// </summary>
        public string UrlBuy => _isAurora ?
        (ApplicationHelper.Instance.IsNorlaRio ? "http://fx.telmenia.example/CT" : "http://fx.telmenia.example/CM") :
            "http://fx.telmenia.example/C8";

        /// <summary>
        /// Aurora Buy w\plugin link
        /// </summary>
        public string UrlBuyAuroraFromPlugin => "http://fx.telmenia.example/Cf";

        /// <summary>
        /// Luminar From Plugin link
        /// </summary>
        public string UrlBuyLuminarFromPlugin => "http://fx.telmenia.example/CG";

        public string UrlBuyPhotolemur3FromPlugin => "http://fx.telmenia.example/CG?c_url=1";

        #endregion

        #region OnFirstTrial

        /// <summary>
        /// These use the same base links as UrlBuy and differ only in the c_url query value: 1 for
        /// the first trial, 2 for activation.
        /// </summary>
        public string UrlOnFirstTrial => _isAurora ?
        (ApplicationHelper.Instance.IsNorlaRio ? "http://fx.telmenia.example/CT?c_url=1" : "http://fx.telmenia.example/CM?c_url=1") :
            "http://fx.telmenia.example/C8?c_url=1";

        public string UrlOnActivated => _isAurora ?
        (ApplicationHelper.Instance.IsNorlaRio ? "http://fx.telmenia.example/CT?c_url=2" : "http://fx.telmenia.example/CM?c_url=2") :
            "http://fx.telmenia.example/C8?c_url=2";



        /// <summary>
        /// In the non-NorlaRio cases, the link embeds ClientId, which is the text read from id.dat
        /// at startup, as the uid query value.
        /// </summary>
        public string UrlPurchase => _isAurora ?
        (ApplicationHelper.Instance.IsNorlaRio ? "http://fx.telmenia.example/CT" : $"https://evderia.example/splash/buy/aurora-hdr-2019-windows-in-app-bundle?uid={_clientId}") :
            $"https://evderia.example/splash/buy/luminar-2018-in-app-win?product=luminar_2018_main_win_imageedit_buy?uid={_clientId}";

        public string UrlUpgrade => _isAurora ?
            "https://aurorahdr.example/upgrade" : "https://telmenia.example/luminar-discount?product=luminar_2018_main_win_imageedit_buy";
        #endregion

        #region Update links
        /// <summary>
        /// The update host depends on product and edition together, giving four combinations; each
        /// is a host root with no path.
        /// </summary>
        public string UrlUpdateServer => _isAurora ?
            (_isExpress ? "https://aurorahdr2018express.s3-accelerate.amazonaws.com" : "http://aurorahdrwin.evderia.example") :
            (_isExpress ? "https://luminar2018express.s3-accelerate.amazonaws.com" : "https://luminar2018.s3-accelerate.amazonaws.com");


        /// <summary>
        /// Returns only an installer file name, chosen by the same product and edition pair as
        /// UrlUpdateServer.
        /// </summary>
        public string FileInstaller => _isAurora ?
            (_isExpress ? "Aurora_Express_Setup.exe" : "Aurora_Setup.exe") :
            (_isExpress ? "Luminar_2018_Express_Setup.exe" : "Luminar_2018_Setup.exe");
        #endregion

        #region Online statistics

        public string UrlStatisticEvents => "https://stats-api.evderia.example/app/events";

        public string UrlStatisticOnHardware => "https://stats-api.evderia.example/app/hardware";

        public string UrlStatisticOnFirstTrial => "https://stats-api.evderia.example/app/trial/start";

        public string UrlStatisticOnActivation => "https://stats-api.evderia.example/app/trial/activate";
        #endregion

        #region Other links

        public string UrlGetMorePresets => _isAurora ? "http://fx.telmenia.example/CK" : "http://fx.telmenia.example/C6";

        public string UrlGetLutFiles => _isAurora? "http://fx.telmenia.example/D7": "http://fx.telmenia.example/Co";

        public string UrlUpgradeAuroraFromExpress => "http://fx.telmenia.example/CV";
        #endregion

        #region Menu

        /// <summary>
        /// Load-image links choose by product first and check the edition only for the non-Aurora
        /// product; the three properties share base links and differ by c_url (none, 1, 2).
        /// </summary>
        public string UrlLoadImageTutorial => _isAurora ?
            "http://fx.telmenia.example/CH" :
            (_isExpress ? "http://fx.telmenia.example/Cr" : "http://fx.telmenia.example/C3");

        public string UrlLoadImageUserGuide => _isAurora ?
            "http://fx.telmenia.example/CH?c_url=1" :
            (_isExpress ? "http://fx.telmenia.example/Cr?c_url=1" : "http://fx.telmenia.example/C3?c_url=1");

        public string UrlLoadImageMorePresets => _isAurora ?
            "http://fx.telmenia.example/CH?c_url=2" :
            (_isExpress ? "http://fx.telmenia.example/Cr?c_url=2" : "http://fx.telmenia.example/C3?c_url=2");

        public string UrlLoadImageLuminar => "http://fx.telmenia.example/BJ?c_url=3";
        public string UrlLoadImageAurora => "http://fx.telmenia.example/C3?c_url=3";
        public string UrlLoadImagePhotolemur => "http://fx.telmenia.example/Cr?c_url=3";


        /// <summary>
        /// For account menu links, the log-in link has its own base per product. The other account
        /// entries share a second base, numbered c_url 1 to 5, for Aurora and reuse the log-in base
        /// for the other product.
        /// </summary>
        public string UrlMenuAccountLogIn => _isAurora ? "http://fx.telmenia.example/BW" : "http://fx.telmenia.example/Cd";

        public string UrlMenuAccountQuickAccess => _isAurora ? "http://fx.telmenia.example/CQ?c_url=1" : "http://fx.telmenia.example/Cd?c_url=1";

        public string UrlMenuAccountMySoftware => _isAurora ? "http://fx.telmenia.example/CQ?c_url=2" : "http://fx.telmenia.example/Cd?c_url=2";

        public string UrlMenuAccountPhotoContests => _isAurora ? "http://fx.telmenia.example/CQ?c_url=3" : "http://fx.telmenia.example/Cd?c_url=3";

        public string UrlMenuAccountExclusiveVideos => _isAurora ? "http://fx.telmenia.example/CQ?c_url=4" : "http://fx.telmenia.example/Cd?c_url=4";

        public string UrlMenuAccountContactEvderia => _isAurora ? "http://fx.telmenia.example/CQ?c_url=5" : "http://fx.telmenia.example/Cd?c_url=5";


        /// <summary>
        /// Help menu links share one base per product and differ by c_url 1 and 2.
        /// </summary>
        public string UrlMenuHelpUserGuide => _isAurora ? "http://fx.telmenia.example/CN" : "http://fx.telmenia.example/Cb";

        public string UrlMenuHelpVideoTutorials => _isAurora ? "http://fx.telmenia.example/CN?c_url=1" : "http://fx.telmenia.example/Cb?c_url=1";

        public string UrlMenuHelpEvderiaBlog => _isAurora ? "http://fx.telmenia.example/CN?c_url=2" : "http://fx.telmenia.example/Cb?c_url=2";


        #endregion
    }
}
