/*
 * Bridges the game to an Android Java facade. The Instance property finds or creates one
 * persistent controller and, on first use, builds the facade and hands it the current activity.
 * Each public method logs, then calls a static wrapper that invokes a Java method by name. Replies
 * arrive as pipe-delimited strings at OnEvent, or in fragments at OnEvent2, which joins them
 * first. A reply whose source is an id from registerCallback goes to that one-shot handler, and a
 * "main" reply goes to a per-kind handler field or a public event. The wrappers use the facade
 * without a null check, so Instance must be read first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Firebase.Analytics;
using UnityEngine;

namespace SelleDor.Unity
{
	/// <summary>
	/// 플러그인 콜백을 받아 처리하는 컨트롤러 오브젝트.
	/// 네이티브 플러그인과 통신해 콜백을 전달한다.
	/// </summary>
	sealed internal partial class PPPlugController : MonoBehaviour
	{
		/// <summary>
		/// Cached singleton, filled lazily by the Instance getter. Unity's overloaded null check
		/// makes a destroyed component read as null here, which sends the getter back through its
		/// creation path.
		/// </summary>
		static PPPlugController _instance;

		bool _initialized = false;

		/// <summary>
		/// Maps the GUID strings made by registerCallback to their handlers. It is static, so every
		/// controller shares it. OnEvent removes an entry after the first reply whose source equals
		/// its key, so each registered handler runs at most once.
		/// </summary>
		static IDictionary<string, PPEventHandler> handlerMap = new Dictionary<string, PPEventHandler>();
		/// <summary>
		/// Holds partial messages for OnEvent2. The key is source and method joined with no
		/// separator, and the value maps a zero-based part index to its fragment until every part
		/// has arrived.
		/// </summary>
		static IDictionary<string, IDictionary<int, string>> splitMsgsMap = new Dictionary<string, IDictionary<int, string>>();

		/// <summary>
		/// Each field holds the handler from the most recent public call of its kind, replacing any
		/// earlier one. OnEvent reads these fields only for replies whose source is "main" and that
		/// no registered handler claimed.
		/// </summary>
		PPEventHandler OnLogin, OnLogout, OnPurchase, OnRestoreCompletedPurchases, OnRestoreCompleted, OnPriceLocalization, OnRequest
					 , OnCheckPublisherPolicy, GetMemberId, OnPushGroup;

		#region 유니티 플러그인 콜백
		/// <summary>
		/// 뷰 닫기 이벤트.
		/// </summary>
		public event Action<string> OnViewClose;
		/// <summary>
		/// 뷰 에러 이벤트.
		/// </summary>
		public event Action<string> OnViewError;
		/// <summary>
		/// 구매 실패 이벤트 (재시도용).
		/// </summary>
		public event Action<string> OnRetryPurchase;
		/// <summary>
		/// 미완료 결제 건수.
		/// </summary>
		public event Action<string> OnUnfinishPurchaseCount;
		/// <summary>
		/// 미완료 구매 재시도 시작 이벤트.
		/// </summary>
		public event Action<string> OnRetryUnfinishedPurchaseStart;
		/// <summary>
		/// 미완료 구매 재시도 종료 이벤트.
		/// </summary>
		public event Action<string> OnRetryUnfinishedPurchaseEnd;
		/// <summary>
		/// 메시지 수신 이벤트.
		/// </summary>
		public event Action<string> OnReceiveNotification;

		/// <summary>
		/// 네이티브에서 분리되어 전달된 메시지를 취합해 완성된 메시지로 OnEvent를 호출한다.
		/// </summary>
		/// <param name="msg">
		/// 입력받는 인자의 구분자는 "|"
		/// 첫 번째 인자 : 호출 출처.
		/// 두 번째 인자 : 콜백을 호출할 메소드 명.
		/// 세 번째 인자 : 현재 분리 순서 (1부터 시작).
		/// 네 번째 인자 : 총 분리 건수.
		/// 다섯 번째 인자 : 분리된 메시지.
		/// </param>
		#endregion
		public void OnEvent2(string msg)
		{
			// The whole raw fragment, including its payload, is written to the log before parsing.
			PPUtils.Log("OnEvent2 Msg : " + msg);
			try
			{
				// Four pipes are located in turn. If one is missing, IndexOf returns -1, the
				// following Substring or int.Parse throws, and the catch below logs the message
				// and drops the fragment.
				var index1 = msg.IndexOf('|');
				var source = msg.Substring(0, index1);
				
				var index2 = msg.IndexOf('|', index1 + 1);
				var method = msg.Substring(index1 + 1, index2 - index1 - 1);
				
				var index3 = msg.IndexOf('|', index2 + 1);
				var partNo = int.Parse(msg.Substring(index2 + 1, index3 - index2 - 1));
				
				var index4 = msg.IndexOf('|', index3 + 1);
				var partCount = int.Parse(msg.Substring(index3 + 1, index4 - index3 - 1));
				
				// Example: "a|onLogin|2|3|def" stores "def" under index 1 for key "aonLogin". Once
				// three parts are held, indices 0 to 2 are joined and OnEvent receives
				// "a|onLogin|" plus the joined text.
				IDictionary<int, string> splitMsgs = null;
				if (!splitMsgsMap.TryGetValue(source + method, out splitMsgs))
				{
					splitMsgs = new Dictionary<int, string>();
					splitMsgsMap.Add(source + method, splitMsgs);
				}
				// The payload is everything after the fourth pipe, so it may itself contain pipes.
				// A repeated part number makes Dictionary.Add throw, which is logged, while the
				// parts already stored stay in the map.
				splitMsgs.Add(partNo - 1, msg.Substring(index4 + 1));

				// Completion is judged only by count against the part total carried in this
				// fragment. An index with no entry yields null from TryGetValue, and Append(null)
				// adds nothing.
				if (partCount != splitMsgs.Count) return;
				
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < partCount; i++)
				{
					string splitMsg;
					splitMsgs.TryGetValue(i, out splitMsg);
					sb.Append(splitMsg);
				}
				
				// The entry is removed before dispatch, so a later message with the same source
				// and method starts a fresh set of parts.
				splitMsgsMap.Remove(source + method);
				OnEvent(source + "|" + method + "|" + sb.ToString());
			}
			catch (Exception e)
			{
				PPUtils.LogError("PPListener parse error. source:" + msg + ",e:" + e);
			}
		}

		/// <summary>
		/// Unity 플러그인에서 호출하는 콜백.
		/// </summary>
		/// <param name="msg">
		/// 입력받는 인자의 구분자는 "|"
		/// 첫 번째 인자 : (필수)호출 출처. 등록된 콜백 ID 또는 "main".
		/// 두 번째 인자 : (필수)콜백을 호출할 메소드 명.
		/// 세 번째 인자 : (선택)콜백으로 보낼 데이터.
		/// </param>
		public void OnEvent(string msg)
		{
			// These start empty so that the values stay defined if parsing fails part way.
			string sourceStr = string.Empty;
			string methodStr = string.Empty;
			string paramStr = string.Empty;
			try
			{
				// Example: "main|onLogin|{...}" gives source "main", method "onLogin" and
				// parameter "{...}". The parameter keeps any further pipes. With only one pipe,
				// the second IndexOf returns -1, Substring gets a negative length and throws, and
				// the message is logged and dropped.
				var source = msg.IndexOf('|');
				var method = msg.IndexOf('|', source + 1);
				sourceStr = msg.Substring(0, source);
				methodStr = msg.Substring(source + 1, method - source - 1);
				paramStr = msg.Substring(method + 1);
			}
			catch (Exception e)
			{
				PPUtils.LogError("PPListener parse error. source:" + msg + ",e:" + e);
				return;
			}
			PPEventHandler handler;
			// A registered handler takes precedence and is removed even when the reply is a
			// failure. The return keeps the "main" switch below from also running.
			if (handlerMap.TryGetValue(sourceStr, out handler))
			{
				invokeCallback(methodStr, paramStr, handler);
				handlerMap.Remove(sourceStr);
				return;
			}
			// This warning is logged for every reply not claimed by a registered id, including
			// each ordinary "main" reply.
			PPUtils.LogWarning("Unregistered callback handler: " + methodStr);

			// Replies from any other unregistered source are logged and then ignored.
			if ("main".Equals(sourceStr))
			{
				switch (methodStr)
				{
					case "onLogin":
					case "onLoginFail":
						invokeCallback(methodStr, paramStr, Instance.OnLogin);
						break;
					case "onLogout":
					case "onLogoutFail":
						invokeCallback(methodStr, paramStr, Instance.OnLogout);
						break;
					case "onPurchase":
					case "onPurchaseFail":
						// With no purchase handler stored, for example after Purchase was called
						// without a callback, the raw parameter goes to the OnRetryPurchase event
						// instead.
						if (Instance.OnPurchase != null)
						{
							invokeCallback(methodStr, paramStr, Instance.OnPurchase);
						}
						else
						{
							if (Instance.OnRetryPurchase != null)
							{
								PPUtils.LogWarning("call OnRetryPurchase for iOS. param:" + paramStr);
								Instance.OnRetryPurchase(paramStr);
							}
						}
						break;
					case "onRestoreCompletedPurchases":
					case "onRestoreCompletedPurchasesFail":
						// Filled by RestoreAllTransaction, whereas "onRestoreCompleted" replies
						// below reach the handler stored by RestoreCompletedPurchases.
						invokeCallback(methodStr, paramStr, Instance.OnRestoreCompletedPurchases);
						break;
					case "onRestoreCompleted":
					case "onRestoreCompletedFail":
						invokeCallback(methodStr, paramStr, Instance.OnRestoreCompleted);
						break;
					case "onPriceLocalization":
					case "onPriceLocalizationFail":
						invokeCallback(methodStr, paramStr, Instance.OnPriceLocalization);
						break;
					case "onRequest":
					case "onRequestFail":
						invokeCallback(methodStr, paramStr, Instance.OnRequest);
						break;
                    case "onCheckPublisherPolicy":
                    case "onCheckPublisherPolicyFail":
                        invokeCallback(methodStr, paramStr, Instance.OnCheckPublisherPolicy);
                        break;
                    case "onViewClose":
                        if (Instance.OnViewClose != null) Instance.OnViewClose(paramStr);
                        break;
                    case "onViewError":
                        if (Instance.OnViewError != null) Instance.OnViewError(paramStr);
                        break;
                    case "onRetryPurchase":
                        if (Instance.OnRetryPurchase != null) Instance.OnRetryPurchase(paramStr);
                        break;
                    case "onUnfinishPurchaseCount":
                        if (Instance.OnUnfinishPurchaseCount != null) Instance.OnUnfinishPurchaseCount(paramStr);
                        break;
                    case "onRetryUnfinishedPurchaseStart":
                        if (Instance.OnRetryUnfinishedPurchaseStart != null) Instance.OnRetryUnfinishedPurchaseStart(paramStr);
                        break;
                    case "onRetryUnfinishedPurchaseEnd":
                        if (Instance.OnRetryUnfinishedPurchaseEnd != null) Instance.OnRetryUnfinishedPurchaseEnd(paramStr);
                        break;
                    case "onReceiveNotification":
                        if (Instance.OnReceiveNotification != null) Instance.OnReceiveNotification(paramStr);
                        break;
                    // Method names not listed here are only logged.
                    default:
                        PPUtils.Log("Callback handler method : " + methodStr);
						break;
				}
			}
		}

		/// <summary>
		/// Picks the branch by a case-sensitive substring test on the method name. "onLoginFail"
		/// calls Fail, "onLogin" calls Success, and a null callback does nothing.
		/// </summary>
		void invokeCallback(string method, string param, PPEventHandler callback)
		{
			if (callback != null)
			{
				if (method.Contains("Fail"))
				{
					callback.Fail(param);
				}
				else
				{
					callback.Success(param);
				}
			}
		}

		/// <summary>
		/// A null callback yields an empty id and adds no map entry. A new GUID per call keeps keys
		/// unique, so Add does not throw on repeated registrations.
		/// </summary>
		private static string registerCallback(PPEventHandler callback)
		{
			if(callback == null) return string.Empty;

			var id = Guid.NewGuid().ToString();
			handlerMap.Add(id, callback);
			return id;
		}

		#region 싱글톤 래핑 API
		/// <summary>
		/// 플러그인 컨트롤러 인스턴스 획득.
		/// 게임에서는 플러그인의 라이프사이클과 상관없이 이 프로퍼티를 조회하여 플러그인을 사용한다.
		/// </summary>
		/// <value>
		/// The instance.
		/// </value>
		public static PPPlugController Instance
		{
			// Lookup by name comes first so that an existing "SelleDor" object is reused.
			// GetComponent comes before AddComponent so that the object never carries two
			// controllers.
			get
			{
				if (_instance == null)
				{
					// Create GameObject.
					GameObject obj = GameObject.Find("SelleDor");
					if (obj == null)
					{
						obj = new GameObject("SelleDor");
					}

					_instance = obj.GetComponent<PPPlugController>();
					if (_instance == null)
					{
						_instance = obj.AddComponent<PPPlugController>();
					}

					// 플러그인 라이프사이클과 무관하게 인스턴스를 체계적으로 사용하기 위한 자동초기화.
					PPUtils.Assert(_instance, "Can not found PPPlugController.");
					// Keeps the object, and with it the event subscriptions and handler fields,
					// alive across scene loads.
					DontDestroyOnLoad(obj.gameObject);
					// Runs on each re-creation of the cached instance, but _initialize itself
					// guards on ppFacade, so the Java facade is built once per process.
					_initialize();
				}

				return _instance;
			}
		}
		#endregion

		/// <summary>
		/// Upper bound, in pixels, applied separately to the width and the height in ScaleTexture.
		/// </summary>
		private static int TEXTURE_LIMIT = 300;

		/// <summary>
		/// 텍스처를 지정한 크기(최대 TEXTURE_LIMIT)로 변환한다.
		/// </summary>
		public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
		{
			// Values at or above 300 become 300. A request for 512 by 200 yields a 300 by 200
			// texture, and aspect ratio is not preserved.
			targetWidth = targetWidth < TEXTURE_LIMIT ? targetWidth : TEXTURE_LIMIT;
			targetHeight = targetHeight < TEXTURE_LIMIT ? targetHeight : TEXTURE_LIMIT;
			// The result keeps the source's pixel format and has no mipmaps.
			Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);
			Color[] pixels = result.GetPixels(0);
			float incX = 1f / targetWidth;
			float incY = 1f / targetHeight;
			for (int px = 0; px < pixels.Length; px++)
			{
				// The flat index px maps to column px % targetWidth and row px / targetWidth. With
				// width 300, px 301 is column 1, row 1, sampled bilinearly at u = 1/300 and v =
				// 1/targetHeight.
				pixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * Mathf.Floor(px / targetWidth));
			}
			result.SetPixels(pixels, 0);
			// The pixels written by SetPixels reach the GPU copy only after Apply.
			result.Apply();
			return result;
		}

		#region 플러그인 시작과 종료
		private static string MAIN_CLASS = "com.unity3d.player.UnityPlayer";
		private static string PPFACADE = "com.selledor.unity3d.PPFacade";
		/// <summary>
		/// Prepended to each permission enum value's name to form the full Android permission
		/// string sent to Java.
		/// </summary>
		private static string PERMISSION_PREFIX = "android.permission.";
		private static AndroidJavaObject ppFacade = null;

		/// <summary>
		/// Reads the static currentActivity field of the Unity player class and passes it to the
		/// facade's initialize method. The null check makes later calls do nothing.
		/// </summary>
		static void _initialize()
		{
			if (ppFacade == null)
			{
				// JNI 인터페이스는 아래와 같음
				var javaPlayer = new AndroidJavaClass(MAIN_CLASS);

				/* PPFacade를 변수에 담은 일종의 stub.
				* public API를 사용하기 위해서는
				* 핸들(JavaHandle)에 인출된 PPFacade (Android/Java)의 메소드를
				* 호출하도록해 제 역할을 하게 만든 것.
				*/
				ppFacade = new AndroidJavaObject(PPFACADE);
				ppFacade.Call("initialize", javaPlayer.GetStatic<AndroidJavaObject>("currentActivity"));
			}
		}

		/// <summary>
		/// Builds a Java String array through java.lang.reflect.Array: newInstance allocates it at
		/// values.Length, then set fills one new Java string per element. An empty input gives a
		/// zero-length array, and a null input throws at Length.
		/// </summary>
		static AndroidJavaObject javaArrayFromCS(string[] values)
		{
			AndroidJavaClass arrayClass = new AndroidJavaClass("java.lang.reflect.Array");
			AndroidJavaObject arrayObject = arrayClass.CallStatic<AndroidJavaObject>("newInstance", new AndroidJavaClass("java.lang.String"), values.Length);

			for (int i = 0; i < values.Length; ++i)
			{
				arrayClass.CallStatic("set", arrayObject, i, new AndroidJavaObject("java.lang.String", values[i]));
			}

			return arrayObject;
		}

		void OnDestroy()
		{
			_finalize();
		}

		static void _finalize()
		{
		}
		#endregion

		#region 유니티 네이티브 플러그인 인터페이스 구현
		/// <summary>
		/// 플러그인 초기화. 설정 정보를 json 문자열로 전달한다.
		/// </summary>
		/// <param name="jsonString">설정 정보</param>
		public void Initialize(string jsonString)
		{
			// Uses the JSON-formatting Log overload, so the settings are printed indented. The
			// call then does the same work as SetProperties.
			PPUtils.Log("PP::Initialize - jsonString:", jsonString);
			setProperties(jsonString);
		}

		public void SetProperties(string jsonString)
		{
			PPUtils.Log("PP::SetProperties", jsonString);
			setProperties(jsonString);
		}

		public bool OpenCustomerCenter()
		{
			PPUtils.Log("PP::OpenCustomerCenter");
			return openCustomerCenter();
		}

		public bool OpenCustomerCenter(string nation_cd)
		{
			PPUtils.Log("PP::OpenCustomerCenter nation : " + nation_cd);
			return openCustomerCenter(nation_cd);
		}

		public void OpenTermsAndPolicy()
		{
			PPUtils.Log("PP::OpenTermsAndPolicy");
			openTermsAndPolicy();
		}

		static void setProperties(string jsonString)
		{
			ppFacade.Call("setProperties", jsonString);
		}

		static bool openCustomerCenter()
		{
			return ppFacade.Call<bool>("openCustomerCenter");
		}

		static bool openCustomerCenter(string nation_cd)
		{
			return ppFacade.Call<bool>("openCustomerCenter", nation_cd);
		}


        static void openTermsAndPolicy() {
            ppFacade.Call("openTermsAndPolicy");
        }

        /// <summary>
        /// Purchase를 호출해서 결제를 요청한다.
        /// </summary>
        /// <param name="storeInAppId">스토어 인앱 상품 ID</param>
        /// <param name="callback">옵션 콜백</param>
        /// <returns></returns>
		public bool Purchase(string storeInAppId, PPEventHandler callback = null)
		{
			PPUtils.Log("PP::Purchase - storeInAppId:" + storeInAppId);
			// Stores the handler for "main" purchase replies, replacing the previous one, and
			// stores null when no callback is given. That null later sends purchase replies to
			// OnRetryPurchase.
			Instance.OnPurchase = callback;
			return purchase(storeInAppId, callback);
		}

        /// <summary>
        /// 퍼스트 페이 여부를 추가한 Purchase 콜.
        /// </summary>
        /// <param name="storeInAppId">스토어 인앱 상품 ID</param>
        /// <param name="isFirstPay">퍼스트 페이 여부</param>
        /// <param name="callback">옵션 콜백</param>
        /// <returns></returns>
		public bool Purchase(string storeInAppId, bool isFirstPay, PPEventHandler callback = null)
		{
			PPUtils.Log("PP::Purchase - storeInAppId:" + storeInAppId + ", isFirstPay: " + isFirstPay);
			Instance.OnPurchase = callback;
			return purchase(storeInAppId, isFirstPay, callback);
		}

        /// <summary>
        /// 사용자 임의 데이터를 추가한 Purchase 콜.
        /// </summary>
        /// <param name="storeInAppId">스토어 인앱 상품 ID</param>
        /// <param name="userPayload">사용자 임의 데이터(Payload)</param>
        /// <param name="callback">옵션 콜백</param>
        /// <returns></returns>
		public bool Purchase(string storeInAppId, string userPayload, PPEventHandler callback = null)
		{
			PPUtils.Log("PP::Purchase - storeInAppId:" + storeInAppId + ", userPayload:" + userPayload);
			Instance.OnPurchase = callback;
			return purchase(storeInAppId, userPayload, callback);
		}

        /// <summary>
        /// purchase from storeInAppId.
        /// </summary>
        /// <param name="storeInAppId">Store in app identifier.</param>
        /// <param name="isFirstPay">If set to <c>true</c> is first pay.</param>
        /// <param name="userPayload">User payload.</param>
        /// <param name="ci">올레 ci값</param>
        /// <param name="ciIssueDate">ci 취득 날짜</param>
        public bool Purchase(string storeInAppId, bool isFirstPay, string userPayload, string ci, string ciIssueDate, PPEventHandler callback = null)
        {
            PPUtils.Log("PP::Purchase - storeInAppId:" + storeInAppId + ", isFirstPay: " + isFirstPay + ", userPayload: " + userPayload + ", ci:" + ci + ", ciIssueDate:" + ciIssueDate);
            Instance.OnPurchase = callback;
            return purchase(storeInAppId, isFirstPay, userPayload, ci, ciIssueDate, callback);
        }

		/// <summary>
		/// Only the listed values cross to Java, and the callback is not registered by id. Replies
		/// therefore reach it only through the OnPurchase field.
		/// </summary>
		static bool purchase(string storeInAppId, PPEventHandler callback)
		{
			return ppFacade.Call<bool>("purchase", storeInAppId);
		}

		static bool purchase(string storeInAppId, bool isFirstPay, PPEventHandler callback)
		{
			return ppFacade.Call<bool>("purchase", storeInAppId, isFirstPay);
		}

		static bool purchase(string storeInAppId, string userPayload, PPEventHandler callback)
		{
			return ppFacade.Call<bool>("purchase", storeInAppId, userPayload);
		}

		static bool purchase(string storeInAppId, bool isFirstPay, string userPayload, string ci, string ciIssueDate, PPEventHandler callback)
		{
			// The Java purchase method is selected by the count and types of these arguments, so
			// every overload relies on a matching Java signature.
			return ppFacade.Call<bool>("purchase", storeInAppId, isFirstPay, userPayload, ci, ciIssueDate);
		}

		static void setPurchaseProperties(string purchaseId, string properties)
		{
		}

        /// <summary>
        /// 미완료 결제건에 대한 재시도 요청. 게임에서 원하는 타이밍에 호출할 수 있다.
        /// </summary>
        /// <param name="callback">옵션 콜백</param>
        public void RetryUnfinishedPurchase(PPEventHandler callback)
		{
			PPUtils.Log("PP::RetryUnfinishedPurchase");
			retryUnfinishedPurchase(callback);
		}

		static void retryUnfinishedPurchase(PPEventHandler callback)
		{
			// This callback is registered by id rather than stored in a field, so only a reply
			// carrying that id reaches it.
			ppFacade.Call("retryUnfinishedPurchase", registerCallback(callback));
		}

        /// <summary>
        /// 결제 완료 한다.
        /// </summary>
        /// <param name="purchaseId">결제 ID</param>
        /// <param name="payId">트랜잭션 ID</param>
        /// <param name="callback">옵션 콜백</param>
        public void FinishPurchase(string purchaseId, string payId, PPEventHandler callback = null)
		{
			PPUtils.Log("PP::FinishPurchase - purchaseId:" + purchaseId + ", payId:" + payId);
			// Uses the two-argument Java finishPurchase, with the purchase id first and the
			// transaction id second.
			finishPurchase(purchaseId, payId,callback);
		}

		static void finishPurchase(string purchaseId, PPEventHandler callback)
		{
			ppFacade.Call("finishPurchase", purchaseId);
		}

		static void finishPurchase(string purchaseId, string payId, PPEventHandler callback)
		{
			ppFacade.Call("finishPurchase", purchaseId, payId);
		}

		public void RestoreCompletedPurchases(PPEventHandler callback)
		{
			PPUtils.Log("PP::Restore");
			// Stores into OnRestoreCompleted, the field read for "onRestoreCompleted" replies.
			// RestoreAllTransaction uses OnRestoreCompletedPurchases instead.
			Instance.OnRestoreCompleted = callback;
			restoreCompletedPurchases(callback);
		}

		static void restoreCompletedPurchases(PPEventHandler callback)
		{
			ppFacade.Call("restoreCompletedPurchases");
		}

		public void RestoreAllTransaction(PPEventHandler callback)
		{
            PPUtils.Log("PP::RestoreAllTransaction");
            Instance.OnRestoreCompletedPurchases = callback;
            restoreAllTransaction(callback);
        }

		static void restoreAllTransaction(PPEventHandler callback)
		{
			ppFacade.Call("restoreAllTransaction");
		}

        /// <summary>
        /// 인 앱 상품 정보를 가져옴.
        /// </summary>
        /// <param name="productID">조회를 원하는 인앱 상품 ID 배열.</param>
        /// <param name="callback">옵션 콜백</param>
		public void GetPriceLocalization(string[] productID, PPEventHandler callback)
		{
			// A null array throws here before anything is sent. The array is converted to a Java
			// String array for the call.
			PPUtils.Log("PP::PriceLocalization product count: " + productID.Length);
			Instance.OnPriceLocalization = callback;

			getPriceLocalization(productID, productID.Length, callback);
		}

		static void getPriceLocalization(string[] productID, int count, PPEventHandler callback)
		{
			ppFacade.Call("getPriceLocalization", javaArrayFromCS(productID));
		}

		/// <summary>
		/// 센터에 요청.
		/// </summary>
		/// <param name="path">센터에 요청할 API의 Path를 명시</param>
		/// <param name="jsonParam">요청시 파라미터를 담은 json string을 명시</param>
		/// <param name="method">요청할 API의 method를 명시 (GET/POST)</param>
		/// <param name="requireAccessToken">요청 API에 access token이 필요여부</param>
		/// <param name="extraInfo">전달하고자 하는 정보</param>
		/// <param name="callback">옵션 콜백</param>

		public void Request(string path, string jsonParam, string method,
							bool requireAccessToken, string extraInfo, PPEventHandler callback)
		{
			PPUtils.Log("PP::Request - path:" + path + ", jsonParam: " + jsonParam
						+ ", method:" + method + ", requireAccessToken:" + requireAccessToken + ", extraInfo: " + extraInfo);
			request(path, jsonParam, method, requireAccessToken, extraInfo, callback);
		}

		static void request(string path, string jsonParam, string method,
					 bool requireAccessToken, string extraInfo, PPEventHandler callback)
		{
			// The callback's registered id is sent as the last argument, after the request
			// details.
			ppFacade.Call("request", path, jsonParam, method, requireAccessToken, extraInfo, registerCallback(callback));
		}

		static void vibrateDevice(long[] pattern, int repeatParam)
		{
			ppFacade.Call("vibrateDevice", pattern, repeatParam);
		}

		static void vibrateDevice(long vTime)
		{
			ppFacade.Call("vibrateDevice", vTime);
		}

		static void vibrateCancel()
		{
			ppFacade.Call("vibrateCancel");
		}

		static void openMergeToBribevelID()
		{
			ppFacade.Call("openMergeToBribevelID");
		}

		public void SetAdvertisePolicy(bool adTermsAgree, bool adNightAgree)
		{
			PPUtils.Log("PP::SetAdvertisePolicy - adTermsAgree:" + adTermsAgree + ", adNightAgree:" + adNightAgree);
			setAdvertisePolicy(adTermsAgree, adNightAgree);
		}

		public void SetAdvertisePolicy(bool adTermsAgree, bool adNightAgree, bool judge)
		{
			// This overload prints the "judge:" text through ArrangeJSON on its own line. Text
			// with no brackets or commas passes through unchanged.
			PPUtils.Log("PP::SetAdvertisePolicy - adTermsAgree:" + adTermsAgree + ", adNightAgree:" + adNightAgree, "judge:"+ judge);
			setAdvertisePolicy(adTermsAgree, adNightAgree, judge);
		}

		public void SetAdvertisePolicyLocal(bool adTermsAgree, bool adNightAgree)
		{
			PPUtils.Log("PP::SetAdvertisePolicyLocal - adTermsAgree:" + adTermsAgree + ", adNightAgree:" + adNightAgree);
			setAdvertisePolicyLocal(adTermsAgree, adNightAgree);
		}

		public bool IsAdvertiseTerm()
		{
			PPUtils.Log("PP::IsAdvertiseTerm");
			return isAdvertiseTerm();
		}

		public bool IsAdvertiseNightTerm()
		{
			PPUtils.Log("PP::IsAdvertiseNightTerm");
			return isAdvertiseNightTerm();
		}

		static void setAdvertisePolicy(bool adTermsAgree, bool adNightAgree)
		{
			ppFacade.Call("setAdvertisePolicy", adTermsAgree, adNightAgree);
		}

		static void setAdvertisePolicy(bool adTermsAgree, bool adNightAgree, bool judge)
		{
			ppFacade.Call("setAdvertisePolicy", adTermsAgree, adNightAgree, judge);
		}

		static void setAdvertisePolicyLocal(bool adTermsAgree, bool adNightAgree)
		{
			ppFacade.Call("setAdvertisePolicyLocal", adTermsAgree, adNightAgree);
		}

		static bool isAdvertiseTerm()
		{
			return ppFacade.Call<bool>("isAdvertiseTerm");
		}

		static bool isAdvertiseNightTerm()
		{
			return ppFacade.Call<bool>("isAdvertiseNightTerm");
		}

        /// <summary>
        /// 통합동의 안내 대상인지 확인한다.
        /// </summary>
        /// <param name="callback">옵션 콜백</param>
		public void CheckPublisherPolicy(PPEventHandler callback)
		{
			PPUtils.Log("PP::CheckPublisherPolicy");
			// The handler is reachable two ways: through the id registered in
			// checkPublisherPolicy, or through this field for "main" replies. Whichever arrives
			// first decides which path runs.
			Instance.OnCheckPublisherPolicy = callback;
			checkPublisherPolicy(callback);
		}

		/// <summary>
		/// CheckPublisherPolicy() 와 동일하나 클라이언트에서 국가코드를 입력하여 처리
		/// </summary>
		/// <param name="nation_cd"> 국가코드 (예. kr, in, jp 등) </param>
		/// <param name="callback">Optional callback.</param>		
		public void CheckPublisherPolicy(string nation_cd, PPEventHandler callback)
		{
			PPUtils.Log("PP::CheckPublisherPolicy nation : " + nation_cd);
			Instance.OnCheckPublisherPolicy = callback;

			// A null country code falls back to the overload that sends no country.
			if (nation_cd == null) {
				checkPublisherPolicy(callback);
			} else {
				checkPublisherPolicy(nation_cd, callback);
			}
		}

        /// <summary>
        /// 사용자가 선택한 통합동의 결과를 전달하는 API.
        /// </summary>
        /// <param name="agree">사용자의 통합동의 결과, YES/NO</param>
		public void SetPublisherPolicy(bool agree)
		{
			PPUtils.Log("PP::SetPublisherPolicy");
			setPublisherPolicy(agree);
		}

		static void checkPublisherPolicy(PPEventHandler callback)
		{
			ppFacade.Call("checkPublisherPolicy", registerCallback(callback));
		}

		static void checkPublisherPolicy(string nation_cd, PPEventHandler callback)
		{
			// The registered id precedes the country code in the Java argument list.
			ppFacade.Call("checkPublisherPolicy", registerCallback(callback), nation_cd);
		}

		static void setPublisherPolicy(bool agree)
		{
			ppFacade.Call("setPublisherPolicy", agree);
		}

		/// <summary>
		/// isPushAllow API.
		/// </summary>
		/// <returns>isPushAllow: 푸시수신여부</returns>
		public bool IsPushAllow()
		{
			PPUtils.Log("PP::IsPushAllow");
			return isPushAllow();
		}

		/// <summary>
		/// setPushAllow API.
		/// </summary>
		/// <param name="allow">푸시수신여부 설정</param>
		public void SetPushAllow(bool allow)
		{
			PPUtils.Log("PP::SetPushAllow - allow:" + allow);
			setPushAllow(allow);
		}

		static bool isPushAllow()
		{
			return ppFacade.Call<bool>("isPushAllow");
		}

		static void setPushAllow(bool allow)
		{
			ppFacade.Call("setPushAllow", allow);
		}

		public void PushPublish(string[] memberIds, string message, PPEventHandler callback)
		{
			PPUtils.Log("PP::PushSetAllow - memberIds:" + memberIds + ", message:" + message);
			pushPublish(memberIds, message, callback);
		}

		static void pushPublish(string[] memberIds, string message, PPEventHandler callback)
		{
			// The registered id comes first, then the member ids as a Java String array, then the
			// message text.
			ppFacade.Call("pushPublish", registerCallback(callback), javaArrayFromCS(memberIds), message);
		}

		public bool IsLocalPushAllow()
		{
			PPUtils.Log("PP::IsLocalPushAllow");
			return isLocalPushAllow();
		}

		public void SetLocalPushAllow(bool allow)
		{
			PPUtils.Log("PP::SetLocalPushAllow - allow:" + allow);
			setLocalPushAllow(allow);
		}

		static bool isLocalPushAllow()
		{
			return ppFacade.Call<bool>("isLocalPushAllow");
		}

		static void setLocalPushAllow(bool allow)
		{
			ppFacade.Call("setLocalPushAllow", allow);
		}

		public void RegisterAlarm(int alarmId, long intervalTime, string jsonMessage)
		{
			PPUtils.Log("PP::CheckNetworkStatus");
			registerAlarm(alarmId, intervalTime, jsonMessage);
		}

		public void CancelAlarm(int alarmId)
		{
			PPUtils.Log("PP::CheckNetworkStatus");
			cancelAlarm(alarmId);
		}

		static void registerAlarm(int alarmId, long intervalTime, string jsonMessage)
		{
			ppFacade.Call("registerAlarm", alarmId, intervalTime, jsonMessage);
		}

		static void cancelAlarm(int alarmId)
		{
			ppFacade.Call("cancelAlarm", alarmId);
		}

		/// <summary>
		/// 네트워크 상태 체크.
		/// </summary>
		/// <returns>현재 연결 상태</returns>
		public int CheckNetworkStatus()
		{
			PPUtils.Log("PP::CheckNetworkStatus");
			return checkNetworkStatus();
		}

		static int checkNetworkStatus()
		{
			// Returns the integer status from Java as is, and the result is not interpreted here.
			return ppFacade.Call<int>("checkNetworkStatus");
		}

		/// <summary>
		/// 트래킹 이벤트.
		/// </summary>
		/// <param name="category">카테고리.</param>
		/// <param name="action">액션.</param>
		public void LogTrackingEvent(string category, string action)
		{
			PPUtils.Log("PP::logTrackingEvent category:" + category);
			logTrackingEvent(category, action);
		}

		static void logTrackingEvent(string category, string action)
		{
			ppFacade.Call("logTrackingEvent", category, action);
		}

		/// <summary>
		/// 게스트 로그인.
		/// </summary>
		/// <param name="callback">로그인 결과 수신.</param>
		public void LoginByGamePlayIdGuest(PPEventHandler callback)
		{
			PPUtils.Log("PP::LoginByGamePlayIdGuest");
			// Stores the handler for "main" login replies and also registers it by id in the
			// wrapper, so either reply path can reach it.
			Instance.OnLogin = callback;
			loginByGamePlayIdGuest(callback);
		}

		public string LoginByGamePlayIdGuestCache(PPEventHandler callback)
		{
			PPUtils.Log("PP::LoginByGamePlayIdGuestCache");
			Instance.OnLogin = callback;
			// Returns the string that the Java method gives back synchronously; results sent later
			// arrive through the callback paths.
			return loginByGamePlayIdGuestCache(callback);
		}

		public void LoginByGamePlayIdGuest_DMQ(PPEventHandler callback)
		{
			PPUtils.Log("PP::LoginByGamePlayIdGuest_DMQ");
			Instance.OnLogin = callback;
			loginByGamePlayIdGuest_DMQ(callback);
		}

		/// <summary>
		/// 구글플레이 로그아웃.
		/// </summary>
		/// <param name="callback">로그인 결과 수신.</param>
		public void LogoutWithGooglePlay(PPEventHandler callback)
		{
			PPUtils.Log("PP::LogoutWithGooglePlay");
			// Stored in OnLogin, not OnLogout, so "main" onLogin replies reach this handler, while
			// onLogout replies go to whatever OnLogout holds.
			Instance.OnLogin = callback;
			logoutWithGooglePlay(callback);
		}

		public void LoginByProviderSNS(string provider, string provider_user_srl, string accesstoken, string accesstoken_secret, PPEventHandler callback)
		{
			PPUtils.Log("PP::LoginBySNS");
			Instance.OnLogin = callback;
			loginByProviderSNS(provider, provider_user_srl, accesstoken, accesstoken_secret, callback);
		}

		public void LogoutByProviderSNS()
		{
			PPUtils.Log("PP::LoginBySNS UDID Cache Delete");
			logoutByProviderSNS();
		}

		static void loginByGamePlayIdGuest(PPEventHandler callback)
		{
			ppFacade.Call("loginByGamePlayIdGuest", registerCallback(callback));
		}

		static string loginByGamePlayIdGuestCache(PPEventHandler callback)
		{
			return ppFacade.Call<string>("loginByGamePlayIdGuestCache", registerCallback(callback));
		}

		static void logoutWithGooglePlay(PPEventHandler callback)
		{
			ppFacade.Call("logoutWithGooglePlay", registerCallback(callback));
		}

		static void loginByProviderSNS(string provider, string provider_user_srl, string accesstoken, string accesstoken_secret, PPEventHandler callback)
		{
			// This Java method name, like LogoutByProviderSNS, starts with a capital letter. Call
			// finds methods by exact name, so the casing must match the Java side.
			ppFacade.Call("LoginByProviderSNS", registerCallback(callback), provider, provider_user_srl, accesstoken, accesstoken_secret);
		}

		static void logoutByProviderSNS()
		{
			ppFacade.Call("LogoutByProviderSNS");
		}

		/// <summary>
		/// 이전 BRIBEVEL 멤버 체크.
		/// </summary>
		/// <param name="callback">로그인 결과 수신.</param>
		public void CheckOldMember(string username, string password, PPEventHandler callback)
		{
			PPUtils.Log("PP::checkOldMember");
			// Stored in GetMemberId, which the "main" switch in OnEvent has no case for. Results
			// come through the registered id.
			Instance.GetMemberId = callback;
			checkOldMember(username, password, callback);
		}

		static void checkOldMember(string memberid, string memberpw, PPEventHandler callback)
		{
			ppFacade.Call("checkOldMember", registerCallback(callback),
						  memberid, memberpw);
		}

		static void loginByGamePlayIdGuest_DMQ(PPEventHandler callback)
		{
			ppFacade.Call("loginByGamePlayIdGuest_DMQ", registerCallback(callback));
		}

		static string getAdvertisingID()
		{
			return ppFacade.Call<string>("getAdvertisingID");
		}

		public string GetAdvertisingID()
		{
			PPUtils.Log("PP::getAdvertisingID");
			return getAdvertisingID();
		}

		static void setPushGroup(string pushgroup, string locale, PPEventHandler callback)
		{
			// The Java side receives the locale before the push group, the reverse of this
			// method's parameter order.
			ppFacade.Call("setPushGroup", registerCallback(callback),
			              locale, pushgroup);
		}

		static void getPushGroup(PPEventHandler callback)
		{
			ppFacade.Call("getPushGroup", registerCallback(callback));
		}

		public void SetPushGroup(string pushgroup, string locale, PPEventHandler callback)
		{
			PPUtils.Log("PP::SetPushGroup pushgroup : " + pushgroup + "locale : " + locale);
			// Both SetPushGroup and GetPushGroup overwrite the same field, so the later call's
			// handler replaces the earlier one.
			Instance.OnPushGroup = callback;
			setPushGroup(pushgroup, locale, callback);
		}

		public void GetPushGroup(PPEventHandler callback)
		{
			PPUtils.Log("PP::GetPushGroup");
			Instance.OnPushGroup = callback;
			getPushGroup(callback);
		}

		public void OpenWebView(string url, PPEventHandler callback)
		{
			PPUtils.Log("PP::openWebView");
			openWebView(url, callback);
		}

		static void openWebView(string url, PPEventHandler callback)
		{
			// The URL comes first and the registered id last, unlike most wrappers, which send the
			// id first.
			ppFacade.Call("openWebView", url, registerCallback(callback));
		}
		#endregion

		/// <summary>
		/// 권한 획득 요청
		/// </summary>
		/// <param name="permissions"> 획득할 권한 </param>
		/// <param name="callback"> 요청 성공/실패 결과 수신 </param>
		public void GrantPermissions(Constants.Android.Permission[] permissions, PPEventHandler callback)
		{
			grantPermissions(permissions, callback);
		}

		static void grantPermissions(Constants.Android.Permission[] permissions, PPEventHandler callback)
		{
			// Two permissions A and B become "android.permission.A:android.permission.B". An empty
			// array sends an empty string.
			string[] permissionStrings = new string[permissions.Length];
			for (int i = 0; i < permissions.Length; i++)
			{
				permissionStrings[i] = PERMISSION_PREFIX + permissions[i];
			}
			// ':' 으로 구분된 문자열로 보냄
			ppFacade.Call("grantPermissions", registerCallback(callback), string.Join(":", permissionStrings));
		}

		/// <summary>
		/// 권한 조회
		/// </summary>
		/// <param name="permissions"> 조회할 권한 </param>
		/// <returns> 보유하지 않은 권한 </returns>
		public Constants.Android.Permission[] HasPermissions(Constants.Android.Permission[] permissions)
		{
			// Despite the name, the result lists the requested permissions that are not held, with
			// an empty array meaning all are granted.
			return hasPermissions(permissions);
		}

		static bool hasPermission(Constants.Android.Permission permission)
		{
			return ppFacade.Call<bool>("hasPermission", (PERMISSION_PREFIX + permission));
		}

		static Constants.Android.Permission[] hasPermissions(Constants.Android.Permission[] permissions)
		{
			// Makes one Java call per permission and keeps input order. Duplicated inputs that are
			// not held appear twice in the result.
			List<Constants.Android.Permission> list = new List<Constants.Android.Permission>();
			for (int i = 0; i < permissions.Length; i++)
			{
				if (!hasPermission(permissions[i]))
				{
					list.Add(permissions[i]);
				}
			}
			return list.ToArray();
		}
	}
}
