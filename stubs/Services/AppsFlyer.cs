// Stand-in for the AppsFlyer Unity SDK: keeps its settings and logs init.
using UnityEngine;

public class AppsFlyer
{
    internal static string devKey;
    internal static string appID;
    internal static bool collectIMEI;
    internal static bool collectAndroidID;
    internal static bool initialized;

    public static void setAppsFlyerKey(string key) { devKey = key; }
    public static void setCollectIMEI(bool shouldCollect) { collectIMEI = shouldCollect; }
    public static void setCollectAndroidID(bool shouldCollect) { collectAndroidID = shouldCollect; }
    public static void setAppID(string appId) { appID = appId; }

    /// <summary>
    /// In this stub, init only records its state and writes a log line. The real SDK starts
    /// tracking and contacts AppsFlyer's servers.
    /// </summary>
    public static void init(string key)
    {
        devKey = key;
        initialized = true;
        Debug.Log("AppsFlyer: init (dev key " + key + ", app id " + appID + ", collect IMEI " + collectIMEI + ", collect Android id " + collectAndroidID + ")");
    }
}
