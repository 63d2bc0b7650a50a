/*
 * Wraps a game's outside services behind one component that stays alive for the whole session: a
 * login, purchase and alarm plugin reached through PPPlugController, a cross-promotion popup fed
 * by a queued web request and a file cache, a mail-to support form, AdMob rewarded, interstitial
 * and banner ads, Firebase Analytics and Google Play Games sign-in. Instance creates the component
 * on first use, and Awake keeps it across scene loads, so every field below holds session state.
 * Login handlers fill the PP_ fields, which the promotion request and the support mail read later.
 * Each Init_ method must run before the matching show, query or log members, which otherwise
 * return early or act on null objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Firebase;
using System.Runtime.Serialization.Formatters.Binary;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;

using SelleDor;
using SelleDor.Unity;

using TORRERENHelper.MiniJSON;

public class TORREREN_Helper : MonoBehaviour {
	
	/// <summary>
	/// Marked Serializable so BinaryFormatter can write it to disk. Raw texture bytes do not carry
	/// their own size or format, so those are stored beside them to rebuild the texture exactly.
	/// </summary>
	[Serializable]
	public class ImageSaveInfo {
		public byte[] saveImg;
		
		public TextureFormat texFormat = TextureFormat.ARGB32;
		public int texWidth = 1;
		public int texHeight = 1;
	}
	
	
	private static TORREREN_Helper _instance = null;
	/// <summary>
	/// Creates a new GameObject with this component on first access when none exists. Awake also
	/// assigns _instance, so if another copy wakes later, that copy is the one returned from then
	/// on.
	/// </summary>
	public static TORREREN_Helper Instance {
		get {
			if (_instance == null) {
				GameObject newObj = new GameObject("TORREREN_Helper");
				
				_instance = newObj.AddComponent<TORREREN_Helper>();
			}
			return _instance;
		}
	}
	
	
	/// <summary>
	/// Holds only the latest callback passed to InitHelper before Start runs; a second early call
	/// replaces the first.
	/// </summary>
	private Action Callback_InitResult;
	
	
	private void Awake() {
		_instance = this;
		
		// Keeps this object and its children, including the promotion popup parked under it, alive
		// through scene loads.
		DontDestroyOnLoad(gameObject);
	}
	
	private   bool  isStart = false;
	/// <summary>
	/// If Start has already run, the callback fires at once. Otherwise it is stored and Start fires
	/// it after subscribing the plugin events, so the callback never runs before those
	/// subscriptions exist.
	/// </summary>
	public void InitHelper( Action _callback ) {
		Debug.Log( "Init Lantern Works Helper" );
		
		if (isStart) {
			_callback();
			
		} else {
			Callback_InitResult = _callback;
		}
	}
    
    
    public bool IsAgree_PolicyTORREREN() {
		// Reads the flag that PPPlugin_AgreePolicy writes; a missing key defaults to 0, and any
		// positive value counts as agreed.
		if (PlayerPrefs.GetInt("GOSPOLICY", 0) > 0) {
            return true;
            
        } else {
            return false;
        }
    }
    
    /// <summary>
    /// Does nothing off mobile. IMEI and Android ID collection are switched off before init; iPhone
    /// gets the iOS app ID and every other mobile platform gets the package name.
    /// </summary>
    public void AppsFlyer_SendInfo( string _devKey, string _iosAppID, string _aosPackageName ) {
        if (Application.isMobilePlatform) {
            AppsFlyer.setAppsFlyerKey( _devKey );
            
            AppsFlyer.setCollectIMEI( false );
		    AppsFlyer.setCollectAndroidID( false );
            
            AppsFlyer.setAppID( Application.platform == RuntimePlatform.IPhonePlayer ? _iosAppID : _aosPackageName );
            
            AppsFlyer.init( _devKey );
        }
    }
	
	private void Start() {
		
		Debug.Log( "Start Lantern Works Helper" );
		
		// Every one of these six handlers only logs its message.
		PPPlugController.Instance.OnViewClose += OnViewClose;
        PPPlugController.Instance.OnViewError += OnViewError;
        PPPlugController.Instance.OnRetryPurchase += OnRetryPurchase;
        PPPlugController.Instance.OnRetryUnfinishedPurchaseStart += OnRetryUnfinishedPurchaseStart;
        PPPlugController.Instance.OnRetryUnfinishedPurchaseEnd += OnRetryUnfinishedPurchaseEnd;
        PPPlugController.Instance.OnReceiveNotification += OnReceiveNotification;
		
		// A callback stored by an early InitHelper call fires once here; setting isStart
		// afterwards makes later InitHelper calls fire their callback immediately instead of
		// storing it.
		if (Callback_InitResult != null) {
			Callback_InitResult();
		}
		
		isStart = true;
	}
	
	
	
	/// <summary>
	/// Written by the login handlers below. Some logins clear the token and ID before calling the
	/// plugin, so an empty token means the latest such attempt has not succeeded.
	/// </summary>
	public   string  PP_AC_Token = string.Empty;
	public   string  PP_GuestID = string.Empty;
	public   string  PP_UserNickName = string.Empty;
	
	/// <summary>
	/// Stays at this default until a Facebook or guest login reports reg_nation; Init_MoreGame
	/// sends it as the locale, so calling that before login sends the default.
	/// </summary>
	public   string  PP_Locale = "GO";
	
	
	
	#region -- PP PLUGIN --
	/// <summary>
	/// Builds the plugin configuration from SelleDorSettings. _useGamePlayIdLogin is passed to
	/// ShareUdid, and the builder turns off retrying unfinished purchases on login, so
	/// IAP_RetryPurchase is the shown way to request them.
	/// </summary>
	public void PPPlug_Init( bool _useGamePlayIdLogin = true ) {
		PPUtils.Log("PP::Init");
        PropertyBuilder pb = new PropertyBuilder(SelleDorSettings.BribevelAppId, SelleDorSettings.BribevelAppKey, SelleDorSettings.BribevelAppSecret)
            .TargetServer(SelleDorSettings.TargetServer)
            .LogLevel(SelleDorSettings.LogLevel)
            .AndroidGcmSenderId(SelleDorSettings.GcmSenderId)
        .ShareUdid( _useGamePlayIdLogin )
        .AndroidUseImei( true )
        .UseAnalytics( true )
        .UseRetryUnfinishedPurchaseOnLogin(false);
       
        pb.AndroidMarket(SelleDorSettings.AndroidMarket)
        .AndroidScreenOrientation(SelleDorSettings.AndroidScreenOrientation)
        .AndroidCsboardOrientation(SelleDorSettings.AndroidCSBoardOrientation);

        // The whole configuration reaches the plugin as one JSON string.
        string param = pb.ToJSON();
        PPPlugController.Instance.Initialize(param);
	}
	
	public void PPPlugin_LoginFB( string _serial, string _accTK = null, string _accTKsec = null ) {
        // Cleared before the call so that, while the login is pending or after it fails, no
        // identity from an earlier login remains readable.
        PP_AC_Token = PP_GuestID = string.Empty;
		
        PPPlugController.Instance.LoginByProviderSNS("FB", _serial, null, null, new PPEventHandler(
            delegate(string msg) {
                PPUtils.Log("PPPlugin_LoginFB succ");
                // The reply is parsed along value.access_token and value.member.member_id,
                // reg_nation and nickname. A missing key throws inside this handler after earlier
                // fields are set; for example, a reply without member leaves the new token set but
                // PP_GuestID empty.
                Dictionary<string, object> dics = Json.Deserialize(msg) as Dictionary<string, object>;
                Dictionary<string, object> dicValue = dics["value"] as Dictionary<string, object>;
                
                PP_AC_Token = dicValue["access_token"].ToString();
                
                Dictionary<string, object> dicMember = dicValue["member"] as Dictionary<string, object>;
                PP_GuestID = dicMember["member_id"].ToString();
                PP_Locale = dicMember["reg_nation"].ToString();
				PP_UserNickName = dicMember["nickname"].ToString();
            },
            delegate(string msg) {
                PPUtils.Log("PPPlugin_LoginFB fail: " , msg);
                PP_AC_Token = string.Empty;
                PP_GuestID = string.Empty;
                
                Debug.LogError("Login fail " + "\n" + msg);
            }
       ));
    }
	
	public void PPPlug_LoginGuest( Action<bool> _callBack = null ) {
		// Same clearing and parsing as the Facebook login, with an optional callback reporting
		// true on success and false on failure.
		PP_AC_Token = PP_GuestID = string.Empty;
		
        PPPlugController.Instance.LoginByProviderSNS("GUEST", null, null, null, new PPEventHandler(
            delegate(string msg) {
                PPUtils.Log("PPPlug_LoginGuest succ");
                Dictionary<string, object> dics = Json.Deserialize(msg) as Dictionary<string, object>;
                Dictionary<string, object> dicValue = dics["value"] as Dictionary<string, object>;
                
                PP_AC_Token = dicValue["access_token"].ToString();
                
                Dictionary<string, object> dicMember = dicValue["member"] as Dictionary<string, object>;
                PP_GuestID = dicMember["member_id"].ToString();
                PP_Locale = dicMember["reg_nation"].ToString();
				PP_UserNickName = dicMember["nickname"].ToString();
				
				if (_callBack != null) {
					_callBack(true);
				}
            },
            delegate(string msg) {
                PPUtils.Log("PPPlug_LoginGuest fail: " , msg);
                PP_AC_Token = string.Empty;
                PP_GuestID = string.Empty;
                
                Debug.LogError("Login fail " + "\n" + msg);
				
				if (_callBack != null) {
					_callBack(false);
				}
            }
       ));
    }
	
	/// <summary>
	/// Uses the plugin's cached game-play-id login. Unlike the guest and Facebook logins it neither
	/// clears the PP_ fields first nor updates PP_Locale.
	/// </summary>
	public void PPPlugin_LoginGameCenter( Action<bool> _callBack = null ) {
		
		PPPlugController.Instance.LoginByGamePlayIdGuestCache(new PPEventHandler(
            delegate(string msg) {
                PPUtils.Log("LoginByGamePlayIdGuestCache succ");
                Dictionary<string, object> dics = Json.Deserialize(msg) as Dictionary<string, object>;
                Dictionary<string, object> dicValue = dics["value"] as Dictionary<string, object>;
                
                PP_AC_Token = dicValue["access_token"].ToString();
                
                Dictionary<string, object> dicMember = dicValue["member"] as Dictionary<string, object>;
                PP_GuestID = dicMember["member_id"].ToString();
				PP_UserNickName = dicMember["nickname"].ToString();
				
				// The callback runs before Google Play Games sign-in starts, so isLoginGPGS_AGC is
				// still false inside it.
				if (_callBack != null) {
					_callBack(true);
				}
				
				// Only a successful plugin login starts Google Play Games activation and sign-in.
				Init_GPGS_AGC_WithoutNEON();
            },
            delegate(string msg) {
                PPUtils.Log("LoginByGamePlayIdGuestCache fail: " , msg);
                
				if (_callBack != null) {
					_callBack(true);
				}
            }
       ));
    }
	
	/// <summary>
	/// Same parsing and sign-in start as the cached login, but it uses the non-cached call and
	/// clears the token and ID on failure.
	/// </summary>
	public void PPPlugin_SyncLoginGamePlayIdGuest( Action<bool> _callBack = null ) {
		
        PPPlugController.Instance.LoginByGamePlayIdGuest(new PPEventHandler(
            delegate(string msg) {
                PPUtils.Log("LoginByGamePlayIdGuest succ");
                Dictionary<string, object> dics = Json.Deserialize(msg) as Dictionary<string, object>;
                Dictionary<string, object> dicValue = dics["value"] as Dictionary<string, object>;
                
                PP_AC_Token = dicValue["access_token"].ToString();
                
                Dictionary<string, object> dicMember = dicValue["member"] as Dictionary<string, object>;
                PP_GuestID = dicMember["member_id"].ToString();
				PP_UserNickName = dicMember["nickname"].ToString();
				
				if (_callBack != null) {
					_callBack(true);
				}
				
				Init_GPGS_AGC_WithoutNEON();
            },
            delegate(string msg) {
                PPUtils.Log("LoginByGamePlayIdGuest fail: " , msg);
                PP_AC_Token = string.Empty;
                PP_GuestID = string.Empty;
                
                Debug.LogError("Login fail " + "\n" + msg);
				
				if (_callBack != null) {
					_callBack(true);
				}
            }
       ));
    }
    
    public void PPPlugin_AgreePolicy() {
        // The local flag is written before the plugin is told, so IsAgree_PolicyTORREREN reads
        // true as soon as this method runs.
        PlayerPrefs.SetInt("GOSPOLICY", 1);
        PPPlugController.Instance.SetPublisherPolicy(true);
		PPPlugController.Instance.SetAdvertisePolicyLocal(true, false);
    }
    #endregion
   
   
    #region -- ALARM --
    public void SetLocalPush_Allow( bool _isAllow ) {
        // The setter is called only when the requested value differs from the plugin's current
        // one; asking for the current state does nothing.
        bool laIsAllow = PPPlugController.Instance.IsLocalPushAllow();
        
        if (laIsAllow == false && _isAllow == true) {
            PPPlugController.Instance.SetLocalPushAllow( true );
            
        } else if (laIsAllow == true && _isAllow == false) {
            PPPlugController.Instance.SetLocalPushAllow( false );
        }
    }
    
    /// <summary>
    /// Does nothing while local push is disallowed. An _alarmId of 0 becomes the app ID; for
    /// example SetLocalPush(60000, "Hi", "Back") registers under the app ID, fires after 60000 ms
    /// and carries {"type":"game","title":"Hi","content":"Back"}.
    /// </summary>
    public void SetLocalPush( long _afterMilliSec, string _title, string _msg, int _alarmId = 0 ) {
        if (PPPlugController.Instance.IsLocalPushAllow()) {
            if (_alarmId == 0) {
                _alarmId = SelleDorSettings.BribevelAppId;
            }
            
            Dictionary<string, string> dics = new Dictionary<string, string>();
            dics.Add( "type", "game" );
            dics.Add( "title", _title );
            dics.Add( "content", _msg );
            string param = Json.Serialize(dics);
            
            PPPlugController.Instance.RegisterAlarm( _alarmId, _afterMilliSec, param );
        }
    }
    
    public void CancelLocalPush( int _alarmId = 0 ) {
        // Uses the same app ID default as SetLocalPush, so calls made without an ID on both sides
        // refer to the same alarm.
        if (_alarmId == 0) {
            _alarmId = SelleDorSettings.BribevelAppId;
        }
        
        PPPlugController.Instance.CancelAlarm( _alarmId );
    }
    #endregion
	
	
    #region -- LISTENER --
    /// <summary>
    /// Listeners only log. Start subscribes six of them; OnProfileChange and OnIncompletePurchase
    /// are not subscribed in this class.
    /// </summary>
    void OnViewClose( string msg ) {
        PPUtils.Log("OnViewClose", msg );
    }
    void OnViewError( string msg ) {
        PPUtils.Log("OnViewError", msg );
    }
    void OnProfileChange( string msg ) {
        PPUtils.Log("OnProfileChange", msg );
    }
    void OnRetryPurchase( string msg ) {
        PPUtils.Log("OnRetryPurchase", msg );
    }
    void OnRetryUnfinishedPurchaseStart( string msg ) {
        PPUtils.Log("OnRetryUnfinishedPurchaseStart", msg );
    }
    void OnRetryUnfinishedPurchaseEnd( string msg ) {
        PPUtils.Log("OnRetryUnfinishedPurchaseEnd", msg );
    }
    void OnReceiveNotification( string msg ) {
        PPUtils.Log("OnReceiveNotification", msg );
    }
    void OnIncompletePurchase( string msg ) {
        PPUtils.Log("OnIncompletePurchase", msg );
    }
    #endregion
	
	
	#region -- More Game --
	/// <summary>
	/// One promotion entry from the content_list array of the promotion reply.
	/// </summary>
	public   class   MoreGameData {
		public   int  app_id;
		public   int  material_id;
		public   string  material_type = string.Empty;
		public   string  material_category = string.Empty;
		public   string  material_link = string.Empty;
		public   string  link_url_aos = string.Empty;
		public   string  link_url_ios = string.Empty;
		public   string  thumbnail_url = string.Empty;
		public   DateTime  update_date = DateTime.MinValue;
		public   Dictionary<string, object>  json;
		
		public MoreGameData() {}
		/// <summary>
		/// Every listed key must be present or the dictionary indexer throws. The ID fields go
		/// through int.Parse and the date through DateTime.Parse, so malformed text throws too; the
		/// parsed update_date later decides whether the cached image is stale.
		/// </summary>
		public MoreGameData( Dictionary<string, object> _json ) {
			app_id = int.Parse(_json["app_id"].ToString());
			material_id = int.Parse(_json["material_id"].ToString());
			material_type = _json["material_type"].ToString();
			material_category = _json["material_category"].ToString();
			material_link = _json["material_link"].ToString();
			link_url_aos = _json["link_url_aos"].ToString();
			link_url_ios = _json["link_url_ios"].ToString();
			thumbnail_url = _json["thumbnail_url"].ToString();
			update_date = DateTime.Parse(_json["update_date"].ToString());
			
			json = _json;
		}
	}
	
	/// <summary>
	/// Pairs a loaded sprite with the index of its entry in List_MoreGame. Entries whose image
	/// fails are skipped, so the two lists can differ in position: with three entries and the
	/// second failing, the sprites carry idx_info 0 and 2.
	/// </summary>
	private   class   LoadedSpriteInfo {
		public   Sprite  sprite;
		public   int  idx_info = -1;
		public LoadedSpriteInfo() {}
		public LoadedSpriteInfo( int _idx, Sprite _sp ) {
			idx_info = _idx;
			sprite = _sp;
		}
	}
	
	
	private   List<MoreGameData>  List_MoreGame = new List<MoreGameData>();
	/// <summary>
	/// Target display width of the promotion image; 680 is also the width the code treats as the
	/// prefab's own.
	/// </summary>
	private   float width_moreGame = 680;
	private   List<LoadedSpriteInfo>  List_ImageMoreGame = new List<LoadedSpriteInfo>();
	[SerializeField]
	private   Image  img_popupMoreGame;
	[SerializeField]
	private   LayoutElement  Layout_imgMoreGame;
	[SerializeField]
	private   Transform  Trans_PopupMoreGame;
	
	/// <summary>
	/// Turns true after the first image loads, while LoadImage_MoreGame may still be fetching the
	/// rest.
	/// </summary>
	public   bool  isLoadedMoreGame { get { return Trans_PopupMoreGame != null && List_ImageMoreGame.Count > 0; } }
	public   bool  isShowMoreGame { get { return Trans_PopupMoreGame != null && Trans_PopupMoreGame.gameObject.activeSelf; } }
	
	/// <summary>
	/// On first call, builds the popup from the Resources prefab, wires its image and close
	/// buttons, hides it and parks it under this object. Every call then clears both lists and
	/// requests the entry list again.
	/// </summary>
	public void Init_MoreGame( float _moreGameImage_Width = 680f ) {
		width_moreGame = _moreGameImage_Width;
		
		if (Trans_PopupMoreGame == null) {
			Trans_PopupMoreGame = Instantiate(Resources.Load("torreren_helper_moregame") as GameObject).transform;
			
			img_popupMoreGame = Trans_PopupMoreGame.Find( "img_MoreGame" ).GetComponent<Image>();
			Layout_imgMoreGame = img_popupMoreGame.GetComponent<LayoutElement>();
			
			img_popupMoreGame.GetComponent<Button>().onClick.AddListener( delegate() {
				ClickOpen_MoreGame();
			});
			Trans_PopupMoreGame.Find( "btn_close" ).GetComponent<Button>().onClick.AddListener( delegate() {
				Close_MoreGame();
			});
			
			Trans_PopupMoreGame.gameObject.SetActive( false );
			
			// Parking the popup under this persistent object keeps it alive between scenes;
			// passing false keeps its local layout rather than its world position.
			Trans_PopupMoreGame.SetParent( transform, false );
			
			// The width is changed only when it differs from 680, and the prefab's height is kept.
			if (width_moreGame != 680) {
				img_popupMoreGame.rectTransform.sizeDelta = new Vector2( width_moreGame, img_popupMoreGame.rectTransform.sizeDelta.y );
			}
		}
		
		// The real target server uses a different endpoint; every other server setting uses the
		// first one.
		string reqUrl = "http://more-dq.pmang.cloud/:more_Web/index";
		if (SelleDorSettings.TargetServer == Constants.TargetServer.NEON_REAL) {
            reqUrl = "http://vip-more-api.pmang.cloud/:more_Web/index";
        }
		
        // Clearing here makes a repeated Init_MoreGame replace the entries rather than append a
        // second copy.
        List_MoreGame.Clear();
        List_ImageMoreGame.Clear();
		// The query carries the app ID, PP_Locale and an adset_type of MC.
		string sendMess = string.Format("app_id={0}&locale={1}&adset_type=MC", SelleDorSettings.BribevelAppId, PP_Locale);
		NetRequestUrl(string.Format("{0}?{1}", reqUrl, sendMess), null, delegate( bool _result, object _data ) {
			// A failed request schedules Retry_MoreGameRequest after 5 seconds while fewer than 10
			// retries have run. The retry restarts the queue, whose head is still this request
			// with this same callback, so a failed retry comes back here. After the limit, the
			// queue is cleared, dropping any requests waiting behind this one.
			if (_result == false) {
				if (Cnt_RetryMoreGameRequest < MaxCount_RetryMoreGameRequest) {
					Invoke( "Retry_MoreGameRequest", delay_retryMoreGameRequest );
				} else {
					NetRequestRetry( false );
				}
				return;
			}
			
			// _data is the parsed JSON root; with no content_list, or an empty one, nothing loads
			// and ShowPopup_MoreGame stays a no-op.
			Dictionary<string, object> dic_moreGame = _data as Dictionary<string, object>;
			
			if (dic_moreGame.ContainsKey("content_list")) {
				List<object> list_json = dic_moreGame["content_list"] as List<object>;
				
				if (list_json != null && list_json.Count > 0) {
					for (int i=0 ; i<list_json.Count ; i++) {
						List_MoreGame.Add( new MoreGameData( list_json[i] as Dictionary<string, object> ) );
					}
					// Images load only after every entry has been parsed, so List_MoreGame is
					// complete before any idx_info points into it.
					StartCoroutine( LoadImage_MoreGame() );
				}
			}
		});
	}
	
	private   float  delay_retryMoreGameRequest = 5f;
	private   int  Cnt_RetryMoreGameRequest = 0;
	private   int  MaxCount_RetryMoreGameRequest = 10;
	private void Retry_MoreGameRequest() {
		Cnt_RetryMoreGameRequest += 1;
		NetRequestRetry( true );
	}
	
	private IEnumerator LoadImage_MoreGame() {
		// Waits one frame before the first download.
		yield return null;
		
		for (int i=0 ; i<List_MoreGame.Count ; i++) {
			// The key names both the PlayerPrefs entry holding the cached update_date and the
			// cache file, so two entries sharing an app_id share one cache slot.
			string nowPrefsKey = string.Format( "MC_{0}", List_MoreGame[i].app_id );
			string nowMc_upTimeStr = PlayerPrefs.GetString( nowPrefsKey, string.Empty );
			Texture2D mcTex = null;
			
			// Downloads when any of these holds: no stored date, no cache file, or a stored date
			// that differs from the server's update_date; otherwise the cached bytes are used.
			if (string.IsNullOrEmpty(nowMc_upTimeStr) || ExistBinaryFile( nowPrefsKey ) == false || DateTime.Parse(nowMc_upTimeStr).Equals(List_MoreGame[i].update_date) == false) {
				
				WWW netImgHttp = new WWW( List_MoreGame[i].material_link );
		
				float timeoutCheck = 0;
				// Each image gets up to 30 seconds, counted with Time.deltaTime, and stops early
				// once the request reports an error.
				while (!netImgHttp.isDone && string.IsNullOrEmpty(netImgHttp.error) && timeoutCheck < 30f) {
					yield return null;
					timeoutCheck += Time.deltaTime;
				}
				
				if (netImgHttp.isDone && string.IsNullOrEmpty(netImgHttp.error)) {
					// The texture taken back from the sprite is the downloaded texture itself.
					mcTex = Sprite.Create( netImgHttp.texture, new Rect( 0, 0, netImgHttp.texture.width, netImgHttp.texture.height ), new Vector2( 0.5f, 0.5f ) ).texture;
					
					ImageSaveInfo saveInfo = new ImageSaveInfo();
					saveInfo.saveImg = mcTex.GetRawTextureData();
					saveInfo.texFormat = mcTex.format;
					saveInfo.texWidth = mcTex.width;
					saveInfo.texHeight = mcTex.height;
					// The file is written before the date, so if saving throws, no date is stored
					// and the next run downloads again.
					SaveBinaryFile( saveInfo, nowPrefsKey );
					
					PlayerPrefs.SetString( nowPrefsKey, List_MoreGame[i].update_date.ToString() );
					
				} else {
					// On failure mcTex stays null, nothing is cached and the entry gets no sprite.
					Debug.LogError( string.Format("Net Img Load Err : {0}", List_MoreGame[i].material_link) );
				}
				
				netImgHttp.Dispose();
				netImgHttp = null;
				
			} else {
				// Rebuilds the texture from the saved size, format and raw bytes without mipmaps;
				// Apply uploads it so the sprite can draw it.
				ImageSaveInfo saveInfo = LoadBinaryData( nowPrefsKey ) as ImageSaveInfo;
				
				mcTex = new Texture2D(saveInfo.texWidth, saveInfo.texHeight, saveInfo.texFormat, false);
				mcTex.LoadRawTextureData( saveInfo.saveImg );
				mcTex.Apply();
			}
			
			if (mcTex != null) {
				// Records i so a click can find this sprite's entry even when earlier images
				// failed.
				List_ImageMoreGame.Add( new LoadedSpriteInfo( i, Sprite.Create( mcTex, new Rect( 0, 0, mcTex.width, mcTex.height ), new Vector2( 0.5f, 0.5f ) ) ) );
			}
		}
	}

	/// <summary>
	/// -1 means no popup has been shown yet; ClickOpen_MoreGame does nothing in that state.
	/// </summary>
	private   int nowIndex_showMoreGame = -1;
	/// <summary>
	/// Picks a random loaded sprite and scales its height to the target width: with a width of 680
	/// and a 1360×800 texture, the scale is 0.5 and minHeight is 400.
	/// </summary>
	public void ShowPopup_MoreGame() {
		if (List_ImageMoreGame.Count == 0) {
			return;
		}
		
		if (Application.isMobilePlatform) {
            PPPlugController.Instance.LogTrackingEvent("MOREGAME_C", "IMP");
        }
		
		nowIndex_showMoreGame = UnityEngine.Random.Range(0, List_ImageMoreGame.Count);
		img_popupMoreGame.sprite = List_ImageMoreGame[nowIndex_showMoreGame].sprite;
		float resizeScale = width_moreGame / List_ImageMoreGame[nowIndex_showMoreGame].sprite.texture.width;
		Layout_imgMoreGame.minHeight = List_ImageMoreGame[nowIndex_showMoreGame].sprite.texture.height * resizeScale;
		
		// Moves the popup under the first Canvas found in the scene and makes it the last sibling
		// so it draws above that canvas's other children; a scene with no Canvas throws here.
		Trans_PopupMoreGame.SetParent( UnityEngine.Object.FindObjectOfType<Canvas>().transform, false );
		
		Trans_PopupMoreGame.SetAsLastSibling();
		
		Trans_PopupMoreGame.gameObject.SetActive( true );
	}
	
	public void ClickOpen_MoreGame() {
		if (nowIndex_showMoreGame == -1) {
			return;
		}
		
		// Goes through idx_info because List_ImageMoreGame positions can differ from List_MoreGame
		// positions.
		MoreGameData nowData = List_MoreGame[List_ImageMoreGame[nowIndex_showMoreGame].idx_info];
		
		if (Application.isMobilePlatform) {
            PPPlugController.Instance.LogTrackingEvent(string.Format("MOREGAME_C_{0}_{1}", nowData.app_id, nowData.material_id), "DOWNLOAD");
            
            // The app ID is an int, so this resolves to the int overload of FA_LogEvent.
            FA_LogEvent( "Click_MoreGame", "AppId", nowData.app_id );
        }
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Application.OpenURL( nowData.link_url_ios );
		} else {
			Application.OpenURL( nowData.link_url_aos );
		}
	}
	
	/// <summary>
	/// Returns the popup under this persistent object. nowIndex_showMoreGame is left unchanged, so
	/// a later ClickOpen_MoreGame still opens the last shown entry.
	/// </summary>
	public void Close_MoreGame() {
		Trans_PopupMoreGame.gameObject.SetActive( false );
		Trans_PopupMoreGame.SetParent( transform, false );
	}
	#endregion
	
	
	#region -- TORREREN_Mail CS --
	/// <summary>
	/// Opens a mail-to link whose subject is "[title] uid" and whose body is a fill-in form
	/// followed by device model, OS, app version, user ID and PP_GuestID; an empty PP_GuestID
	/// simply appears blank.
	/// </summary>
	public void TORREREN_MailCS( string _gameTitle, string _uid, string _appVer ) {
		string s_to   = "support@helpdesk.example"; //전송 주소
        string s_subject = EscapeURL(string.Format( "[{0}] {1}", _gameTitle, _uid));	//*제목
        string s_body    = EscapeURL("※ If you edit the title and Device Info, the feedback on inquiries can be delayed.\n\n" + 
                    "You must fill out the blank.\n" +
                    "A.E - mail: \n" +
                    "B. What can I do for you?: \n" +
                    "\n" +
                    "(If the inquiry is related to a payment item, please fill out the information below.)\n" +
                    "C.Purchased Product: \n" +
                    "D.Purchased Date: \n" +
                    "E.Payment E-mail: \n" +
                    "\n" +
                    "*Device Info.\n" +
                    "-model: " + SystemInfo.deviceModel +
                    "\n" +
                    "-os: " + SystemInfo.operatingSystem +
					"\n-vn: " + _appVer + 
                    "\n-UserID: " + _uid +
					"\n-PP_GID: " + PP_GuestID + "\n");

        Application.OpenURL ("mailto:" + s_to + "?subject=" + s_subject + "&body=" + s_body);
	}
	
	private string EscapeURL( string _url ) {
		return WWW.EscapeURL(_url).Replace("+", "%20");
	}
	#endregion
	
	
	
	#region -- IAP --
	public void IAP_PurchaseItem( string _product, Action<bool, Dictionary<string, object>> _callBack ) {
		// Cleared first so a failed purchase cannot leave an earlier purchase to be consumed.
		Dic_nowPurchase = null;
		
		PPPlugController.Instance.Purchase( _product, new PPEventHandler(
			delegate( string msg ) {
				PPUtils.Log("Purchase succ: " , msg);
				Dictionary<string, object> dics = Json.Deserialize(msg) as Dictionary<string, object>;
				// Stores the reply's value object; IAP_Consume_NowPurchase reads its
				// transaction_id and pay_id.
				Dic_nowPurchase = dics["value"] as Dictionary<string, object>;
				
				if (_callBack != null) {
					_callBack( true, Dic_nowPurchase );
				}
			},
			delegate( string msg ) {
				PPUtils.Log("Purchase fail: " , msg);
				
				if (_callBack != null) {
					_callBack( false, null );
				}
			}
		));
	}
	
	private   Dictionary<string, object>  Dic_nowPurchase;
	/// <summary>
	/// Finishes only the latest successful purchase and does nothing if none is stored. The
	/// dictionary is not cleared, so a second call sends the same IDs again.
	/// </summary>
	public void IAP_Consume_NowPurchase() {
		if (Dic_nowPurchase == null) {
			return;
		}
		
		PPPlugController.Instance.FinishPurchase( Dic_nowPurchase["transaction_id"].ToString(),
                                              Dic_nowPurchase["pay_id"].ToString(), null );                                  
                                              
	}
	
	/// <summary>
	/// On success the reply's value is a list of unfinished purchases, passed to the callback as
	/// raw objects; on failure the callback gets false and null.
	/// </summary>
	public void IAP_RetryPurchase( Action<bool, List<object>> _callBack ) {
		PPPlugController.Instance.RetryUnfinishedPurchase(new PPEventHandler(
            delegate(string msg) {
                PPUtils.Log("retryUnfinishedPurchase succ: " , msg);
                Dictionary<string, object> dics = Json.Deserialize(msg) as Dictionary<string, object>;
                List<object> nsListValue = dics["value"] as List<object>;
                
				if (_callBack != null) {
					_callBack( true, nsListValue );
				}
            },
            delegate(string msg) {
                PPUtils.Log("retryUnfinishedPurchase fail: " , msg);
                
				if (_callBack != null) {
					_callBack( false, null );
				}
            }
       ));
	}
	
	/// <summary>
	/// Finishes a purchase by explicit IDs, for purchases not held in Dic_nowPurchase.
	/// </summary>
	public void IAP_FinishPurchase( string _transactionId, string _payId) {
		PPPlugController.Instance.FinishPurchase( _transactionId, _payId, null );
	}
	#endregion
	
	
	#region -- NetUrl --
	private class NetRequestUrlData {
		/// <summary>
		/// Despite its name, tag holds the request URL.
		/// </summary>
		public string tag;
		public Action<bool, object> callBack;
		public Dictionary<string, object> sendData;
		
		public NetRequestUrlData( string _tag, Dictionary<string, object> _sendData, Action<bool, object> _callBack = null ) {
			tag = _tag;
			sendData = _sendData;
			callBack = _callBack;
		}
	}
	
	/// <summary>
	/// FIFO queue; index 0 is the request in flight, and it stays at the head until its response or
	/// error has been handled.
	/// </summary>
	private List<NetRequestUrlData> NetRequestUrlList = new List<NetRequestUrlData>();
	/// <summary>
	/// The coroutine starts only when the queue was empty, because a running one drains every
	/// queued item. After a failure the coroutine has ended with the failed item still at the head,
	/// so new requests only queue until NetRequestRetry runs.
	/// </summary>
	public void NetRequestUrl( string _url, Dictionary<string, object> _sendData, Action<bool, object> _callBack = null ) {
		int preCnt = NetRequestUrlList.Count;
		NetRequestUrlList.Add( new NetRequestUrlData( _url, _sendData, _callBack ) );
		
		if (preCnt == 0) {
			StartCoroutine( NetRequestUrlAccess() );
		}
	}
	
	/// <summary>
	/// true restarts the queue from its head, retrying the failed request first; false drops every
	/// queued request without calling their callbacks.
	/// </summary>
	public void NetRequestRetry( bool _allow ) {
		if (_allow) {
			StartCoroutine( NetRequestUrlAccess() );
		} else {
			NetRequestUrlList.Clear();
		}
	}
	
	private WWW netUrlHttp;
	private float netUrlTimeOut = 30f;
	private IEnumerator NetRequestUrlAccess () {
		while (NetRequestUrlList.Count > 0) {
			string tagUrl = NetRequestUrlList[0].tag;
			
			// An empty URL is dropped with no callback.
			if (string.IsNullOrEmpty(NetRequestUrlList[0].tag)) {
				NetRequestUrlList.RemoveAt(0);
				continue;
			}
			
			if (!NetRequestUrlList[0].tag.StartsWith( "http://" ) && !NetRequestUrlList[0].tag.StartsWith( "https://" )) {
				tagUrl = string.Format( "http://{0}", NetRequestUrlList[0].tag );
			}
			
			// With send data, the request is a form POST of each value's ToString, so a null value
			// throws; without it, a plain GET.
			if (NetRequestUrlList[0].sendData != null) {
				WWWForm tagForm = new WWWForm();
				foreach (KeyValuePair<string, object> entry in NetRequestUrlList[0].sendData) {
					tagForm.AddField( entry.Key, entry.Value.ToString() );
				}
				
				netUrlHttp = new WWW(tagUrl, tagForm);
				
			} else {
				netUrlHttp = new WWW(tagUrl);
			}
			
			float timeoutCheck = 0;
			while (!netUrlHttp.isDone && string.IsNullOrEmpty(netUrlHttp.error) && timeoutCheck < netUrlTimeOut) {
				yield return null;
				timeoutCheck += Time.deltaTime;
			}
			
			// On timeout or error the callback gets false and either the error text or
			// "NETWORK_TIMEOUT". The coroutine then stops with the item still at the head, which
			// is what lets NetRequestRetry resend it.
			if (timeoutCheck >= netUrlTimeOut || netUrlHttp.error != null) {
				string netError = netUrlHttp.error;
				Debug.LogError( string.Format("NetRequestUrl Err {0} : {1}", NetRequestUrlList[0].tag, netError) );
				netUrlHttp.Dispose();
				netUrlHttp = null;
				
				if (NetRequestUrlList[0].callBack != null) {
					if (netError != null) {
						NetRequestUrlList[0].callBack( false, netError );
					} else {
						NetRequestUrlList[0].callBack( false, "NETWORK_TIMEOUT");
					}
				}
				
				yield break;
				
			} else {
				string nowJson = netUrlHttp.text;
				Debug.Log("NetUrl Get Json Data " + "\n" + nowJson);
				
				if (NetRequestUrlList[0].callBack != null) {
					// The callback gets the response body run through Json.Deserialize, not the
					// raw text.
					NetRequestUrlList[0].callBack( true, Json.Deserialize(nowJson) );
				}
			}
			
			// Removed only after its callback has run, so a callback that queues another request
			// does not start a second coroutine.
			NetRequestUrlList.RemoveAt(0);
			
			netUrlHttp.Dispose();
			netUrlHttp = null;
		}
	}
	#endregion
	
	
	#region -- SaveData --
	public bool ExistBinaryFile( string _filePath ) {
		string nowFileName = string.Empty;
		// Every binary helper maps a bare name to persistentDataPath/name.bytes, so callers pass
		// names without the extension.
		nowFileName = string.Format( "{0}/{1}.bytes", Application.persistentDataPath, _filePath );
		if (!string.IsNullOrEmpty(nowFileName) && File.Exists (nowFileName)) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// File.Create replaces any existing file. BinaryFormatter needs the object graph to be marked
	/// Serializable, as ImageSaveInfo is.
	/// </summary>
	public void SaveBinaryFile( object _dataObj, string _filePath ) {
		string nowFileName = string.Empty;
		nowFileName = string.Format( "{0}/{1}.bytes", Application.persistentDataPath, _filePath );
      
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create (nowFileName);
		bf.Serialize(file, _dataObj);
		file.Close();
	}
	
	/// <summary>
	/// Returns null when the file is missing; otherwise the whole file is read into memory and
	/// deserialized in one step.
	/// </summary>
	public object LoadBinaryData( string _path ) {
		object p_data = null;
		string nowFileName = string.Empty;
		nowFileName = string.Format( "{0}/{1}.bytes", Application.persistentDataPath, _path );
		if (!string.IsNullOrEmpty(nowFileName) && File.Exists (nowFileName)) {
			FileStream file = File.OpenRead (nowFileName);
			byte[] data = new byte [file.Length];
			file.Read (data, 0, (int)file.Length);
			
			MemoryStream mems = new MemoryStream(data);
			BinaryFormatter bf = new BinaryFormatter();
			p_data = bf.Deserialize(mems);

			file.Close ();
		}
		return p_data;
	}
	
	public void DeleteBinaryFile( string _path ) {
		string nowFileName = string.Empty;
		nowFileName = string.Format( "{0}/{1}.bytes", Application.persistentDataPath, _path );
		if (!string.IsNullOrEmpty(nowFileName) && File.Exists (nowFileName)) {
			File.Delete(nowFileName);
		}
	}
	
	/// <summary>
	/// Writes raw bytes under the exact name given, with no .bytes suffix, so these files do not
	/// match the names used by the binary helpers above.
	/// </summary>
	public void SaveFilePersistentDataPath( byte[] _fileBytes, string _fileName ) {
		string nowFileName = string.Format("{0}/{1}", Application.persistentDataPath, _fileName);
	  
		File.WriteAllBytes(nowFileName, _fileBytes);
	}
	
	public void DeletePersistentDataPathFile( string _fileName ) {
		string nowFileName = string.Format("{0}/{1}", Application.persistentDataPath, _fileName);
		if (!string.IsNullOrEmpty(nowFileName) && File.Exists (nowFileName)) {
			File.Delete(nowFileName);
		}
	}
	#endregion
	
	
	#region -- AdMob ADS --
	/// <summary>
	/// Test device IDs and mediation extras reach only ad requests built after they are added, so
	/// they should be set before the Init_AdMob calls.
	/// </summary>
	private List<string> AdsTestDeviceIDs = new List<string>();
	private List<GoogleMobileAds.Api.Mediation.MediationExtras> AdsMediationExtras = new List<GoogleMobileAds.Api.Mediation.MediationExtras>();
	
	/// <summary>
	/// Ignores empty IDs and IDs already in the list.
	/// </summary>
	public void Add_AdsTestDeviceIDs( string _deviceID ) {
		if (!string.IsNullOrEmpty(_deviceID)) {
			if (AdsTestDeviceIDs.Contains(_deviceID) == false) {
				AdsTestDeviceIDs.Add(_deviceID);
			}
		}
	}
	
	/// <summary>
	/// Adds every entry as given, with none of the checks the single-ID overload makes.
	/// </summary>
	public void Add_AdsTestDeviceIDs( List<string> _deviceIDs ) {
		for (int i=0 ; i<_deviceIDs.Count ; i++) {
			AdsTestDeviceIDs.Add( _deviceIDs[i] );
		}
	}
	
	public void Add_AdMobMediationExtra( GoogleMobileAds.Api.Mediation.MediationExtras _extra ) {
		if (_extra != null) {
			AdsMediationExtras.Add( _extra );
		}
	}
	
	// Reward Ad
	private   string VideoAdUnitId_AOS = string.Empty;
	private   string VideoAdUnitId_IOS = string.Empty;
	public RewardBasedVideoAd rewardVideo;
	
	private   Action<bool>  RewardAdsCompleted;
	private   bool  UseVungleMediation = false;
	
	/// <summary>
	/// Subscribes the five reward handlers on every call, so calling this twice makes each event
	/// run its handler twice.
	/// </summary>
	public void Init_AdMobRewardAds( string _adsUnitID_AOS, string _adsUnitID_IOS ) {
		VideoAdUnitId_AOS = _adsUnitID_AOS;
		VideoAdUnitId_IOS = _adsUnitID_IOS;
		
		rewardVideo = RewardBasedVideoAd.Instance;
		rewardVideo.OnAdLoaded += RewardBasedVideo_OnAdLoaded;
		rewardVideo.OnAdFailedToLoad += RewardBasedVideo_OnAdFailedToLoad;
		
		rewardVideo.OnAdOpening += RewardedAdOpening;
		rewardVideo.OnAdClosed += RewardedAdClose;
		rewardVideo.OnAdRewarded += RewardedAdCompleted;
		
		RequestRewarded();
	}
	
	private void RequestRewarded() {
		// Each new load resets the reward flag, so a completed view is never credited to the next
		// ad.
		isVideoShowComplete = false;
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		if (AdsTestDeviceIDs.Count > 0) {
			for (int i=0 ; i<AdsTestDeviceIDs.Count ; i++) {
				request.TestDevices.Add(AdsTestDeviceIDs[i]);
			}
		}
		// Mediation extras are added only to rewarded requests; the interstitial and banner
		// requests carry test devices only.
		if (AdsMediationExtras.Count > 0) {
			for (int i=0 ; i<AdsMediationExtras.Count ; i++) {
				request.MediationExtras.Add(AdsMediationExtras[i]);
			}
		}
		
		request.Extras.Add("npa", "1");

        // Loads only on Android and iPhone; other platforms request nothing.
        if (Application.platform == RuntimePlatform.Android) {
            rewardVideo.LoadAd(request, VideoAdUnitId_AOS);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            rewardVideo.LoadAd(request, VideoAdUnitId_IOS);
        }
	}
	
	public void Init_AdMobInterstitialAds( string _adsUnitID_AOS, string _adsUnitID_IOS ) {
		InterAdUnitId_AOS = _adsUnitID_AOS;
		InterAdUnitId_IOS = _adsUnitID_IOS;
		
		InterAdNew();
	}
	
	private   string bannerAdUnitId_AOS = string.Empty;
	private   string bannerAdUnitId_IOS = string.Empty;
	public BannerView bannerView;
	public   bool  isBannerLoaded = false;
	
	public void Init_AdMobBannerAds( string _adsUnitID_AOS, string _adsUnitID_IOS, AdSize _adSize, AdPosition _adPosition ) {
		bannerAdUnitId_AOS = _adsUnitID_AOS;
		bannerAdUnitId_IOS = _adsUnitID_IOS;
		
		RequestBannerAds( _adSize, _adPosition );
	}

    /// <summary>
    /// True only on mobile with a rewarded ad already loaded; ShowRewardedAds does not check this
    /// itself.
    /// </summary>
    public bool isVideoAdsAble { get {
		if (!Application.isMobilePlatform) {
			return false;
		}
		
		if (rewardVideo == null) {
			return false;
		}
		
		if (rewardVideo.IsLoaded() == false) {
			return false;
		}
		
		return true;
	} }

	private void RewardBasedVideo_OnAdLoaded(object sender, EventArgs e) {
        print("**********************\n**********************\n REWARDED LOADED! \n " + e.ToString());
        // A successful load resets the failure count so later failures get their retries again.
        RewardedRequestsTry = 0;
    }
	
	private   int  RewardedRequestsTry = 0;
    private void RewardBasedVideo_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
        print("**********************\n**********************\nFailed to load rewarded ad " + e.Message);
		
        // Allows three attempts in a row: the first failure sets the count to 1 and retries, the
        // second sets it to 2 and retries, the third sets it to 3 and stops.
        RewardedRequestsTry += 1;
        if (RewardedRequestsTry < 3) {
            RequestRewarded();
        }
    }

    public void ShowRewardedAds( Action<bool> _callBack = null ) {
		if (rewardVideo == null) {
			return;
		}

        print("**********************\n**********************\nSHOW REWARDED! \n ");
		
		// Replaces any earlier callback; only the latest ShowRewardedAds caller is told the
		// result.
		RewardAdsCompleted = _callBack;
		
        rewardVideo.Show();
    }
    private void RewardedAdOpening(object sender, EventArgs args) {
        print("**********************\n**********************\nRewarded Ad Opening");
        // Game audio is paused while the ad is open and resumed in RewardedDone.
        AudioListener.pause = true;
    }
    private void RewardedAdClose(object sender, EventArgs args) {
        print("**********************\n**********************\nRewarded Ad Close");
        StartCoroutine( RewardedDone() );
    }
	private   bool  isVideoShowComplete = false;
	/// <summary>
	/// A second after the ad closes, audio resumes and the callback receives the reward flag as it
	/// stands then; closing before OnAdRewarded gives false. Then the next ad is requested.
	/// </summary>
	private IEnumerator RewardedDone() {
		yield return new WaitForSeconds(1);
		
		AudioListener.pause = false;
		
		if (RewardAdsCompleted != null) {
			RewardAdsCompleted( isVideoShowComplete );
		}
		
        RequestRewarded();
	}
    private void RewardedAdCompleted(object sender, Reward args) {
        isVideoShowComplete = true;
    }


    // inter
	public bool  isViewInterAdsAble { get {
		if (!Application.isMobilePlatform) {
			return false;
		}
		
		if (interstitial == null) {
			return false;
		}
		
		if (interstitial.IsLoaded() == false) {
			return false;
		}
		
		return true;
	} }
	
	private   string  InterAdUnitId_AOS = string.Empty;
	private   string  InterAdUnitId_IOS = string.Empty;

	public InterstitialAd interstitial;

    /// <summary>
    /// Every non-Android platform uses the iOS unit ID.
    /// </summary>
    private void InterAdNew() {
        if (Application.platform == RuntimePlatform.Android) {
            interstitial = new InterstitialAd(InterAdUnitId_AOS);
        }
        else {
            interstitial = new InterstitialAd(InterAdUnitId_IOS);
        }

        interstitial.OnAdClosed += Interstitial_OnAdClosed;

        // Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		if (AdsTestDeviceIDs.Count > 0) {
			for (int i=0 ; i<AdsTestDeviceIDs.Count ; i++) {
				request.TestDevices.Add(AdsTestDeviceIDs[i]);
			}
		}
		
		request.Extras.Add("npa", "1");

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Each interstitial is shown once: on close it is unsubscribed, destroyed and replaced by a
    /// freshly loaded one.
    /// </summary>
    private void Interstitial_OnAdClosed(object sender, EventArgs e) {
        interstitial.OnAdClosed -= Interstitial_OnAdClosed;
        interstitial.Destroy();

        InterAdNew();
    }

    /// <summary>
    /// Does not check whether an ad is loaded; isViewInterAdsAble reports that.
    /// </summary>
    public void ShowInterAds() {
		if (interstitial == null) {
			return;
		}
		
		interstitial.Show();
    }
	
	/// <summary>
	/// The banner is hidden right after its load request, so it stays hidden until
	/// SetVisibleBannerAds(true) is called after it has loaded.
	/// </summary>
	private void RequestBannerAds( AdSize _adSize, AdPosition _adPosition ) {
        if (Application.platform == RuntimePlatform.Android) {
            bannerView = new BannerView(bannerAdUnitId_AOS, _adSize, _adPosition);
        }
        else {
            bannerView = new BannerView(bannerAdUnitId_IOS, _adSize, _adPosition);
        }

        bannerView.OnAdLoaded += BannerView_OnAdLoaded;

		AdRequest request = new AdRequest.Builder().Build();
		if (AdsTestDeviceIDs.Count > 0) {
			for (int i=0 ; i<AdsTestDeviceIDs.Count ; i++) {
				request.TestDevices.Add(AdsTestDeviceIDs[i]);
			}
		}
		
		request.Extras.Add("npa", "1");
		
        bannerView.LoadAd(request);
        
        bannerView.Hide();
    }

    private void BannerView_OnAdLoaded(object sender, EventArgs e) {
        isBannerLoaded = true;
        print("BannerView AdLoaded");
    }
	
	public void SetVisibleBannerAds( bool _setActive ) {
		// Does nothing until the banner's load event has set isBannerLoaded.
		if (isBannerLoaded) {
			if (_setActive) {
				bannerView.Show();
			} else {
				bannerView.Hide();
			}
		}
	}
	#endregion
	
	
	#region -- Firebase Analytics --
	private   Firebase.DependencyStatus  dependencyStatus = Firebase.DependencyStatus.UnavailableOther;
	private   bool  firebaseInitialized = false;
	
	/// <summary>
	/// Until InitializeFirebase sets firebaseInitialized, every FA_ method returns without logging,
	/// so events sent earlier are dropped, not queued. When dependencies are unavailable, the flag
	/// never turns true.
	/// </summary>
	public void FA_Init() {
		Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
			dependencyStatus = task.Result;
			if (dependencyStatus == Firebase.DependencyStatus.Available) {
				InitializeFirebase();
			} else {
				Debug.LogError(
					"Could not resolve all Firebase dependencies: " + dependencyStatus);
			}
		});
	}
	
	private void InitializeFirebase() {
		Firebase.Analytics.FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

        // The sign-up method property is set only on Android and iPhone.
        if (Application.platform == RuntimePlatform.Android) {
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod,
                                                                 "Google");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer) {
            Firebase.Analytics.FirebaseAnalytics.SetUserProperty(Firebase.Analytics.FirebaseAnalytics.UserPropertySignUpMethod,
                                                                 "Apple");
        }

        // Sessions shorter than 10 seconds are not counted, and 30 minutes of inactivity ends a
        // session.
        System.TimeSpan minSessionDuration = new System.TimeSpan(0, 0, 10);
		Firebase.Analytics.FirebaseAnalytics.SetMinimumSessionDuration(minSessionDuration);

		System.TimeSpan sessionTimeoutDuration = new System.TimeSpan(0, 30, 0);
		Firebase.Analytics.FirebaseAnalytics.SetSessionTimeoutDuration(sessionTimeoutDuration);

        firebaseInitialized = true;
	}
	
	public void FA_SetUserId( string _uid ) {
		if (!firebaseInitialized || string.IsNullOrEmpty(_uid)) {
			return;
		}
		
		Firebase.Analytics.FirebaseAnalytics.SetUserId(_uid);
	}
	
	public void FA_SetUserProperty( string _property, string _value ) {
		if (!firebaseInitialized || string.IsNullOrEmpty(_property) || string.IsNullOrEmpty(_value)) {
			return;
		}
		
		Firebase.Analytics.FirebaseAnalytics.SetUserProperty(_property, _value);
	}
	
	public void FA_LogEvent( string _eventName) {
		if (!firebaseInitialized || string.IsNullOrEmpty(_eventName)) {
			return;
		}
		
		// Spaces become underscores, so "Click MoreGame" is logged as "Click_MoreGame"; every
		// overload below does the same.
		string nowEvent = _eventName.Replace( " ", "_" );
		Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent);
	}
	public void FA_LogEvent( string _eventName, string _paramKey, string _paramValue = "none" ) {
		if (!firebaseInitialized || string.IsNullOrEmpty(_eventName)) {
			return;
		}
		
		string nowEvent = _eventName.Replace( " ", "_" );
		// An empty parameter key logs the bare event name and ignores the value.
		if (string.IsNullOrEmpty(_paramKey)) {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent);
		} else {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent, _paramKey, _paramValue);
		}
	}
	public void FA_LogEvent( string _eventName, string _paramKey, float _paramValue = 0 ) {
		if (!firebaseInitialized || string.IsNullOrEmpty(_eventName)) {
			return;
		}
		
		string nowEvent = _eventName.Replace( " ", "_" );
		if (string.IsNullOrEmpty(_paramKey)) {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent);
		} else {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent, _paramKey, _paramValue);
		}
	}
	public void FA_LogEvent( string _eventName, string _paramKey, int _paramValue = 0 ) {
		if (!firebaseInitialized || string.IsNullOrEmpty(_eventName)) {
			return;
		}
		
		string nowEvent = _eventName.Replace( " ", "_" );
		if (string.IsNullOrEmpty(_paramKey)) {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent);
		} else {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent, _paramKey, _paramValue);
		}
	}
	public void FA_LogEvent( string _eventName, string _paramKey, long _paramValue = 0 ) {
		if (!firebaseInitialized || string.IsNullOrEmpty(_eventName)) {
			return;
		}
		
		string nowEvent = _eventName.Replace( " ", "_" );
		if (string.IsNullOrEmpty(_paramKey)) {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent);
		} else {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent, _paramKey, _paramValue);
		}
	}
	public void FA_LogEvent( string _eventName, string _paramKey, double _paramValue = 0 ) {
	  if (!firebaseInitialized || string.IsNullOrEmpty(_eventName)) {
			return;
		}
		
		string nowEvent = _eventName.Replace( " ", "_" );
		if (string.IsNullOrEmpty(_paramKey)) {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent);
		} else {
			Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent, _paramKey, _paramValue);
		}
	}

   public void FA_LogEvent(string _eventName, params Firebase.Analytics.Parameter[] parameters) {
      if (!firebaseInitialized || string.IsNullOrEmpty(_eventName)) {
         return;
      }
		
      string nowEvent = _eventName.Replace(" ", "_");
      // An empty parameter array logs the bare event.
      if (parameters.Length > 0) {
		  Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent, parameters);
      }
		else {
		  Firebase.Analytics.FirebaseAnalytics.LogEvent(nowEvent);
      }
   }
	
	public void FA_LogEventPurchase( string _usdPrice ) {
		if (!firebaseInitialized || string.IsNullOrEmpty(_usdPrice)) {
			return;
		}
		
		double nowPrice = 0;
		// Text that does not parse, or a price of zero or less, logs nothing; "0.99" logs a
		// purchase event with price 0.99 and currency USD.
		if (double.TryParse(_usdPrice, out nowPrice)) {
			if (nowPrice > 0) {
		  Firebase.Analytics.FirebaseAnalytics.LogEvent(
		    Firebase.Analytics.FirebaseAnalytics.EventEcommercePurchase,
		    new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterPrice, nowPrice),
		    new Firebase.Analytics.Parameter(Firebase.Analytics.FirebaseAnalytics.ParameterCurrency, "USD"));
		}
		}
	}
	#endregion
	
	
	#region -- GPGS / AGC --
	/// <summary>
	/// Set only by a successful sign-in callback; most GPGS_AGC methods below return early while it
	/// is false.
	/// </summary>
	public   bool  isLoginGPGS_AGC = false;
	
	/// <summary>
	/// Uses a default configuration, then activates Play Games as the active social platform and
	/// signs in; the game-play-id logins above call this on success.
	/// </summary>
	public void Init_GPGS_AGC_WithoutNEON() {
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration playConfig = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
        .Build();

		GooglePlayGames.PlayGamesPlatform.InitializeInstance (playConfig);
		GooglePlayGames.PlayGamesPlatform.Activate ();
		
		GPGS_AGC_LogIn_WithoutNEON();
	}
	
	private void GPGS_AGC_LogIn_WithoutNEON () {
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate(GPGS_AGC_UserAuth);
	}
	
	private void GPGS_AGC_UserAuth (bool result) {
		if (result == true) {
			isLoginGPGS_AGC = true;
		} else {
			Debug.LogWarning("Failed to sign in with Google Play Games or Apple Game Center.");
		}
	}
	
	public void GPGS_AGC_GetUserNickName( Action<string> _callBack ) {
		if (!Application.isMobilePlatform || isLoginGPGS_AGC == false) {
			if (_callBack != null) {
				_callBack( string.Empty );
			}
			return;
		}
		
		StartCoroutine( GPGS_AGC_GetUserNickNameRoutine( _callBack ) );
	}
	
	private IEnumerator GPGS_AGC_GetUserNickNameRoutine( Action<string> _callBack ) {
		// Polls the user name each frame for up to 10 seconds; the callback may still receive an
		// empty string.
		string ckName = Social.localUser.userName;
		float timeout = 10f;
		while (string.IsNullOrEmpty(ckName) && timeout > 0) {
			yield return null;
			timeout -= Time.deltaTime;
			ckName = Social.localUser.userName;
		}
		
		if (_callBack != null) {
			_callBack( ckName );
		}
	}
	
	public void GPGS_AGC_GetUserPic( Action<Sprite> _callBack ) {
		if (!Application.isMobilePlatform || isLoginGPGS_AGC == false) {
			if (_callBack != null) {
				_callBack( null );
			}
			return;
		}
		
		StartCoroutine( GPGS_AGC_GetUserPicRoutine( _callBack ) );
	}
	
	private IEnumerator GPGS_AGC_GetUserPicRoutine( Action<Sprite> _callBack ) {
		// Polls for the profile image for up to 30 seconds and passes the callback a centred
		// sprite, or null if no image arrived.
		float timeout = 30f;
		while (Social.localUser.image == null && timeout > 0) {
			yield return null;
			timeout -= Time.deltaTime;
		}
		
		if (_callBack != null) {
			if (Social.localUser.image != null) {
				_callBack( Sprite.Create( Social.localUser.image, new Rect(0, 0, Social.localUser.image.width, Social.localUser.image.height), Vector2.one * 0.5f ) );
			} else {
				_callBack( null );
			}
		}
	}
	
	public void GPGS_SignOut() {
		GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
	}
	
	public void GPGS_AGC_SendLeaderboardScore( long _score, string _boardId ) {
		if (!Application.isMobilePlatform || isLoginGPGS_AGC == false) {
			return;
		}
		
		GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(_score, _boardId, (bool success) =>
            {
                Debug.Log("GPGS ReportScore " + success);
            });
	}
	
	/// <summary>
	/// Returns false when the request is skipped; true means the request was sent, not that it
	/// succeeded. Progress above 100 is clamped to 100.
	/// </summary>
	public bool GPGS_AGC_UnlockAchievement( string _achievId, float _per = 100 ) {
		if (!Application.isMobilePlatform || isLoginGPGS_AGC == false) {
			return false;
		}
		
		if (_per > 100f) {
			_per = 100f;
		}
		
		GooglePlayGames.PlayGamesPlatform.Instance.ReportProgress(_achievId, _per, null);
		
		return true;
	}
	
	/// <summary>
	/// Checks only the sign-in flag, not the platform, and ignores increments below 1.
	/// </summary>
	public void GPGS_AddAchievement( string _achievId, int _increase = 1 ) {
		if (isLoginGPGS_AGC == false) {
			return;
		}
		
		if (_increase < 1) {
			return;
		}
		
		GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(_achievId, _increase, null);
	}
	
	public void GPGS_AGC_ShowAchievementUI() {
		if (!Application.isMobilePlatform || isLoginGPGS_AGC == false) {
			return;
		}
		
		GooglePlayGames.PlayGamesPlatform.Instance.ShowAchievementsUI();
	}
	
	public void GPGS_AGC_ShowLeaderboardUI( string _boardId = "" ) {
		if (!Application.isMobilePlatform || isLoginGPGS_AGC == false) {
			return;
		}
		
		// An empty board ID opens the overview of all leaderboards instead of a single board.
		if (!string.IsNullOrEmpty(_boardId)) {
			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(_boardId);
		} else {
			GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
		}
	}
	#endregion
}
