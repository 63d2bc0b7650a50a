/*
 * Groups the enum options for the configuration: target server, log level, device, locale, service
 * provider, and Android and iOS settings. PropertyBuilder writes TargetServer, LogLevel,
 * Android.Market and Android.ScreenOrientation values into its JSON as their ToString text. A
 * member's spelling is therefore the value sent, and renaming one changes that output.
 */
namespace SelleDor.Unity
{
    public static class Constants
    {
        public enum TargetServer
        {
            DEV,
            PPG_QA,
            NEON_QA,
            NEON_REAL
        }

        public enum LogLevel
        {
            DEBUG
        }

        public enum DeviceCd
        {
            ANDROID
        }

        public enum Locale
        {
            ko_KR
        }

        public enum ServiceProvider
        {
        }

        public static class Android
        {
            public enum Market
            {
                GOOGLE
            }

            public enum ScreenOrientation
            {
                PORTRAIT
            }

            public enum Permission
            {
                CAMERA,
                READ_PHONE_STATE,
                GET_ACCOUNTS
            }
        }

        public static class iOS
        {
            public enum SupportedScreenOrientation
            {
                ALL
            }

            public enum PurchaseVersion
            {
                V3
            }
        }
    }
}
