/*
 * Loads the saved sound switches, then preloads either the first floor or the main game scene. The
 * scene is held back until at least one second has passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpeningManager : MonoBehaviour
{
    //初期シーン
    private float time;
    private AsyncOperation nextScene;

    /// <summary>
    /// セーブ＆ロード
    /// </summary>
    public SaveData saveData;
    void Awake()
    {
        Application.targetFrameRate = 30;

        SoundManager.IsBGM(saveData.IsGameBGM());
        SoundManager.IsSE(saveData.IsGameSE());
    }


    void Start()
    {
        //通知の初期化
        UTNotifications.Manager.Instance.Initialize(false, 0, false);

        // The else branch is reached only when a map seed exists, so nextScene is always assigned
        // before its activation is turned off below.
        if (saveData.HasReturn() || !saveData.HasMapSeed())
        {
            //次のシーンをダンジョン開始地点に
            nextScene = SceneManager.LoadSceneAsync("Floor0", LoadSceneMode.Single);
        }
        else if (saveData.HasMapSeed() || saveData.HaveNextFloor())
        {
            //初めから再開するセーブデータがある
            SoundManager.ChangeBGM();
            //次のシーンをゲーム本体に
            nextScene = SceneManager.LoadSceneAsync("Game", LoadSceneMode.Single);
        }
        nextScene.allowSceneActivation = false;
    }

    void Update()
    {
        time += Time.deltaTime;
        // While activation is off, Unity stops load progress at 0.9, so this waits for the preload
        // to finish.
        if (time > 1.0f && nextScene.progress >= 0.9f)
        {
            nextScene.allowSceneActivation = true;
        }
    }
}
