/*
 * Starts the Facebook SDK and Unity Ads once per run. The static flag makes only the first Start
 * of any instance hand both start-up actions to DelayThenDo with an argument of 1.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Advertisements;
public class InitializeHelper : GameViewBehaviour
{
    const string UnityAdsID = "YOUR_UNITY_ADS_GAME_ID";
    static Action activateFacebook = () =>
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            // Activation waits for this callback, since ActivateApp needs an initialized SDK.
            FB.Init(onFacebookInitialized);
        }
    };
    static Action initializeAds = () =>
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(UnityAdsID, false);
        }
    };
    static InitDelegate onFacebookInitialized = () =>
    {
        FB.ActivateApp();
    };
    static bool isInited = false;
    // Start is called before the first frame update
    void Start()
    {
        if (!isInited)
        {
			// Set before scheduling, so a later instance's Start never queues the work twice.
			isInited = true;
            
            DelayThenDo(1, activateFacebook);
            DelayThenDo(1, initializeAds);
        }
    }
}
