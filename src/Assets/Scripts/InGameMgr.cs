using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using GoogleMobileAds.Api.Mediation.Vungle;
using UnityStandardAssets.ImageEffects;
using DG.Tweening;
using System;

/// <summary>
/// Single scene manager reached by other components through the static Instance. Menu buttons route
/// through BtnClicked by GameObject name. Fish spawning depends on the pooled transforms below:
/// objects move between pool parents and active nodes by SetParent rather than being created or
/// destroyed.
/// </summary>
public class InGameMgr : MonoBehaviour
{
    //--------------------------------------------------------------------------
    // Singleton
    //--------------------------------------------------------------------------

    public static InGameMgr Instance = null;

    //------------------------------------------------------------

    // common object
    [SerializeField] GameObject Obj_BtnStart = null;
    /// <summary>
    /// Title buttons stay hidden at launch until LoadFishPool finishes and the policy check passes,
    /// or until the daily free coin is collected.
    /// </summary>
    [SerializeField] GameObject Obj_PanTitleBtns = null;
    [SerializeField] GameObject Obj_PanContinue = null;
    [SerializeField] GameObject Obj_PanPause = null;
    [SerializeField] GameObject Obj_PanTitle = null;
    [SerializeField] GameObject Obj_PanGameOver = null;
    [SerializeField] GameObject Pan_FeverUiEffect = null;
    [SerializeField] GameObject Obj_NewRecord = null;
    [SerializeField] GameObject Obj_BtnTitle = null;
    [SerializeField] GameObject Obj_BtnAds = null;
    [SerializeField] GameObject Obj_BtnGacha = null;
    [SerializeField] GameObject Obj_ResultBestNew = null;
    [SerializeField] GameObject Obj_PanGacha = null;
    [SerializeField] GameObject Obj_PanSelectFish = null;
    [SerializeField] GameObject Obj_PanOption = null;
    [SerializeField] GameObject Obj_PanAdsCoin = null;
    [SerializeField] GameObject Obj_BtnSoundOn = null;
    [SerializeField] GameObject Obj_BtnSoundOff = null;
    [SerializeField] GameObject Obj_PanPrivacy = null;
    [SerializeField] GameObject Obj_BtnFreeCoin = null;
    [SerializeField] GameObject Obj_PanFlash = null;

    [SerializeField] GameObject Obj_BtnPause = null;
    [SerializeField] GameObject Obj_PanPauseIOS = null;

    /// <summary>
    /// Public so other code can show it; it is shown while a rewarded video is requested and hidden
    /// in the ad callback.
    /// </summary>
    public GameObject Obj_PanLaoding = null;
    [SerializeField] RectTransform RectTrans_PanGachaFish = null;
    [SerializeField] RectTransform RectTrans_GachaFish = null;
    [SerializeField] InputField ipl_gachaFishName = null;
    [SerializeField] Text lbl_meter = null;
    [SerializeField] Text lbl_meterBest = null;
    [SerializeField] Text lbl_coin = null;
    [SerializeField] Text lbl_moreCoin = null;
    [SerializeField] Text lbl_loading = null;
    [SerializeField] Text lbl_record = null;
    [SerializeField] Text lbl_best = null;

    /// <summary>
    /// Counts runs started since the last ad reward: InitGame adds one per run and GetAdsFreeCoin
    /// resets it. ShowGameOverUI offers the video button only when it is above 3, so at least four
    /// runs must pass between rewards.
    /// </summary>
    int Cnt_noAdsPlay = 0;
    /// <summary>
    /// Default spacing between more-game popups, counted in finished runs; CheckAdsConfig can
    /// replace it from the remote config.
    /// </summary>
    int Cnt_moreGameTurn = 3;
    /// <summary>
    /// Default spacing between interstitial ads, counted in finished runs; it is also replaceable
    /// from the remote config and is checked only when the more-game popup was not chosen.
    /// </summary>
    int Cnt_InterAdsTurn = 2;
    [SerializeField] RectTransform RectTrans_TopMenu = null;

    /// <summary>
    /// Null until LoadGameData runs, which is why OnApplicationPause checks it before saving. Every
    /// coin, record and fish change goes through this object and is persisted only when
    /// SaveUserGameData is called.
    /// </summary>
    [System.NonSerialized] public AppDefine.UserData UserGameData;

    //------------------------------------------------------------

    // Dev ------------------------------------------------------
    [SerializeField] GameObject Dev_InterAds = null;
    [SerializeField] GameObject Dev_VideoAds = null;
    //------------------------------------------------------------

    // GameObject
    [SerializeField] Transform Trans_NodeWorld = null;
    /// <summary>
    /// Holds the fish that exist in the scene at launch; LoadFishPool moves them into
    /// Trans_PoolFish one per frame.
    /// </summary>
    [SerializeField] Transform Trans_LoadFish = null;
    /// <summary>
    /// Parent of every idle fish. GetCtrFish finds a fish here by name prefix, so a fish is
    /// available for spawning only while it is a child of this transform.
    /// </summary>
    [SerializeField] Transform Trans_PoolFish = null;
    /// <summary>
    /// Parent of the player fish and every fish on screen during a run; InitGame and GameContinue
    /// empty it back into the pool.
    /// </summary>
    [SerializeField] Transform Trans_NodeFish = null;
    [SerializeField] Transform Trans_Catcher = null;

    /// <summary>
    /// Scrolls left at speed_Fish and is shifted back by 144 units whenever it would pass -144, so
    /// it never runs out.
    /// </summary>
    [SerializeField] Transform Trans_Wave = null;
    /// <summary>
    /// The player fish crossing the top line ends the run in Update. The bottom line forces a
    /// direction change in CheckTapMove, and both lines bound the spawn heights of fish, coins and
    /// the fever bubble.
    /// </summary>
    [SerializeField] Transform Trans_DeadLineTop = null;
    [SerializeField] Transform Trans_DeadLineBottom = null;

    [SerializeField] Transform Trans_PoolRock = null;
    [SerializeField] Transform Trans_PoolPlants = null;
    [SerializeField] Transform Trans_NodeLandObj = null;
    [SerializeField] Transform Trans_PoolCloud = null;
    [SerializeField] Transform Trans_PoolStar = null;
    [SerializeField] Transform Trans_NodeSkyObj = null;
    [SerializeField] Transform Trans_PoolCoin = null;
    [SerializeField] Transform Trans_PoolFever = null;
    [SerializeField] Transform Trans_NodeBonus = null;
    /// <summary>
    /// Best-record marker; Update places it ahead of the fish so that it reaches the fish at the
    /// moment the distance equals the stored best.
    /// </summary>
    [SerializeField] Transform Trans_FlagBest = null;

    [SerializeField] Transform Trans_EffPlop = null;
    [SerializeField] Transform Trans_HitBubble = null;
    /// <summary>
    /// While this warning marker is active, SpawnFish turns a random roll of order 7 or 11 into an
    /// order from 1 to 6, so two such fish are not sent close together.
    /// </summary>
    [SerializeField] Transform Trans_EffWarring = null;

    [SerializeField] SpriteRenderer Render_Sky = null;
    [SerializeField] SpriteRenderer Render_Sea = null;
    [SerializeField] SpriteRenderer Render_SeaTop = null;
    [SerializeField] SpriteRenderer Render_SeaCover = null;
    [SerializeField] SpriteRenderer Render_Plop = null;
    [SerializeField] SpriteRenderer Render_Wave00 = null;
    [SerializeField] SpriteRenderer Render_Wave01 = null;
    [SerializeField] SpriteRenderer Render_Wave10 = null;
    [SerializeField] SpriteRenderer Render_Wave11 = null;
    [SerializeField] GameObject Obj_Bird = null;
    [SerializeField] GameObject Obj_UFO = null;

    /// <summary>
    /// Fever gauge slots. OverlapFever fills them in list order and starts fever when the last one
    /// is filled; FeverTime clears them all at the end.
    /// </summary>
    [SerializeField] List<GameObject> List_ObjFever = new List<GameObject>();
    [SerializeField] Animator Ani_FeverBubble = null;

    /// <summary>
    /// These four colour lists are read with the same background index in InitGame, so they must
    /// have the same length; indexes above 2 also switch the scene to the UFO and star set.
    /// </summary>
    [SerializeField] List<Color> List_ColorSky = new List<Color>();
    [SerializeField] List<Color> List_ColorSea = new List<Color>();
    [SerializeField] List<Color> List_ColorWave0 = new List<Color>();
    [SerializeField] List<Color> List_ColorWave1 = new List<Color>();

    /// <summary>
    /// Image effect used only during fever; FeverTime enables it, fades it in and out and disables
    /// it again.
    /// </summary>
    [SerializeField] VignetteAndChromaticAberration Fever_Vignet = null;

    public Ctr_Fish CtrPlayerFish = null;

    Transform Trans_Fish = null;

    /// <summary>
    /// Baseline scroll speed, scaled once in Start when speed-change mode is on; FeverTime restores
    /// speed_Fish from this value after doubling it.
    /// </summary>
    float set_speed_Fish = 45f;
    /// <summary>
    /// World scroll speed in units per second, shared by the wave, the land objects, coins, the
    /// best flag and the relative motion of other fish; it is doubled during fever.
    /// </summary>
    [System.NonSerialized] public float speed_Fish = 45f;
    /// <summary>
    /// Vertical speed given to the player fish at each direction change; CheckTapMove then lets it
    /// decay toward speed_SwimMin.
    /// </summary>
    [System.NonSerialized] public float speed_ChangeSwim = 60f;
    /// <summary>
    /// Floor of the vertical speed decay, and the leftward drift speed of the hit bubble after a
    /// hit.
    /// </summary>
    [System.NonSerialized] public float speed_SwimMin = 30f;

    /// <summary>
    /// True while the 0.2-second rotation tween of a direction change runs; it blocks another
    /// change until the tween's OnComplete clears it.
    /// </summary>
    [System.NonSerialized] public bool isChangeUpDown = false;
    /// <summary>
    /// Current vertical direction of the player fish. PlayGameStart sets it to true so each run
    /// begins heading down.
    /// </summary>
    [System.NonSerialized] public bool isMoveDown = false;
    [System.NonSerialized] public float nowUpDownSpeed = 40f;
    /// <summary>
    /// Grows by the frame time on every frame without a direction change and is subtracted from
    /// nowUpDownSpeed, so the slowdown speeds up the longer the fish goes without a tap.
    /// </summary>
    float reduceSpeed = 0f;

    /// <summary>
    /// Tween that throws the fish upward after a hit; Update kills it when the fish crosses the top
    /// line so it does not fight the catcher animation.
    /// </summary>
    Sequence Seq_HitFish = null;

    //--------------------------------------------
    public AppDefine.Crypt_Float meter_swim = null;

    /// <summary>
    /// Fish spawned during the run, other than the player fish. MoveOtherFish moves them and
    /// removes each one once it has gone back to the pool.
    /// </summary>
    List<Ctr_Fish> List_OtherFish = new List<Ctr_Fish>();
    /// <summary>
    /// Horizontal range of the player fish: it drifts toward Max while fast and toward Min while
    /// slow.
    /// </summary>
    [System.NonSerialized] public float MoveX_Max = -10f, MoveX_Min = -15f;

    /// <summary>
    /// NowBgNum is the index of the current background colour set, and values above 2 switch the
    /// sky to stars. CntPlay counts finished runs: GameOver adds one and GameContinue takes it
    /// back.
    /// </summary>
    [System.NonSerialized] public int NowBgNum = 2, CntPlay = 0;
    /// <summary>
    /// Countdown to the next forced missile fish. SpawnFish resets it from the Set value, shortened
    /// by the distance swum, with a floor of 3 seconds.
    /// </summary>
    float Time_MissileFishSpwanTerm = 7f, Time_MissileFishSpwanTermSet = 7f;

    //-----------------------------------

    bool isGameStart = false, isGameOver = false, isDeadMoveLockFish = false, IsTouchOn = false, isFever = false;
    /// <summary>
    /// Set once the continue video has been used in this run, so ShowContinue offers it only once;
    /// InitGame clears it.
    /// </summary>
    bool isContinue = false;
    /// <summary>
    /// Countdown, on scaled time, that ends the hit slow motion; PlayGameStart sets it to 0.02 and
    /// Update calls ResumeOverlapTime when it runs out.
    /// </summary>
    float Time_OverlapResume = 0;

    //-----------------------------------------------

    int nowGetCoin = 0, nowGetFever = 0;

    //------------------------------------------------------

    [SerializeField] AudioClip snd_start = null;
    [SerializeField] AudioClip snd_dead = null;
    [SerializeField] AudioClip snd_missile = null;
    [SerializeField] AudioClip snd_change = null;
    [SerializeField] AudioClip snd_catch = null;
    [SerializeField] AudioClip snd_coin = null;
    [SerializeField] AudioClip snd_fever = null;
    [SerializeField] AudioClip snd_newBest = null;
    [SerializeField] AudioClip snd_btnClick = null;

    [SerializeField] List<AudioClip> List_SndHit = new List<AudioClip>();

    //--------------------------------------------------------------------------
    // Value
    //--------------------------------------------------------------------------

    public bool isGameSpeedChangeMode = false;
    /// <summary>
    /// Multiplier applied when isGameSpeedChangeMode is on: it scales the swim speeds in Start and
    /// divides the fish and coin spawn intervals.
    /// </summary>
    public float GameSpeedRate = 1f;

    //--------------------------------------------------------------------------
    // Constructor
    //--------------------------------------------------------------------------

    private void Awake()
    {
        // Set in Awake so the instance exists before any Start method that reads
        // InGameMgr.Instance runs.
        Instance = this;
    }

    //--------------------------------------------------------------------------
    // Init
    //--------------------------------------------------------------------------

    // Use this for initialization
    void Start ()
    {
        // Keeps the screen awake, accepts one touch at a time and caps the frame rate at 50.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 50;

        var t_scrSize = new Vector2(Screen.width, Screen.height);
        // Width over height; portrait screens give values below 1.
        float t_ratio = t_scrSize.x / t_scrSize.y;
        float t_wantRatio = 9f / 16;
        
        // Very narrow screens, below a 0.51 ratio, move the top menu down to y -70.
        if(t_ratio < 0.51)
        {
            RectTrans_TopMenu.anchoredPosition = new Vector2(RectTrans_TopMenu.anchoredPosition.x, -70);
        }

        // Screens narrower than 9:16 get a larger orthographic size so the visible width stays at
        // 64 × 2 × 0.5625 = 72 units. Example: 1080×2340 gives a ratio of 0.4615, a rate of 0.5625
        // / 0.4615 ≈ 1.219 and a size of about 78.
        if (t_ratio < t_wantRatio)
        {
            float t_rate = t_wantRatio / t_ratio;
            Camera.main.orthographicSize = 64f * t_rate;
        }
        else
        {
            Camera.main.orthographicSize = 64f;
        }

        var t_evt = GameObject.FindObjectOfType<UnityEngine.EventSystems.EventSystem>();
        if (t_evt != null)
        {
            // Sets the drag threshold to half a centimetre in pixels: Screen.dpi / 2.54 is pixels
            // per centimetre, so at 440 dpi this is (int)(0.5 × 173.2) = 86 pixels.
            t_evt.pixelDragThreshold = (int)(0.5f * Screen.dpi / 2.54f);
        }

        // Start runs once, so the speeds are scaled a single time; set_speed_Fish carries the
        // scaled value that fever restores later.
        if(isGameSpeedChangeMode)
        {
            set_speed_Fish *= GameSpeedRate;
            speed_Fish = set_speed_Fish;
            speed_ChangeSwim *= GameSpeedRate;
            speed_SwimMin *= GameSpeedRate;
        }

        //--------------------------------
        // log app open
        //--------------------------------
        TORREREN_Helper.Instance.FA_LogEvent("App_Open");

        //--------------------------------
        // init helper
        //--------------------------------
        TORREREN_Helper.Instance.InitHelper(() =>
        {
            // Everything in this callback waits for the helper to finish initialising; ads,
            // analytics and the save load all start only after that.
            Debug.Log("TORREREN_Helper Init Complete!");
            TORREREN_Helper.Instance.PPPlug_Init(true);
            TORREREN_Helper.Instance.AppsFlyer_SendInfo("YOUR_APPSFLYER_DEV_KEY", "YOUR_APPSTORE_APP_ID", "com.obberex.toyfishrun");

            //--------------------------------
            // init firebase analytics
            //--------------------------------
            TORREREN_Helper.Instance.FA_Init();

            //--------------------------------
            // init more game
            //--------------------------------
            TORREREN_Helper.Instance.Init_MoreGame(600f);

            //--------------------------------
            // local push
            //--------------------------------
            if (Application.systemLanguage == SystemLanguage.Korean)
            {
                // Korean system language turns local push notifications off; otherwise they are
                // allowed and any pending notification with id 0 is cancelled.
                TORREREN_Helper.Instance.SetLocalPush_Allow(false);
            }
            else
            {
                TORREREN_Helper.Instance.SetLocalPush_Allow(true);
                TORREREN_Helper.Instance.CancelLocalPush(0);
            }

            //--------------------------------
            // init admob ads
            //--------------------------------
            CheckAdsConfig();

            // vungle test device id
            TORREREN_Helper.Instance.Add_AdsTestDeviceIDs("YOUR_VUNGLE_TEST_DEVICE_ID");
            // adcolony test device id
            TORREREN_Helper.Instance.Add_AdsTestDeviceIDs("YOUR_ADCOLONY_TEST_DEVICE_ID");
            
            // Vungle mediation extras carry one placement per platform; other platforms add the
            // extra with no placements set.
            VungleRewardedVideoMediationExtras t_vungle = new VungleRewardedVideoMediationExtras();
            if (Application.platform == RuntimePlatform.Android)
            {
                t_vungle.SetAllPlacements(new string[1] { "YOUR_VUNGLE_ANDROID_PLACEMENT_ID" });
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                t_vungle.SetAllPlacements(new string[1] { "YOUR_VUNGLE_IOS_PLACEMENT_ID" });
            }
            // The mediation extra is registered before the rewarded, interstitial and banner units
            // are initialised.
            TORREREN_Helper.Instance.Add_AdMobMediationExtra(t_vungle);
            TORREREN_Helper.Instance.Init_AdMobRewardAds("YOUR_ADMOB_REWARDED_AD_UNIT_ID", "YOUR_ADMOB_REWARDED_SUB_AD_UNIT_ID");
            TORREREN_Helper.Instance.Init_AdMobInterstitialAds("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID", "YOUR_ADMOB_INTERSTITIAL_SUB_AD_UNIT_ID");
            TORREREN_Helper.Instance.Init_AdMobBannerAds("YOUR_ADMOB_BANNER_AD_UNIT_ID", "YOUR_ADMOB_BANNER_SUB_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Bottom);

            // The save is loaded 0.1 seconds after helper initialisation finishes, so LoadGameData
            // always runs after the helper is ready.
            Invoke("LoadGameData", 0.1f);
        });
    }

    /// <summary>
    /// Fetches the remote config and, on success, replaces the more-game and interstitial spacing;
    /// keys that are absent keep their defaults of 3 and 2.
    /// </summary>
    void CheckAdsConfig()
    {
        TORREREN_Helper.Instance.NetRequestUrl("https://config.example/ToyFishRun/LIVE/config.json", null, (bool _result, object _dataDic) =>
        {
            if(_result)
            {
                var t_dic = _dataDic as Dictionary<string, object>;
                // int.Parse throws on a value that is not an integer, so the config values must be
                // whole numbers.
                if(t_dic.ContainsKey("moregame_turn"))
                {
                    Cnt_moreGameTurn = int.Parse(t_dic["moregame_turn"].ToString());
                }
                if(t_dic.ContainsKey("interad"))
                {
                    Cnt_InterAdsTurn = int.Parse(t_dic["interad"].ToString());
                }
            }
        });
    }
    
    //---------------------------------------

    void LoadGameData()
    {
        // sound lock test
        if(PlayerPrefs.GetInt("SOUND",0) > 0)
        {
            // A SOUND preference above 0 means the player muted sound with btn_soundOff, so the
            // volume starts at zero.
            AudioMgr.Instance.volume = 0;
        }

        // An existing save is read from the binary file under the key "UGDT"; the "as" cast yields
        // null if the stored object is of another type.
        if (TORREREN_Helper.Instance.ExistBinaryFile("UGDT"))
        {
            UserGameData = TORREREN_Helper.Instance.LoadBinaryData("UGDT") as AppDefine.UserData;
        }
        else
        {
            // new user
            UserGameData = new AppDefine.UserData();

            // A new user gets each wrapped counter created and zeroed, because later code reads
            // .Number on all four without null checks.
            UserGameData.Meter_Best = new AppDefine.Crypt_Float();
            UserGameData.Meter_Best.Number = 0f;

            UserGameData.UserCoin = new AppDefine.Crypt_Int();
            UserGameData.UserCoin.Number = 0;

            UserGameData.Meter_Total = new AppDefine.Crypt_Float();
            UserGameData.Meter_Total.Number = 0f;

            UserGameData.TotalCoin = new AppDefine.Crypt_Int();
            UserGameData.TotalCoin.Number = 0;

            // A new user owns fish F010 and names it "TOY FISH"; InitGame can always select from
            // this list because it is never empty afterwards.
            UserGameData.List_GotFishId.Add("F010");

            UserGameData.DIc_FishName.Add("F010", "TOY FISH");

            // Setting the leave time to now makes the 24-hour free-coin check in LoadFishPool fail
            // on first launch. The immediate save means the next launch takes the load branch.
            UserGameData.DateTime_Leave = DateTime.UtcNow;

            SaveUserGameData();
        }

        // meter_swim
        meter_swim = new AppDefine.Crypt_Float();
        // Created here once; InitGame only zeroes its Number, so this must run before the first
        // run starts.
        meter_swim.Number = 0;

        // ui update
        lbl_best.text = string.Format("{0:F2}M", UserGameData.Meter_Best.Number);
        lbl_meterBest.text = string.Format("BEST : {0:F2}M", UserGameData.Meter_Best.Number);
        lbl_loading.text = "LOADING";
        lbl_coin.text = UserGameData.UserCoin.Number.ToString();
        // The label shows how many coins are missing for a new fish, which costs 100: with 37
        // coins it reads 63 MORE COIN, and at 100 or more it reads GET.
        if(UserGameData.UserCoin.Number < 100)
        {
            lbl_moreCoin.text = string.Format("{0}\n<size=20>MORE COIN</size>", 100 - UserGameData.UserCoin.Number);
        }
        else
        {
            lbl_moreCoin.text = "GET";
        }
        // start game load fish pool
        StartCoroutine(LoadFishPool());
    }

    /// <summary>
    /// Writes the whole user object under "UGDT"; each change to coins, records or fish is
    /// persisted only when this is called.
    /// </summary>
    public void SaveUserGameData()
    {
        TORREREN_Helper.Instance.SaveBinaryFile(UserGameData, "UGDT");
    }

    /// <summary>
    /// Spreads the work of reparenting the startup fish over frames, animates the loading text,
    /// then holds the title until the policy is agreed and the daily bonus check has run.
    /// </summary>
    private IEnumerator LoadFishPool()
    {
        yield return new WaitForSeconds(0.1f);

        float Time_loadTextAni = 0.2f;

        // One fish moves per frame, and GetChild(0) is used because each move shrinks the child
        // list. The "false" argument keeps local values rather than world position.
        while (Trans_LoadFish.childCount > 0)
        {
            Trans_LoadFish.GetChild(0).SetParent(Trans_PoolFish, false);
            yield return null;

            Time_loadTextAni -= Time.deltaTime;
            if(Time_loadTextAni < 0)
            {
                // Cycles through four text states, one step every 0.2 seconds of frame time, until
                // the pool is filled.
                if(lbl_loading.text.Equals("LOADING"))
                {
                    lbl_loading.text = ".LOADING.";
                }
                else if (lbl_loading.text.Equals(".LOADING."))
                {
                    lbl_loading.text = "..LOADING..";
                }
                else if (lbl_loading.text.Equals("..LOADING.."))
                {
                    lbl_loading.text = "...LOADING...";
                }
                else
                {
                    lbl_loading.text = "LOADING";
                }
                Time_loadTextAni = 0.2f;
            }
        }

        yield return new WaitForSeconds(0.1f);
        lbl_loading.gameObject.SetActive(false);

        // Polls the agreement once a second; the title buttons stay hidden for as long as it is
        // not given.
        if(!TORREREN_Helper.Instance.IsAgree_PolicyTORREREN())
        {
            Obj_PanPrivacy.SetActive(true);
            // wait popup ...
            yield return new WaitForSeconds(1f);
            while(!TORREREN_Helper.Instance.IsAgree_PolicyTORREREN())
            {
                yield return new WaitForSeconds(1f);
            }

            Obj_PanPrivacy.SetActive(false);
            TORREREN_Helper.Instance.FA_LogEvent("Agree_Policy");
        }

        // The user id is sent to analytics only when the GameCenter login call reports success; a
        // failure leaves it unset.
        TORREREN_Helper.Instance.PPPlugin_LoginGameCenter((bool _result) =>
        {
            if(_result)
            {
                TORREREN_Helper.Instance.FA_SetUserId(TORREREN_Helper.Instance.PP_GuestID);
            }
        });


        // Hours since the leave time was last saved on exit or pause. Example: leaving for 30
        // hours gives 30.0, so the free-coin button replaces the title buttons, and
        // btn_getFreeCoin brings them back.
        double leaveTime = (DateTime.UtcNow - UserGameData.DateTime_Leave).TotalHours;

        if(leaveTime >= 24.0)
        {
            TORREREN_Helper.Instance.FA_LogEvent("Get_FreeCoin", "LeaveHour", leaveTime);
            PlayBestSound();
            Obj_BtnFreeCoin.SetActive(true);
        }
        else
        {
            Obj_PanTitleBtns.SetActive(true);
            Obj_BtnStart.SetActive(true);
        }
    }

    //--------------------------------------------------------------------------
    // React mouse and keybord input 
    //--------------------------------------------------------------------------

    void ClickedBackKey()
    {
        // The back key does nothing while the gacha naming panel or the loading text is shown.
        if(Obj_PanGacha.activeSelf || lbl_loading.gameObject.activeSelf)
        {
            return;
        }

        // Handles one layer per press, from the top: more-game popup, options, ad reward panel,
        // fish list, then the pause panel.
        if(TORREREN_Helper.Instance.isShowMoreGame)
        {
            TORREREN_Helper.Instance.Close_MoreGame();
        }
        else if(Obj_PanOption.activeSelf)
        {
            AudioMgr.Instance.PlaySFX(snd_btnClick);
            Obj_PanOption.SetActive(false);
        }
        else if(Obj_PanAdsCoin.activeSelf)
        {
            // Backing out of the reward panel still pays the 20-coin reward, the same as
            // btn_closeAdsCoin.
            AudioMgr.Instance.PlaySFX(snd_btnClick);
            GetAdsFreeCoin();
            Obj_BtnTitle.SetActive(true);
        }
        else if(Obj_PanSelectFish.activeSelf)
        {
            CloseFishSelect();
        }
        else if (!Obj_PanPause.activeSelf)
        {
            // The back key toggles only the Android pause panel, together with time scale 0 or 1;
            // Update skips gameplay while the panel is active.
            TORREREN_Helper.Instance.FA_LogEvent("Show_Pause");
            // show pause
            Obj_PanPause.SetActive(true);
            // 0 time PauseGame
            Time.timeScale = 0;
        }
        else
        {
            // Closing with the back key restores normal time, the same as btn_resume.
            Obj_PanPause.SetActive(false);
            Time.timeScale = 1;
        }
    }

    void GetAdsFreeCoin()
    {
        // The flash panel marks the reward; the coin label is refreshed in PlayCoinUpdateAndSound.
        Obj_PanFlash.SetActive(true);

        // Resetting the counter means at least four more runs must start before ShowGameOverUI can
        // offer the video again.
        Cnt_noAdsPlay = 0;
        UserGameData.TodayAdsView += 1;
        // Stored in local time, and ShowGameOverUI compares it against local time to require 5
        // minutes between rewards.
        UserGameData.DateTime_LastVideoView = System.DateTime.Now;

        // The ad reward adds 20 to both the spendable coins and the lifetime total used for the
        // leaderboard.
        UserGameData.UserCoin.Number += 20;
        UserGameData.TotalCoin.Number += 20;

        SaveUserGameData();

        PlayCoinUpdateAndSound();
        Obj_PanAdsCoin.SetActive(false);
    }

    /// <summary>
    /// Dispatches on the clicked button's GameObject name, so renaming a button in the scene
    /// silently disconnects it; every click plays the click sound first.
    /// </summary>
    public void BtnClicked(Button _btn)
    {
        AudioMgr.Instance.PlaySFX(snd_btnClick);

        if (_btn.name.Equals("btn_exit"))
        {
            // save leave time
            UserGameData.DateTime_Leave = System.DateTime.UtcNow;
            // The leave time is saved before quitting so that the next launch can measure the
            // 24-hour free-coin gap.
            SaveUserGameData();

            // local push alarm 1day
            TORREREN_Helper.Instance.SetLocalPush(1000 * 60 * 60 * 24, "Toy Fish Run", "Get free coins and get a new toy fish!", 0);

            // The notification above is set for 1000 × 60 × 60 × 24 = 86,400,000 ms, one day after
            // exit.
            TORREREN_Helper.Instance.FA_LogEvent("App_Close");
            Application.Quit();
        }
        else if (_btn.name.Equals("btn_pause"))
        {
            // show pause
            if(Application.platform == RuntimePlatform.Android)
            {
                // Android shows Obj_PanPause and other platforms show Obj_PanPauseIOS; Update
                // treats either one as paused.
                Obj_PanPause.SetActive(true);
            }
            else
            {
                Obj_PanPauseIOS.SetActive(true);
            }

            // 0 time PauseGame
            Time.timeScale = 0;
        }
        else if (_btn.name.Equals("btn_resume"))
        {
            // Both pause panels are hidden, whichever one was shown.
            Obj_PanPause.SetActive(false);
            Obj_PanPauseIOS.SetActive(false);

            Time.timeScale = 1;
        }
        else if(_btn.name.Equals("btn_getFreeCoin"))
        {
            // The daily bonus adds 99 spendable coins, but unlike the ad reward it does not add to
            // TotalCoin. Resetting the leave time starts the next 24-hour wait.
            Obj_PanFlash.SetActive(true);
            // Added here and saved right after, before the label refresh.
            UserGameData.UserCoin.Number += 99;
            UserGameData.DateTime_Leave = System.DateTime.UtcNow;
            SaveUserGameData();

            // After the bonus, the usual title buttons appear in place of the free-coin button.
            Obj_BtnFreeCoin.SetActive(false);

            PlayCoinUpdateAndSound();

            Obj_PanTitleBtns.SetActive(true);
            Obj_BtnStart.SetActive(true);
        }
        else if (_btn.name.Equals("btn_title"))
        {
            // gameover -> back title
            Obj_PanGameOver.SetActive(false);
            // Returns to the title screen and hides all three result buttons, since ShowGameOverUI
            // shows exactly one of them.
            Obj_PanTitle.SetActive(true);
            Obj_BtnGacha.SetActive(false);
            Obj_BtnAds.SetActive(false);
            Obj_BtnTitle.SetActive(false);
        }
        else if(_btn.name.Equals("btn_fish"))
        {
            // Only opens the list; CloseFishSelect and the back key close it.
            TORREREN_Helper.Instance.FA_LogEvent("Click_FishList");
            Obj_PanSelectFish.SetActive(true);
        }
        else if (_btn.name.Equals("btn_gacha"))
        {
            // gacha btn
            Obj_PanGameOver.SetActive(false);
            // The gacha button disappears at once so it cannot be pressed twice.
            Obj_BtnGacha.SetActive(false);
            string t_id = "F";
            // Random.Range on integers excludes the upper bound, so the order is 1 to 14 and the
            // appearance 0 to 2. Example: 3 and 1 format as "F031".
            int t_orderNum = UnityEngine.Random.Range(1, 15);
            int t_appearanceNum = UnityEngine.Random.Range(0, 3);

            t_id = string.Format("F{0:00}{1}", t_orderNum, t_appearanceNum);
            // Rolls again until the id is not owned and is not F020. ShowGameOverUI shows this
            // button only when AbleGetNewFish returns true.
            while (UserGameData.List_GotFishId.Contains(t_id) || t_id.Equals("F020"))
            {
                t_orderNum = UnityEngine.Random.Range(1, 15);
                t_appearanceNum = UnityEngine.Random.Range(0, 3);
                t_id = string.Format("F{0:00}{1}", t_orderNum, t_appearanceNum);
            }

            TORREREN_Helper.Instance.FA_LogEvent("Click_NewFishBtn", "Coin", UserGameData.UserCoin.Number);
            // The price of 100 coins is taken without a check here, relying on ShowGameOverUI
            // showing the button only at 100 coins or more; Gacha_GetFish saves the result.
            UserGameData.UserCoin.Number -= 100;

            TORREREN_Helper.Instance.FA_LogEvent("Get_NewFish", "FishID", t_id);
            // Adds and selects the fish, opens the naming panel and saves.
            Gacha_GetFish(t_id);

            // AC first ----------
            if(PlayerPrefs.GetInt("achievement_obtaining_first", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_OBTAINING_FIRST_ID", 100f))
            {
                // Once the unlock reports success, this flag stops further unlock calls, because
                // the && checks the flag before calling.
                PlayerPrefs.SetInt("achievement_obtaining_first", 1);
            }
            //---------------------
        }
        else if (_btn.name.Equals("btn_gachaEnd"))
        {
            // An empty name keeps the panel open; the name entered is stored for SelectFish, which
            // Gacha_GetFish set to the new fish.
            if(!string.IsNullOrEmpty(ipl_gachaFishName.text))
            {
                // change name
                UserGameData.DIc_FishName[UserGameData.SelectFish] = ipl_gachaFishName.text;

                // Saves the new name before the preview is destroyed and the title screen comes
                // back.
                SaveUserGameData();
                Obj_PanGacha.SetActive(false);
                // The preview instance created in Gacha_GetFish is destroyed and the reference
                // cleared so the next gacha makes a fresh one.
                Destroy(RectTrans_GachaFish.gameObject);
                RectTrans_GachaFish = null;

                Obj_PanGameOver.SetActive(false);
                Obj_PanTitle.SetActive(true);
                Obj_BtnGacha.SetActive(false);
                Obj_BtnAds.SetActive(false);
                Obj_BtnTitle.SetActive(false);
            }
        }
        else if(_btn.name.Equals("btn_ads"))
        {
            // Hides the offer so that it can be used only once per results screen.
            TORREREN_Helper.Instance.FA_LogEvent("View_VideoAds");
            Obj_BtnAds.SetActive(false);

            // The loading panel covers the screen until the ad callback reports back.
            Obj_PanLaoding.SetActive(true);

            // show video ads
            TORREREN_Helper.Instance.ShowRewardedAds((bool _complete) =>
            {
                // A completed video opens the reward panel, which pays out on close; a skipped or
                // failed one just shows the title button.
                Obj_PanLaoding.SetActive(false);

                if(_complete)
                {
                    Obj_PanAdsCoin.SetActive(true);
                }
                else
                {
                    Obj_BtnTitle.SetActive(true);
                }
            });
        }
        else if(_btn.name.Equals("btn_closeAdsCoin"))
        {
            GetAdsFreeCoin();
            Obj_BtnTitle.SetActive(true);
        }
        else if(_btn.name.Equals("btn_continue"))
        {
            // The continue offer is taken: the panel closes at once.
            TORREREN_Helper.Instance.FA_LogEvent("View_ContinueVideoAds");
            Obj_PanContinue.SetActive(false);
            // Stops the 4-second fallback set by ShowContinue so the results screen does not
            // appear over the video.
            CancelInvoke("ShowGameOverUI");
            // Marks the one continue of this run, so a second death goes straight to results.
            isContinue = true;

            Obj_PanLaoding.SetActive(true);

            // A completed video restarts the run at its current distance through GameContinue;
            // otherwise the results screen shows.
            TORREREN_Helper.Instance.ShowRewardedAds((bool _complete) =>
            {
                Obj_PanLaoding.SetActive(false);

                if(_complete)
                {
                    GameContinue();
                }
                else
                {
                    ShowGameOverUI();
                }
            });
        }
        else if(_btn.name.Equals("btn_set"))
        {
            Obj_PanOption.SetActive(true);
        }
        else if (_btn.name.Equals("btn_closeOption"))
        {
            TORREREN_Helper.Instance.FA_LogEvent("Click_SetBtn");
            Obj_PanOption.SetActive(false);
        }
        else if (_btn.name.Equals("btn_soundOff"))
        {
            TORREREN_Helper.Instance.FA_LogEvent("Click_SoundOffBtn");
            Obj_BtnSoundOn.SetActive(true);
            Obj_BtnSoundOff.SetActive(false);
            // Stores 1 under SOUND, which LoadGameData reads at the next launch to start muted.
            PlayerPrefs.SetInt("SOUND",1);
            // Muting is done through AudioMgr's volume, so it covers every PlaySFX call in this
            // class.
            AudioMgr.Instance.volume = 0;
        }
        else if (_btn.name.Equals("btn_soundOn"))
        {
            Obj_BtnSoundOn.SetActive(false);
            Obj_BtnSoundOff.SetActive(true);
            // Clears the stored mute so the next launch starts with sound.
            PlayerPrefs.SetInt("SOUND",0);
            AudioMgr.Instance.volume = 1;
        }
        else if(_btn.name.Equals("btn_review"))
        {
            // Opens the store page for the current platform: Android uses its market link and
            // every other platform uses the App Store link.
            TORREREN_Helper.Instance.FA_LogEvent("Click_LikeBtn");
            if(Application.platform == RuntimePlatform.Android)
            {
                Application.OpenURL("market://details?id=com.obberex.toyfishrun");
            }
            else
            {
                Application.OpenURL("itms-apps://itunes.apple.com/kr/app/apple-store/idYOUR_APPSTORE_APP_ID");
            }
        }
        else if(_btn.name.Equals("btn_leader"))
        {
            TORREREN_Helper.Instance.FA_LogEvent("Click_LeaderBoardBtn");
            // An empty string is passed as the leaderboard id.
            TORREREN_Helper.Instance.GPGS_AGC_ShowLeaderboardUI(string.Empty);
        }
        else if(_btn.name.Equals("btn_achiev"))
        {
            TORREREN_Helper.Instance.FA_LogEvent("Click_AchievBtn");
            // Opens the achievements screen; unlocking happens elsewhere in CheckAchievement,
            // Gacha_GetFish, OverlapFever and btn_gacha.
            TORREREN_Helper.Instance.GPGS_AGC_ShowAchievementUI();
        }
    }

    /// <summary>
    /// Adds a fish to the collection, selects it and saves, unlocks the achievements tied to it,
    /// then shows a preview with a name field. It is also public, so the id must not already be
    /// owned, because Dictionary.Add throws on a duplicate key.
    /// </summary>
    public void Gacha_GetFish(string _fishId)
    {
        UserGameData.List_GotFishId.Add(_fishId);

        // The default name drops the leading F: "F031" becomes "TOY031".
        string t_name = string.Format("TOY{0}", _fishId.Substring(1));
        UserGameData.DIc_FishName.Add(_fishId, t_name);
        // The new fish becomes the selected fish for the next run and is the key that btn_gachaEnd
        // renames.
        UserGameData.SelectFish = _fishId;

        // Saves the owned list, the name and the coins taken in btn_gacha together.
        SaveUserGameData();

        // AC -------------------------
        // achievement_surprise_gift
        if(_fishId.Equals("F020") && PlayerPrefs.GetInt("achievement_surprise_gift", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_SURPRISE_GIFT_ID", 100f))
        {
            // Each achievement uses the same pattern: a PlayerPrefs flag, checked first, stops
            // repeat unlock calls, and the flag is set only after the unlock reports success, so a
            // failed unlock is tried again next time.
            PlayerPrefs.SetInt("achievement_surprise_gift", 1);
        }
        // achievement_sea_monster
        if(_fishId.StartsWith("F08") && PlayerPrefs.GetInt("achievement_sea_monster", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_SEA_MONSTER_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_sea_monster", 1);
        }
        // achievement_unique_tastes_2
        if(_fishId.StartsWith("F15") && PlayerPrefs.GetInt("achievement_unique_tastes_2", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_UNIQUE_TASTES_2_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_unique_tastes_2", 1);
        }
        // achievement_god_of_the_sea
        if(UserGameData.List_GotFishId.Count == 45 && PlayerPrefs.GetInt("achievement_god_of_the_sea", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_GOD_OF_THE_SEA_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_god_of_the_sea", 1);
        }
        //-------------------------

        GameObject t_obj = Instantiate(Resources.Load(string.Format("Prefabs/ui_fish/{0}", _fishId)) as GameObject);
        // The preview prefab is loaded from Resources at "Prefabs/ui_fish/" plus the id and placed
        // under the gacha panel without keeping its world position.
        RectTrans_GachaFish = t_obj.transform as RectTransform;
        RectTrans_GachaFish.SetParent(RectTrans_PanGachaFish, false);

        ipl_gachaFishName.text = t_name;
        Obj_PanGacha.SetActive(true);

        // Staged reveal: the coin label and coin sound after 0.1 s, a fanfare after 1.5 s, and
        // focus on the name field after 3.6 s. Invoke calls these methods by name, so renaming
        // them breaks the calls.
        Invoke("PlayCoinUpdateAndSound", 0.1f);
        Invoke("PlayAchievSound", 1.5f);
        Invoke("GachaName_ActivateInputField", 3.6f);
    }

    //--------------------------------------------------
    // Game Btn/Event
    //--------------------------------------------------

    public void BtnClick_Start()
    {
        // Clears the title and results UI, shows the distance label and starts a new run.
        TORREREN_Helper.Instance.FA_LogEvent("Click_Play");

        AudioMgr.Instance.PlaySFX(snd_btnClick);

        Obj_PanGameOver.SetActive(false);
        Obj_BtnGacha.SetActive(false);
        Obj_BtnAds.SetActive(false);
        Obj_BtnTitle.SetActive(false);
        Obj_PanTitle.SetActive(false);
        lbl_meter.gameObject.SetActive(true);
        // InitGame resets the run state and starts PlayGameStart, which turns on isGameStart after
        // the intro animation.
        InitGame();
    }

    /// <summary>
    /// Called when the catcher animation ends under the continue conditions.
    /// </summary>
    void ShowContinue()
    {
        // The first death of a run shows the continue offer, and a run that has already used it
        // goes straight to results.
        if(!isContinue)
        {
            TORREREN_Helper.Instance.FA_LogEvent("Show_ContinueBtn");
            Obj_PanContinue.SetActive(true);

            // If btn_continue is not pressed within 4 seconds, the results screen appears;
            // btn_continue cancels this Invoke.
            Invoke("PlayBestSound", 0.3f);
            Invoke("ShowGameOverUI", 4f);
        }
        else
        {
            // The second death in a run skips the offer.
            ShowGameOverUI();
        }
    }

    /// <summary>
    /// Records the run, updates the leaderboards and achievements, chooses the single follow-up
    /// button, and may queue a review request, a more-game popup or an interstitial.
    /// </summary>
    void ShowGameOverUI()
    {
        // The continue panel is hidden here too, because the 4-second fallback from ShowContinue
        // also ends up in this method.
        Obj_PanContinue.SetActive(false);
        lbl_meter.gameObject.SetActive(false);
        Obj_NewRecord.SetActive(false);
        // Shows the run distance with two decimal places, e.g. 57.834 shows as 57.83M.
        lbl_record.text = string.Format("{0:F2}M", meter_swim.Number);

        bool t_review = false;

        // The best is updated only here, so during the run and in the catcher callback Meter_Best
        // still holds the previous record.
        if(meter_swim.Number > UserGameData.Meter_Best.Number)
        {
            // fire new record effect
            UserGameData.Meter_Best.Number = meter_swim.Number;
            // Marks the new best on the results screen and updates the title label.
            Obj_ResultBestNew.SetActive(true);
            lbl_best.text = string.Format("{0:F2}M", UserGameData.Meter_Best.Number);
            // The long cast drops the fraction, so 57.83 m is sent as 57.
            TORREREN_Helper.Instance.GPGS_AGC_SendLeaderboardScore((long)UserGameData.Meter_Best.Number, "YOUR_LEADERBOARD_MAX_RANGE_ID");

            // at iOS - 50m play, show request review when new best
            if(meter_swim.Number > 50f && Application.platform == RuntimePlatform.IPhonePlayer && PlayerPrefs.GetInt("REVIEW", 0) == 0)
            {
                // The review is requested at most once: the REVIEW preference is set when it
                // fires, and it needs iOS, a new best and over 50 m.
                t_review = true;
            }
        }

        // Adds this run to the lifetime distance and play count, then saves everything, including
        // the best set above.
        UserGameData.Meter_Total.Number += meter_swim.Number;
        UserGameData.TotalPlay++;
        SaveUserGameData();

        // Lifetime distance and lifetime coins go to two more leaderboards after every run.
        TORREREN_Helper.Instance.GPGS_AGC_SendLeaderboardScore((long)UserGameData.Meter_Total.Number, "YOUR_LEADERBOARD_CUMULATIVE_SCALE_ID");
        TORREREN_Helper.Instance.GPGS_AGC_SendLeaderboardScore(UserGameData.TotalCoin.Number, "YOUR_LEADERBOARD_TOTAL_SCORE_ID");

        // AC -------------------------
        CheckAchievement();
        // ----------------------------

        TORREREN_Helper.Instance.FA_LogEvent("Play_GetCoin", "Coin", nowGetCoin);
        TORREREN_Helper.Instance.FA_LogEvent("Play_GetFever", "Fever", nowGetFever);

        // check Gacha, Ads
        if(UserGameData.UserCoin.Number >= 100 && AbleGetNewFish())
        {
            // Priority is gacha first (100 coins and a fish left to win), then the video offer,
            // then the title button, so exactly one result button shows.
            TORREREN_Helper.Instance.FA_LogEvent("Show_NewFishBtn");
            Obj_BtnGacha.SetActive(true);
            Invoke("PlayBestSound", 0.5f);
        }
	    else if(TORREREN_Helper.Instance.isVideoAdsAble && Cnt_noAdsPlay > 3 && UserGameData.TodayAdsView < 10 && System.DateTime.Compare(System.DateTime.Now, UserGameData.DateTime_LastVideoView.AddMinutes(5)) > 0)
        {
            // The video offer needs ads ready, more than 3 runs since the last reward, fewer than
            // 10 views counted and 5 minutes since the last view. Example: last view at 12:00 and
            // now 12:04, so Compare returns ≤ 0 and no offer is made.
            TORREREN_Helper.Instance.FA_LogEvent("Show_VideoAdsBtn");
            Obj_BtnAds.SetActive(true);
            Invoke("PlayCoinSound", 0.5f);
        }
	    else
        {
            // The fallback when neither the gacha nor the video offer applies.
            Obj_BtnTitle.SetActive(true);
        }

	    // at iOS - 50m play, show request review when new best, once only
        if(t_review)
        {
            // Set before the request so the review never comes up again.
            PlayerPrefs.SetInt("REVIEW", 1);
            NativeReviewRequest.RequestReview();
        }
	    else if(CntPlay > 0 && CntPlay % Cnt_moreGameTurn == 0 && TORREREN_Helper.Instance.isLoadedMoreGame)
        {
            // The more-game popup takes priority over interstitials. Example: with spacings 3 and
            // 2, CntPlay 6 shows the popup, while CntPlay 4 (4 % 3 = 1, 4 % 2 = 0) shows an
            // interstitial.
            Invoke("ShowMoreGame", 1.0f);
        }
        else if(CntPlay > 0 && CntPlay  % Cnt_InterAdsTurn == 0 && TORREREN_Helper.Instance.isViewInterAdsAble)
        {
            // Checked only when neither the review nor the popup was chosen, so a run count that
            // suits both gets only the popup.
            Invoke("ShowInterAds", 0.5f);
        }

        // The pause button is hidden on the results screen; PlayGameStart shows it again.
        Obj_BtnPause.SetActive(false);
        Obj_PanGameOver.SetActive(true);
    }

    /// <summary>
    /// Invoked by name from ShowGameOverUI; logs the event and then opens the popup.
    /// </summary>
    void ShowMoreGame()
    {
        TORREREN_Helper.Instance.FA_LogEvent("View_MoreGame");
        TORREREN_Helper.Instance.ShowPopup_MoreGame();
    }

    /// <summary>
    /// Invoked by name from ShowGameOverUI after half a second.
    /// </summary>
    void ShowInterAds()
    {
        TORREREN_Helper.Instance.FA_LogEvent("View_InterAds");
        TORREREN_Helper.Instance.ShowInterAds();
    }

    /// <summary>
    /// Public sound hooks; several are also called by name through Invoke, so their names must stay
    /// as they are.
    /// </summary>
    public void PlayCoinSound()
    {
        AudioMgr.Instance.PlaySFX(snd_coin);
    }

    /// <summary>
    /// Also used as the alert sound for the free-coin button, the continue offer and the gacha
    /// button.
    /// </summary>
    public void PlayBestSound()
    {
        AudioMgr.Instance.PlaySFX(snd_newBest);
    }

    /// <summary>
    /// Plays the start clip; Gacha_GetFish uses it for the reveal.
    /// </summary>
    public void PlayAchievSound()
    {
        AudioMgr.Instance.PlaySFX(snd_start);
    }

    /// <summary>
    /// Public entry for buttons that play the click without going through BtnClicked.
    /// </summary>
    public void PlayClickSound()
    {
        AudioMgr.Instance.PlaySFX(snd_btnClick);
    }

    /// <summary>
    /// Uses the same label rule as LoadGameData and OverlapCoin: shortfall to 100, or GET at 100
    /// and above.
    /// </summary>
    void PlayCoinUpdateAndSound()
    {
        AudioMgr.Instance.PlaySFX(snd_coin);
        lbl_coin.text = UserGameData.UserCoin.Number.ToString();
        if (UserGameData.UserCoin.Number < 100)
        {
            lbl_moreCoin.text = string.Format("{0}\n<size=20>MORE COIN</size>", 100 - UserGameData.UserCoin.Number);
        }
        else
        {
            lbl_moreCoin.text = "GET";
        }
    }

    /// <summary>
    /// Invoked after the gacha reveal so the name field gets keyboard focus once the animation has
    /// played.
    /// </summary>
    void GachaName_ActivateInputField()
    {
        ipl_gachaFishName.ActivateInputField();
        ipl_gachaFishName.Select();
    }

    /// <summary>
    /// Shared by the back key and the close button of the fish list.
    /// </summary>
    public void CloseFishSelect()
    {
        AudioMgr.Instance.PlaySFX(snd_btnClick);
        Obj_PanSelectFish.SetActive(false);
    }

    //---------------------------

    bool AbleGetNewFish()
    {
        // Up to 39 owned fish always allow another. From 40 to 44, F020 and F15x ids are left out
        // of the count and a result under 41 allows one more. At 45 or more it refuses.
        int t_cntGot = UserGameData.List_GotFishId.Count;
        // Example: 42 owned including F020 and one F15x leaves 40 after filtering, which allows a
        // draw; 42 owned without those leaves 42, which does not.
        if(t_cntGot < 45)
        {
            // Below 40 the list cannot reach 41 even before filtering, so no scan is needed.
            if (t_cntGot < 40)
            {
                return true;
            }
            else
            {
                // only allow one of rare 5-10 -------
                List<string> t_rareAlready = new List<string>();

                // The count is read once, which is safe because the list does not change inside
                // this loop.
                for (int i = 0, cnt = UserGameData.List_GotFishId.Count; i < cnt; i++)
                {
                    // F020 and every F15x id are skipped, so they do not count toward the 41
                    // limit.
                    if(UserGameData.List_GotFishId[i].Equals("F020") || UserGameData.List_GotFishId[i].StartsWith("F15"))
                    {
                        continue;
                    }

                    t_rareAlready.Add(UserGameData.List_GotFishId[i]);
                }

                // Only the filtered count decides the answer at 40 to 44 fish.
                if(t_rareAlready.Count < 41)
                {
                    return true;
                }
            }
        }
        // Also reached with 45 or more fish, where the god_of_the_sea achievement in Gacha_GetFish
        // applies.
        return false;
    }

    //------------------------------------------------
    // save when application pause, resume
    //------------------------------------------------

    void OnApplicationPause(bool pause)
    {
        // Going to the background saves the leave time, if the save is loaded, and schedules a
        // notification one day later. Returning cancels it and, mid-run, shows the pause panel.
        if(pause)
        {
            // save leave time, once the save has been read
            if (UserGameData != null)
            {
                // Saving the leave time on every background switch means the 24-hour free-coin
                // wait counts from the last time the app went to the background, not only from a
                // normal exit.
                UserGameData.DateTime_Leave = System.DateTime.UtcNow;
                SaveUserGameData();
            }

            // local push alarm 1day
            TORREREN_Helper.Instance.SetLocalPush(1000 * 60 * 60 * 24, "Toy Fish Run", "Get free coins and get a new toy fish!", 0);
        }
        else
        {
            // Clears the notification with id 0 that was scheduled when the app went to the
            // background.
            TORREREN_Helper.Instance.CancelLocalPush(0);

            // Only an active run is paused on return; menus and the results screen are left as
            // they were.
            if (isGameStart && !isGameOver)
            {
                // show pause
                if(Application.platform == RuntimePlatform.Android)
                {
                    Obj_PanPause.SetActive(true);
                }
                else
                {
                    Obj_PanPauseIOS.SetActive(true);
                }
                // 0 time PauseGame
                Time.timeScale = 0;
            }
        }
    }

    //-------------------

    void CheckAchievement()
    {
        // Play-count achievements at 10, 50 and 100 total runs. TotalPlay was already increased by
        // ShowGameOverUI, which calls this method.
        if(UserGameData.TotalPlay >= 10 && PlayerPrefs.GetInt("achievement_challenger_1", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_CHALLENGER_1_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_challenger_1", 1);
        }

        if (UserGameData.TotalPlay >= 50 && PlayerPrefs.GetInt("achievement_challenger_2", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_CHALLENGER_2_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_challenger_2", 1);
        }

        if (UserGameData.TotalPlay >= 100 && PlayerPrefs.GetInt("achievement_challenger_3", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_CHALLENGER_3_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_challenger_3", 1);
        }

        // This one needs the current run's fish to be an F08x id and a distance of at least 50 m;
        // CtrPlayerFish is still the fish of the run that just ended.
        if(CtrPlayerFish.FishID.StartsWith("F08")&& meter_swim.Number >= 50f && PlayerPrefs.GetInt("achievement_unique_tastes_1", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_UNIQUE_TASTES_1_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_unique_tastes_1", 1);
        }

        // Distance achievements at 10, 30, 50, 100, 200, 300, 500 and 1000 m. One long run can
        // unlock several of them in one call, since each check is separate.
        if(meter_swim.Number >= 10f && PlayerPrefs.GetInt("achievement_keep_going_1", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_KEEP_GOING_1_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_keep_going_1", 1);
        }

        if (meter_swim.Number >= 30f && PlayerPrefs.GetInt("achievement_keep_going_2", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_KEEP_GOING_2_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_keep_going_2", 1);
        }

        if(meter_swim.Number >= 50f && PlayerPrefs.GetInt("achievement_keep_going_3", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_KEEP_GOING_3_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_keep_going_3", 1);
        }

        if (meter_swim.Number >= 100f && PlayerPrefs.GetInt("achievement_keep_going_4", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_KEEP_GOING_4_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_keep_going_4", 1);
        }

        if (meter_swim.Number >= 200f && PlayerPrefs.GetInt("achievement_keep_going_5", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_KEEP_GOING_5_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_keep_going_5", 1);
        }

        if (meter_swim.Number >= 300f && PlayerPrefs.GetInt("achievement_keep_going_6", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_KEEP_GOING_6_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_keep_going_6", 1);
        }

        if (meter_swim.Number >= 500f && PlayerPrefs.GetInt("achievement_keep_going_7", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_KEEP_GOING_7_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_keep_going_7", 1);
        }

        if (meter_swim.Number >= 1000f && PlayerPrefs.GetInt("achievement_keep_going_8", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_KEEP_GOING_8_ID", 100f))
        {
            PlayerPrefs.SetInt("achievement_keep_going_8", 1);
        }
    }

    //--------------------------------------------------------------------------
    // Dev
    //--------------------------------------------------------------------------

    public void DevAdsBtnClicked(Button _btn)
    {
        if (_btn.name.Equals("btn_closeDevInterAds"))
        {
            Dev_InterAds.SetActive(false);
        }
        else if (_btn.name.Equals("btn_closeDevVideoAds"))
        {
            // After the panel is hidden, isContinue tells the continue video apart from the coin
            // video.
            Dev_VideoAds.SetActive(false);

            // isContinue is set in btn_continue before the ad is shown, so it identifies the
            // continue video here.
            if (isContinue)
            {
                GameContinue();
            }
            else
            {
                Obj_PanAdsCoin.SetActive(true);
            }
        }
    }

    //--------------------------------------------------------------------------
    // Update
    //--------------------------------------------------------------------------

    // Update is called once per frame
    void Update ()
    {
        // Escape is the Android back key; it is handled even when no run is active or the game is
        // paused.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            ClickedBackKey();
        }

        // Gameplay stops before the intro ends or while either pause panel is shown, which also
        // stops the slow-motion countdown and the missile timer.
        if (!isGameStart || Obj_PanPause.activeSelf || Obj_PanPauseIOS.activeSelf)
        {
            return;
        }

        // Time.deltaTime is scaled time, so every movement below slows down together during the
        // 0.01 hit slow motion.
        float t_dTime = Time.deltaTime;
        float t_meterdTime = t_dTime;

        // Fever triples distance gain: a 0.02 s frame adds 0.06 m instead of 0.02 m.
        if(isFever)
        {
            t_meterdTime *= 3;
        }

        //-----------------------------------------------

        if (Time.timeScale < 0.1f)
        {
            // The slow-motion countdown also runs on scaled time. At a time scale of 0.01 and 50
            // fps, 0.02 of countdown takes 100 frames, about 2 real seconds, before
            // ResumeOverlapTime runs.
            Time_OverlapResume -= t_dTime;
            if(Time_OverlapResume <= 0f)
            {
                ResumeOverlapTime();
            }
        }

        // The missile timer keeps counting even after game over; SpawnFish is what reads and
        // resets it.
        Time_MissileFishSpwanTerm -= t_dTime;

        //-----------------------------------------------

        if (!isGameOver)
        {
            //---------------------------------------
            // move wave

            if ((Trans_Wave.position.x - speed_Fish * t_dTime) < -144f)
            {
                // Wraps the wave. Example: at x -143 with a step of 2, -145 becomes -1, which
                // keeps the sprite moving seamlessly.
                Trans_Wave.position = new Vector3(Trans_Wave.position.x - speed_Fish * t_dTime + 144f, Trans_Wave.position.y, Trans_Wave.position.z);
            }
            else
            {
                // The normal scroll step, at the same speed as land objects and bonuses.
                Trans_Wave.position = new Vector3(Trans_Wave.position.x - speed_Fish * t_dTime, Trans_Wave.position.y, Trans_Wave.position.z);
            }

            //-------------------------------------

            int t_max = Trans_NodeLandObj.childCount - 1;
            // The loop runs backwards because SetParent removes the child from this node and
            // shifts the indexes of the later ones.
            for (int i = t_max; i >= 0; --i)
            {
                // Past x -60 a land object goes back to its pool, chosen by name prefix. Objects
                // with other names stop there but stay in the node.
                if (Trans_NodeLandObj.GetChild(i).position.x < -60f)
                {
                    if (Trans_NodeLandObj.GetChild(i).name.StartsWith("Rock"))
                    {
                        Trans_NodeLandObj.GetChild(i).SetParent(Trans_PoolRock);
                    }
                    else if (Trans_NodeLandObj.GetChild(i).name.StartsWith("Plants"))
                    {
                        Trans_NodeLandObj.GetChild(i).SetParent(Trans_PoolPlants);
                    }
                }
                else
                {
                    // Land objects move at the full world scroll speed.
                    Trans_NodeLandObj.GetChild(i).Translate(new Vector3(-speed_Fish * t_dTime, 0, 0));
                }
            }

            //-------------------------------------

            int t_maxSkyObj = Trans_NodeSkyObj.childCount - 1;
            // The same backward loop as above, for the sky node.
            for (int i = t_maxSkyObj; i >= 0; --i)
            {
                // Sky objects are recycled when they leave on the left or have been deactivated.
                if (Trans_NodeSkyObj.GetChild(i).position.x < -60f || !Trans_NodeSkyObj.GetChild(i).gameObject.activeSelf)
                {
                    if (Trans_NodeSkyObj.GetChild(i).name.StartsWith("Cloud"))
                    {
                        Trans_NodeSkyObj.GetChild(i).SetParent(Trans_PoolCloud);
                    }
                    else if(Trans_NodeSkyObj.GetChild(i).name.StartsWith("Star"))
                    {
                        Trans_NodeSkyObj.GetChild(i).SetParent(Trans_PoolStar);
                    }
                }
                else
                {
                    // Sky objects move at half the scroll speed, which gives the parallax.
                    Trans_NodeSkyObj.GetChild(i).Translate(new Vector3(-speed_Fish * 0.5f * t_dTime, 0, 0));
                }
            }

            //-------------------------------------

            int t_maxBonus = Trans_NodeBonus.childCount - 1;
            // Coins and the fever bubble share this node and go back to their own pools by name
            // prefix.
            for (int i = t_maxBonus; i >= 0; --i)
            {
                // Deactivated bonuses are recycled even while still on screen.
                if (Trans_NodeBonus.GetChild(i).position.x < -60f || !Trans_NodeBonus.GetChild(i).gameObject.activeSelf)
                {
                    if (Trans_NodeBonus.GetChild(i).name.StartsWith("Coin"))
                    {
                        Trans_NodeBonus.GetChild(i).SetParent(Trans_PoolCoin);
                    }
                    else if(Trans_NodeBonus.GetChild(i).name.StartsWith("Fever"))
                    {
                        Trans_NodeBonus.GetChild(i).SetParent(Trans_PoolFever);
                    }
                }
                else
                {
                    // Bonuses move at the full scroll speed so they meet the fish like the terrain
                    // does.
                    Trans_NodeBonus.GetChild(i).Translate(new Vector3(-speed_Fish * t_dTime, 0, 0));
                }
            }
        }

        //--------------------------------------------------
        // swim main fish updrown

        if ((Input.GetMouseButtonDown(0) && !IsTouchOn))
        {
            // A latch for the tap: it stays true until CheckTapMove clears it, so a tap is seen
            // even when the press frame and the movement frame differ.
            IsTouchOn = true;
        }

        // Fish movement, distance and the death check run only until GameOver sets isGameOver.
        if (!isGameOver)
        {
            // After a hit, the tap controls stop and only the hit tween moves the fish.
            if (!isDeadMoveLockFish)
            {
                CheckTapMove(t_dTime);
            }
            else
            {
                // The hit bubble drifts left at the minimum swim speed while it is shown.
                if(Trans_HitBubble.gameObject.activeSelf)
                {
                    Trans_HitBubble.Translate(new Vector3(-speed_SwimMin * t_dTime, 0, 0));
                }
            }

            //---------------------------------

            meter_swim.Number += t_meterdTime;
            // Distance grows by one metre per second of scaled time, or three during fever.
            lbl_meter.text = string.Format("{0:F2}<size=30>m</size>", meter_swim.Number);

            // The flag appears once per approach, when the run comes within 5 m of a best above 5
            // m, outside fever. It is placed speed_Fish × (metres left) ahead: best 40, current 36
            // and speed 45 put it 180 units ahead, and it reaches the fish 4 s later, just as the
            // distance hits 40.
            if (!isFever && UserGameData.Meter_Best.Number > 5f && !Trans_FlagBest.gameObject.activeSelf && meter_swim.Number >= (UserGameData.Meter_Best.Number - 5f) && meter_swim.Number < UserGameData.Meter_Best.Number)
            {
                Trans_FlagBest.gameObject.SetActive(true);
                Trans_FlagBest.position = new Vector3(Trans_Fish.position.x + (speed_Fish) * (UserGameData.Meter_Best.Number - meter_swim.Number), Trans_FlagBest.position.y, Trans_FlagBest.position.z);
            }
            else if(Trans_FlagBest.gameObject.activeSelf)
            {
                // Past x -60 the flag is hidden; otherwise it scrolls with the world.
                if(Trans_FlagBest.position.x < -60f)
                {
                    Trans_FlagBest.gameObject.SetActive(false);
                }
                else
                {
                    Trans_FlagBest.Translate(new Vector3(-speed_Fish * t_dTime, 0, 0));
                }
            }

            // The best label follows the run as soon as the distance passes the stored best.
            if (meter_swim.Number > UserGameData.Meter_Best.Number)
            {
                lbl_meterBest.text = string.Format("BEST : {0:F2}M", meter_swim.Number);

                // The new-record cue plays once per run and not at all for a player whose best is
                // still 0.
                if (!Obj_NewRecord.activeSelf && UserGameData.Meter_Best.Number > 0)
                {
                    AudioMgr.Instance.PlaySFX(snd_newBest);
                    Obj_NewRecord.SetActive(true);
                }
            }

            //-----------------------------------
            // check gameover line

            if (Trans_Fish.position.y > Trans_DeadLineTop.position.y)
            {
                // Crossing the top line ends the run; GameOver stops the spawn chains and counts
                // the run.
                GameOver();

                // Stops the hit tween so it does not keep moving the fish against the catcher.
                if (Seq_HitFish != null)
                {
                    Seq_HitFish.Kill();
                }

                // The fish is levelled so the catcher animation starts from a known pose.
                CtrPlayerFish.SetVisibleSwimEffect(false);
                Trans_Fish.localRotation = Quaternion.Euler(0, 0, 0);

                // Catcher animation: 0.2 s to the fish, a punch of the world scale with the plop
                // and catch sound, a 1 s pause, the fish parented to the catcher, then 0.4 s off
                // to (-80, 80).
                Sequence t_seq = DOTween.Sequence();
                // The catcher moves to just left of and above the fish at z -5.
                t_seq.Append(Trans_Catcher.DOMove(new Vector3(Trans_Fish.transform.position.x - 4f, Trans_Fish.transform.position.y + 5f, -5), 0.2f));
                t_seq.Join(Trans_Catcher.DOLocalRotate(new Vector3(0, 0, 0), 0.2f));

                // The OnComplete places the plop 5 units left of the fish and plays the catch
                // sound once the punch ends.
                t_seq.Join(Trans_NodeWorld.DOPunchScale(Vector3.one * 1.05f, 0.1f, 10, 1f).SetDelay(0.1f).OnComplete(delegate ()
                {
                    Trans_EffPlop.position = new Vector3(Trans_Fish.position.x - 5f, Trans_EffPlop.position.y, Trans_EffPlop.position.z);
                    Trans_EffPlop.gameObject.SetActive(true);

                    AudioMgr.Instance.PlaySFX(snd_catch);
                }));


                // Parenting the fish to the catcher makes it leave the screen together with the
                // catcher in the next step.
                t_seq.Append(Trans_NodeWorld.DOScale(Vector3.one, 0.1f).SetDelay(1f).OnComplete(delegate ()
                {
                    Trans_Fish.SetParent(Trans_Catcher);

                    AudioMgr.Instance.PlaySFX(snd_dead);
                }));
                // The final step ends off-screen at the top left, the same place PlayGameStart
                // does not reset; PlayGameStart parks the catcher at the top right before the next
                // run.
                t_seq.Append(Trans_Catcher.DOMove(new Vector3(-80f, 80f, -5f), 0.4f));
                t_seq.Join(Trans_Catcher.DOLocalRotate(new Vector3(0, 0, -40f), 0.4f).OnComplete(delegate ()
                {
                    // The continue offer needs a rewarded video ready and a distance over 40 m
                    // that is still below the previous best; Meter_Best is not yet updated at this
                    // point.
                    if(TORREREN_Helper.Instance.isVideoAdsAble && meter_swim.Number > 40f && meter_swim.Number < UserGameData.Meter_Best.Number)
                    {
                        ShowContinue();
                    }
                    else
                    {
                        ShowGameOverUI();
                    }
                }));
            }
        }

        //----------------------------------------------------
        MoveOtherFish(t_dTime);
    }

    /// <summary>
    /// Resets the run state, returns the previous run's fish and coins to their pools, picks the
    /// player fish, may change the background, then starts the intro coroutine.
    /// </summary>
    void InitGame()
    {
        // The banner shows only if it has finished loading.
        if(TORREREN_Helper.Instance.isBannerLoaded)
        {
            TORREREN_Helper.Instance.SetVisibleBannerAds(true);
        }

        // The missile timer starts at its full base value each run.
        Time_MissileFishSpwanTerm = Time_MissileFishSpwanTermSet;

        // Every run flag is cleared together, including isContinue, so each run can use the
        // continue offer once.
        isGameStart = isGameOver = isDeadMoveLockFish = IsTouchOn = isFever = isContinue = false;
        isChangeUpDown = false;

        nowGetCoin = 0;
        nowGetFever = 0;


        meter_swim.Number = 0;
        lbl_meter.text = "0<size=30>m</size>";
        Trans_FlagBest.gameObject.SetActive(false);

        Obj_ResultBestNew.SetActive(false);

        //---------------------------
        // pool
        Cnt_noAdsPlay++;

        // The previous player fish goes back to the pool with its player state removed, so
        // GetCtrFish can hand it out again, including as an enemy.
        if (CtrPlayerFish != null)
        {
            // Must come before the fish is pooled and the references cleared.
            CtrPlayerFish.SetNonePlayerFish();
            Trans_Fish.SetParent(Trans_PoolFish);
            Trans_Fish.localRotation = Quaternion.Euler(0, 0, 0);

            CtrPlayerFish = null;
            Trans_Fish = null;
        }

        // Backward loop because each SetParent removes a child from this node.
        int t_maxFish = Trans_NodeFish.childCount - 1;
        for (int i = t_maxFish; i >= 0; --i)
        {
            Trans_NodeFish.GetChild(i).SetParent(Trans_PoolFish);
        }
        // The list is cleared after the fish are pooled so MoveOtherFish does not move pooled
        // fish.
        List_OtherFish.Clear();

        // Only coins are pooled here; the single fever bubble is handled on its own below.
        int t_maxBonus = Trans_NodeBonus.childCount - 1;
        for (int i = t_maxBonus; i >= 0; --i)
        {
            if (Trans_NodeBonus.GetChild(i).name.StartsWith("Coin"))
            {
                Trans_NodeBonus.GetChild(i).SetParent(Trans_PoolCoin);
            }
        }

        // The fever bubble goes back to the fever pool so SpwanCoin, which checks that pool, can
        // place it again.
        Ani_FeverBubble.transform.SetParent(Trans_PoolFever);

        //--------------------------------------------------
        // get and init player fish
        string t_selectOrRandom = UserGameData.SelectFish;

        // "RANDOM" picks any owned fish: Random.Range(0, Count) on integers excludes Count, so
        // every index is valid.
        if (t_selectOrRandom.Equals("RANDOM"))
        {
            // With a single fish the pick is always index 0.
            if (UserGameData.List_GotFishId.Count > 1)
            {
                t_selectOrRandom = UserGameData.List_GotFishId[UnityEngine.Random.Range(0, UserGameData.List_GotFishId.Count)];
            }
            else
            {
                t_selectOrRandom = UserGameData.List_GotFishId[0];
            }
        }

        // Reuses an idle fish of this id from the pool, or creates it from its prefab; create is
        // true because the player must always get a fish.
        CtrPlayerFish = GetCtrFish(t_selectOrRandom, true);
        // The player fish hides its root centre object; SetPlayerFish in PlayGameStart completes
        // the switch to player mode.
        CtrPlayerFish.SetVisibleRootCenterFish(false);
        Trans_Fish = CtrPlayerFish.transform;

        //--------------------------------------------
        // change bg

        if (CntPlay > 0 && CntPlay % UnityEngine.Random.Range(1, 3) == 0)
        {
            // Random.Range(1, 3) gives 1 or 2, and modulo 1 is always 0, so even values of CntPlay
            // always change the background and odd ones change it half the time. Example: CntPlay
            // 3 changes it only when the roll is 1.
            int t_rand = UnityEngine.Random.Range(0, List_ColorSea.Count);

            // Rolls again until the colour set differs from the current one; List_ColorSea must
            // hold at least two sets for this loop to end.
            while (t_rand == NowBgNum)
            {
                t_rand = UnityEngine.Random.Range(0, List_ColorSea.Count);
            }

            // Index t_rand is read from the sky, sea and both wave lists, so those lists need
            // matching lengths.
            Render_Sky.color = List_ColorSky[t_rand];
            Render_Sea.color = List_ColorSea[t_rand];
            Render_SeaTop.color = List_ColorSea[t_rand];
            // The sea cover uses the sea colour at 0.2 alpha.
            Render_SeaCover.color = new Color(List_ColorSea[t_rand].r, List_ColorSea[t_rand].g, List_ColorSea[t_rand].b, 0.2f);
            Render_Plop.color = List_ColorSea[t_rand];
            Render_Wave10.color = Render_Wave00.color = List_ColorWave0[t_rand];
            Render_Wave11.color = Render_Wave01.color = List_ColorWave1[t_rand];

            // Sets above index 2 use the UFO and star sky, which matches the NowBgNum > 2 test in
            // SpwanSkyObj.
            if (t_rand > 2)
            {
                Obj_Bird.SetActive(false);
                Obj_UFO.SetActive(true);
            }
            else
            {
                Obj_Bird.SetActive(true);
                Obj_UFO.SetActive(false);
            }

            // clear sky
            int t_maxSkyObj = Trans_NodeSkyObj.childCount - 1;
            // Clears the old sky objects so clouds do not linger in a star background, or the
            // other way round.
            for (int i = t_maxSkyObj; i >= 0; --i)
            {
                if (Trans_NodeSkyObj.GetChild(i).name.StartsWith("Cloud"))
                {
                    Trans_NodeSkyObj.GetChild(i).SetParent(Trans_PoolCloud);
                }
                else if (Trans_NodeSkyObj.GetChild(i).name.StartsWith("Star"))
                {
                    Trans_NodeSkyObj.GetChild(i).SetParent(Trans_PoolStar);
                }
            }
            // Stored after the sky is cleared; SpwanSkyObj reads it to choose stars or clouds.
            NowBgNum = t_rand;
        }

        //--------------------------------------------------
        // ready start -> at start, invoke Spwan Obj
        StartCoroutine(PlayGameStart());   
    }

    /// <summary>
    /// Intro animation of a run, also used after a continue: the fish dives in from the top left,
    /// the plop shows, then the spawn chains start. isGameStart becomes true last, so Update does
    /// not play the run during the intro.
    /// </summary>
    IEnumerator PlayGameStart()
    {
        // temp fix, ui move when 0 time

        Time_OverlapResume = 0.02f;
        // Each run begins heading down, so the first tap sends the fish up.
        isMoveDown = true;
        // The fish is moved out of the pool, or out of the catcher after a continue, into the
        // active fish node.
        Trans_Fish.SetParent(Trans_NodeFish);

        // The fish starts off-screen at the top left, tilted 45° down.
        Trans_Fish.position = new Vector3(-60f, 80f, -2f);
        Trans_Fish.localRotation = Quaternion.Euler(0f, 0f, -45f);
        CtrPlayerFish.SetVisibleSwimEffect(true);
        CtrPlayerFish.SetVisibleSwimLocalEffect(false);

        // The catcher is parked off-screen at the top right, ready for the next death.
        Trans_Catcher.position = new Vector3(80f, 100f, -5f);
        Trans_Catcher.localRotation = Quaternion.Euler(0, 0, 40);

        // The short wait happens before the fish is switched to player mode.
        yield return new WaitForSeconds(0.1f);
        // Switches the fish from enemy to player behaviour before it moves.
        CtrPlayerFish.SetPlayerFish();
        CtrPlayerFish.SetAniState(Ctr_Fish.SwimState.angry);
        // A 0.5 s linear dive to (-15, 0), the left end of the MoveX range.
        Trans_Fish.DOMove(new Vector3(-15f, 0, 0), 0.5f).SetEase(Ease.Linear);

        // At 0.3 s, partway through the dive, the plop effect is placed under the fish.
        yield return new WaitForSeconds(0.3f);

        // Only the plop's x follows the fish; its height and depth stay as set in the scene.
        Trans_EffPlop.position = new Vector3(Trans_Fish.position.x, Trans_EffPlop.position.y, Trans_EffPlop.position.z);
        Trans_EffPlop.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.2f);

        // The angry pose ends once the dive is over.
        CtrPlayerFish.SetAniState(Ctr_Fish.SwimState.swim);
        // Fish start after 1 s and coins after 3 to 5 s; rocks and sky objects start at once. Each
        // method schedules itself again, and GameOver cancels them by name.
        Invoke("SpawnFishInvoke", 1.0f);
        Invoke("SpwanCoin", UnityEngine.Random.Range(3f, 5f));
        // After a continue this restarts the land and sky chains that GameOver cancelled.
        SpawnRock();
        SpwanSkyObj();

        AudioMgr.Instance.PlaySFX(snd_start);
        Obj_BtnPause.SetActive(true);
        // Set last, so the taps and the dead-line check in Update begin only after the intro.
        isGameStart = true;
    }

    /// <summary>
    /// Runs every frame of the run while the fish is not locked: a tap, or fever, flips the
    /// direction; otherwise it decays the vertical speed, drifts x and moves the fish.
    /// </summary>
    void CheckTapMove(float _dt)
    {
        // During fever the fish flips on every frame where no flip is running, which gives a
        // steady zigzag with no taps.
        if((IsTouchOn || isFever) && !isChangeUpDown)
        {
            ChangeFishUpDown();
        }
        else
        {
            // The decay speeds up: at 0.02 s frames the speed goes 60, 59.98, 59.94, 59.88 and so
            // on, until it reaches speed_SwimMin.
            if(nowUpDownSpeed > speed_SwimMin)
            {
                // Accumulates the frame time, so each step of the decay is larger than the last.
                reduceSpeed += _dt;
                nowUpDownSpeed -= reduceSpeed;
            }
            else
            {
                // Clamps at the floor and resets the step size for the next decay.
                reduceSpeed = 0;
                nowUpDownSpeed = speed_SwimMin;
            }

            //------------------------------
            // calc move X

            float t_calcX = Trans_Fish.position.x;

            // if now speed over 90% of ChangeSpeed, is Max ( Min + 1 )
            // over Max : 0 close Min
            // under Max : close Max
            if (nowUpDownSpeed > (speed_ChangeSwim * 0.9f))
            {
                // Above 90% of speed_ChangeSwim (54 at the default of 60), the fish creeps right
                // by one unit per second up to MoveX_Max.
                if (t_calcX < MoveX_Max)
                {
                    t_calcX += _dt;
                }
                else
                {
                    // Snaps to the limit rather than overshooting.
                    t_calcX = MoveX_Max;
                }
            }
            else
            {
                // Below that speed, the fish creeps left toward MoveX_Min at the same rate.
                if (t_calcX > MoveX_Min)
                {
                    t_calcX -= _dt;
                }
                else
                {
                    t_calcX = MoveX_Min;
                }
            }
            //------------------------------

            if(isMoveDown)
            {
                // Moving down subtracts speed × time from y; z is fixed at -2.
                Trans_Fish.position = new Vector3(t_calcX, Trans_Fish.position.y - (nowUpDownSpeed * _dt), -2f);

                // The bottom line flips the fish automatically, so only the top line can end the
                // run.
                if (Trans_Fish.position.y < Trans_DeadLineBottom.position.y && !isChangeUpDown)
                {
                    ChangeFishUpDown();
                }

            }
            else
            {
                // Moving up has no limit here; the top dead-line check in Update ends the run.
                Trans_Fish.position = new Vector3(t_calcX, Trans_Fish.position.y + (nowUpDownSpeed * _dt), -2f);
            }
        }

        // The tap latch is cleared every call, so a tap during a running flip is dropped rather
        // than queued.
        IsTouchOn = false;
    }

    /// <summary>
    /// Reverses the vertical direction: the speed is reset to the change speed, the fish turns over
    /// 0.2 s, and isMoveDown flips at once so movement changes on the next frame while the rotation
    /// is still animating.
    /// </summary>
    void ChangeFishUpDown()
    {
        // Blocks further flips until the rotation's OnComplete runs.
        isChangeUpDown = true;
        reduceSpeed = 0;
        // Restarts the decay from full speed.
        nowUpDownSpeed = speed_ChangeSwim;

        // During fever the sound and the fish set check are skipped, since flips then happen on
        // almost every frame.
        if (!isFever)
        {
            AudioMgr.Instance.PlaySFX(snd_change);
            CtrPlayerFish.CheckPlayerFishSet();
        }

        //---------
        if(IsTouchOn)
        {
            // A tap shows the angry pose until the rotation ends; automatic flips at the bottom
            // line keep the swim pose.
            CtrPlayerFish.SetAniState(Ctr_Fish.SwimState.angry);
        }
        //---------

        if (isMoveDown)
        {
            // Going down turns the fish to +45°, facing up.
            Trans_Fish.DOLocalRotate(new Vector3(0, 0, 45), 0.2f).OnComplete(delegate()
            {
                isChangeUpDown = false;

                //---------
                CtrPlayerFish.SetAniState(Ctr_Fish.SwimState.swim);
                //---------
            });
            // Set right away, without waiting for the tween, so CheckTapMove moves up from the
            // next frame.
            isMoveDown = false;
        }
        else
        {
            // Going up turns the fish to -45°, facing down.
            Trans_Fish.DOLocalRotate(new Vector3(0, 0, -45), 0.2f).OnComplete(delegate()
            {
                isChangeUpDown = false;

                //---------
                CtrPlayerFish.SetAniState(Ctr_Fish.SwimState.swim);
                //---------
            });
            // The next frame's movement goes down.
            isMoveDown = true;
        }
    }

    /// <summary>
    /// Handles a fish contact. For the player fish it starts the hit: lock, sound and slow motion,
    /// and Update and ResumeOverlapTime carry on from there. For another fish it only plays an
    /// angry shake.
    /// </summary>
    public void OverlapFish(Ctr_Fish _ctrFish)
    {
        // Contacts are ignored before the intro ends and after game over.
        if (!isGameStart || isGameOver || !isGameStart)
        {
            return;
        }

        Debug.Log("OverlapFish");

        // The contact is reported with the player fish itself as the argument when the player is
        // the one hit.
        if(_ctrFish.Equals(CtrPlayerFish))
        {
            // Fever makes the player immune, and a second hit while locked is ignored.
            if (isDeadMoveLockFish || isFever)
            {
                return;
            }
            // Locking stops tap control in Update; it stays set until the next run or a continue.
            isDeadMoveLockFish = true;
            //----------
            CtrPlayerFish.SetAniState(Ctr_Fish.SwimState.angry);
            // Picks one of the hit clips at random; the list must not be empty.
            AudioMgr.Instance.PlaySFX(List_SndHit[UnityEngine.Random.Range(0, List_SndHit.Count)]);
            //----------

            Time.timeScale = 0.01f;
        }
        else
        {
            // For another fish, only the look changes: an angry pose and a 0.5 s scale shake.
            _ctrFish.SetAniState(Ctr_Fish.SwimState.angry);
            // The shake leaves the scale at an arbitrary value, so OnComplete sets it back to the
            // fish's facing.
            _ctrFish.transform.DOShakeScale(0.5f, 1f, 10, 90.0f).OnComplete(delegate()
            {
                // bugFix_ stop when shake scale in angry
                if(_ctrFish.isLeft)
                {
                    // Fish whose isLeft is set are mirrored on x.
                    _ctrFish.transform.localScale = new Vector3(-1f, 1f, 1f);
                }
                else
                {
                    _ctrFish.transform.localScale = Vector3.one;
                }
            });
        }
    }

    /// <summary>
    /// Ends the slow motion and throws the fish up. With tap control locked, this tween carries the
    /// fish past the top line, where Update calls GameOver and kills the sequence.
    /// </summary>
    void ResumeOverlapTime()
    {
        // Normal time returns before the tween starts, so the tween plays at full speed.
        Time.timeScale = 1;

        // The bubble appears one unit behind the fish, and Update then drifts it left.
        Trans_HitBubble.position = new Vector3(Trans_Fish.position.x - 1, Trans_Fish.position.y, Trans_HitBubble.position.z);
        Trans_HitBubble.gameObject.SetActive(true);

        // Stored so Update can kill it when the catcher takes over.
        Seq_HitFish = DOTween.Sequence();

        // Over 1 s the fish moves 20 units right and 100 up while growing to 1.2 and shaking its
        // rotation for 2 s.
        Seq_HitFish.Append(Trans_Fish.DOMove(new Vector3(Trans_Fish.position.x + 20f, Trans_Fish.position.y + 100, Trans_Fish.position.z), 1.0f));
        Seq_HitFish.Join(Trans_Fish.DOScale(1.2f, 1.0f));
        Seq_HitFish.Join(Trans_Fish.DOShakeRotation(2.0f, 90f));
    }

    //-------------------------------------------

    public void OverlapCoin(Ctr_Coin _ctrCoin)
    {
        // Coins are ignored after a hit, as well as outside the active run.
        if (!isGameStart || isDeadMoveLockFish || isGameOver || !isGameStart)
        {
            return;
        }

        AudioMgr.Instance.PlaySFX(snd_coin);
        _ctrCoin.SetAnimation_Get();

        // Adds to the spendable coins and the lifetime total; the save happens only at the results
        // screen or on an exit or pause.
        UserGameData.UserCoin.Number += 1;
        UserGameData.TotalCoin.Number += 1;
        // Per-run count, sent to analytics by ShowGameOverUI.
        nowGetCoin += 1;
        lbl_coin.text = UserGameData.UserCoin.Number.ToString();

        if (UserGameData.UserCoin.Number < 100)
        {
            lbl_moreCoin.text = string.Format("{0}\n<size=20>MORE COIN</size>", 100 - UserGameData.UserCoin.Number);
        }
        else
        {
            lbl_moreCoin.text = "GET";
        }
    }

    /// <summary>
    /// Each fever bubble fills one gauge slot; filling the last slot starts FeverTime.
    /// </summary>
    public void OverlapFever()
    {
        // Same guards as for coins.
        if (!isGameStart || isDeadMoveLockFish || isGameOver || !isGameStart)
        {
            return;
        }

        AudioMgr.Instance.PlaySFX(snd_coin);

        // The get animation plays on the single shared bubble.
        Ani_FeverBubble.Play("fever_bubble_get");

        bool t_doFever = false;

        // Fills the first empty slot. Example with three slots: bubbles one and two fill slots 0
        // and 1 and stop there; bubble three fills slot 2, the last, which sets t_doFever.
        for(int i = 0; i < List_ObjFever.Count; ++i)
        {
            // If every slot is already full, nothing changes and fever does not start again.
            if(!List_ObjFever[i].activeSelf)
            {
                List_ObjFever[i].SetActive(true);

                // Only filling the final slot starts fever; earlier slots break out after being
                // filled.
                if(i == List_ObjFever.Count - 1)
                {
                    t_doFever = true;
                }
                else
                {
                    break;
                }
            }
        }

        // Counts every bubble collected, whether or not it starts fever.
        nowGetFever++;

        // The fever achievement is tried before the fever starts.
        if(t_doFever)
        {
            // AC fever ---------
            if(PlayerPrefs.GetInt("achievement_fever_flavor", 0) == 0 && TORREREN_Helper.Instance.GPGS_AGC_UnlockAchievement("YOUR_ACHIEVEMENT_FEVER_FLAVOR_ID", 100f))
            {
                PlayerPrefs.SetInt("achievement_fever_flavor", 1);
            }
            //------------------

            StartCoroutine(FeverTime());
        }
    }

    /// <summary>
    /// Marks the run over and stops the land, sky, fish and coin chains by method name. The catcher
    /// animation and the results screen are started by the caller in Update.
    /// </summary>
    void GameOver()
    {
        // Counted here and undone by GameContinue, so a continued run counts once.
        CntPlay++;
        isGameOver = true;
        // CancelInvoke uses the same method-name strings as Invoke, including their spelling.
        CancelInvoke("SpawnFishInvoke");
        CancelInvoke("SpwanCoin");
        CancelInvoke("SpawnRock");
        CancelInvoke("SpwanSkyObj");
    }

    /// <summary>
    /// Restarts after the continue video: the run flags are cleared and the fish pooled, but
    /// distance, coins, background and land objects are kept, and PlayGameStart plays the intro
    /// again.
    /// </summary>
    void GameContinue()
    {
        // Takes back the count that GameOver added, so the more-game and interstitial spacing
        // counts the continued run once.
        CntPlay--;
        // isContinue is not cleared here, so the next death in this run skips the offer.
        isGameStart = isGameOver = isDeadMoveLockFish = IsTouchOn = isChangeUpDown = isFever = false;

        // This also pools the player fish, which the catcher may hold; PlayGameStart moves it back
        // into the fish node.
        int t_maxFish = Trans_NodeFish.childCount - 1;
        for (int i = t_maxFish; i >= 0; --i)
        {
            Trans_NodeFish.GetChild(i).SetParent(Trans_PoolFish);
        }
        List_OtherFish.Clear();

        // The catcher and fish are reset by the intro coroutine.
        StartCoroutine(PlayGameStart());
    }

    /// <summary>
    /// Returns an idle fish whose name starts with the id, or, when create is set, a new instance
    /// of the prefab from "Prefabs/fish/" named exactly by the id; otherwise it returns null.
    /// </summary>
    Ctr_Fish GetCtrFish(string _fishId, bool _create = false)
    {
        Ctr_Fish rv_ctrFish = null;

        // Stops at the first match; the fish stays in the pool until the caller reparents it.
        for (int i = 0; i < Trans_PoolFish.childCount; ++i)
        {
            // StartsWith accepts names such as "F010(Clone)" as well as the exact id.
            if (Trans_PoolFish.GetChild(i).name.StartsWith(_fishId))
            {
                rv_ctrFish = Trans_PoolFish.GetChild(i).GetComponent<Ctr_Fish>();
                break;
            }
        }

        // Without create, a missing fish returns null and SpawnFish tries again.
        if (rv_ctrFish == null && _create)
        {
            // Resources.Load finds the prefab under "Prefabs/fish/" plus the id.
            GameObject t_obj = Instantiate(Resources.Load(string.Format("Prefabs/fish/{0}", _fishId)) as GameObject);

            if (t_obj != null)
            {
                // Naming the new object by its id lets later GetCtrFish calls find it in the pool.
                t_obj.name = _fishId;
                rv_ctrFish = t_obj.GetComponent<Ctr_Fish>();
            }
        }

        return rv_ctrFish;
    }

    /// <summary>
    /// Self-rescheduling fish spawner: it always sets up the next call and spawns only outside
    /// fever.
    /// </summary>
    void SpawnFishInvoke()
    {
        // During fever no new fish appear, but the chain keeps ticking.
        if(!isFever)
        {
            SpawnFish();
        }

        // Speed mode shortens the interval: a rate of 2 gives 0.4 to 0.8 s.
        if(isGameSpeedChangeMode)
        {
            Invoke("SpawnFishInvoke", UnityEngine.Random.Range(0.8f / GameSpeedRate, 1.6f / GameSpeedRate));
        }
        else
        {
            // Normal interval of 0.8 to 1.6 s.
            Invoke("SpawnFishInvoke", UnityEngine.Random.Range(0.8f, 1.6f));
        }
    }
    /// <summary>
    /// Picks a fish id, takes an idle fish from the pool, places it at the right edge at a height
    /// near the player, and adds it to the moving list. Missile fish also reset the missile timer,
    /// show the warning and trigger one more spawn.
    /// </summary>
    void SpawnFish()
    {
        string t_fishId = "F";
        // Order 1 to 15 and appearance 0 to 2, since the integer Range excludes its upper bound.
        int t_orderNum = UnityEngine.Random.Range(1, 16);
        int t_appearanceNum = UnityEngine.Random.Range(0, 3);

        // time to spwan fish that move up and down
        if(Time_MissileFishSpwanTerm <= 0)
        {
            // When the missile timer has run out, the order is forced to 7 or 11 with equal odds.
            t_orderNum = UnityEngine.Random.Range(0, 100) < 50 ? 7 : 11;
        }
        else
        {
            // when spwan
            if(t_orderNum == 7 || t_orderNum == 11)
            {
                // While a warning is still showing, a random 7 or 11 becomes an order from 1 to 6.
                if(Trans_EffWarring.gameObject.activeSelf)
                {
                    t_orderNum = UnityEngine.Random.Range(1, 7);
                }
            }
        }

        // Orders 7, 11 and 15 use appearances 5 to 7 in place of 0 to 2.
        if(t_orderNum == 7 || t_orderNum == 11 || t_orderNum == 15)
        {
            t_appearanceNum = UnityEngine.Random.Range(5, 8);
        }

        // Two-digit order plus appearance: order 11 with appearance 6 gives "F116".
        t_fishId = string.Format("F{0:00}{1}", t_orderNum, t_appearanceNum);

        // Without create, so only pooled fish can spawn here.
        Ctr_Fish t_ctrFish = GetCtrFish(t_fishId);

        if (t_ctrFish == null)
        {
            // With no idle fish of that id, the method tries again after 0.1 s with a fresh roll.
            Invoke("SpawnFish", 0.1f);
            return;
        }

        t_ctrFish.transform.SetParent(Trans_NodeFish);

        float calcY = 0;

        // Orders 8 and 15 swim low, at an integer height from -50 to -41.
        if(t_orderNum == 8 || t_orderNum == 15)
        {
            // Both arguments are integers, so the result is a whole number in [-50, -40).
            calcY = UnityEngine.Random.Range(-50, -40);
        }
        else
        {
            // Other fish spawn near the player's height, so they act as obstacles in its path.
            float t_myHeight = CtrPlayerFish.transform.position.y;

            // Near the bottom, within 5 units, they spawn 7 to 15 units above the bottom line.
            if((t_myHeight - 5) < Trans_DeadLineBottom.position.y)
            {
                calcY = UnityEngine.Random.Range(Trans_DeadLineBottom.position.y + 7, Trans_DeadLineBottom.position.y + 15f);
            }
            else if((t_myHeight + 10) > Trans_DeadLineTop.position.y)
            {
                // Near the top, within 10 units, they spawn 15 to 22 units below the top line.
                calcY = UnityEngine.Random.Range(Trans_DeadLineTop.position.y - 22, Trans_DeadLineTop.position.y - 15);
            }
            else
            {
                // Otherwise they spawn within ±5 units of the player.
                calcY = UnityEngine.Random.Range(t_myHeight - 5, t_myHeight + 5);
            }
        }

        // Fish with isLeft set are the missiles: they are placed farther right, angry, and come
        // with a warning.
        if(t_ctrFish.isLeft)
        {
            t_ctrFish.transform.position = new Vector3(UnityEngine.Random.Range(80f, 90f), calcY, -1);
            t_ctrFish.SetAniState(Ctr_Fish.SwimState.angry);

            AudioMgr.Instance.PlaySFX(snd_missile);

            // The missile spacing shrinks by 0.01 s per metre down to 3 s: at 200 m it is 7 - 2 =
            // 5 s, and from 400 m onward it stays at 3 s.
            Time_MissileFishSpwanTerm = Time_MissileFishSpwanTermSet - (meter_swim.Number * 0.01f);
            if(Time_MissileFishSpwanTerm < 3)
            {
                Time_MissileFishSpwanTerm = 3;
            }

            // The warning marker moves to the missile's height; while it is active, SpawnFish
            // avoids a second 7 or 11.
            Trans_EffWarring.position = new Vector3(Trans_EffWarring.position.x, calcY, Trans_EffWarring.position.z);
            Trans_EffWarring.gameObject.SetActive(true);

            // A missile is followed by one more spawn 0.1 s later.
            Invoke("SpawnFish", 0.1f);
        }
        else
        {
            // Normal fish use a depth of y × 0.001, so their draw order follows their height.
            t_ctrFish.transform.position = new Vector3(UnityEngine.Random.Range(70f, 80f), calcY, (calcY * 0.001f));
            // A small random size from 0.9 to 1.0.
            t_ctrFish.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.9f, 1.0f);
            t_ctrFish.SetAniState(Ctr_Fish.SwimState.toy_swim);
        }

        // Every spawned fish gets the local swim effect and joins the moving list.
        List_OtherFish.Add(t_ctrFish);
        t_ctrFish.SetVisibleSwimLocalEffect(true);
    }


    /// <summary>
    /// Moves every spawned fish each frame, relative to the scrolling world during the run and on
    /// its own after game over, and pools it once it leaves the screen.
    /// </summary>
    void MoveOtherFish(float _dt)
    {
        // Backward loop so RemoveAt does not skip the next fish.
        for (int i = (List_OtherFish.Count - 1); i >= 0; --i)
        {
            // Past x -60 on the left the fish goes back to the pool.
            if (List_OtherFish[i].transform.position.x < -60f)
            {
                List_OtherFish[i].transform.SetParent(Trans_PoolFish);
                List_OtherFish.RemoveAt(i);
            }
            else
            {
                float t_CalcY = 0;

                // F08x and F15x fish also rise by 0.2 × their own speed per second.
                if (List_OtherFish[i].FishID.StartsWith("F08") || List_OtherFish[i].FishID.StartsWith("F15"))
                {
                    t_CalcY = List_OtherFish[i].speed_Fish * 0.2f * _dt;
                }

                // During the run, motion is the fish's own speed relative to the world scroll.
                if (!isGameOver)
                {
                    float t_fishSpeed = List_OtherFish[i].speed_Fish;

                    // Speed mode scales the fish speed used in the comparison and in the slow-fish
                    // branch.
                    if(isGameSpeedChangeMode)
                    {
                        t_fishSpeed *= GameSpeedRate;
                    }

                    if (List_OtherFish[i].isLeft)
                    {
                        // Missiles come left at their own speed plus the scroll speed.
                        List_OtherFish[i].transform.Translate(new Vector3(-(List_OtherFish[i].speed_Fish + speed_Fish) * _dt, t_CalcY, 0));
                    }
                    else if (t_fishSpeed < speed_Fish)
                    {
                        // Fish slower than the scroll drift left by the difference: 30 against 45
                        // gives -15 units per second.
                        List_OtherFish[i].transform.Translate(new Vector3((t_fishSpeed - speed_Fish) * _dt, t_CalcY, 0));
                    }
                    else
                    {
                        // Fish at least as fast as the scroll creep right at one unit per second.
                        List_OtherFish[i].transform.Translate(new Vector3(_dt, t_CalcY, 0));
                    }
                }
                else
                {
                    // After game over the world stops scrolling, so each fish swims at its own
                    // speed in the way it faces.
                    if (List_OtherFish[i].isLeft)
                    {
                        List_OtherFish[i].transform.Translate(new Vector3(-List_OtherFish[i].speed_Fish * _dt, t_CalcY, 0));
                    }
                    else
                    {
                        List_OtherFish[i].transform.Translate(new Vector3(List_OtherFish[i].speed_Fish * _dt, t_CalcY, 0));
                    }

                    // Right-swimming fish are pooled once they pass x 81.
                    if (List_OtherFish[i].transform.position.x > 81f)
                    {
                        List_OtherFish[i].transform.SetParent(Trans_PoolFish);
                        List_OtherFish.RemoveAt(i);
                    }
                    else
                    {
                        // maybe fish out except left down
                    }
                }
            }
        }
    }

    /// <summary>
    /// Self-rescheduling land spawner: one random rock, plus up to the pool size minus one of
    /// plants, placed beyond the right edge.
    /// </summary>
    void SpawnRock()
    {
        // A rock is placed only if one is idle; any pooled rock may be picked.
        if (Trans_PoolRock.childCount > 0)
        {
            // The integer Range excludes childCount, so every index is valid.
            Transform t_trans = Trans_PoolRock.GetChild(UnityEngine.Random.Range(0, Trans_PoolRock.childCount));
            t_trans.SetParent(Trans_NodeLandObj);

            // Rocks keep their own height and depth, placed at x 70 to 80 with a scale of 0.8 to
            // 1.
            t_trans.position = new Vector3(UnityEngine.Random.Range(70f, 80f), t_trans.position.y, t_trans.position.z);
            t_trans.localScale = Vector3.one * UnityEngine.Random.Range(0.8f, 1f);
        }

        if (Trans_PoolPlants.childCount > 0)
        {
            // A single plant is placed when only one is pooled; otherwise the count is 1 to
            // childCount - 1, e.g. 1 to 4 when 5 are pooled, so one always stays behind.
            int t_pool = 1;

            if(Trans_PoolPlants.childCount > 1)
            {
                t_pool = UnityEngine.Random.Range(1, Trans_PoolPlants.childCount);
            }

            for(int i = 0; i < t_pool; ++i)
            {
                // Child 0 is taken on each pass because the previous one has just left the pool.
                Transform t_trans = Trans_PoolPlants.GetChild(0);
                t_trans.SetParent(Trans_NodeLandObj);

                // Plants are placed farther out than rocks, at x 90 to 140.
                t_trans.position = new Vector3(UnityEngine.Random.Range(90f, 140f), t_trans.position.y, t_trans.position.z);
                t_trans.localScale = Vector3.one * UnityEngine.Random.Range(0.6f, 1f);

                // Half of the plants are mirrored on x for variety.
                if (UnityEngine.Random.Range(0, 100) < 50)
                {
                    t_trans.localScale = new Vector3(t_trans.localScale.x * -1f, t_trans.localScale.y, t_trans.localScale.z);
                }
            }
        }
        // Rescheduled every 1 to 2 s until GameOver cancels it.
        Invoke("SpawnRock", UnityEngine.Random.Range(1f, 2f));
    }

    void SpwanSkyObj()
    {
        // Background sets above 2 spawn stars; the others spawn clouds.
        if(NowBgNum > 2)
        {
            if(Trans_PoolStar.childCount > 0)
            {
                // Stars appear in view, from x -30 to 30, between 5 units above the top line and y
                // 60.
                Transform t_trans = Trans_PoolStar.GetChild(0);
                t_trans.SetParent(Trans_NodeSkyObj);
                
                t_trans.position = new Vector3(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(Trans_DeadLineTop.position.y + 5f, 60), t_trans.position.z);
                t_trans.localScale = Vector3.one * UnityEngine.Random.Range(1f, 1.5f);

                if(UnityEngine.Random.Range(0, 100) < 50)
                {
                    t_trans.localScale = new Vector3(t_trans.localScale.x * -1f, t_trans.localScale.y, t_trans.localScale.z);
                }

                // Stars are activated here because the sky loop in Update recycles inactive
                // objects.
                t_trans.gameObject.SetActive(true);
            }
            // Stars come every 1 to 2 s.
            Invoke("SpwanSkyObj", UnityEngine.Random.Range(1f, 2f));
        }
        else
        {
            if (Trans_PoolCloud.childCount > 0)
            {
                // Clouds enter from x 50 to 60, at the same height band as stars.
                Transform t_trans = Trans_PoolCloud.GetChild(0);
                t_trans.SetParent(Trans_NodeSkyObj);

                // Clouds are not activated here, so a cloud in the pool is expected to stay
                // active.
                t_trans.position = new Vector3(UnityEngine.Random.Range(50f, 60f), UnityEngine.Random.Range(Trans_DeadLineTop.position.y + 5f, 60), t_trans.position.z);
                t_trans.localScale = Vector3.one * UnityEngine.Random.Range(0.6f, 1f);

                if (UnityEngine.Random.Range(0, 100) < 50)
                {
                    t_trans.localScale = new Vector3(t_trans.localScale.x * -1f, t_trans.localScale.y, t_trans.localScale.z);
                }
            }
            // Clouds come every 1 to 3 s.
            Invoke("SpwanSkyObj", UnityEngine.Random.Range(1f, 3f));
        }
    }
    
    /// <summary>
    /// Self-rescheduling bonus spawner: outside fever, a 40% chance of a coin near the player and a
    /// 60% chance of the fever bubble far to the right.
    /// </summary>
    void SpwanCoin()
    {
        // During fever, FeverTime places its own coins, so this spawner only reschedules.
        if(!isFever)
        {
            if (Trans_PoolCoin.childCount > 0)
            {
                // 40% chance per tick, and only with a coin in the pool.
                if (UnityEngine.Random.Range(0, 100) < 40)
                {
                    Ctr_Coin t_ctr = Trans_PoolCoin.GetChild(0).GetComponent<Ctr_Coin>();
                    t_ctr.transform.SetParent(Trans_NodeBonus);

                    // Coins use the same height rule as SpawnFish, so they sit on the path that
                    // fish also take.
                    float t_myHeight = Trans_Fish.position.y;
                    float t_calcHeight = t_myHeight;

                    if ((t_myHeight - 5) < Trans_DeadLineBottom.position.y)
                    {
                        t_calcHeight = UnityEngine.Random.Range(Trans_DeadLineBottom.position.y + 7, Trans_DeadLineBottom.position.y + 15f);
                    }
                    else if ((t_myHeight + 10) > Trans_DeadLineTop.position.y)
                    {
                        t_calcHeight = UnityEngine.Random.Range(Trans_DeadLineTop.position.y - 22, Trans_DeadLineTop.position.y - 15);
                    }
                    else
                    {
                        t_calcHeight = UnityEngine.Random.Range(t_myHeight - 5, t_myHeight + 5);
                    }

                    t_ctr.transform.position = new Vector3(UnityEngine.Random.Range(70f, 80f), t_calcHeight, t_ctr.transform.position.z);
                    t_ctr.SetAnimation_Idle();
                }
            }

            // The fever bubble is a single object and is placed only while it sits in the fever
            // pool, so at most one is on screen at a time.
            if(Trans_PoolFever.childCount > 0 && !isFever)
            {
                if (UnityEngine.Random.Range(0, 100) < 60)
                {
                    // The bubble itself is the object moved.
                    Transform t_trans = Ani_FeverBubble.transform;
                    t_trans.SetParent(Trans_NodeBonus);

                    // It appears farther right than coins, at x 110 to 130, and at least 20 units
                    // inside both dead lines.
                    t_trans.position = new Vector3(UnityEngine.Random.Range(110f, 130f), UnityEngine.Random.Range(Trans_DeadLineBottom.position.y + 20f, Trans_DeadLineTop.position.y - 20), t_trans.position.z);

                    Ani_FeverBubble.gameObject.SetActive(true);
                    Ani_FeverBubble.Play("fever_bubble");
                }
            }
        }

        // Speed mode divides the interval: a rate of 2 gives 1.5 to 4 s.
        if(isGameSpeedChangeMode)
        {
            // The chain continues even during fever.
            Invoke("SpwanCoin", UnityEngine.Random.Range(3f / GameSpeedRate, 8f / GameSpeedRate));
        }
        else
        {
            Invoke("SpwanCoin", UnityEngine.Random.Range(3f, 8f));
        }
    }

    //-------------------------
    IEnumerator FeverTime()
    {
        // Fever: the player cannot be hit, the fish zigzags, distance runs three times as fast and
        // fish spawning is paused, while the scroll speed is doubled here.
        isFever = true;
        Pan_FeverUiEffect.SetActive(true);
        
        // The 3 s budget also covers the fade-in, so the coin phase gets what is left of it.
        float t_leftFeverTime = 3f;
        // Doubled scroll speed; restored from set_speed_Fish at the end, not halved, so an
        // interrupted fever cannot leave a wrong speed.
        speed_Fish *= 2;
        AudioMgr.Instance.PlaySFX(snd_fever);

        // The vignette starts from zero so the fade-in is smooth.
        Fever_Vignet.intensity = 0f;
        Fever_Vignet.blur = 0f;
        Fever_Vignet.enabled = true;
        // The fade-in takes about 0.5 s, since blur rises by 2 per second and intensity falls by 4
        // per second to about -2.
        while (Fever_Vignet.blur < 1f)
        {
            yield return null;

            // temp fix, ui animation dont work when 0 time,
            float t_dt = Time.deltaTime;

            // The fade-in time is taken out of the fever budget.
            t_leftFeverTime -= t_dt;
            Fever_Vignet.intensity -= t_dt * 4f;
            Fever_Vignet.blur += t_dt * 2f;
        }
        // Pinned to the exact end values, since the last frame can overshoot.
        Fever_Vignet.intensity = -2f;
        Fever_Vignet.blur = 1f;

        // One coin every 0.2 s. Example: a 0.5 s fade-in leaves 2.5 s, which gives about 12 coins
        // if the pool has enough.
        while (t_leftFeverTime > 0f)
        {
            // Coins are taken from the pool only while any are left.
            if (Trans_PoolCoin.childCount > 0)
            {
                Ctr_Coin t_ctr = Trans_PoolCoin.GetChild(0).GetComponent<Ctr_Coin>();
                t_ctr.transform.SetParent(Trans_NodeBonus);

                // Each coin is placed at the fish's current height, so the zigzag collects them.
                t_ctr.transform.position = new Vector3(UnityEngine.Random.Range(70f, 80f), Trans_Fish.position.y, t_ctr.transform.position.z);
                t_ctr.SetAnimation_Idle();
            }
            // WaitForSeconds runs on scaled time, so this phase also stops while paused.
            yield return new WaitForSeconds(0.2f);
            t_leftFeverTime -= 0.2f;
        }

        // The fade-out is twice as fast, about 0.25 s, as blur falls by 4 per second.
        while (Fever_Vignet.blur > 0f)
        {
            yield return null;

            // temp fix, ui animation dont work when 0 time,
            float t_dt = Time.deltaTime;
            
            // Intensity rises by 8 per second back toward 0.
            Fever_Vignet.intensity += t_dt * 8f;
            Fever_Vignet.blur -= t_dt * 4f;
        }
        // Everything is reset exactly and the effect is turned off.
        Fever_Vignet.intensity = 0f;
        Fever_Vignet.blur = 0f;
        Fever_Vignet.enabled = false;

        // Empties the gauge so OverlapFever can fill it again from slot 0.
        for (int i = 0; i < List_ObjFever.Count; ++i)
        {
            List_ObjFever[i].SetActive(false);
        }
        Pan_FeverUiEffect.SetActive(false);
        // Restores the base speed, which already includes any GameSpeedRate scaling from Start.
        speed_Fish = set_speed_Fish;

        // Cleared last, so collisions and spawning resume only after everything else is reset.
        isFever = false;
    }
    
    //--------------------------------------------
}
