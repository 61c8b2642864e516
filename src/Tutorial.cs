/*
 * Plays one of four tutorial movies full screen and lets the player close the panel with Escape.
 * Each ShowTutorial method starts a coroutine that shows the game menu's indicator, waits one
 * frame, plays the movie for its fixed id string and then hides the indicator. OnClose clears the
 * shader cache, deactivates this object and hides the indicator. The gameMenu field must be
 * assigned before any of these run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{

    public GameMenu gameMenu;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClose();
        }
    }

    public void OnClose()
    {

        Handheld.ClearShaderCache();
        gameObject.SetActive(false);
        gameMenu.HideIndicator();


    }


    // チュートリアル１：タイトル、キャラクター選択
    public void ShowTutorial01()
    {
        StartCoroutine(_Show01());
    }

    IEnumerator _Show01()
    {
        // インジケータ表示
        gameMenu.ShowIndicator();
        // Yielding one frame lets the indicator render before the movie call runs.
        yield return null;

        // The indicator is hidden on the line after this call, so it stays up until
        // PlayFullScreenMovie returns.
        Handheld.PlayFullScreenMovie(YoutubeVideo.Instance.RequestVideo("70vZ7uB6D5k", 720));

        // インジケータ非表示
        gameMenu.HideIndicator();



    }

    // チュートリアル２：探索、戦闘
    public void ShowTutorial02()
    {
        StartCoroutine(_Show02());
    }

    IEnumerator _Show02()
    {
        // インジケータ表示
        gameMenu.ShowIndicator();
        yield return null;

        Handheld.PlayFullScreenMovie(YoutubeVideo.Instance.RequestVideo("oboni2_iU9M", 720));

        // インジケータ非表示
        gameMenu.HideIndicator();


    }

    // チュートリアル３：合成、転生
    public void ShowTutorial03()
    {
        StartCoroutine(_Show03());
    }

    IEnumerator _Show03()
    {
        // インジケータ表示
        gameMenu.ShowIndicator();
        yield return null;

        Handheld.PlayFullScreenMovie(YoutubeVideo.Instance.RequestVideo("PRIAR5AbdXM", 720));

        // インジケータ非表示
        gameMenu.HideIndicator();


    }

    // チュートリアル４：ダンジョン
    public void ShowTutorial04()
    {
        StartCoroutine(_Show04());
    }

    IEnumerator _Show04()
    {
        // インジケータ表示
        gameMenu.ShowIndicator();
        yield return null;

        Handheld.PlayFullScreenMovie(YoutubeVideo.Instance.RequestVideo("puiT1c3O20g", 720));

        // インジケータ非表示
        gameMenu.HideIndicator();

    }




}
