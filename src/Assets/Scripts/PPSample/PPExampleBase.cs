/*
 * Drives a demo screen for a plugin controller singleton. Start subscribes the listener methods
 * below to the controller's events, then runs Init, which builds a JSON property string and passes
 * it to Initialize, and then shows only the main panel. OnDestroy removes the same subscriptions.
 * The public methods are called by the UI and usually hand the controller a PPEventHandler made of
 * two lambdas, one for success and one for failure, that log and often write to LogResult. Methods
 * that need typed input first show InputPanel and store a target in func_name, which input_ok
 * later calls with the typed text.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using SelleDor.Unity;

namespace SelleDor.Unity.Example
{
    /// <summary>
    /// Start and Init dereference LogResult and all five panel fields, so each must be assigned
    /// before this component starts, or Start throws partway through its setup.
    /// </summary>
    public class PPExampleBase : MonoBehaviour
    {
		/// <summary>
		/// Gates the IMGUI dialog. Open sets it true, and the dialog's Exit button sets it false,
		/// which stops OnGUI from drawing the window on later passes.
		/// </summary>
		private bool show = false;
		public GameObject MainPanel;
        public GameObject MemberShipPanel;
        public GameObject PurchasePanel;
        public GameObject ETCPanel;
        public GameObject InputPanel;
        public InputField InputParameter;
        public Text LogResult;
        /// <summary>
        /// Pending target for the shared input panel. Each *Delegate method sets it while showing
        /// InputPanel, and input_ok calls it with the typed text. Its bool result is never read, so
        /// targets that return true unconditionally change nothing here.
        /// </summary>
        public Func<string, bool> func_name;


        public PPExampleBase()
        {
        }

		/// <summary>
		/// Centers a window of half the screen size. Screen.width and Screen.height are ints, so
		/// the divisions truncate: at 1920x1080 the rect is (480, 270, 960, 540).
		/// </summary>
		private Rect windowRect = new Rect(Screen.width/4, Screen.height/4, Screen.width/2, Screen.height/2);        

        /// <summary>
        /// Text drawn by DialogWindow, where each comma is followed by a line break.
        /// </summary>
        private string message = "null";
        /// <summary>
        /// Kept as a field so the dialog's scroll offset survives from one OnGUI pass to the next.
        /// </summary>
        public Vector2 scrollPosition = Vector2.zero;

		void Start ()
        {
			// Each += here has a matching -= in OnDestroy. Without the removal, the singleton's
			// events would keep delegates to this destroyed component and still invoke them.
			PPPlugController.Instance.OnViewClose += this.OnViewClose;
			PPPlugController.Instance.OnViewError += this.OnViewError;
			PPPlugController.Instance.OnRetryPurchase += this.OnRetryPurchase;
			PPPlugController.Instance.OnRetryUnfinishedPurchaseStart += this.OnRetryUnfinishedPurchaseStart;
			PPPlugController.Instance.OnRetryUnfinishedPurchaseEnd += this.OnRetryUnfinishedPurchaseEnd;
			PPPlugController.Instance.OnReceiveNotification += this.OnReceiveNotification;
            PPPlugController.Instance.OnUnfinishPurchaseCount += this.OnUnfinishPurchaseCount;

            // Init runs before the panels are toggled and writes LogResult.text, so a missing
            // LogResult stops Start before the panel state is set.
            Init();

            // Only the main panel starts visible. Membership, Purchase and ETC each swap it for
            // one sub-panel, and BacktoMain swaps back.
            MainPanel.gameObject.SetActive(true);
            MemberShipPanel.gameObject.SetActive(false);
            PurchasePanel.gameObject.SetActive(false);
            ETCPanel.gameObject.SetActive(false);
            InputPanel.gameObject.SetActive(false);
        }

        void OnDestroy()
		{
			// The removal list must stay identical to the additions in Start. A handler added
			// there but left out here stays attached to the singleton.
			PPPlugController.Instance.OnViewClose -= this.OnViewClose;
			PPPlugController.Instance.OnViewError -= this.OnViewError;
			PPPlugController.Instance.OnRetryPurchase -= this.OnRetryPurchase;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseStart -= this.OnRetryUnfinishedPurchaseStart;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseEnd -= this.OnRetryUnfinishedPurchaseEnd;
            PPPlugController.Instance.OnReceiveNotification -= this.OnReceiveNotification;
            PPPlugController.Instance.OnUnfinishPurchaseCount -= this.OnUnfinishPurchaseCount;
        }

		void OnGUI ()
		{
			if (show) {
				// Writing the returned rect back keeps the window's rect across frames. ID 0
				// identifies this window to IMGUI, and DialogWindow draws its contents.
				windowRect = GUI.Window (0, windowRect, DialogWindow, "callback message");
			}
		}

		void DialogWindow (int windowID)
		{
			float padding = 20;
			// The content rect is 1000 px taller than the window, which leaves room to scroll.
			// With a 540 px window, the view is 480 px tall and the content 1540 px.
			scrollPosition = GUI.BeginScrollView (new Rect (53, 20, windowRect.width, windowRect.height - 60), scrollPosition,
				new Rect (0, 0, windowRect.width - 20, windowRect.height + 1000));
			// Breaking lines after commas spreads comma-separated payloads over several lines, so
			// "a,b" renders as "a," and "b" on separate lines.
			GUI.Label (new Rect (0, padding, windowRect.width, windowRect.height - 40), message.Replace (",", ",\n"), new GUIStyle ());


			GUI.EndScrollView ();
			// The button's top is at 20 + height - 60, which is 500 for a 540 px window. Being 40
			// px tall, it ends 20 px below that height.
			if (GUI.Button (new Rect (0, padding + windowRect.height - 60, windowRect.width, 40), "Exit")) {
                show = false;
			}
		}


		/// <summary>
		/// Only raises the flag. The window appears on the next OnGUI pass and shows whatever
		/// message holds at that time.
		/// </summary>
		public void Open ()
		{
			show = true;
		}

        #region 이벤트 리스너들

        /// <summary>
        /// 닫기버튼 클릭이벤트 
        /// </summary>
        private void OnViewClose(string msg)
        {
            // Each listener in this region writes its event name and the raw payload string to the
            // log and does nothing else.
            PPUtils.Log("OnViewClose", msg);
        }

        private void OnViewError(string msg)
        {
            PPUtils.Log("OnViewError", msg);
        }

        private void OnProfileChange(string msg)
        {
            PPUtils.Log("OnProfileChange", msg);
        }
        private void OnRetryPurchase(string msg)
        {
            PPUtils.Log("OnRetryPurchase", msg);
        }

        /// <summary>
        /// onRetryUnfinishedPurchase 은 로그인시 트리거
        /// </summary>
        private void OnRetryUnfinishedPurchaseStart(string msg)
        {
            PPUtils.Log("OnRetryUnfinishedPurchaseStart", msg);
        }
        /// <summary>
        /// onRetryUnfinishedPurchase 은 로그인시 트리거
        /// </summary>
        private void OnRetryUnfinishedPurchaseEnd(string msg)
        {
            PPUtils.Log("OnRetryUnfinishedPurchaseEnd", msg);
        }

        /// <summary>
        /// 앱 바탕화면 뷰표시
        /// </summary>
        private void OnReceiveNotification(string msg)
        {
            PPUtils.Log("OnReceiveNotification", msg);
        }

        /// <summary>
        /// 미완료구매 이벤트 리스너
        /// </summary>
        private void OnIncompletePurchase(string msg)
        {
            PPUtils.Log("OnIncompletePurchase", msg);
        }
        /// <summary>
        /// 미완료구매 갯수
        /// </summary>
        private void OnUnfinishPurchaseCount(string msg)
        {
            PPUtils.Log("OnUnfinishPurchaseCount", msg);
        }

        #endregion

        #region 메뉴 idlink_example
        public void Init()
        {
            PPUtils.Log("PP::Init");

            // Credentials and server settings come from the settings class. UDID sharing, IMEI use
            // and analytics are switched on, and retry of unfinished purchases at login is
            // switched off. With it off, RetryUnfinishedPurchase is the call in this class that
            // asks for that retry.
            PropertyBuilder builder = new PropertyBuilder(SelleDorSettings.BribevelAppId, SelleDorSettings.BribevelAppKey, SelleDorSettings.BribevelAppSecret)
                .TargetServer(SelleDorSettings.TargetServer).LogLevel(SelleDorSettings.LogLevel)
                .AndroidGcmSenderId(SelleDorSettings.GcmSenderId)
                .ShareUdid(true)
                .AndroidUseImei(true)
                .UseAnalytics(true)
                .UseRetryUnfinishedPurchaseOnLogin(false);

            // Android-only options are added to the same builder, including a literal application
            // id string.
            builder.AndroidMarket(SelleDorSettings.AndroidMarket)
                .AndroidScreenOrientation(SelleDorSettings.AndroidScreenOrientation)
                .AndroidCsboardOrientation(SelleDorSettings.AndroidCSBoardOrientation).AndroidOnestoreApplicationId ("ONESTORE_APPLICATION_ID");

            // The same JSON string is shown in LogResult and passed to Initialize, so the text on
            // screen is exactly what the controller receives.
            string props = builder.ToJSON();
            LogResult.text = "init Success!! \n" + props.ToString();
            
            // Called last, once every builder option has been applied and serialized.
            PPPlugController.Instance.Initialize(props);
        }
        #endregion

        #region 간단한 파라미터입력 idlink_example
        /// <summary>
        /// Hides the panel, then hands the typed text to the pending target. The field is cleared
        /// only after the call, so the target receives the text as it was typed.
        /// </summary>
        public void input_ok()
        {
            InputPanel.SetActive(false);
            PPUtils.Log("PP:: Parameter : " + InputParameter.text);

            // The text goes through unchanged. For loginByProviderSNS an empty string selects the
            // guest path, and for the nation and IP targets it is sent as is.
            func_name(InputParameter.text);

            InputParameter.text = string.Empty;
        }

        /// <summary>
        /// Closes the panel without calling func_name, so a cancel performs no controller call. The
        /// next *Delegate method replaces the target anyway.
        /// </summary>
        public void input_cancel()
        {
            InputPanel.SetActive(false);
            InputParameter.text = string.Empty;
        }
        #endregion
        /// <summary>
        /// idlink_example
        /// </summary>
        public void Login()
        {
            PPUtils.Log("PP::Login");
        }

        #region 간편로그인(자동로그인)

        /// <summary>
        /// idlink_example
        /// 자동로그인 보안내장
        /// </summary>
        public void AutoLogin()
        {
            PPUtils.Log("PP::AutoLogin");
        }
        /// <summary>
        /// idlink_example
        /// SNS로그인
        /// </summary>
        public void AuthLoginWithSNS()
        {
            PPUtils.Log("PP::AuthLoginWithSNS");
        }

        /// <summary>
        /// idlink_example
        /// 게스트 로그인
        /// </summary>
        public void LoginByGuest()
        {
            PPUtils.Log("PP::LoginByGuest");
        }

        #endregion

        #region 엔진 플러그인 로그인

        /// <summary>
        /// idlink_example
        /// 신규용 PlayID로 Guest로그인.
        /// PlayID가 없으면 신규 생성 후 즉시 LoginByGuest 호출
        /// </summary>
        public void LoginByPlayIDGuest()
        {
            PPUtils.Log("PP::LoginByPlayIDGuest");

            // The login result arrives later through the handler callbacks, not through a return
            // value.
            loginByPlayIDGuest();
        }

        /// <summary>
        /// idlink_example
        /// 신규용 PlayID로 Guest로그인.
        /// PlayID가 없으면 신규 생성 후 즉시 LoginByGuest 호출
        /// 캐시된 member_id를 이용해 사용자 식별
        /// </summary>
        public void LoginByPlayIDGuestCache()
        {
            PPUtils.Log("PP::LoginByPlayIDGuestCache");

            // The controller returns this string right away, while the success or failure report
            // still comes later through the callbacks.
            string member_id = loginByPlayIDGuestCache();
            PPUtils.Log("PP::LoginByPlayIDGuestCache - member_id : ", member_id);
        }

        /// <summary>
        /// idlink_example
        /// 신규용 PlayID로 Guest로그인.
        /// PlayID가 없으면 신규 생성 후 즉시 LoginByGuest 호출
        /// </summary>
        public void LoginByPlayIDGuest_DMQ()
        {
            PPUtils.Log("PP::LoginByPlayIDGuest_DMQ");

            loginByPlayIDGuest_DMQ();
        }

        /// <summary>
        /// idlink_example
        /// 구글 플레이 로그아웃 이슈 대응 함수
        /// </summary>
        public void LogoutWithGooglePlay()
        {
            PPUtils.Log("PP::LogoutWithGooglePlay");

            logoutWithGooglePlay();
        }

        #region 엔진 샘플 코드

        /// <summary>
        /// idlink_example
        /// small engine's authlogin
        /// </summary>
        private void loginByPlayIDGuest()
        {
            PPUtils.Log("PP::small loginByPlayIDGuest");

            // The first lambda reports success and the second reports failure. Both log and
            // overwrite LogResult, so the screen shows only the latest outcome.
            PPPlugController.Instance.LoginByGamePlayIdGuest(new PPEventHandler(
                (string msg) =>
                {
                    //Called on success login and reports isSuccess, userinfo
                    PPUtils.Log("LoginByGamePlayIDGuest succ: ", msg);
                    LogResult.text = "Login Success \n" + msg;

                },
                (string msg) =>
                {
                    //Called on failed login and reports the reason of failure.
                    PPUtils.Log("LoginByGamePlayIDGuest fail: ", msg);
                    LogResult.text = "Login fail \n" + msg;

                }
            ));
        }

        /// <summary>
        /// idlink_example
        /// small engine's authlogin
        /// </summary>
        private string loginByPlayIDGuestCache()
        {
            PPUtils.Log("PP::small loginByPlayIDGuestCache");

            // Returns whatever the controller call returns, which LoginByPlayIDGuestCache logs as
            // member_id.
            return PPPlugController.Instance.LoginByGamePlayIdGuestCache(new PPEventHandler(
                (string msg) =>
                {
                    //Called on success login and reports isSuccess, userinfo
                    PPUtils.Log("LoginByGamePlayIDGuestCache succ: ", msg);
                    LogResult.text = "Login Success \n" + msg;

                },
                (string msg) =>
                {
                    //Called on failed login and reports the reason of failure.
                    PPUtils.Log("LoginByGamePlayIDGuestCache fail: ", msg);
                    LogResult.text = "Login fail \n" + msg;

                }
            ));
        }

        /// <summary>
        /// idlink_example
        /// small engine's authlogin
        /// </summary>
        private void loginByPlayIDGuest_DMQ()
        {
            PPUtils.Log("PP::small loginByPlayIDGuest_DMQ");

            // Same two-callback shape as loginByPlayIDGuest, sent to the controller's _DMQ
            // variant.
            PPPlugController.Instance.LoginByGamePlayIdGuest_DMQ(new PPEventHandler(
                (string msg) =>
                {
                    //Called on success login and reports isSuccess, userinfo
                    PPUtils.Log("LoginByGamePlayIDGuest_DMQ succ: ", msg);
                    LogResult.text = "Login Success \n" + msg;

                },
                (string msg) =>
                {
                    //Called on failed login and reports the reason of failure.
                    PPUtils.Log("LoginByGamePlayIDGuest_DMQ fail: ", msg);
                    LogResult.text = "Login fail \n" + msg;

                }
            ));
        }


        /// <summary>
        /// idlink_example
        /// 구글 플레이 로그아웃 이슈 대응 함수
        /// 즉시 로그아웃 하지 않고 일정 시간 이후 자동 로그인 호출
        /// </summary>
        private void logoutWithGooglePlay()
        {
            PPUtils.Log("PP::small logoutWithGooglePlay");

            // Both outcomes are written to LogResult with the same text labels the login methods
            // use.
            PPPlugController.Instance.LogoutWithGooglePlay(new PPEventHandler(
                (string msg) =>
                {
                    PPUtils.Log("LogoutWithGooglePlay succ: ", msg);
                    LogResult.text = "Login Success \n" + msg;

                },
                (string msg) =>
                {
                    PPUtils.Log("LogoutWithGooglePlay fail: ", msg);
                    LogResult.text = "Login fail \n" + msg;

                }
            ));
        }

        #endregion

        #endregion

        #region 엔진에 v2.0 PlayId Integration 로그인
        /// <summary>
        /// Two-step call: this shows the input panel, and the typed value reaches
        /// loginByProviderSNS when input_ok runs.
        /// </summary>
        public void loginByProviderSNSDelegate()
        {
            InputPanel.SetActive(true);
            func_name = loginByProviderSNS;
        }

        private bool loginByProviderSNS (string provider_user_srl)
        {
            PPUtils.Log("PP:: loginByProviderSNS");
            PPUtils.Log(provider_user_srl);


            string provider_code;

            // The provider is chosen from the input alone. "" sends "GUEST" with an empty user id,
            // and any other text, for example "12345", sends "FB" with that text as the id.
            if (provider_user_srl.Equals(string.Empty))
            {
                provider_code = "GUEST";
            }
            else
            {
                provider_code = "FB";
            }



            // The two null arguments are passed as they are. The outcome is reported only through
            // the handler's callbacks.
            PPPlugController.Instance.LoginByProviderSNS(provider_code, provider_user_srl, null, null, new PPEventHandler(
                (string msg) =>
                {
                    //Called on success login and reports isSuccess, userinfo
                    PPUtils.Log("LoginByProviderSNS succ: ", msg);
                    LogResult.text = "Login Success \n" + msg;

                },
                (string msg) =>
                {
                    //Called on failed login and reports the reason of failure.
                    PPUtils.Log("LoginByProviderSNS: ", msg);
                    LogResult.text = "Login fail \n" + msg;

                }
            ));

            // Returns before the login finishes, so true means only that the request was handed to
            // the controller.
            return true;

        }
        public void logoutByProviderSNS()
        {
            PPPlugController.Instance.LogoutByProviderSNS();
        }
        #endregion

        #region 간단한 고객센터호출. idlink_example

        /// <summary>
        /// 고객센터 오픈.
        /// </summary>
        public void OpenCustomerCenter()
        {
            PPUtils.Log("PP::OpenCustomerCenter");

            // android code는 엔진 플러그인에서 시스템 언어에 따라 지원하지 않는 언어일 경우,
            // 기본 값이 영어이므로 언어에 독립적입니다.
            // Return Code가 true이면 호출 성공을 의미하며, false이면 호출 실패를 의미합니다.
            if (!PPPlugController.Instance.OpenCustomerCenter("EN"))
            {
                PPUtils.LogWarning("Open customer center failed?");
            }
        }

        /// <summary>
        /// Passes the typed nation code through without checking it and returns the controller's
        /// bool. Through input_ok that bool is discarded, unlike OpenCustomerCenter, which logs a
        /// warning on false.
        /// </summary>
        public bool OpenCustomerCenterWithNation(string nation_cd)
        {
            return PPPlugController.Instance.OpenCustomerCenter(nation_cd);
        }

        public void OpenCustomerCenterDelegate()
        {
            InputPanel.SetActive(true);
            // The next input_ok call routes the typed text into OpenCustomerCenterWithNation.
            func_name = OpenCustomerCenterWithNation;
        }        
        #endregion

        #region 간단한 약관열기

        /// <summary>
        /// 약관/방침 열기.
        /// </summary>
        public void OpenTermsAndPolicy()
        {
            PPUtils.Log("PP::OpenTermsAndPolicy");

            PPPlugController.Instance.OpenTermsAndPolicy();
        }
        #endregion

        #region 간단한 구매재시!
        public void RetryUnfinishedPurchase()
        {
            PPUtils.Log("PP::show retryUnfinishedPurchase");

            // Both outcomes overwrite LogResult, so the latest retry result replaces earlier
            // output.
            PPPlugController.Instance.RetryUnfinishedPurchase(new PPEventHandler(
                (string msg) =>
                {
                    //성공
                    PPUtils.Log("retryUnfinishedPurchase succ: ", msg);
                    LogResult.text = "get Success \n" + msg;
                },
                (string msg) =>
                {
                    //실패 
                    PPUtils.Log("retryUnfinishedPurchase fail: ", msg);
                    LogResult.text = "get fail \n" + msg;
                }
            ));
        }
        #endregion

        #region 간단한 구매하기
        public void PurcaseOnestore()
        {
            PPUtils.Log("PP::Purchase Onestore - 0910053582");

            // Unlike Purchase1, these callbacks only log, so LogResult keeps whatever it showed
            // before.
            PPPlugController.Instance.Purchase("0910053582", new PPEventHandler(
                (string msg)=>{
    				//성공
                    PPUtils.Log ("Purchase succ: ", msg);
                },
                (string msg)=>{
    				//실패 
                    PPUtils.Log ("Purchase fail: ", msg);
                }
            ));
        }
		public void Membership()
		{
			// Only the main panel is hidden here, so calling this while another sub-panel is open
			// leaves two sub-panels active.
			MainPanel.gameObject.SetActive(false);
			MemberShipPanel.gameObject.SetActive(true);
		}     
			
		public void Purchase()
		{
			MainPanel.gameObject.SetActive(false);
			PurchasePanel.gameObject.SetActive(true);
		}

		public void ETC()
		{
			MainPanel.gameObject.SetActive(false);
			ETCPanel.gameObject.SetActive(true);
		}
		/// <summary>
		/// Hides at most one sub-panel, checking Membership, then Purchase, then ETC, and then
		/// shows the main panel even if none of them was active.
		/// </summary>
		public void BacktoMain()
		{
			if(MemberShipPanel.gameObject.activeSelf)
			{
				MemberShipPanel.gameObject.SetActive(false);
			}
				
			else if(PurchasePanel.gameObject.activeSelf)
			{
				PurchasePanel.gameObject.SetActive(false);
			}
				
			else if(ETCPanel.gameObject.activeSelf)
			{
				ETCPanel.gameObject.SetActive(false);
			}

			MainPanel.gameObject.SetActive(true);
		}
        public void Purchase1()
        {
			PPUtils.Log("PP::Purchase storeInAppId - com.bribevel.neonsdk.consumable_1");
            // Each purchase method here passes a fixed store product id string and writes both
            // outcomes to LogResult.
            PPPlugController.Instance.Purchase("com.bribevel.neonsdk.consumable_1", new PPEventHandler(
				(string msg)=>{                    
					//성공                    
					PPUtils.Log ("Purchase succ: ", msg);
					LogResult.text = "Purchase Success \n" + msg;    
				},
				(string msg)=>{                    
					//실패                     
					PPUtils.Log ("Purchase fail: ", msg);
					LogResult.text = "Purchase fail \n" + msg; 
				}
			));
        }

        public void NonConsumablePurchase()
        {
			PPUtils.Log("PP::Non_Consumable1 Purchase storeInAppId - com.bribevel.neonsdk.non_consumable_1");
			PPPlugController.Instance.Purchase("com.bribevel.neonsdk.non_consumable_1", new PPEventHandler(
				(string msg)=>{                    
					//성공                    
					PPUtils.Log ("Non_Consumable Purchase succ: ", msg);
					LogResult.text = "Purchase Success \n" + msg;
				},
				(string msg)=>{                    
					//실패                     
					PPUtils.Log ("Non_Consumable Purchase fail: ", msg);
					LogResult.text = "Purchase fail \n" + msg;
				}               
			));
        }

		public void NonConsumablePurchase2()
		{
			PPUtils.Log("PP::Non_Consumable2 Purchase storeInAppId - com.bribevel.neonsdk.non_consumable_2");
			// Same flow as NonConsumablePurchase with the second non-consumable id. The log labels
			// are shared, so only the id in the opening log line tells the two apart.
			PPPlugController.Instance.Purchase("com.bribevel.neonsdk.non_consumable_2", new PPEventHandler(
				(string msg)=>{                    
					//성공                    
					PPUtils.Log ("Non_Consumable Purchase succ: ", msg);
					LogResult.text = "Purchase Success \n" + msg;
				},
				(string msg)=>{                    
					//실패                     
					PPUtils.Log ("Non_Consumable Purchase fail: ", msg);
					LogResult.text = "Purchase fail \n" + msg;
				}               
			));
		}

        /// Restore
		public void Restore()
		{
			// RestoreAllTransaction is started from inside the restore success callback, so it
			// runs only after the restore reports success. The failure path only logs.
			PPUtils.Log("PP::Restore Purchase");
			//storeInAppId를 가지고 해당상품의 구매이력을 재설치후 검증을 한다
			PPPlugController.Instance.RestoreCompletedPurchases(new PPEventHandler(
				(string msg) =>
				{
					//성공
					PPUtils.Log("Restore Purchase succ: ", msg);

                    // 구매 이력을 복원(재설치)한 후에 AppleAppStore 에서는 제약이 있으므로
                    // 이력에 있는 모든 값을 가져와 보유하고 있는지 검사해야 한다.
                    // 만약 보유하고 있지 않을 경우는 Purchase API 를 사용해서 구매해야 한다.
                    // 따라서, RestoreAllTransaction 호출이 필요하다.

                    PPPlugController.Instance.RestoreAllTransaction(new PPEventHandler(
                        (string result) =>
                        {
                            // Reached only when both the restore and the follow-up transaction
                            // check have succeeded.
                            PPUtils.Log("RestoreAllTransaction verify succ: ", result);

                        },
                        (string result) => {

                            PPUtils.Log("RestoreAllTransaction verify fail: ", result);
                        }
                    ));
                  
				},
				(string msg) =>
				{
					//실패 
					PPUtils.Log("Restore Purchase fail: ", msg);
				}
			));
		}


		/// <summary>
		/// 가격보기
		/// </summary>
		public void getPrice()
		{
			PPUtils.Log("PP::getPriceLocalization");

			// All four ids go in one request, and the controller reports them together in a single
			// callback string.
			string[] storeInAppIds = new string[]{
				"com.bribevel.neonsdk.consumable_1"
				, "com.bribevel.neonsdk.consumable_2"
				, "com.bribevel.sdk.subs.1"
				, "com.bribevel.sdk.subs.2"
			};

			PPPlugController.Instance.GetPriceLocalization (storeInAppIds,
				new PPEventHandler(
					(string msg) =>
					{
						//성공
						PPUtils.Log("price Localization success: ", msg);
						// The localized price data is shown exactly as the controller returns it,
						// without parsing.
						LogResult.text = "Success Price Localization \n" +msg;
					},
					(string msg) =>
					{
						//실패 
						PPUtils.Log("price Localization fail: ", msg);
						LogResult.text = "Fail Price Localization\n" + msg;
					}
				)
			);
		}

        #region 결제시 담아낼수 있는 과전처리반 값
        /// <summary>
        /// 구매시 isFirstPay 값 넘겨줘야함
        /// </summary>
        public void Purchase2(string productId)
        {
            PPUtils.Log("PP::Purchase storeInAppId, isFirstPay");

            // Random.value lies in [0, 1], so this is true about half the time, and repeated calls
            // send both values.
            bool isFirstPayment = UnityEngine.Random.value < 0.5 ? true : false;

            PPPlugController.Instance.Purchase(productId, isFirstPayment, new PPEventHandler(
                (string msg) =>
                {
                    //성공
                    PPUtils.Log("Purchase succ: ", msg);
                },
                (string msg) =>
                {
                    //실패 
                    PPUtils.Log("Purchase fail: ", msg);
                }
            ));
        }

        /// <summary>
        /// 구매시 userPayload 값 넘겨줘야함
        /// </summary>
        public void Purchase3(string productId)
        {
            PPUtils.Log("PP::Purchase storeInAppId, userPayload");

            // A fixed payload string is passed through unchanged with the purchase.
            string userPayload = "MY PAYLOAD";

            PPPlugController.Instance.Purchase(productId, userPayload, new PPEventHandler(
                (string msg) =>
                {
                    //성공
                    PPUtils.Log("Purchase succ: ", msg);
                },
                (string msg) =>
                {
                    //실패 
                    PPUtils.Log("Purchase fail: ", msg);
                }
            ));
        }

        /// <summary>
        /// 구매시 isFirstPay, userPayload, ci, ciIssueDate 값 넘겨줘야함
        /// </summary>
        public void Purchase4(string productId)
        {
            PPUtils.Log("PP::Purchase storeInAppId, isFirstPay, userPayload, ci, ciIssueDate");

            // Flag chosen as in Purchase2. The three strings that follow are fixed literals sent
            // unchanged.
            bool isFirstPayment = UnityEngine.Random.value < 0.5 ? true : false;
            string userPayload = "MY PAYLOAD";
            string ci = "MY CI";
            string ciIssueDate = "CI ISSUE DATE";

            PPPlugController.Instance.Purchase(productId, isFirstPayment, userPayload, ci, ciIssueDate, new PPEventHandler(
                (string msg) =>
                {
                    //성공
                    PPUtils.Log("Purchase succ: ", msg);
                },
                (string msg) =>
                {
                    //실패 
                    PPUtils.Log("Purchase fail: ", msg);
                }
            ));
        }
        #endregion

        #region 구매목록 조회하기
        public void FinishPurchase2()
        {
            PPUtils.Log("PP::FinishPurchase purchaseId, payId");

            string purchaseId = "PURCHASE01";
            string payId = "PAY01";

            // Null is passed as the handler argument, so no callback is set up here to report the
            // outcome.
            PPPlugController.Instance.FinishPurchase(purchaseId, payId, null);
        }

        #endregion
        #endregion

        #region 간단한 광고식별자

        /// <summary>
        /// idlink_example
        /// 광고 식별자 구하기
        /// </summary>
        public void getAdvertisingID()
        {
            PPUtils.Log("PP::getAdvertisingID");


            // The advertising id returned by the controller replaces the screen text directly,
            // without logging.
            LogResult.text = PPPlugController.Instance.GetAdvertisingID();
        }

        #endregion

        // Settings

        /// <summary>
        /// 역대급 기능 : 연락처 내보내기
        /// </summary>
        public void ExportContacts()
        {
            PPUtils.Log("PP::ExportContacts");
        }

        public void ResetDevice()
        {
            PPUtils.Log("PP:ResetDevice");
        }

        /// <summary>
        /// idlink_example
        /// 역대급 기능 : 친구목록차단
        /// </summary>
        public void OpenFriendBlock()
        {
            PPUtils.Log("PP::OpenFriendBlock");
        }

        /// <summary>
        /// 프로필 정보
        /// 이름, 전화번호 이메일 그외 type, value로 구성됨
        /// </summary>
        public void GetProfileAll()
        {
            PPUtils.Log("PP::GetProfileAll");
        }

        /// <summary>
        /// 네트워크체크
        /// </summary>
        public void CheckNetworkStatus()
        {
            PPUtils.Log("PP::CheckNetworkStatus");
            // The status code is logged as a raw int, and its values are not interpreted here.
            int networkStatus = PPPlugController.Instance.CheckNetworkStatus();
            PPUtils.Log("result: " + networkStatus);
        }

        /// <summary>
        /// 역대급 기능 : 알림센터 - 서버에서 보내는 스케줄 푸시
        /// </summary>
        public void RegisterAlarm()
        {
            PPUtils.Log("PP::RegisterAlarm");

            // CancelAlarm uses the same id, 1000, so it targets the alarm registered here. The
            // data argument is an empty JSON object.
            int id = 1000;
            int interval = 1000;
            string data = "{}";

            PPPlugController.Instance.RegisterAlarm(id, interval, data);
        }

        /// <summary>
        /// 역대급 기능 : 알림센터
        /// </summary>
        public void CancelAlarm()
        {
            PPUtils.Log("PP::CancelAlarm");

            // Must match the id used in RegisterAlarm, or it targets a different alarm.
            int id = 1000;

            PPPlugController.Instance.CancelAlarm(id);
        }

        /// <summary>
        /// 역대급 기능 : 디바이스 주소록
        /// </summary>
        public void CheckDeviceContacts()
        {
            PPUtils.Log("PP::CheckDeviceContacts");
        }

        // bribevel_id link

        public void OpenMergeToBribevelId()
        {
            PPUtils.Log("PP::OpenMergeToBribevelId");
        }

        public void CheckSMSEnable()
        {
            PPUtils.Log("PP::CheckSMSEnable");
        }

        public void OpenMemberApprove()
        {
            PPUtils.Log("PP::OpenMemberApprove");
        }

        public void OpenMemberApprovePurchase()
        {
            PPUtils.Log("PP::OpenMemberApprovePurchase");
        }

        public void SetExternReferrer()
        {
            PPUtils.Log("PP::SetExternReferrer");
        }

        public void SetAdvertisePolicy(bool agree = true)
        {
            PPUtils.Log("PP::SetAdvertisePolicy");

            // Both policy flags always receive the same value, which is true when the caller
            // passes nothing.
            bool adTermsAgree = agree;
            bool adNightAgree = agree;
            PPPlugController.Instance.SetAdvertisePolicy(adTermsAgree, adNightAgree);
        }

        public void SetAdvertisePolicyLocalTrue(bool agree = true)
        {
            PPUtils.Log("PP::SetAdvertisePolicyLocal true");

            // Same as SetAdvertisePolicy, but through the controller's local variant.
            bool adTermsAgree = agree;
            bool adNightAgree = agree;
            PPPlugController.Instance.SetAdvertisePolicyLocal(adTermsAgree, adNightAgree);
        }

        public void SetAdvertisePolicyLocalFalse(bool agree = false)
        {
            PPUtils.Log("PP::SetAdvertisePolicyLocal false");

            // The default is false, so a call without an argument turns both local flags off.
            bool adTermsAgree = agree;
            bool adNightAgree = agree;
            PPPlugController.Instance.SetAdvertisePolicyLocal(adTermsAgree, adNightAgree);
        }

        public void IsAdvertiseTerm()
        {
            PPUtils.Log("PP::IsAdvertiseTerm");
            // The controller's answer is only logged and changes nothing here.
            bool result = PPPlugController.Instance.IsAdvertiseTerm();
            PPUtils.Log("result: " + result);
        }

        public void IsAdvertiseNightTerm()
        {
            PPUtils.Log("PP::IsAdvertiseNightTerm");
            bool result = PPPlugController.Instance.IsAdvertiseNightTerm();
            PPUtils.Log("result: " + result);
        }

        public void UnregisterAnonymousUser()
        {
            PPUtils.Log("PP::UnregisterAnonymousUser");
        }

        public void CheckPublisherPolicy()
        {
            PPUtils.Log("PP::CheckPublisherPolicy");

            // Callbacks only log, so the policy result does not reach LogResult.
            PPPlugController.Instance.CheckPublisherPolicy(new PPEventHandler(
                (string msg) =>
                {
                    //성공
                    PPUtils.Log("CheckPublisherPolicy succ: ", msg);
                },
                (string msg) =>
                {
                    //실패 
                    PPUtils.Log("CheckPublisherPolicy fail: ", msg);
                }
            ));
        }

        public bool CheckPublisherPolicyWithNation(string nation_cd)
        {
            PPUtils.Log("PP::CheckPublisherPolicyWithNation nation" + nation_cd);
            // The typed nation code is passed straight into the overload that takes a nation
            // argument.
            PPPlugController.Instance.CheckPublisherPolicy(nation_cd, new PPEventHandler(
                (string msg) =>
                {
                    //성공
                    PPUtils.Log("CheckPublisherPolicy succ: ", msg);
                },
                (string msg) =>
                {
                    //실패 
                    PPUtils.Log("CheckPublisherPolicy fail: ", msg);
                }
            ));

            // Returns true at once, so the value reflects nothing about the policy check.
            return true;
        }

        public void CheckPublisherPolicyDelegate()
        {
            InputPanel.SetActive(true);
            func_name = CheckPublisherPolicyWithNation;
        }

        public bool GeoIPRequest(string ip)
        {
            PPUtils.Log("PP::GEO IP Check Region" + ip);
            PPPlugController.Instance.Request("/geoip/country/code/info", "{\"ip\":\"" + ip + "\"}", "GET", false, null, new PPEventHandler(
                (string msg) =>
                {
                    //성공
                    PPUtils.Log("GEO IP Request succ: ", msg);
                    // On success, the raw response replaces the screen text. A failure is only
                    // logged.
                    LogResult.text = msg;
                },
                (string msg) =>
                {
                    //실패
                    PPUtils.Log("GEO IP Request fail: ", msg);
                }
            ));

            // Returns true before any response arrives.
            return true;

        }

        public void GeoIPRequestDelegate()
        {
            InputPanel.SetActive(true);
            func_name = GeoIPRequest;
        }



        public void IsPushAllow()
        {
            PPUtils.Log("PP::IsPushAllow : " + PPPlugController.Instance.IsPushAllow());
        }

        public void SetPushAllow(bool allow = true)
        {
            // bool.ToString gives "True" or "False" in the log line.
            PPUtils.Log("PP::SetPushAllow - allow: " + allow.ToString());

            PPPlugController.Instance.SetPushAllow(allow);
        }

        public void PushPublish(string memberIds, string message)
        {
            PPUtils.Log("PP:: - memberIds: " + memberIds + ", message: " + message);

            // Splitting on '|' turns "a|b" into two member ids. Input with no '|' gives one id,
            // and an empty string gives one empty id.
            PPPlugController.Instance.PushPublish(memberIds.Split('|'), message, new PPEventHandler(
                (string msg) =>
                {
                    //성공
                    PPUtils.Log("PushPublish succ: ", msg);
                },
                (string msg) =>
                {
                    //실패 
                    PPUtils.Log("PushPublish fail: ", msg);
                }
            ));
        }

        public void checkOldMemeber()
        {
            PPUtils.Log("PP:: username: tester@mail.example");

            PPPlugController.Instance.CheckOldMember("tester@mail.example",
                "PASSWORD_PLACEHOLDER", new PPEventHandler(
                (string msg) =>
                {
                    //성공
                    PPUtils.Log("PP:: -checkOldMember Success : ", msg);
                },
                (string msg) =>
                {
                    //실패 
                    PPUtils.Log("PP:: -checkOldMember Fail : ", msg);
                }));

        }

        public void IsLocalPushAllow()
        {
            // The local push flag is read and logged only.
            PPUtils.Log("PP::IsLocalPushAllow : " + PPPlugController.Instance.IsLocalPushAllow());
        }

        public void SetLocalPushAllow(bool allow = true)
        {
            PPUtils.Log("PP::SetLocalPushAllow - allow: " + allow.ToString());

            // Passes the flag as given, which is true when the caller passes nothing.
            PPPlugController.Instance.SetLocalPushAllow(allow);
        }

    }
}
