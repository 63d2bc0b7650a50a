/*
 * Collects optional request parameters through chained setters and turns them into a map from wire
 * names to string values. Each setter stores its argument in a private field and returns the same
 * instance, so calls can be chained before a final Build. Build walks the fields in a fixed order.
 * It adds an entry only for strings that are neither null nor empty and for nullable values that
 * were set; the two enum fields are added on every call. Booleans are written per key as "Y"/"N",
 * "1"/"0" or "True"/"False", and numbers through their ToString.
 */
using System.Collections.Generic;

namespace SelleDor.Unity
{
    /// <summary>
    /// Mutable and not reset by Build, so one instance keeps its values across builds, and a later
    /// setter call on the same field overwrites the earlier value.
    /// </summary>
    internal sealed class ParamBuilder
    {
        private string appId;

        private string appKey;

        private string appSecret;

        private string appVersion;

        private string udid;

        private string accessToken;

        private string email;

        private string password;

        private string osVersion;

        /// <summary>
        /// Not nullable: if DeviceCd is never called this holds the enum's default value, and Build
        /// still sends it as device_cd.
        /// </summary>
        private Constants.DeviceCd deviceCd;

        /// <summary>
        /// Like deviceCd, always sent by Build; it holds the enum's default value when Locale is
        /// never called.
        /// </summary>
        private Constants.Locale locale;

        /// <summary>
        /// Nullable booleans such as this one separate "never set" (null, left out of the map) from
        /// an explicit false, which Build does send.
        /// </summary>
        private bool? jailbreak;

        private string extraInfo;

        private string deviceToken;

        private string inappId;

        private bool? checkFirst;

        private string receipt;

        private string productId;

        private string payId;

        private string externAccessToken;

        private string memberId;

        /// <summary>
        /// Kept apart from member_ids below: Build emits this one under the key memberIds and the
        /// other under member_ids, so both can appear in one map.
        /// </summary>
        private string memberIds;

        private string member_ids;

        private bool? allow;

        private string message;

        private string nickname;

        private string profileImgUrl;

        private string phoneNumber;

        private string code;

        private bool? use;

        private bool? appFriendOnly;

        private bool? ppFriendOnly;

        /// <summary>
        /// Nullable numbers are left out when unset, but an explicitly set zero is still sent, as
        /// "0".
        /// </summary>
        private long? score;

        private string itemTitle;

        private int? start;

        private int? size;

        private bool? newFriend;

        /// <summary>
        /// Holds the enum member's name as text, because Provider converts it at the time of the
        /// call.
        /// </summary>
        private string provider;

        private string providerClientId;

        private string providerUserSrl;

        private string providerAccessToken;

        private string providerRefreshToken;

        private string ci;

        private string ciIssueDate;

        private bool? ad;

        private bool? adNight;

        private string memberCi;

        private long? chosenMemberId;

        private bool? mobSvc;

        private bool? privacy;

        private string offline;

        private bool? isForce;

        private string gender;

        private long? districtSrl;

        private long? countrySrl;

        private int? depth;

        /// <summary>
        /// Sets only the access token; deviceCd and locale still take their defaults and are sent
        /// by Build.
        /// </summary>
        public ParamBuilder(string accessToken)
        {
            this.accessToken = accessToken;
        }

        /// <summary>
        /// Seeds the three app credentials. Each is sent only if it is non-empty, so passing null
        /// or an empty string leaves that key out of the map.
        /// </summary>
        public ParamBuilder(string appId, string appKey, string appSecret)
        {
            this.appId = appId;
            this.appKey = appKey;
            this.appSecret = appSecret;
        }

        /// <summary>
        /// Setters like this one overwrite any earlier value, including one set by a constructor,
        /// and return this for chaining.
        /// </summary>
        public ParamBuilder AppId(string appId)
        {
            this.appId = appId;
            return this;
        }

        public ParamBuilder AppKey(string appKey)
        {
            this.appKey = appKey;
            return this;
        }

        public ParamBuilder AppSecret(string appSecret)
        {
            this.appSecret = appSecret;
            return this;
        }

        public ParamBuilder AppVersion(string appVersion)
        {
            this.appVersion = appVersion;
            return this;
        }

        public ParamBuilder Udid(string udid)
        {
            this.udid = udid;
            return this;
        }

        public ParamBuilder AccessToken(string accessToken)
        {
            this.accessToken = accessToken;
            return this;
        }

        public ParamBuilder Email(string email)
        {
            this.email = email;
            return this;
        }

        public ParamBuilder Password(string password)
        {
            this.password = password;
            return this;
        }

        public ParamBuilder OsVersion(string osVersion)
        {
            this.osVersion = osVersion;
            return this;
        }

        public ParamBuilder DeviceCd(Constants.DeviceCd deviceCd)
        {
            this.deviceCd = deviceCd;
            return this;
        }

        public ParamBuilder Locale(Constants.Locale locale)
        {
            this.locale = locale;
            return this;
        }

        /// <summary>
        /// Takes a plain bool, so once it is called this builder can't set the field back to null;
        /// both true and false are then sent.
        /// </summary>
        public ParamBuilder Jailbreak(bool jailbreak)
        {
            this.jailbreak = jailbreak;
            return this;
        }

        public ParamBuilder ExtraInfo(string extraInfo)
        {
            this.extraInfo = extraInfo;
            return this;
        }

        public ParamBuilder DeviceToken(string deviceToken)
        {
            this.deviceToken = deviceToken;
            return this;
        }

        public ParamBuilder InappId(string inappId)
        {
            this.inappId = inappId;
            return this;
        }

        public ParamBuilder CheckFirst(bool checkFirst)
        {
            this.checkFirst = checkFirst;
            return this;
        }

        public ParamBuilder Receipt(string receipt)
        {
            this.receipt = receipt;
            return this;
        }

        public ParamBuilder ProductId(string productId)
        {
            this.productId = productId;
            return this;
        }

        public ParamBuilder PayId(string payId)
        {
            this.payId = payId;
            return this;
        }

        public ParamBuilder ExternAccessToken(string externAccessToken)
        {
            this.externAccessToken = externAccessToken;
            return this;
        }

        public ParamBuilder MemberId(string memberId)
        {
            this.memberId = memberId;
            return this;
        }

        public ParamBuilder MemberIds(string memberIds)
        {
            this.memberIds = memberIds;
            return this;
        }

        /// <summary>
        /// Distinct from MemberIds: this value goes out under the member_ids key instead of
        /// memberIds.
        /// </summary>
        public ParamBuilder Member_Ids(string member_ids)
        {
            this.member_ids = member_ids;
            return this;
        }

        public ParamBuilder Allow(bool allow)
        {
            this.allow = allow;
            return this;
        }

        public ParamBuilder Message(string message)
        {
            this.message = message;
            return this;
        }

        public ParamBuilder Nickname(string nickname)
        {
            this.nickname = nickname;
            return this;
        }

        public ParamBuilder ProfileImgUrl(string profileImgUrl)
        {
            this.profileImgUrl = profileImgUrl;
            return this;
        }

        public ParamBuilder PhoneNumber(string phoneNumber)
        {
            this.phoneNumber = phoneNumber;
            return this;
        }

        public ParamBuilder Code(string code)
        {
            this.code = code;
            return this;
        }

        public ParamBuilder Use(bool use)
        {
            this.use = use;
            return this;
        }

        public ParamBuilder AppFriendOnly(bool appFriendOnly)
        {
            this.appFriendOnly = appFriendOnly;
            return this;
        }

        public ParamBuilder PPFriendOnly(bool ppFriendOnly)
        {
            this.ppFriendOnly = ppFriendOnly;
            return this;
        }

        public ParamBuilder Score(long score)
        {
            this.score = score;
            return this;
        }

        public ParamBuilder ItemTitle(string itemTitle)
        {
            this.itemTitle = itemTitle;
            return this;
        }

        public ParamBuilder Start(int start)
        {
            this.start = start;
            return this;
        }

        public ParamBuilder Size(int size)
        {
            this.size = size;
            return this;
        }

        public ParamBuilder NewFriend(bool newFriend)
        {
            this.newFriend = newFriend;
            return this;
        }

        /// <summary>
        /// Stores provider.ToString(), the enum member's name, so the value sent follows the enum's
        /// spelling.
        /// </summary>
        public ParamBuilder Provider(Constants.ServiceProvider provider)
        {
            this.provider = provider.ToString();
            return this;
        }

        public ParamBuilder ProviderClientId(string providerClientId)
        {
            this.providerClientId = providerClientId;
            return this;
        }

        public ParamBuilder ProviderUserSrl(string providerUserSrl)
        {
            this.providerUserSrl = providerUserSrl;
            return this;
        }

        public ParamBuilder ProviderAccessToken(string providerAccessToken)
        {
            this.providerAccessToken = providerAccessToken;
            return this;
        }

        public ParamBuilder ProviderRefreshToken(string providerRefreshToken)
        {
            this.providerRefreshToken = providerRefreshToken;
            return this;
        }

        public ParamBuilder Ci(string ci)
        {
            this.ci = ci;
            return this;
        }

        public ParamBuilder CiIssueDate(string ciIssueDate)
        {
            this.ciIssueDate = ciIssueDate;
            return this;
        }

        public ParamBuilder Ad(bool ad)
        {
            this.ad = ad;
            return this;
        }

        public ParamBuilder AdNight(bool adNight)
        {
            this.adNight = adNight;
            return this;
        }

        public ParamBuilder MemberCi(string memberCi)
        {
            this.memberCi = memberCi;
            return this;
        }

        public ParamBuilder ChosenMemberId(long chosenMemberId)
        {
            this.chosenMemberId = chosenMemberId;
            return this;
        }

        public ParamBuilder MobSvc(bool mobSvc)
        {
            this.mobSvc = mobSvc;
            return this;
        }

        public ParamBuilder Privacy(bool privacy)
        {
            this.privacy = privacy;
            return this;
        }

        public ParamBuilder Offline(string offline)
        {
            this.offline = offline;
            return this;
        }

        public ParamBuilder IsForce(bool isForce)
        {
            this.isForce = isForce;
            return this;
        }

        public ParamBuilder Gender(string gender)
        {
            this.gender = gender;
            return this;
        }

        public ParamBuilder DistrictSrl(long districtSrl)
        {
            this.districtSrl = districtSrl;
            return this;
        }

        public ParamBuilder CountrySrl(long countrySrl)
        {
            this.countrySrl = countrySrl;
            return this;
        }

        public ParamBuilder Depth(int depth)
        {
            this.depth = depth;
            return this;
        }

        /// <summary>
        /// Returns a new Dictionary on every call, filled in a fixed key order. Dictionary.Add
        /// throws on a repeated key, but every key here is a distinct literal, so that can't happen
        /// within one call. Example: new ParamBuilder("t").Start(0).Size(20).Build() holds
        /// access_token "t", device_cd, locale, start "0" and size "20".
        /// </summary>
        public IDictionary<string, string> Build()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(appId))
            {
                dictionary.Add("app_id", appId);
            }
            if (!string.IsNullOrEmpty(appKey))
            {
                dictionary.Add("app_key", appKey);
            }
            if (!string.IsNullOrEmpty(appSecret))
            {
                dictionary.Add("app_secret", appSecret);
            }
            if (!string.IsNullOrEmpty(appVersion))
            {
                dictionary.Add("app_ver", appVersion);
            }
            if (!string.IsNullOrEmpty(udid))
            {
                dictionary.Add("udid", udid);
            }
            if (!string.IsNullOrEmpty(accessToken))
            {
                dictionary.Add("access_token", accessToken);
            }
            if (!string.IsNullOrEmpty(email))
            {
                dictionary.Add("email", email);
            }
            if (!string.IsNullOrEmpty(password))
            {
                dictionary.Add("passwd", password);
            }
            if (!string.IsNullOrEmpty(osVersion))
            {
                dictionary.Add("os_ver", osVersion);
            }
            // Added without any check, so these two keys are in every result, each carrying its
            // enum value's name.
            dictionary.Add("device_cd", deviceCd.ToString());
            dictionary.Add("locale", locale.ToString());
            if (jailbreak.HasValue)
            {
                // Maps true to "Y" and false to "N". The same Y/N form is used for check_first_yn,
                // pp_friend_only, new_friend, ad_yn, ad_night_yn, mob_svc_yn, privacy_yn and
                // is_force.
                dictionary.Add("jailbreak_yn", (!jailbreak.Value) ? "N" : "Y");
            }
            if (!string.IsNullOrEmpty(extraInfo))
            {
                dictionary.Add("extra_info", extraInfo);
            }
            if (!string.IsNullOrEmpty(deviceToken))
            {
                dictionary.Add("device_token", deviceToken);
            }
            if (!string.IsNullOrEmpty(inappId))
            {
                dictionary.Add("inapp_id", inappId);
            }
            if (checkFirst.HasValue)
            {
                dictionary.Add("check_first_yn", (!checkFirst.Value) ? "N" : "Y");
            }
            if (!string.IsNullOrEmpty(receipt))
            {
                dictionary.Add("receipt", receipt);
            }
            if (!string.IsNullOrEmpty(productId))
            {
                dictionary.Add("product_id", productId);
            }
            if (!string.IsNullOrEmpty(payId))
            {
                dictionary.Add("pay_id", payId);
            }
            if (!string.IsNullOrEmpty(externAccessToken))
            {
                dictionary.Add("extern_access_token", externAccessToken);
            }
            if (!string.IsNullOrEmpty(memberId))
            {
                dictionary.Add("member_id", memberId);
            }
            if (!string.IsNullOrEmpty(memberIds))
            {
                dictionary.Add("memberIds", memberIds);
            }
            if (!string.IsNullOrEmpty(member_ids))
            {
                dictionary.Add("member_ids", member_ids);
            }
            if (allow.HasValue)
            {
                // Unlike the Y/N keys, allow and use go through Nullable<bool>.ToString, which
                // yields "True" or "False".
                dictionary.Add("allow", allow.ToString());
            }
            if (!string.IsNullOrEmpty(message))
            {
                dictionary.Add("message", message);
            }
            if (!string.IsNullOrEmpty(nickname))
            {
                dictionary.Add("nickname", nickname);
            }
            if (!string.IsNullOrEmpty(profileImgUrl))
            {
                dictionary.Add("profile_img_url", profileImgUrl);
            }
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                dictionary.Add("phone_number", phoneNumber);
            }
            if (!string.IsNullOrEmpty(code))
            {
                dictionary.Add("code", code);
            }
            if (use.HasValue)
            {
                dictionary.Add("use", use.ToString());
            }
            if (appFriendOnly.HasValue)
            {
                // This key alone uses "1" for true and "0" for false.
                dictionary.Add("app_friend_only", (!appFriendOnly.Value) ? "0" : "1");
            }
            if (ppFriendOnly.HasValue)
            {
                dictionary.Add("pp_friend_only", (!ppFriendOnly.Value) ? "N" : "Y");
            }
            if (score.HasValue)
            {
                // Numbers are sent through ToString; for example, a score of 1500 becomes "1500".
                dictionary.Add("score", score.ToString());
            }
            if (!string.IsNullOrEmpty(itemTitle))
            {
                dictionary.Add("item_title", itemTitle);
            }
            if (start.HasValue)
            {
                dictionary.Add("start", start.ToString());
            }
            if (size.HasValue)
            {
                dictionary.Add("size", size.ToString());
            }
            if (newFriend.HasValue)
            {
                dictionary.Add("new_friend", (!newFriend.Value) ? "N" : "Y");
            }
            if (!string.IsNullOrEmpty(provider))
            {
                dictionary.Add("provider", provider);
            }
            if (!string.IsNullOrEmpty(providerClientId))
            {
                dictionary.Add("provider_client_id", providerClientId);
            }
            if (!string.IsNullOrEmpty(providerUserSrl))
            {
                dictionary.Add("provider_user_srl", providerUserSrl);
            }
            if (!string.IsNullOrEmpty(providerAccessToken))
            {
                dictionary.Add("provider_access_token", providerAccessToken);
            }
            if (!string.IsNullOrEmpty(providerRefreshToken))
            {
                dictionary.Add("provider_refresh_token", providerRefreshToken);
            }
            if (!string.IsNullOrEmpty(ci))
            {
                dictionary.Add("ci", ci);
            }
            if (!string.IsNullOrEmpty(ciIssueDate))
            {
                dictionary.Add("ci_issue_date", ciIssueDate);
            }
            if (ad.HasValue)
            {
                dictionary.Add("ad_yn", (!ad.Value) ? "N" : "Y");
            }
            if (adNight.HasValue)
            {
                dictionary.Add("ad_night_yn", (!adNight.Value) ? "N" : "Y");
            }
            if (!string.IsNullOrEmpty(memberCi))
            {
                dictionary.Add("member_ci", memberCi);
            }
            if (chosenMemberId.HasValue)
            {
                dictionary.Add("chosen_member_id", chosenMemberId.ToString());
            }
            if (mobSvc.HasValue)
            {
                dictionary.Add("mob_svc_yn", (!mobSvc.Value) ? "N" : "Y");
            }
            if (privacy.HasValue)
            {
                dictionary.Add("privacy_yn", (!privacy.Value) ? "N" : "Y");
            }
            if (!string.IsNullOrEmpty(offline))
            {
                dictionary.Add("offline", offline);
            }
            if (isForce.HasValue)
            {
                dictionary.Add("is_force", (!isForce.Value) ? "N" : "Y");
            }
            if (!string.IsNullOrEmpty(gender))
            {
                dictionary.Add("gender", gender);
            }
            if (districtSrl.HasValue)
            {
                dictionary.Add("district_srl", districtSrl.ToString());
            }
            if (countrySrl.HasValue)
            {
                dictionary.Add("country_srl", countrySrl.ToString());
            }
            if (depth.HasValue)
            {
                dictionary.Add("depth", depth.ToString());
            }
            // Optional fields that were never set have no key at all, rather than a key with an
            // empty value.
            return dictionary;
        }
    }
}
