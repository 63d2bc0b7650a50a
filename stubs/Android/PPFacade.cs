// Stand-in for com.selledor.unity3d.PPFacade, the Java facade of the SelleDor SDK, and for the platform behind it
// (sign-in, store, center, push, device). Every call is logged as one line starting "PPFacade: ". Answers go back as
// the SDK sends them: UnityPlayer.UnitySendMessage("SelleDor", "OnEvent", "source|method|json"), source being the
// callback id the call passed or "main"; a json longer than 1,000 characters goes in parts through "OnEvent2" as
// "source|method|part|parts|text" (parts counted from 1). What an install keeps (guest and advertising ids, last
// member, policy, push and permission settings) is in ppfacade.json in Application.persistentDataPath; purchases,
// alarms and the signed-in session live in memory, for the install of that folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using com.unity3d.player;
using UnityEngine;

namespace com.selledor.unity3d
{
    public class PPFacade
    {
        // Set only by tests: the store takes the payment; the store's catalogue (product id -> localized price).
        internal static bool Paying;
        internal static readonly Dictionary<string, string> Catalogue = new Dictionary<string, string>();

        const int PartLength = 1000;
        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions fileOptions = new JsonSerializerOptions { WriteIndented = true };

        // The state file.
        class Saved
        {
            public string guest_id { get; set; }
            public string advertising_id { get; set; }
            public string last_member_id { get; set; } = "";
            public bool publisher_policy_agreed { get; set; }
            public bool advertise_term { get; set; }
            public bool advertise_night_term { get; set; }
            public bool push_allow { get; set; } = true;
            public bool local_push_allow { get; set; } = true;
            public string push_group { get; set; } = "";
            public string push_locale { get; set; } = "";
            public List<string> granted_permissions { get; set; } = new List<string>();
        }

        class Purchase { public string transaction_id, pay_id, product_id; }
        class Alarm { public int id; public double due; public string message; }

        class Install
        {
            public string file;
            public Saved saved;
            public string accessToken, memberId;
            public readonly List<Purchase> unfinished = new List<Purchase>(), finished = new List<Purchase>();
            public readonly List<Alarm> alarms = new List<Alarm>();
        }

        static Install install;

        object activity;
        string properties;

        static PPFacade() { Engine.onFrame += RingAlarms; }

        // ------------------------------------------------------------------ setup

        public void initialize(object activity)
        {
            Log("initialize (activity " + activity + ")");
            this.activity = activity;
        }

        public void setProperties(string json)
        {
            Log("setProperties " + json);
            properties = json;
        }

        // ------------------------------------------------------------------ views

        public bool openCustomerCenter() { return ShowCustomerCenter(Nation()); }
        public bool openCustomerCenter(string nation) { return ShowCustomerCenter(nation ?? Nation()); }

        static bool ShowCustomerCenter(string nation)
        {
            Log("customer center shown (nation " + nation + ")");
            Answer("main", "onViewClose", new JsonObject { ["view"] = "customer_center" });
            return true;
        }

        public void openTermsAndPolicy()
        {
            Log("terms and policy shown");
            Answer("main", "onViewClose", new JsonObject { ["view"] = "terms_and_policy" });
        }

        public void openWebView(string url, string callbackId)
        {
            if (string.IsNullOrEmpty(url))
            {
                Log("openWebView with no address: not shown");
                Answer(callbackId, "onOpenWebViewFail", new JsonObject { ["message"] = "no address to show" });
                Answer("main", "onViewError", new JsonObject { ["view"] = "web_view", ["message"] = "no address to show" });
                return;
            }
            Log("web view shown: " + url);
            Answer("main", "onViewClose", new JsonObject { ["view"] = "web_view", ["url"] = url });
            Answer(callbackId, "onOpenWebView", Value(new JsonObject { ["url"] = url }));
        }

        // ------------------------------------------------------------------ store

        public bool purchase(string productId)
        {
            return Buy("purchase " + productId, productId);
        }

        public bool purchase(string productId, bool isFirstPay)
        {
            return Buy("purchase " + productId + " (first pay " + isFirstPay + ")", productId);
        }

        public bool purchase(string productId, string userPayload)
        {
            return Buy("purchase " + productId + " (payload " + userPayload + ")", productId);
        }

        public bool purchase(string productId, bool isFirstPay, string userPayload, string ci, string ciIssueDate)
        {
            return Buy("purchase " + productId + " (first pay " + isFirstPay + ", payload " + userPayload + ", ci " + ci + ", ci issued " + ciIssueDate + ")", productId);
        }

        // Returns whether the store was paid.
        static bool Buy(string call, string productId)
        {
            Install i = Current;
            if (!Paying)
            {
                Log(call + ": not paid");
                Answer("main", "onPurchaseFail", new JsonObject { ["message"] = "the purchase of " + productId + " was not paid", ["product_id"] = productId });
                return false;
            }
            Purchase p = new Purchase { transaction_id = "T" + Guid.NewGuid().ToString("N"), pay_id = "P" + Guid.NewGuid().ToString("N"), product_id = productId };
            i.unfinished.Add(p);
            Log(call + ": paid, transaction " + p.transaction_id + ", pay " + p.pay_id + ", unfinished");
            Answer("main", "onPurchase", Value(ToJson(p)));
            return true;
        }

        public void retryUnfinishedPurchase(string callbackId)
        {
            List<Purchase> list = Current.unfinished.ToList();
            Log("retryUnfinishedPurchase: " + list.Count + " unfinished");
            Answer("main", "onUnfinishPurchaseCount", Value(list.Count));
            Answer("main", "onRetryUnfinishedPurchaseStart", new JsonObject());
            foreach (Purchase p in list) Answer("main", "onRetryPurchase", Value(ToJson(p)));
            Answer("main", "onRetryUnfinishedPurchaseEnd", new JsonObject());
            Answer(callbackId, "onRetryUnfinishedPurchase", Value(ToJson(list)));
        }

        public void finishPurchase(string transactionId) { Finish(transactionId, null); }
        public void finishPurchase(string transactionId, string payId) { Finish(transactionId, payId); }

        static void Finish(string transactionId, string payId)
        {
            Install i = Current;
            Purchase p = i.unfinished.FirstOrDefault(u => u.transaction_id == transactionId && (payId == null || u.pay_id == payId));
            string call = "finishPurchase " + transactionId + (payId == null ? "" : " (pay " + payId + ")");
            if (p == null) { Log(call + ": no such unfinished purchase"); return; }
            i.unfinished.Remove(p);
            i.finished.Add(p);
            Log(call + ": finished " + p.product_id);
        }

        public void restoreCompletedPurchases()
        {
            Log("restoreCompletedPurchases: " + Current.finished.Count + " finished");
            Answer("main", "onRestoreCompleted", Value(ToJson(Current.finished)));
        }

        public void restoreAllTransaction()
        {
            Log("restoreAllTransaction: " + Current.finished.Count + " finished");
            Answer("main", "onRestoreCompletedPurchases", Value(ToJson(Current.finished)));
        }

        public void getPriceLocalization(string[] productIds)
        {
            Log("getPriceLocalization " + string.Join(", ", productIds));
            List<string> unknown = productIds.Where(id => id == null || !Catalogue.ContainsKey(id)).ToList();
            if (unknown.Count > 0)
            {
                Answer("main", "onPriceLocalizationFail", new JsonObject
                {
                    ["message"] = "unknown products: " + string.Join(", ", unknown),
                    ["product_ids"] = new JsonArray(unknown.Select(id => (JsonNode)id).ToArray())
                });
                return;
            }
            JsonArray prices = new JsonArray(productIds.Select(id => (JsonNode)new JsonObject { ["product_id"] = id, ["price"] = Catalogue[id] }).ToArray());
            Answer("main", "onPriceLocalization", Value(prices));
        }

        // ------------------------------------------------------------------ center

        public void request(string path, string jsonParam, string method, bool requireAccessToken, string extraInfo, string callbackId)
        {
            Log("request " + method + " " + path + " parameters " + jsonParam + (requireAccessToken ? " with access token" : "") + ", extra info " + extraInfo);
            Install i = Current;
            if (requireAccessToken && i.accessToken == null)
            {
                Answer(callbackId, "onRequestFail", new JsonObject { ["message"] = "an access token is needed: nobody is signed in", ["path"] = path });
                return;
            }
            JsonNode parameters = null;
            if (!string.IsNullOrEmpty(jsonParam))
            {
                try { parameters = JsonNode.Parse(jsonParam); }
                catch (JsonException)
                {
                    Answer(callbackId, "onRequestFail", new JsonObject { ["message"] = "the parameters are not JSON", ["path"] = path });
                    return;
                }
            }
            Answer(callbackId, "onRequest", Value(new JsonObject { ["path"] = path, ["method"] = method, ["parameters"] = parameters, ["extra_info"] = extraInfo }));
        }

        // ------------------------------------------------------------------ policies

        public void setAdvertisePolicy(bool adTermsAgree, bool adNightAgree)
        {
            Log("setAdvertisePolicy (terms " + adTermsAgree + ", night " + adNightAgree + ")");
            SetAdvertise(adTermsAgree, adNightAgree);
        }

        public void setAdvertisePolicy(bool adTermsAgree, bool adNightAgree, bool judge)
        {
            Log("setAdvertisePolicy (terms " + adTermsAgree + ", night " + adNightAgree + ", judge " + judge + ")");
            SetAdvertise(adTermsAgree, adNightAgree);
        }

        public void setAdvertisePolicyLocal(bool adTermsAgree, bool adNightAgree)
        {
            Log("setAdvertisePolicyLocal (terms " + adTermsAgree + ", night " + adNightAgree + ")");
            SetAdvertise(adTermsAgree, adNightAgree);
        }

        static void SetAdvertise(bool terms, bool night)
        {
            Current.saved.advertise_term = terms;
            Current.saved.advertise_night_term = night;
            Save();
        }

        public bool isAdvertiseTerm()
        {
            Log("isAdvertiseTerm: " + Current.saved.advertise_term);
            return Current.saved.advertise_term;
        }

        public bool isAdvertiseNightTerm()
        {
            Log("isAdvertiseNightTerm: " + Current.saved.advertise_night_term);
            return Current.saved.advertise_night_term;
        }

        public void checkPublisherPolicy(string callbackId) { CheckPublisher(callbackId, Nation()); }
        public void checkPublisherPolicy(string callbackId, string nation) { CheckPublisher(callbackId, nation); }

        static void CheckPublisher(string callbackId, string nation)
        {
            bool show = !Current.saved.publisher_policy_agreed;
            Log("checkPublisherPolicy (nation " + nation + "): " + (show ? "to be shown" : "agreed"));
            Answer(callbackId, "onCheckPublisherPolicy", Value(new JsonObject { ["show"] = show, ["nation"] = nation }));
        }

        public void setPublisherPolicy(bool agree)
        {
            Log("setPublisherPolicy " + agree);
            Current.saved.publisher_policy_agreed = agree;
            Save();
        }

        // ------------------------------------------------------------------ push

        public bool isPushAllow()
        {
            Log("isPushAllow: " + Current.saved.push_allow);
            return Current.saved.push_allow;
        }

        public void setPushAllow(bool allow)
        {
            Log("setPushAllow " + allow);
            Current.saved.push_allow = allow;
            Save();
        }

        public bool isLocalPushAllow()
        {
            Log("isLocalPushAllow: " + Current.saved.local_push_allow);
            return Current.saved.local_push_allow;
        }

        public void setLocalPushAllow(bool allow)
        {
            Log("setLocalPushAllow " + allow);
            Current.saved.local_push_allow = allow;
            Save();
        }

        public void pushPublish(string callbackId, string[] memberIds, string message)
        {
            Log("pushPublish to " + string.Join(", ", memberIds) + ": " + message);
            Answer(callbackId, "onPushPublish", Value(new JsonObject
            {
                ["member_ids"] = new JsonArray(memberIds.Select(id => (JsonNode)id).ToArray()),
                ["message"] = message
            }));
        }

        // An alarm rings when the game's time (frames of Engine.FrameTime) reaches it; a second one with the same id replaces it.
        public void registerAlarm(int alarmId, long afterMillis, string jsonMessage)
        {
            Log("registerAlarm " + alarmId + " in " + afterMillis + " ms: " + jsonMessage);
            Install i = Current;
            i.alarms.RemoveAll(a => a.id == alarmId);
            i.alarms.Add(new Alarm { id = alarmId, due = Now + afterMillis / 1000.0, message = jsonMessage });
        }

        public void cancelAlarm(int alarmId)
        {
            int removed = Current.alarms.RemoveAll(a => a.id == alarmId);
            Log("cancelAlarm " + alarmId + (removed > 0 ? ": cancelled" : ": none registered"));
        }

        static double Now { get { return Engine.frame * (double)Engine.FrameTime; } }

        static void RingAlarms()
        {
            if (install == null || install.alarms.Count == 0) return;
            foreach (Alarm a in install.alarms.ToArray())
            {
                if (a.due > Now + 1e-6) continue;
                install.alarms.Remove(a);
                Send("main", "onReceiveNotification", a.message);
            }
        }

        public void setPushGroup(string callbackId, string locale, string pushGroup)
        {
            Log("setPushGroup " + pushGroup + " (locale " + locale + ")");
            Current.saved.push_group = pushGroup;
            Current.saved.push_locale = locale;
            Save();
            Answer(callbackId, "onSetPushGroup", Value(new JsonObject { ["push_group"] = pushGroup, ["locale"] = locale }));
        }

        public void getPushGroup(string callbackId)
        {
            Saved s = Current.saved;
            Log("getPushGroup: " + s.push_group + " (locale " + s.push_locale + ")");
            Answer(callbackId, "onGetPushGroup", Value(new JsonObject { ["push_group"] = s.push_group, ["locale"] = s.push_locale }));
        }

        // ------------------------------------------------------------------ device

        // 0: no connection, 1: Wi-Fi or Ethernet (any other interface that is up), 2: mobile data only (wireless WAN or PPP).
        public int checkNetworkStatus()
        {
            bool wired = false, mobile = false;
            foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
            {
                NetworkInterfaceType t = n.NetworkInterfaceType;
                if (n.OperationalStatus != OperationalStatus.Up || t == NetworkInterfaceType.Loopback) continue;
                if (t == NetworkInterfaceType.Wwanpp || t == NetworkInterfaceType.Wwanpp2 || t == NetworkInterfaceType.Ppp) mobile = true;
                else wired = true;
            }
            int status = wired ? 1 : mobile ? 2 : 0;
            Log("checkNetworkStatus: " + status);
            return status;
        }

        public string getAdvertisingID()
        {
            Log("getAdvertisingID: " + Current.saved.advertising_id);
            return Current.saved.advertising_id;
        }

        public void logTrackingEvent(string category, string action)
        {
            Log("tracking event " + category + " / " + action);
        }

        public void grantPermissions(string callbackId, string permissions)
        {
            Log("grantPermissions " + permissions + ": granted");
            string[] asked = (permissions ?? "").Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
            Saved s = Current.saved;
            foreach (string p in asked) if (!s.granted_permissions.Contains(p)) s.granted_permissions.Add(p);
            Save();
            Answer(callbackId, "onGrantPermissions", Value(new JsonArray(asked.Select(p => (JsonNode)p).ToArray())));
        }

        public bool hasPermission(string permission)
        {
            bool has = Current.saved.granted_permissions.Contains(permission);
            Log("hasPermission " + permission + ": " + has);
            return has;
        }

        // ------------------------------------------------------------------ sign-in

        public void loginByGamePlayIdGuest(string callbackId) { SignIn("loginByGamePlayIdGuest", callbackId, "GUEST", Current.saved.guest_id); }
        public void loginByGamePlayIdGuest_DMQ(string callbackId) { SignIn("loginByGamePlayIdGuest_DMQ", callbackId, "GUEST", Current.saved.guest_id); }

        // Returns the member id of the last sign-in ("" before one), and signs the device's guest in.
        public string loginByGamePlayIdGuestCache(string callbackId)
        {
            string last = Current.saved.last_member_id;
            SignIn("loginByGamePlayIdGuestCache (cached member \"" + last + "\")", callbackId, "GUEST", Current.saved.guest_id);
            return last;
        }

        // GUEST with no user id is the device's guest.
        public void LoginByProviderSNS(string callbackId, string provider, string providerUserId, string accessToken, string accessTokenSecret)
        {
            if (provider == "GUEST" && string.IsNullOrEmpty(providerUserId)) providerUserId = Current.saved.guest_id;
            if (string.IsNullOrEmpty(provider) || string.IsNullOrEmpty(providerUserId))
            {
                Log("LoginByProviderSNS " + provider + " with no user id: failed");
                Answer(callbackId, "onLoginFail", new JsonObject { ["message"] = "no provider user id to sign in with", ["provider"] = provider });
                return;
            }
            SignIn("LoginByProviderSNS " + provider, callbackId, provider, providerUserId);
        }

        static void SignIn(string call, string callbackId, string provider, string userId)
        {
            Install i = Current;
            string memberId = provider + ":" + userId;
            i.accessToken = Guid.NewGuid().ToString("N");
            i.memberId = memberId;
            i.saved.last_member_id = memberId;
            Save();
            Log(call + ": signed in " + memberId);
            string nickname = provider == "GUEST" ? "Guest-" + userId.Substring(0, Math.Min(6, userId.Length)) : userId;
            Answer(callbackId, "onLogin", Value(new JsonObject
            {
                ["access_token"] = i.accessToken,
                ["member"] = new JsonObject { ["member_id"] = memberId, ["nickname"] = nickname, ["reg_nation"] = Nation() }
            }));
        }

        public void logoutWithGooglePlay(string callbackId)
        {
            Install i = Current;
            string memberId = i.memberId ?? "";
            Log("logoutWithGooglePlay: signed out \"" + memberId + "\"");
            i.accessToken = null;
            i.memberId = null;
            Answer(callbackId, "onLogout", Value(new JsonObject { ["member_id"] = memberId }));
        }

        public void LogoutByProviderSNS()
        {
            Install i = Current;
            Log("LogoutByProviderSNS: forgot cached member \"" + i.saved.last_member_id + "\"");
            i.accessToken = null;
            i.memberId = null;
            i.saved.last_member_id = "";
            Save();
        }

        // The old platform holds no members here.
        public void checkOldMember(string callbackId, string memberId, string memberPassword)
        {
            Log("checkOldMember " + memberId + ": no such member");
            Answer(callbackId, "onCheckOldMemberFail", new JsonObject { ["message"] = "no member " + memberId + " on the old platform", ["member_id"] = memberId });
        }

        // ------------------------------------------------------------------ plumbing

        static Install Current
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "ppfacade.json");
                if (install == null || install.file != file)
                {
                    Saved saved = File.Exists(file) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(file)) : new Saved();
                    install = new Install { file = file, saved = saved };
                    if (saved.guest_id == null || saved.advertising_id == null)
                    {
                        if (saved.guest_id == null) saved.guest_id = Guid.NewGuid().ToString("N");
                        if (saved.advertising_id == null) saved.advertising_id = Guid.NewGuid().ToString();
                        Save();
                    }
                }
                return install;
            }
        }

        static void Save() { File.WriteAllText(install.file, JsonSerializer.Serialize(install.saved, fileOptions)); }

        static string Nation()
        {
            string name = null;
            try { name = RegionInfo.CurrentRegion.TwoLetterISORegionName; }
            catch (Exception) { }
            return name != null && name.Length == 2 && name != "IV" ? name : "US";
        }

        static JsonObject Value(JsonNode value) { return new JsonObject { ["value"] = value }; }

        static JsonObject ToJson(Purchase p)
        {
            return new JsonObject { ["transaction_id"] = p.transaction_id, ["pay_id"] = p.pay_id, ["product_id"] = p.product_id };
        }

        static JsonArray ToJson(IEnumerable<Purchase> list) { return new JsonArray(list.Select(p => (JsonNode)ToJson(p)).ToArray()); }

        static void Answer(string source, string method, JsonNode json) { Send(source, method, json.ToJsonString(jsonOptions)); }

        static void Send(string source, string method, string json)
        {
            if (string.IsNullOrEmpty(source)) source = "main";
            if (json.Length <= PartLength)
            {
                UnityPlayer.UnitySendMessage("SelleDor", "OnEvent", source + "|" + method + "|" + json);
                return;
            }
            int parts = (json.Length + PartLength - 1) / PartLength;
            for (int part = 0; part < parts; part++)
            {
                string text = json.Substring(part * PartLength, Math.Min(PartLength, json.Length - part * PartLength));
                UnityPlayer.UnitySendMessage("SelleDor", "OnEvent2", source + "|" + method + "|" + (part + 1) + "|" + parts + "|" + text);
            }
        }

        static void Log(string line) { Debug.Log("PPFacade: " + line); }
    }
}
