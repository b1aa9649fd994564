/*
 * Loads one native ad on Start. On success it fills the PR text, name, short text and image, and
 * activates the ad on this object. On failure the error code and message go to the log and to
 * shortText.
 */
using UnityEngine;
using NendUnityPlugin.AD.Native;
using System;
using NendUnityPlugin.Common;

public class NativeAdObject : MonoBehaviour {

	[SerializeField]
	private INativeAdClient m_AdClient;

	[SerializeField]
	private UILabel prText;

	[SerializeField]
	private UILabel name;

	[SerializeField]
	private UILabel shortText;

	[SerializeField]
	private UITexture adTexture;
	
	[SerializeField]
	private string ios_spotId;
	
	[SerializeField]
	private string ios_apiKey;
	
	[SerializeField]
	private string and_spotId;
	
	[SerializeField]
	private string and_apiKey;


	public event EventHandler AdClicked;

	void Start()
	{
		
		// The client is built from the and_ spot id and API key fields.
		m_AdClient = NativeAdClientFactory.NewClient(and_spotId, and_apiKey);        
		m_AdClient.LoadNativeAd((ad, code, message) =>
		                        {
			if (ad != null)
			{
				
				prText.text = ad.GetAdvertisingExplicitlyText(AdvertisingExplicitly.AD);
				// name and shortText are optional and null-checked. prText and adTexture are used
				// directly.
				if (name != null) {
					name.text = ad.PromotionName;
				}
				if(shortText != null){
					shortText.text = ad.ShortText;
				}
				// The ad image loads as a coroutine on this behaviour, and the texture is applied
				// when it arrives.
				StartCoroutine(ad.LoadAdImage((texture) => {
					
					adTexture.mainTexture = texture;
					
				}));
				
				//广告activation 
				ad.Activate(gameObject, prText.gameObject);
				//广告点击
				if (ad != null) {
					// This click handler only writes to the log.
					ad.AdClicked += (object sender, EventArgs e) => {
						Debug.Log("Ad Clicked.");
					};
				}
				
			}
			else
			{
				Debug.LogFormat("Failed to load ad. code = {0}, message = {1}", code, message);
				shortText.text = string.Format("Failed to load ad. code = {0}, message = {1}", code, message);
			}
		});
		
	}
}
