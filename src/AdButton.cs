/*
 * A rewarded-ad button that stays disabled until an ad is ready, checking readiness every five
 * seconds, and grants coins or crystals once an ad finishes. Start reads whether a reward was
 * already claimed, and if so Update never enables the button. ShowAds stores the reward type
 * before the ad plays so OnFinished knows what to grant. Each ad outcome restarts the background
 * music.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;

public class AdButton : MonoBehaviour {
    public enum RewordType
    {
        Coin,
        Gem
    }

    RewordType rewordType;
    public UnityAdsExample ads;

    Button button;

    bool isEnd;
    float check = 0;
    bool hasReword;
    GameUI ui;
    SaveData saveData;

	void Awake () {
        button = GetComponent<Button>();
        // Stays disabled until an Update check finds an ad ready.
        button.interactable = false;
    }

    void Start()
    {
        saveData = FindObjectOfType<SaveData>();
        hasReword = saveData.HasReword();
        ui = FindObjectOfType<GameUI>();
    }

	void Update () {
        if (isEnd || button.interactable || hasReword)
            return;

        check += Time.deltaTime;
        if (check > 5f)
        {
            // Subtracting keeps the leftover time, so 5.02 becomes 0.02 rather than 0.
            check -= 5f;
            
            button.interactable = ads.IsReady();
            if(!SceneManager.GetActiveScene().name.Equals("Floor0") &&
                !ui.tutorialDialog.gameObject.activeSelf && saveData.IsFirstMail())
            {
                ui.tutorialDialog.ShowMail();
            }
        }
    }

    public void ShowAds(RewordType type)
    {
        // Must be set before ShowAd, because OnFinished reads it.
        rewordType = type;
        ads.ShowAd(OnFinished, OnFailed, OnFailed);
    }

    void OnFinished()
    {
        Hero hero = FindObjectOfType<Hero>();
        if (rewordType == RewordType.Coin)
        {
            hero.AddCoin(300);
        }else if(rewordType == RewordType.Gem)
        {
            hero.AddCrystal(5);
        }

        // Stops Update from re-enabling the button after the reward.
        isEnd = true;
        button.interactable = false;
        saveData.GetReword();
        
        RestartBGM();
    }

    /* Failed or Canceled Unity Ads */
    void OnFailed()
    {
        RestartBGM();
    }

    void OnSkipped()
    {
        RestartBGM();
    }


    void RestartBGM()
    {
        Hero hero = FindObjectOfType<Hero>();
        // Floor0 restarts the opening theme; elsewhere music changes only while the hero is alive.
        if(SceneManager.GetActiveScene().name.Equals("Floor0"))
            SoundManager.PlayBGM(SoundManager.BGM.Opening);
        else if(!hero.IsDie())
            SoundManager.ChangeBGM();
    }
}
