// Stand-in for the SocialConnector share plugin: prints what would be shared.
using UnityEngine;

namespace SocialConnector
{
    public static class SocialConnector
    {
        public static void Share(string text, string url, string imagePath)
        {
            Debug.Log("[share] " + text.Trim() + " | image: " + imagePath);
        }
    }
}
