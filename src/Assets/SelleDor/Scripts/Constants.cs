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
            DEBUG,
            INFO,
            WARN,
            ERROR
        }

        public enum DeviceCd
        {
            ANDROID,
            IPHONE
        }

        public enum Locale
        {
            ko_KR,
            en_US
        }

        public enum ServiceProvider
        {
            FB,
            GUEST
        }

        public static class Android
        {
            public enum Market
            {
                GOOGLE,
                ONESTORE
            }

            public enum ScreenOrientation
            {
                PORTRAIT,
                LANDSCAPE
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
                ALL,
                PORTRAIT,
                LANDSCAPE
            }

            public enum PurchaseVersion
            {
                V2,
                V3
            }
        }
    }
}
