/*
 * Draws an IMGUI sample menu as two columns of buttons sized from the screen width, and hands some
 * presses to the PPPlugController singleton. Start subscribes four logging handlers to controller
 * events, and OnDestroy removes the same four, so the two lists must stay paired. Init reads
 * SelleDorSettings into a fluent PropertyBuilder, turns it into JSON and passes that string to
 * Initialize; the "init" button is its only caller here. Other buttons log, open the customer
 * center, start a purchase or web view with success and failure callbacks, or switch scenes and
 * log a tracking event.
 */
using UnityEngine;

namespace SelleDor.Unity.Example
{
    public class PPMenuScript : MonoBehaviour
    {
        private bool storeReady = false;
        private Vector2 scrollPosition;

        #region unity life time

        /// <summary>
        /// Subscriptions are added on the singleton, which outlives this component. A handler added
        /// here but not removed in OnDestroy would keep this destroyed component referenced and
        /// still called.
        /// </summary>
        void Start() {
            PPPlugController.Instance.OnViewClose += OnViewClose;
            PPPlugController.Instance.OnRetryPurchase += OnRetryPurchase;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseStart += OnRetryUnfinishedPurchaseStart;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseEnd += OnRetryUnfinishedPurchaseEnd;
        }

        /// <summary>
        /// Removes exactly the four handlers added in Start; any new subscription needs a matching
        /// removal here.
        /// </summary>
        void OnDestroy() {
            PPPlugController.Instance.OnViewClose -= OnViewClose;
            PPPlugController.Instance.OnRetryPurchase -= OnRetryPurchase;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseStart -= OnRetryUnfinishedPurchaseStart;
            PPPlugController.Instance.OnRetryUnfinishedPurchaseEnd -= OnRetryUnfinishedPurchaseEnd;
        }

        #endregion

        #region event listeners

        void OnLogin(string success, string fail) {
            
        }

        /// <summary>
        /// Each handler only forwards its event name and message to PPUtils.Log, so these are hooks
        /// for sample output.
        /// </summary>
        void OnViewClose(string msg) {
            PPUtils.Log("OnViewClose", msg);
        }

        void OnProfileChange(string msg) {
            PPUtils.Log("OnProfileChange", msg);
        }

        void OnRetryPurchase(string msg) {
            PPUtils.Log("OnRetryPurchase", msg);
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

        #endregion

        /// <summary>
        /// Most values come from SelleDorSettings, but ShareUdid off, AndroidUseImei on and
        /// UseAnalytics on are fixed here. The JSON from ToJSON is the only thing Initialize
        /// receives.
        /// </summary>
        private void Init() {
            PropertyBuilder builder = new PropertyBuilder(SelleDorSettings.BribevelAppId, SelleDorSettings.BribevelAppKey, SelleDorSettings.BribevelAppSecret)
                .TargetServer(SelleDorSettings.TargetServer)
                .LogLevel(SelleDorSettings.LogLevel)
                .AndroidGcmSenderId(SelleDorSettings.GcmSenderId)
                .ShareUdid(false)
                .AndroidUseImei(true)
                .UseAnalytics(true);
            builder.AndroidMarket(SelleDorSettings.AndroidMarket)
                .AndroidScreenOrientation(SelleDorSettings.AndroidScreenOrientation)
                .AndroidCsboardOrientation(SelleDorSettings.AndroidCSBoardOrientation);
            
            string json = builder.ToJSON();
            PPPlugController.Instance.Initialize(json);
        }

        /// <summary>
        /// Button width is half the screen minus 50, and the font and height step down at widths
        /// over 1200, 900 and 600. Example: a width of 1000 gives btnWidth 450, fontSize 24 and
        /// btnHeight 60. A width of exactly 1200 is not over 1200, so it also gets 24 and 60.
        /// </summary>
        public static void CalculateUIProperty(out int fontSize, out int btnWidth, out int btnHeight)
        {
            btnWidth = (Screen.width / 2 - 50);

            if (Screen.width > 1200) {
                fontSize = 32;
                btnHeight = 80;
            }
            else if (Screen.width > 900) {
                fontSize = 24;
                btnHeight = 60;
            }
            else if (Screen.width > 600) {
                fontSize = 20;
                btnHeight = 50;
            }
            else {
                fontSize = 16;
                btnHeight = 40;
            }
        }

        /// <summary>
        /// Styles are rebuilt on each OnGUI call, which can run several times per frame, so sizes
        /// track the current Screen.width.
        /// </summary>
        void OnGUI() {
            GUIStyle style = new GUIStyle("label");
            GUIStyle btnStyle = new GUIStyle("button");
            GUIStyle headerStyle = new GUIStyle("label");
            headerStyle.fontSize = 30;
            headerStyle.fontStyle = FontStyle.Bold;

            int btnWidth = 0;
            int btnHeight = 0;
            int fontSize = 0;
            
            CalculateUIProperty(out fontSize, out btnWidth, out btnHeight);

            int top = 50;
            // Each row moves down by the button height plus a 20 pixel gap. With btnHeight 60,
            // rows start at y 50, 130, 210 and so on.
            int margin = btnHeight + 20;
            
            style.fontSize = fontSize;
            btnStyle.fontSize = fontSize;

            GUI.Label(new Rect(10, 0, Screen.width, 50), "This is main sample scene", headerStyle);
            Rect rect = new Rect(20, top, btnWidth, btnHeight);


            if (GUI.Button(rect, "init", btnStyle)) {
                PPUtils.Log("[OnGUI]::init");
                this.Init();
            }
            rect.y += margin;
            
            
            if (GUI.Button(rect, "login", btnStyle)) {
                PPUtils.Log("[OnGUI]::login");
            }
            rect.y += margin;

            if (GUI.Button(rect, "openDashboard", btnStyle)) {
                PPUtils.Log("[OnGUI]::openDashboard");
            }
            rect.y += margin;

            if (GUI.Button(rect, "openPromotionBanner", btnStyle)) {
                PPUtils.Log("[OnGUI]::openPromotionBanner");
            }
            rect.y += margin;

            if (GUI.Button(rect, "openCustomerCenter", btnStyle)) {
                PPUtils.Log("[OnGUI]::openCustomerCenter");
                PPPlugController.Instance.OpenCustomerCenter();
            }

            rect.y += margin;
            if (GUI.Button(rect, "purchase", btnStyle)) {
                PPUtils.Log("[OnGUI]::testPayment");
                // "inappid" is passed as a fixed product id. Of the two callbacks, the first logs
                // as success and the second as failure.
                PPPlugController.Instance.Purchase("inappid", new PPEventHandler(
                    (msg) => {
                        PPUtils.Log("request purchase suc: ", msg);
                    }, 
                    (msg) => {
                        PPUtils.Log("request purchase fail: ", msg);
                    }));
            }
            rect.y += margin;

            if (GUI.Button(rect, "openWebView", btnStyle)) {
                PPUtils.Log("[OnGUI]::openWebView");
                PPPlugController.Instance.OpenWebView("http://www.google.com", new PPEventHandler(
                    (msg) => {
                        PPUtils.Log("openWebView suc: ", msg);
                    },
                    (msg) => {
                        PPUtils.Log("openWebView fail: ", msg);
                    }));
            }
            
            // The second column starts at half the screen plus 20. The left column ends at half
            // minus 30, which leaves a 50 pixel gap, and the right column ends 30 pixels from the
            // screen edge.
            rect.x = (Screen.width / 2 + 20);
            rect.y = top;
            if (GUI.Button(rect, "change scene to another scene", btnStyle)) {
                // A non-additive scene load destroys this scene's objects, so OnDestroy runs and
                // drops the event subscriptions.
                Application.LoadLevel("PPSampleAnotherScene");
                PPPlugController.Instance.LogTrackingEvent("category","change");
            }
            rect.y += margin;

            if (GUI.Button(rect, "nickname profile", btnStyle)) {
                PPUtils.Log("[OnGUI]::openProfile for Nickname");
            }
            rect.y += margin;

            if (GUI.Button(rect, "image profile", btnStyle)) {
                PPUtils.Log("[OnGUI]::openProfile for image");
            }
            rect.y += margin;

            if (GUI.Button(rect, "LoginByExternProvider", btnStyle)) {
                Debug.Log("[OnGUI]::LoginByExternProvider");
            }
            rect.y += margin;

            if (GUI.Button(rect, "LogoutByExternProvider", btnStyle)) {
                Debug.Log("[OnGUI]::LogoutByExternProvider");
            }
            rect.y += margin;

            if (GUI.Button(rect, "UnregisterMemberByExternProvider", btnStyle)) {
                Debug.Log("[OnGUI]::UnregisterMemberByExternProvider");
            }

            rect.y += margin;
            if (GUI.Button(rect, "RevokeMemberByExternProvider", btnStyle)) {
                Debug.Log("[OnGUI]::RevokeMemberByExternProvider");
            }
        }
    }
}
