// Stand-in for the AppLovin plug-in (static AppLovin), the members UnityAdsExample.cs uses.
// An interstitial is always loaded; showing one records it and sends DISPLAYEDINTER, then
// HIDDENINTER (watched to the end), as onAppLovinEventReceived to the listener object named by
// SetUnityAdListener.
using UnityEngine;

public static class AppLovin
{
    static string listenerName;

    public static void SetSdkKey(string key)
    {
    }

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void PreloadInterstitial()
    {
    }

    public static bool HasPreloadedInterstitial()
    {
        return true;
    }

    public static void ShowInterstitial()
    {
        Engine.Record("ad", "interstitial");
        GameObject listener = GameObject.Find(listenerName);
        if (listener != null)
        {
            listener.SendMessage("onAppLovinEventReceived", "DISPLAYEDINTER");
            listener.SendMessage("onAppLovinEventReceived", "HIDDENINTER");
        }
    }
}
