/*
 * Collects settings through chained setters and turns them into one flat JSON object in ToJSON.
 * app_id is always written. Every other key appears only when its nullable field was set or its
 * string is non-empty, so an omitted setting is absent from the JSON rather than null or a
 * default. Enum values are written as their member names, e.g. TargetServer.DEV gives
 * "target_server":"DEV", and flags as JSON true or false.
 */
using System.Collections.Generic;

namespace SelleDor.Unity
{
    public sealed class PropertyBuilder
    {
        private int appId;

        private string appKey;

        private string appSecret;

        /// <summary>
        /// Nullable so that "never set" can be told apart from the enum's first member, which is 0
        /// (DEV). Without it, an unset builder would always send DEV.
        /// </summary>
        private Constants.TargetServer? targetServer;

        private Constants.LogLevel? logLevel;

        private string androidGcmSenderId;

        /// <summary>
        /// Nullable so that an explicit false is still written while an unset value is left out.
        /// The same holds for the other bool? fields.
        /// </summary>
        private bool? shareUdid;

        private bool? androidUseImei;

        private bool? useAnalytics;

        private bool? useRetryUnfinishedPurchaseOnLogin;

        private Constants.Android.Market? androidMarket;

        private Constants.Android.ScreenOrientation? androidScreenOrientation;

        private Constants.Android.ScreenOrientation? androidCsboardOrientation;

        private string androidOnestoreApplicationId;

        /// <summary>
        /// appKey and appSecret may be null or empty, and ToJSON then leaves those keys out. appId
        /// is written even when it is 0.
        /// </summary>
        public PropertyBuilder(int appId, string appKey, string appSecret)
        {
            this.appId = appId;
            this.appKey = appKey;
            this.appSecret = appSecret;
        }

        /// <summary>
        /// Each setter overwrites the previous value and returns this, so calls chain in any order
        /// and the last call for a setting wins.
        /// </summary>
        public PropertyBuilder TargetServer(Constants.TargetServer targetServer)
        {
            this.targetServer = targetServer;
            return this;
        }

        public PropertyBuilder LogLevel(Constants.LogLevel logLevel)
        {
            this.logLevel = logLevel;
            return this;
        }

        /// <summary>
        /// Passing null or "" here has the same effect as never calling it, because ToJSON skips
        /// empty strings; a string set earlier cannot be sent as empty.
        /// </summary>
        public PropertyBuilder AndroidGcmSenderId(string androidGcmSenderId)
        {
            this.androidGcmSenderId = androidGcmSenderId;
            return this;
        }

        public PropertyBuilder ShareUdid(bool shareUdid)
        {
            this.shareUdid = shareUdid;
            return this;
        }

        public PropertyBuilder AndroidUseImei(bool androidUseImei)
        {
            this.androidUseImei = androidUseImei;
            return this;
        }

        public PropertyBuilder UseAnalytics(bool useAnalytics)
        {
            this.useAnalytics = useAnalytics;
            return this;
        }

        public PropertyBuilder UseRetryUnfinishedPurchaseOnLogin(bool useRetryUnfinishedPurchaseOnLogin)
        {
            this.useRetryUnfinishedPurchaseOnLogin = useRetryUnfinishedPurchaseOnLogin;
            return this;
        }

        public PropertyBuilder AndroidMarket(Constants.Android.Market androidMarket)
        {
            this.androidMarket = androidMarket;
            return this;
        }

        public PropertyBuilder AndroidScreenOrientation(Constants.Android.ScreenOrientation androidScreenOrientation)
        {
            this.androidScreenOrientation = androidScreenOrientation;
            return this;
        }

        /// <summary>
        /// Uses the same ScreenOrientation enum as the app orientation but is stored and written
        /// under its own key.
        /// </summary>
        public PropertyBuilder AndroidCsboardOrientation(Constants.Android.ScreenOrientation androidCsboardOrientation)
        {
            this.androidCsboardOrientation = androidCsboardOrientation;
            return this;
        }

        public PropertyBuilder AndroidOnestoreApplicationId(string androidOnestoreApplicationId)
        {
            this.androidOnestoreApplicationId = androidOnestoreApplicationId;
            return this;
        }

        /// <summary>
        /// Builds a dictionary holding only the chosen keys and hands it to JSON.ToJson. For
        /// example, new PropertyBuilder(5, "k", null).ShareUdid(false) gives app_id 5, app_key "k"
        /// and share_udid false, and nothing else.
        /// </summary>
        public string ToJSON()
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("app_id", appId);
            if (!string.IsNullOrEmpty(appKey))
            {
                dictionary.Add("app_key", appKey);
            }
            if (!string.IsNullOrEmpty(appSecret))
            {
                dictionary.Add("app_secret", appSecret);
            }
            if (targetServer.HasValue)
            {
                // ToString yields the member name, e.g. NEON_QA becomes "NEON_QA", so the value is
                // a string before serialization.
                dictionary.Add("target_server", targetServer.Value.ToString());
            }
            if (logLevel.HasValue)
            {
                dictionary.Add("log_level", logLevel.Value.ToString());
            }
            if (!string.IsNullOrEmpty(androidGcmSenderId))
            {
                dictionary.Add("android_gcm_sender_id", androidGcmSenderId);
            }
            if (shareUdid.HasValue)
            {
                // Added as a bool, so the JSON holds true or false rather than a string.
                dictionary.Add("share_udid", shareUdid.Value);
            }
            if (androidUseImei.HasValue)
            {
                dictionary.Add("android_use_imei", androidUseImei.Value);
            }
            if (useAnalytics.HasValue)
            {
                dictionary.Add("use_analytics", useAnalytics.Value);
            }
            if (useRetryUnfinishedPurchaseOnLogin.HasValue)
            {
                dictionary.Add("use_retry_unfinished_purchase_on_login", useRetryUnfinishedPurchaseOnLogin.Value);
            }
            if (androidMarket.HasValue)
            {
                dictionary.Add("android_market", androidMarket.Value.ToString());
            }
            if (androidScreenOrientation.HasValue)
            {
                dictionary.Add("android_screen_orientation", androidScreenOrientation.Value.ToString());
            }
            if (androidCsboardOrientation.HasValue)
            {
                dictionary.Add("android_csboard_orientation", androidCsboardOrientation.Value.ToString());
            }
            if (!string.IsNullOrEmpty(androidOnestoreApplicationId))
            {
                dictionary.Add("android_onestore_application_id", androidOnestoreApplicationId);
            }
            return JSON.ToJson(dictionary);
        }
    }
}
