// Stand-in for the Nend ad plugin: a banner component that prints, and a native ad client that
// answers with a placeholder ad, or with an error code and message while offline.
using System;
using System.Collections;
using UnityEngine;

namespace NendUnityPlugin.Common
{
}

namespace NendUnityPlugin.Layout
{
    internal class NendAdDefaultLayoutParams
    {
        internal virtual string Join(string delimiter) { return string.Empty; }
    }
}

namespace NendUnityPlugin.AD
{
    public class NendAdBanner : MonoBehaviour
    {
        public void Show() { Debug.Log("[ad] rectangle banner shown"); }

        public void Hide() { Debug.Log("[ad] rectangle banner hidden"); }
    }
}

namespace NendUnityPlugin.AD.Native
{
    public interface INativeAd
    {
        string PromotionName { get; }
        string ShortText { get; }
        event EventHandler AdClicked;
        string GetAdvertisingExplicitlyText(AdvertisingExplicitly type);
        IEnumerator LoadAdImage(Action<Texture2D> callback);
        void Activate(GameObject gameObject, GameObject advertisingExplicitly);
    }

    public static class NativeAdClientFactory
    {
        public static INativeAdClient NewClient(string spotId, string apiKey) { return new StandInClient(); }

        private class StandInClient : INativeAdClient
        {
            public void LoadNativeAd(Action<INativeAd, int, string> callback)
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    callback(null, 340, "network is not reachable");
                }
                else
                {
                    callback(new PlaceholderAd(), 200, null);
                }
            }

            public void EnableAutoReload(double interval, Action<INativeAd, int, string> callback) { LoadNativeAd(callback); }

            public void DisableAutoReload() { }
        }

        private class PlaceholderAd : INativeAd
        {
            public string PromotionName { get { return "Ad"; } }
            public string ShortText { get { return "Placeholder ad"; } }

            public event EventHandler AdClicked;

            public string GetAdvertisingExplicitlyText(AdvertisingExplicitly type) { return type.ToString(); }

            public IEnumerator LoadAdImage(Action<Texture2D> callback)
            {
                yield return null;
                callback(new Texture2D(80, 80));
            }

            public void Activate(GameObject gameObject, GameObject advertisingExplicitly)
            {
                Debug.Log("[ad] native ad shown");
            }
        }
    }
}
