// Stand-in for the Google Analytics plugin (SA.Analytics.Google): hits are printed, not sent.
using System.Text;
using UnityEngine;

namespace SA.Analytics.Google
{
    public enum HitType { EVENT }

    public class Manager
    {
        public static readonly Manager Client = new Manager();

        private readonly StringBuilder hit = new StringBuilder();

        public static void StartTracking() { Debug.Log("[analytics] tracking started"); }

        public void CreateHit(HitType type) { hit.Clear().Append(type); }

        public void SetEventCategory(string category) { hit.Append(" category=" + category.Trim()); }

        public void SetEventAction(string action) { hit.Append(" action=" + action.Trim()); }

        public void SetEventLabel(string label) { hit.Append(" label=" + label.Trim()); }

        public void Send() { Debug.Log("[analytics] " + hit); }
    }
}
