/*
 * Sends one GET request through the plugin controller to a leaderboard path built from placeholder
 * ids, with a JSON parameter string, and logs success or failure.
 */
using UnityEngine;

namespace SelleDor.Unity.Example {
    public class PPWSAExample : PPExampleBase {
        public static readonly string PP_REQ_RANK_LIST = string.Format("/apps/{0}/leaderboards/{1}/@default/@default/friendsAll", "YOUR_APP_ID", "YOUR_LEADERBOARD_ID" );
		/// <summary>
		/// Doubled braces escape literal braces in string.Format, so the result is a single-brace
		/// JSON object.
		/// </summary>
		public static readonly string PP_REQ_RANK_LIST_PARAM = string.Format("{{ \"app_friend_only\" : \"1\" }}" );

        #region unity life time

        void Start() {

        }

        void OnDestory() {

        }

        #endregion

        public void PockerFriendsAll() {
            PPUtils.Log("PP::PockerFriendsAll");
            PPPlugController.Instance.Request(PP_REQ_RANK_LIST, PP_REQ_RANK_LIST_PARAM, "GET", true, string.Empty, new PPEventHandler((msg) => {
                PPUtils.Log("Request succ:", msg);
            }, (msg) => {
                PPUtils.Log("Request fail:", msg);
            }));
        }


    }
}
