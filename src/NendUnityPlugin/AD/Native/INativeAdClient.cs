using System;

namespace NendUnityPlugin.AD.Native
{
	/// <summary>
	/// ネイティブ広告の読み込みを行います。
	/// </summary>
	/// <example>
	/// <code>
	/// _client.LoadNativeAd((responseNativeAd, errorCode, errorMessage) =>
	/// {
	///     if(responseNativeAd != null){
	///         // 200 OK!
	///     }else{
	///         // ネットワーク通信エラー/配信先がありません。
	///     }
	/// }
	/// </code>
	/// </example>
	public interface INativeAdClient
	{
		/// <summary>
		/// ネイティブ広告 取得リクエストをサーバに送信します。
		/// レスポンス 受信後にデリゲート eventArgs.responseNativeAd メッセージを処理してください。
		/// </summary>
		/// <param name="callback">ネイティブ広告の読み込み結果</param>
		void LoadNativeAd(Action<INativeAd, int, string> callback);
		/// <summary>
		/// ネイティブ広告を一定の間隔で複数回継続して読み込む
		/// </summary>
		/// <param name="interval">リクエストを発行するインターバル（秒）</param>
		/// <param name="callback">ネイティブ広告の読み込み結果</param>
		void EnableAutoReload(double interval, Action<INativeAd, int, string> callback);
		/// <summary>
		/// ネイティブ広告を定期的に読み込む設定を解除し、自動リロードを停止
		/// </summary>
		void DisableAutoReload();
	}
}
