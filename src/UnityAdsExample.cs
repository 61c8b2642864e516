/*
 * Wraps two ad providers behind IsReady and ShowAd and picks one at random in Start: values 0-6 of
 * 0-9 choose AppLovin (70 percent), and the rest choose Unity Ads. Unity Ads results arrive
 * through a closure made for each call. AppLovin results arrive as string events, so the callbacks
 * for that path are kept in fields until an event fires.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UnityAdsExample : MonoBehaviour {
	private enum AdType{
		UnityAd,
		Applovin,
	};
	private AdType adType;
	private System.Action onFinished;
	private System.Action onFailed;
	private System.Action onSkipped;
	private int falseCount = 0;
	
	// Use this for initialization
	void Awake () {
	}

	void Start () {
		int r = Random.Range(0, 10);
		if (r < 7) {
			adType = AdType.Applovin;
			AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
			AppLovin.InitializeSdk();
			AppLovin.SetUnityAdListener(gameObject.name);
			AppLovin.PreloadInterstitial();
		
		} else {
			adType = AdType.UnityAd;
		}
	}

	public bool IsReady(){
		if (adType == AdType.UnityAd) {
			return Advertisement.isSupported && Advertisement.IsReady ("rewardedVideo");
		} else if(adType == AdType.Applovin){
			return AppLovin.HasPreloadedInterstitial();
		}
		return false;
	}

	public void ShowAd(System.Action OnFinished=null, System.Action OnFailed=null, System.Action OnSkipped=null){
		if (adType == AdType.UnityAd) {
			// If no rewarded video is ready, nothing is shown and none of the callbacks run.
			if(Advertisement.IsReady("rewardedVideo")) {
				
				System.Action<ShowResult> resultCallback = delegate(ShowResult result) {
					if(result == ShowResult.Finished) {
						if (OnFinished != null) {
							OnFinished();
						}
					} else if(result == ShowResult.Failed) {
						if (OnFailed != null) {
							OnFailed();
						}
					} else if(result == ShowResult.Skipped) {
						if (OnSkipped != null) {
							OnSkipped();
						}
					}
				};
				
				var options = new ShowOptions{ resultCallback = resultCallback };
				Advertisement.Show ("rewardedVideo", options);
			}
		} else if(adType == AdType.Applovin){
			onFinished = OnFinished;
			onFailed = OnFailed;
			onSkipped = OnSkipped;
			AppLovin.ShowInterstitial();
		}
	}

	/// <summary>
	/// Receives AppLovin events sent to this GameObject under the name registered in Start. Closing
	/// an interstitial counts as finished and preloads the next one. The fields are not cleared, so
	/// a later event reuses the last callbacks.
	/// </summary>
	void onAppLovinEventReceived(string ev) {
		if (ev.Contains ("DISPLAYEDINTER")) {
		} else if (ev.Contains ("HIDDENINTER")) {
			if (onFinished != null) {
				onFinished();
			}
			AppLovin.PreloadInterstitial ();
		} else if (ev.Contains ("LOADEDINTER")) {
		} else if (string.Equals(ev, "VIDEOSTOPPED")) {
			if (onSkipped != null) {
				onSkipped();
			}
		} else if (string.Equals (ev, "LOADINTERFAILED")) {
			if (onFailed != null) {
				onFailed();
			}
		}
	}
}
