namespace GALNOREL.ConfigurationManager
{
    /// <summary>
    /// These are mutable static fields, not constants, so a runtime change is seen by every reader.
    /// Units differ: the timeout is in seconds, the delays in milliseconds.
    /// </summary>
    public static class AppSettings
    {
        // Timeout (in seconds) of the web service calls
        public static int RestServiceTimeOut = 60;

        // Time in ms delayed between post creations in server
        public static int DelayTimeBetweenPost = 1000;
        
        // Num. retries of the web service calls
        public static int RestServiceRetries = 3;

        // Time in ms delayed before start to call "get video"
        public static int DelayTimeBetweenCreationAndGetVideo = 30000;

        // Time in ms delayed between each "get video"
        public static int DelayTimeBetweenGetVideos = 5000;
    
        // Number of expected seconds the get options will take
        public static int SecondsExpectedGetOptions = 15;

        // Number of expected seconds the get video will take
        public static int SecondsExpectedGetVideo = 30;

        // Settings service file
        public static string SettingsServiceFile = "SettingsService";

        // Options service file
        public static string OptionsServiceFile = "OptionsService";

        // Purchase status service file
        public static string PurchaseStatusServiceFile = "PurchaseStatusService";

        // Header in the web request to and response from the web service
        public static string RestServiceLanguageHeader = "Accept-Language";
        /// <summary>
        /// The token and its salt travel as two separate headers. Both names must match what the
        /// service reads.
        /// </summary>
        public static string TokenHeader = "Token";
        public static string SaltHeader = "Salt";

        // Create directory Thumbnails
        public static string ThumbnailsFolder = "Thumbnails";

        // Create directory Videos
        public static string VideosFolder = "Videos";

        // Program name
        public static string DefaultProgramName = "GALNOREL";

        // Web service parameters
        public static string WebServiceProtocol = "https://";
        public static string WebServiceHost = "videoservice.example";
        public static int WebServicePort = 443;
        public static string WebServiceRelativeUrl = "/GALNORELService.svc";
        /// <summary>
        /// Each operation path starts with a slash.
        /// </summary>
        public static string WebServiceGetOptions = "/GetOptions";
        public static string WebServiceCreateVideo = "/CreateVideo";
        public static string WebServiceGetVideo = "/GetVideo";
        public static string WebServiceVerify = "/Verify";
        public static string WebServiceCurrentWaitTime = "/CurrentWaitTime";
        
        // Parameter for the web service call
        public static string WebServiceProgramNameKey = "PROGRAM_TEXT";
        /// <summary>
        /// Key names must match the service's spelling and case exactly.
        /// </summary>
        public static string WebServiceOptionsKey = "Options";

        // Parameters for contact page
        public static string Email = "support@app.example";
        public static string Twitter = "@ExampleHandle";
        /// <summary>
        /// A neutral culture name, not a specific one such as en-US.
        /// </summary>
        public static string CurrentCulture = "en";

        // Admob banner
        public static string AdUnitAndroid = "YOUR_ADMOB_BANNER_ANDROID_AD_UNIT";
        public static string AdUnitIOS = "YOUR_ADMOB_BANNER_IOS_AD_UNIT";

        // Admob rewarded
        public static string AdUnitRewardedAndroid = "YOUR_ADMOB_REWARDED_ANDROID_AD_UNIT";
        public static string AdUnitRewardedIOS = "YOUR_ADMOB_REWARDED_IOS_AD_UNIT";

        // Identifier of the in-app purchase product "remove ads"
        public static string RemoveAdsProductID = "galnorel_remove_ads";
        
        // Identifier of the in-app purchase product to request 10 more shared videos
        public static string TenSharedVideosMoreProductID = "galnorel_10_shared_more";

        // Identifier of the in-app purchase package program X product
        public static string PackageXProductID = "galnorel_package_{0}";

        // Filename format for videos recorded in the app
        public static string DateTimeFormat = "yyyyMMddHHmmss";

        // Check volume
        public static bool ShowCheckVolume = true;

        // Privacy policy
        public static string PrivacyPolicyURL = "https://privacy.example/policy";

        // Icons in the bubble menu
        public static string AboutIcon = "ic_info_outline_white_18dp.png";
        /// <summary>
        /// Plain file names, loaded as image resources by each platform.
        /// </summary>
        public static string RateIcon = "ic_star_rate_white_18dp.png";
        public static string SettingsIcon = "ic_settings_white_18dp.png";
    }
}
