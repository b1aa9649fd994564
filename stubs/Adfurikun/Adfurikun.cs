// Stand-in for the adfurikun ad plugin (reward movies, banners, interstitials). No ad is shown:
// a movie "plays" for a few seconds and reports to the source object as the plugin would.
using System.Collections;
using UnityEngine;

namespace adfurikun
{
    public class AdfurikunMovieRewardUtility : MonoBehaviour
    {
        public enum ADF_MovieStatus { PrepareSuccess, StartPlaying, FinishedPlaying, FailedPlaying, AdClose }

        private static AdfurikunMovieRewardUtility utility;
        private GameObject source;

        public static AdfurikunMovieRewardUtility instance
        {
            get
            {
                if (utility == null) utility = new GameObject("[Adfurikun]").AddComponent<AdfurikunMovieRewardUtility>();
                return utility;
            }
        }

        public void setMovieRewardSrcObject(GameObject src) { source = src; }

        /// <summary>A movie is ready while the device is online.</summary>
        public bool isPreparedMovieReward() { return Application.internetReachability != NetworkReachability.NotReachable; }

        public void playMovieReward() { StartCoroutine(Play()); }

        private IEnumerator Play()
        {
            if (!isPreparedMovieReward())
            {
                Send(ADF_MovieStatus.FailedPlaying);
                yield break;
            }
            Debug.Log("[ad] reward movie playing");
            Send(ADF_MovieStatus.StartPlaying);
            yield return new WaitForSeconds(3f);
            Send(ADF_MovieStatus.FinishedPlaying);
            yield return new WaitForSeconds(0.5f);
            Send(ADF_MovieStatus.AdClose);
        }

        private void Send(ADF_MovieStatus status)
        {
            source.SendMessage("MovieRewardCallback", new ArrayList { (int)status, "stand-in-app", "stand-in-zone" });
        }
    }

    public class AdfurikunUtility
    {
        public static readonly AdfurikunUtility instance = new AdfurikunUtility();

        public void showBannerAd(int index) { Debug.Log("[ad] banner shown"); }

        public void hideBannerAd(int index) { Debug.Log("[ad] banner hidden"); }

        public void showIntersAd(GameObject src, int index) { Debug.Log("[ad] interstitial shown"); }
    }
}
