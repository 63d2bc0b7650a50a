/*
 * Holds SDK configuration in a Unity ScriptableObject and exposes it through static properties
 * backed by a single lazily found instance. On first access, Instance loads an asset by name from
 * Resources; if none is found, it creates a fresh in-memory instance with default values. Nested
 * serializable classes group the per-platform values. Setters for single values go through
 * updateProperty, which writes only on a change and then calls DirtyEditor. IsValid checks the app
 * ID, key and secret, and GetBaseUrl picks a server address from the target server setting.
 */
using UnityEngine;

namespace SelleDor.Unity
{
	[System.Serializable]
	public class SelleDorSettings : ScriptableObject
	{
		private const string SelleDorSettingsAssetName = "SelleDorSettings";

		private const string SelleDorSettingsPath = "SelleDorSDK/Resources";

		private const string SelleDorSettingsAssetExtension = ".asset";

		/// <summary>
		/// Serialized so Unity stores these groups in the asset; the static properties below read
		/// and write them through Instance.
		/// </summary>
		[SerializeField]
		private SelleDor selleDor;

		[SerializeField]
		private GoogleGame googleGame;

		[SerializeField]
		private Push push;

		[SerializeField]
		private Android android;

		[SerializeField]
		private iOS ios;

		[SerializeField]
		private WSA wsa;

		[SerializeField]
		private Windows windows;

		[SerializeField]
		private Constants.TargetServer targetServer;

		[SerializeField]
		private Constants.LogLevel logLevel;

		/// <summary>
		/// Cache for Instance; it stays null until the first property access.
		/// </summary>
		private static SelleDorSettings instance;

		#region Properties

		/// <summary>
		/// Replaces the whole group object directly, without updateProperty, so there is no change
		/// check or DirtyEditor call; the other group properties down to WindowsProperty work the
		/// same way.
		/// </summary>
		public static SelleDor SelleDorProperty

		{
			get 
			{ 
				return Instance.selleDor; 
			}
			set
			{ 
				Instance.selleDor = value; 
			}
		}

		public static Push PushProperty

		{
			get 
			{ 
				return Instance.push; 
			}
			set
			{ 
				Instance.push = value; 
			}
		}

		public static Android AndroidProperty

		{
			get 
			{ 
				return Instance.android; 
			}
			set
			{ 
				Instance.android = value; 
			}
		}

		public static iOS iOSProperty

		{
			get 
			{ 
				return Instance.ios; 
			}
			set
			{ 
				Instance.ios = value; 
			}
		}

		public static WSA WSAProperty

		{
			get 
			{ 
				return Instance.wsa; 
			}
			set
			{ 
				Instance.wsa = value; 
			}
		}

		public static Windows WindowsProperty

		{
			get 
			{ 
				return Instance.windows; 
			}
			set
			{ 
				Instance.windows = value; 
			}
		}

		public static Constants.TargetServer TargetServer

		{
			get 
			{ 
				return Instance.targetServer; 
			}
			set
			{ 
				// Routed through updateProperty, so assigning the current value again changes
				// nothing.
				updateProperty<Constants.TargetServer>(ref Instance.targetServer, value); 
			}
		}

		public static Constants.LogLevel LogLevel

		{
			get 
			{ 
				return Instance.logLevel; 
			}
			set
			{ 
				updateProperty<Constants.LogLevel>(ref Instance.logLevel, value); 
			}
		}

		public static int BribevelAppId

		{
			get 
			{ 
				return Instance.selleDor.appId; 
			}
			set
			{ 
				updateProperty<int>(ref Instance.selleDor.appId, value); 
			}
		}

		public static string BribevelAppKey

		{
			get 
			{ 
				return Instance.selleDor.appKey; 
			}
			set
			{ 
				updateProperty<string>(ref Instance.selleDor.appKey, value); 
			}
		}

		public static string BribevelAppSecret

		{
			get 
			{ 
				return Instance.selleDor.appSecret; 
			}
			set
			{ 
				updateProperty<string>(ref Instance.selleDor.appSecret, value); 
			}
		}

		public static bool SupportGoogleGame

		{
			get 
			{ 
				return Instance.googleGame.support; 
			}
			set
			{ 
				updateProperty<bool>(ref Instance.googleGame.support, value); 
			}
		}

		public static string GoogleGameAppId

		{
			get 
			{ 
				return Instance.googleGame.appId; 
			}
			set
			{ 
				updateProperty<string>(ref Instance.googleGame.appId, value); 
			}
		}

		public static string GcmSenderId

		{
			get 
			{ 
				return Instance.push.gcmSenderId; 
			}
			set
			{ 
				updateProperty<string>(ref Instance.push.gcmSenderId, value); 
			}
		}

		public static Constants.Android.Market AndroidMarket

		{
			get 
			{ 
				return Instance.android.market; 
			}
			set
			{ 
				updateProperty<Constants.Android.Market>(ref Instance.android.market, value); 
			}
		}

		public static Constants.Android.ScreenOrientation AndroidScreenOrientation

		{
			get 
			{ 
				return Instance.android.screenOrientation; 
			}
			set
			{ 
				updateProperty<Constants.Android.ScreenOrientation>(ref Instance.android.screenOrientation, value); 
			}
		}

		public static Constants.Android.ScreenOrientation AndroidCSBoardOrientation

		{
			get 
			{ 
				return Instance.android.csboardOrientation; 
			}
			set
			{ 
				updateProperty<Constants.Android.ScreenOrientation>(ref Instance.android.csboardOrientation, value); 
			}
		}

		public static Constants.iOS.SupportedScreenOrientation iOSScreenOrientation

		{
			get 
			{ 
				return Instance.ios.screenOrientation; 
			}
			set
			{ 
				updateProperty<Constants.iOS.SupportedScreenOrientation>(ref Instance.ios.screenOrientation, value); 
			}
		}

		public static Constants.iOS.SupportedScreenOrientation iOSCSBoardOrientation

		{
			get 
			{ 
				return Instance.ios.csboardOrientation; 
			}
			set
			{ 
				updateProperty<Constants.iOS.SupportedScreenOrientation>(ref Instance.ios.csboardOrientation, value); 
			}
		}

		public static Constants.iOS.PurchaseVersion iOSPurchaseVersion

		{
			get 
			{ 
				return Instance.ios.purchaseVersion; 
			}
			set
			{ 
				updateProperty<Constants.iOS.PurchaseVersion>(ref Instance.ios.purchaseVersion, value); 
			}
		}

		public static string WsaAppVersion

		{
			get 
			{ 
				return Instance.wsa.appVersion; 
			}
			set
			{ 
				updateProperty<string>(ref Instance.wsa.appVersion, value); 
			}
		}

		public static int WindowsBrowserHeight

		{
			get 
			{ 
				return Instance.windows.browserHeight; 
			}
			set
			{ 
				updateProperty<int>(ref Instance.windows.browserHeight, value); 
			}
		}

		public static int WindowsBrowserWidth

		{
			get 
			{ 
				return Instance.windows.browserWidth; 
			}
			set
			{ 
				updateProperty<int>(ref Instance.windows.browserWidth, value); 
			}
		}		

		/// <summary>
		/// Writes value into the referenced field only when the current value is non-null and not
		/// Equals to the new one, then calls DirtyEditor. For value types the null check always
		/// passes, but a string field that holds null is left as it is. Example: setting
		/// WindowsBrowserWidth to 480 while it is 480 skips both the write and DirtyEditor.
		/// </summary>
		private static void updateProperty<T>(ref T property, T value)
		{
			if (property != null && !property.Equals(value))
			{
				property = value;
				DirtyEditor();
			}
		}

		#endregion

		/// <summary>
		/// Loads the asset named by the settings asset name constant from any Resources folder on
		/// first use. If that fails, the created instance exists only in memory and nothing here
		/// saves it, so its values start from the field initializers.
		/// </summary>
		private static SelleDorSettings Instance
		{
			get
			{
				if (instance != null)
				{
					return instance;
				}
				instance = Resources.Load(SelleDorSettingsAssetName, typeof(SelleDorSettings)) as SelleDorSettings;
				if (instance == null)
				{
					instance = ScriptableObject.CreateInstance<SelleDorSettings>();
				}
				return instance;
			}
		}

		/// <summary>
		/// Checks the app ID, then the key, then the secret, logs the first one found missing and
		/// returns false. An app ID of zero or below counts as missing.
		/// </summary>
		public static bool IsValid ()
		{
			if (BribevelAppId <= 0)
			{
				Debug.LogError("You didn't specify a SelleDor App ID.");
				return false;
			}
			
			if (string.IsNullOrEmpty(BribevelAppKey))
			{
				Debug.LogError("You didn't specify a SelleDor App Key.");
				return false;			
			}
			
			if (string.IsNullOrEmpty(BribevelAppSecret))
			{
				Debug.LogError("You didn't specify a SelleDor App Secret.");
				return false;	
			}
			
			return true;		
		}

		/// <summary>
		/// Any target server value without a case falls to the default and returns an empty string.
		/// </summary>
		public static string GetBaseUrl()
		{
			switch (Instance.targetServer)
			{
				case Constants.TargetServer.DEV: return "https://dev.gameplatform.example";
				case Constants.TargetServer.PPG_QA: return "https://test.gameplatform.example";
				case Constants.TargetServer.NEON_QA: return "https://test-api.gameservice.example/api";
				case Constants.TargetServer.NEON_REAL: return "https://api.gameservice.example/api";
				default: return string.Empty;
			}
		}

		/// <summary>
		/// Public entry point that makes the same DirtyEditor call updateProperty makes after a
		/// change.
		/// </summary>
		public static void SettingsChanged()
		{
			DirtyEditor();
		}

		private static void DirtyEditor()
		{
		}
		
		#region Classes

		[System.Serializable]
		public class SelleDor
		{
			/// <summary>
			/// Zero by default, which IsValid treats as not set.
			/// </summary>
			public int appId;
			public string appKey = string.Empty;
			public string appSecret = string.Empty;
		}

		[System.Serializable]
		public class GoogleGame
		{
			public bool support;
			public string appId = string.Empty;
		}

		[System.Serializable]
		public class Push
		{
			public string gcmSenderId = string.Empty;
		}

		[System.Serializable]
		public class Android
		{
			public Constants.Android.Market market;

			public Constants.Android.ScreenOrientation screenOrientation;

			public Constants.Android.ScreenOrientation csboardOrientation;
		}

		[System.Serializable]
		public class iOS
		{
			/// <summary>
			/// With no asset values, both orientations default to ALL and the purchase version to
			/// V3.
			/// </summary>
			public Constants.iOS.SupportedScreenOrientation screenOrientation = Constants.iOS.SupportedScreenOrientation.ALL;

			public Constants.iOS.SupportedScreenOrientation csboardOrientation = Constants.iOS.SupportedScreenOrientation.ALL;

			public Constants.iOS.PurchaseVersion purchaseVersion = Constants.iOS.PurchaseVersion.V3;
		}

		[System.Serializable]
		public class WSA
		{
			public string appVersion = string.Empty;
		}

		[System.Serializable]
		public class Windows
		{
			/// <summary>
			/// Default browser size used when no asset overrides it: 640 high by 480 wide.
			/// </summary>
			public int browserHeight = 640;

			public int browserWidth = 480;
		}

		#endregion
	}
}
