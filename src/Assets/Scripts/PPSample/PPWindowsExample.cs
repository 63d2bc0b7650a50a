/*
 * Public entry points grouped under Windows each log their own name followed by the warning "Only
 * Windows works", and do nothing else in this code. A small helper returns one of three fixed URL
 * strings at random.
 */
using System;
using UnityEngine;

namespace SelleDor.Unity.Example {
    public class PPWindowsExample : PPExampleBase {
        #region unity life time
        
        void Start() {
        
        }
        
        void OnDestory() {
        
        }
        
        #endregion
        
        #region win

        public void LoginByBribevelWeb(string accessToken){
            PPUtils.Log("PP::LoginByBribevelWeb");
            PPUtils.LogWarning("Only Windows works");
        }

        public void UpdateProfileImage() {
            PPUtils.Log("PP::UpdateProfileImage");
            PPUtils.LogWarning("Only Windows works");
        }

        public void InitWebBrowser() {
            PPUtils.Log("PP::InitWebBrowser");
            PPUtils.LogWarning("Only Windows works");
        }

        public void NavigateModal1() {
            PPUtils.Log("PP::NavigateModal1");
            PPUtils.LogWarning("Only Windows works");
        }

        public void NavigateModal2(string url = null) {
            PPUtils.Log("PP::NavigateModal2");
            PPUtils.LogWarning("Only Windows works");
        }

        public void Navigate1() {
            PPUtils.Log("PP::Navigate1");
            PPUtils.LogWarning("Only Windows works");
        }

        public void Navigate2(string url = null) {
            PPUtils.Log("PP::Navigate2");
            PPUtils.LogWarning("Only Windows works");
        }

        public void MessageBox() {
            PPUtils.Log("PP::MessageBox");
            PPUtils.LogWarning("Only Windows works");
        }
        
        #endregion

        #region utils

        /// <summary>
        /// In the first entry, the doubled backslashes put a literal backslash before each of those
        /// slashes in the resulting string.
        /// </summary>
        private string[] urls = new string[]{
            "http://billing-qa.example\\/checkout\\/pay?act=pay&site_id=SAMPLE&seed=0",
            "http://portal.example", "http://platform.example"
        };

        /// <summary>
        /// The int overload of Random.Range excludes its maximum, so the index runs from 0 to
        /// Length minus 1, and each entry has an equal chance.
        /// </summary>
        private string getUrl() {
            return this.urls[UnityEngine.Random.Range(0, this.urls.Length)];
        }

        #endregion


    }
}
