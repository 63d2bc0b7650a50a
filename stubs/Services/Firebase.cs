// Stand-in for the Firebase Unity SDK (Firebase.FirebaseApp and Firebase.Analytics): dependencies are always available,
// and every analytics call is written to the console as one line, so the events the game sends can be read in the output.
using System;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available, UnavailableOther }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            // Completes at once with Available, while the real SDK checks the device, such as
            // Google Play services on Android, and can report a dependency as unavailable.
            return Task.FromResult(DependencyStatus.Available);
        }
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }

        public override string ToString() { return name + "=" + FirebaseAnalytics.Format(value); }
    }

    public static class FirebaseAnalytics
    {
        public const string UserPropertySignUpMethod = "sign_up_method";
        public const string EventEcommercePurchase = "ecommerce_purchase";
        public const string ParameterPrice = "price";
        public const string ParameterCurrency = "currency";

        public static void SetAnalyticsCollectionEnabled(bool enabled) { Write("SetAnalyticsCollectionEnabled " + Format(enabled)); }
        public static void SetUserProperty(string name, string property) { Write("SetUserProperty " + name + "=" + property); }
        public static void SetUserId(string userId) { Write("SetUserId " + userId); }
        public static void SetMinimumSessionDuration(TimeSpan timeSpan) { Write("SetMinimumSessionDuration " + timeSpan); }
        public static void SetSessionTimeoutDuration(TimeSpan timeSpan) { Write("SetSessionTimeoutDuration " + timeSpan); }

        public static void LogEvent(string name) { Write("LogEvent " + name); }
        public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, double parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, long parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
        public static void LogEvent(string name, string parameterName, int parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            StringBuilder line = new StringBuilder("LogEvent ").Append(name);
            foreach (Parameter p in parameters) line.Append(' ').Append(p);
            Write(line.ToString());
        }

        internal static string Format(object value) { return Convert.ToString(value, CultureInfo.InvariantCulture); }

        // One Console.WriteLine per line: some calls come from a thread-pool continuation.
        static void Write(string call) { Console.WriteLine("FirebaseAnalytics." + call); }
    }
}
