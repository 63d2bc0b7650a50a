/*
 * A Unity example behaviour that asks for the camera, phone-state and accounts permissions through
 * the shared PPPlugController singleton and logs the outcome. Its Start and OnDestory bodies are
 * empty.
 */
using UnityEngine;

using SelleDor.Unity;

using Unity = SelleDor.Unity;

namespace SelleDor.Unity.Example {
    public class PPAndroidExample : PPExampleBase {

        // Use this for initialization
        void Start () {
        }

        void OnDestory() {
        }

        /// <summary>
        /// HasPermissions is given all three permissions. When the array it returns is empty, no
        /// grant request is made and neither callback runs. Otherwise only that returned array is
        /// passed to GrantPermissions. The first delegate logs success and the second logs failure.
        /// </summary>
        public void GrantPermissions() {
            PPUtils.Log("PP::GrantPermissions");
            Unity.Constants.Android.Permission[] permissions = {
                Unity.Constants.Android.Permission.CAMERA,
                Unity.Constants.Android.Permission.READ_PHONE_STATE,
                Unity.Constants.Android.Permission.GET_ACCOUNTS
            };
            
            var missingPerms = PPPlugController.Instance.HasPermissions(permissions);
            if( missingPerms.Length > 0 ){
                // 없는 거 있음
                PPPlugController.Instance.GrantPermissions(
                    missingPerms, 
                    new PPEventHandler(
                        delegate(string msg) {
                            PPUtils.Log("GrantPermissions succ: ", msg);
                        },
                        delegate(string msg) {
                            PPUtils.Log("GrantPermissions fail: ", msg);
                        }));
            }
        }
        
    }
}
