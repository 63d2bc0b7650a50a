/*
 * An IMGUI test scene that draws buttons calling into the shared PPPlugController singleton. It
 * also subscribes to four of the controller's events for as long as this object exists. Start
 * attaches the event handlers and OnDestroy detaches the same four, so the pair must stay in step.
 * Each OnGUI pass lays the buttons out in two columns from sizes supplied by
 * PPMenuScript.CalculateUIProperty. One button reloads PPSampleScene, which destroys this object
 * and so runs the unsubscribe step.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SelleDor.Unity.Example {
	public class PPAnotherMenuScript : MonoBehaviour {
		Vector2 scrollPosition;

		// Use this for initialization
		void Start () {
			// These subscriptions are on a singleton that outlives this object. Any handler added
			// here needs a matching removal in OnDestroy. Otherwise the controller keeps calling
			// into a destroyed behaviour after a scene change.
			PPPlugController.Instance.OnViewClose += OnViewClose;
			PPPlugController.Instance.OnRetryPurchase += OnRetryPurchase;
			PPPlugController.Instance.OnRetryUnfinishedPurchaseStart += OnRetryUnfinishedPurchaseStart;
			PPPlugController.Instance.OnRetryUnfinishedPurchaseEnd += OnRetryUnfinishedPurchaseEnd;
		}
		
		void OnDestroy() {
			PPPlugController.Instance.OnViewClose -= OnViewClose;
			PPPlugController.Instance.OnRetryPurchase -= OnRetryPurchase;
			PPPlugController.Instance.OnRetryUnfinishedPurchaseStart -= OnRetryUnfinishedPurchaseStart;
			PPPlugController.Instance.OnRetryUnfinishedPurchaseEnd -= OnRetryUnfinishedPurchaseEnd;
		}
		
		void OnProfileChange(string msg) {
			PPUtils.Log("OnProfileChange", msg);
		}
		
		void OnViewClose(string msg) {
			PPUtils.Log("OnViewClose", msg);
		}
		
		
		void OnRetryPurchase(string msg) {
			PPUtils.Log("OnRetryPurchase2", msg);
			// The message must be a JSON object holding a "value" object with "transaction_id" and
			// "pay_id". For example, {"value":{"transaction_id":"t1","pay_id":"p1"}} leads to
			// FinishPurchase("t1", "p1", null). A missing key makes the dictionary indexer throw.
			// A value that is not an object becomes null through "as", and the next lookup then
			// fails.
			Dictionary<string, object> jsonObject = JSON.FromJson<Dictionary<string,object>>(msg);
			Dictionary<string, object> value = jsonObject["value"] as Dictionary<string, object>;
			string transaction_id = value["transaction_id"] as string;
			string pay_id = value["pay_id"] as string;
			// The null third argument means no result handler is passed.
			PPPlugController.Instance.FinishPurchase(transaction_id, pay_id, null);
		}
		
		void OnRetryUnfinishedPurchaseStart(string msg) {
			PPUtils.Log("OnRetryUnfinishedPurchaseStart", msg);
		}
		
		void OnRetryUnfinishedPurchaseEnd(string msg) {
			PPUtils.Log("OnRetryUnfinishedPurchaseEnd", msg);
		}
		
		void OnIncompletePurchase(string msg) {
			PPUtils.Log("OnIncompletePurchase", msg);
		}
		
		
		/// <summary>
		/// Unity can run OnGUI several times per frame, so the styles and layout are rebuilt on
		/// every pass.
		/// </summary>
		void OnGUI() {
			GUIStyle labelStyle = new GUIStyle("label");
			GUIStyle buttonStyle = new GUIStyle("button");
			GUIStyle headerStyle = new GUIStyle("label");
			headerStyle.fontSize = 30;
			headerStyle.fontStyle = FontStyle.Bold;
			
			int buttonWidth;
			int buttonHeight;
			int fontSize;
			// Fills fontSize, buttonWidth and buttonHeight. All buttons share these, and the
			// labels and buttons share the same font size.
			PPMenuScript.CalculateUIProperty(out fontSize, out buttonWidth, out buttonHeight);
			
			int buttonX = 20;
			int buttonTop = 50;
			// Vertical step between rows is the button height plus a 20-pixel gap. With
			// buttonHeight 60, the left-column buttons sit at y = 50, 130, 210 and so on.
			int buttonY = buttonHeight + 20;
			labelStyle.fontSize = fontSize;
			buttonStyle.fontSize = fontSize;
			
			GUI.Label(new Rect(10, 0, Screen.width, 50), "This is another sample scene", headerStyle);
			
			Rect buttonRect = new Rect(buttonX, buttonTop, buttonWidth, buttonHeight);
			if (GUI.Button(buttonRect, "CheckPublisherPolicy", buttonStyle)) {
				Debug.Log("[OnGUI]::CheckPublisherPolicy");
                PPPlugController.Instance.CheckPublisherPolicy(
                    new PPEventHandler(
                        delegate(string msg) {
                            PPUtils.Log("CheckPublisherPolicy suc: ", msg);
                        },
                        delegate(string msg) {
                            PPUtils.Log("CheckPublisherPolicy fail: ", msg);
                        })
                );

			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "autologinWithSNS", buttonStyle)) {
				Debug.Log("[OnGUI]::autologinWithSNS");
			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "loginByGuest", buttonStyle)) {
				Debug.Log("[OnGUI]::loginByGuest");
			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "loginByFacebook", buttonStyle)) {
				Debug.Log("[OnGUI]::loginByfacebook");
			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "loginByGoogle", buttonStyle)) {
				PPUtils.Log("[OnGUI]::loginByGoogle");
			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "loginByNaver", buttonStyle)) {
				PPUtils.Log("[OnGUI]::loginByNaver");
			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "loginByKakao", buttonStyle)) {
				PPUtils.Log("[OnGUI]::loginByKakao");
			}

			
			// Starts the second column at the screen's horizontal midpoint plus 20, resetting y to
			// the top row.
			buttonRect.x = Screen.width / 2 + 20;
			buttonRect.y = buttonTop;
			if (GUI.Button(buttonRect, "change scene to main scene", buttonStyle)) {
				// Loading the other scene destroys this object, so OnDestroy removes the event
				// handlers.
				Application.LoadLevel("PPSampleScene");
			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "grantPermissions", buttonStyle)) {
				PPUtils.Log("[OnGUI]::grantPermissions");
				Unity.Constants.Android.Permission[] permissions = {
					Unity.Constants.Android.Permission.CAMERA,
					Unity.Constants.Android.Permission.READ_PHONE_STATE,
					Unity.Constants.Android.Permission.GET_ACCOUNTS
				};

				// As in the Android example, a grant request with its logging callbacks is made
				// only when the array returned by HasPermissions is non-empty.
				var missingPerms = PPPlugController.Instance.HasPermissions(permissions);
				if( missingPerms.Length > 0 ){
					// 없는 거 있음
					PPPlugController.Instance.GrantPermissions(
						missingPerms, 
						new PPEventHandler(
							delegate(string msg) {
								PPUtils.Log("grant permissions suc: ", msg);
							},
							delegate(string msg) {
								PPUtils.Log("grant permission fail: ", msg);
							}
						)
					);
				}
			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "loginBySNS with access token", buttonStyle)) {
				Debug.Log("[OnGUI]::loginBySNS with access token");
			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "loginByMemberChoice", buttonStyle)) {
				Debug.Log("[OnGUI]::loginByMemberChoice");
			}
			
			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "loginByAccessToken", buttonStyle)) {
				Debug.Log("[OnGUI]::loginByAccessToken");
			}

			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "logoutWithSNS", buttonStyle)) {
				Debug.Log("[OnGUI]::logoutWithSNS");
			}

			buttonRect.y += buttonY;
			if (GUI.Button(buttonRect, "setAdvertisePolicy", buttonStyle)) {
				Debug.Log("[OnGUI]::setAdvertisePolicy");
				bool isAdTerm = PPPlugController.Instance.IsAdvertiseTerm();
				bool isAdNightTerm = PPPlugController.Instance.IsAdvertiseNightTerm();
				Debug.Log("[OnGUI]::setAdvertisePolicy adTerm:" + isAdTerm + ", adNightTerm:" + isAdNightTerm);
				// Flips both advertising flags from their current values. For example, adTerm true
				// and adNightTerm false lead to SetAdvertisePolicy(false, true).
				PPPlugController.Instance.SetAdvertisePolicy(!isAdTerm, !isAdNightTerm);
			}
		}
	}
}
