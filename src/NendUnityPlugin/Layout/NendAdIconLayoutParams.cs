/*
 * Serializes icon ad layout settings into one delimited string by extending the base class's Join
 * output.
 */
using System.Text;

namespace NendUnityPlugin.Layout
{
    /// <summary>
    /// Icon adの枠を表すレイアウトパラメータクラス
    /// </summary>
    internal class NendAdIconLayoutParams : NendAdDefaultLayoutParams
    {
        /// <summary> 広告サイズの値 </summary>
        internal int size;

        /// <summary> 広告領域内の余白表示可否 </summary>
        internal bool isSpaceEnabled = true;

        /// <summary> アプリタイトルの表示可否 </summary>
        internal bool isTitleVisible = true;

        /// <summary> アプリタイトルの文字色 </summary>
        internal string titleColor = "#000000";

        internal override string Join(string delimiter)
        {
            // Base fields come first, then size, space flag, title flag and title color, each
            // preceded by the delimiter; with the defaults and "," the tail is
            // ",0,true,true,#000000".
            StringBuilder delimited = new StringBuilder(base.Join(delimiter));
            delimited.Append(delimiter);
            delimited.Append(size);
            delimited.Append(delimiter);
            // Booleans are written as lowercase true/false rather than the capitalized form from
            // bool.ToString.
            delimited.Append(this.isSpaceEnabled ? "true" : "false");
            delimited.Append(delimiter);
            delimited.Append(this.isTitleVisible ? "true" : "false");
            delimited.Append(delimiter);
            delimited.Append(titleColor);
            return delimited.ToString();
        }
    }
}
