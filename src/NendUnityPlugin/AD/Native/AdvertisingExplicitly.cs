/*
 * Lists the advertising label texts a native ad can show, numbered 0 to 3.
 */
namespace NendUnityPlugin.AD.Native
{
	/// <summary>
	/// 広告の種類を明示するテキスト種別の指定
	/// </summary>
	public enum AdvertisingExplicitly
	{
		PR = 0,
		Sponsored = 1,
		AD = 2,
		Promotion = 3,
	}
}
