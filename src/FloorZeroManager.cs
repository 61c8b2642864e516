/*
 * Runs the hub floor before the dungeon, where the hero walks a fixed 7 by 6 grid and stepping
 * toward special cells makes it talk to the wizard or leave for the Game scene. Start clears the
 * saved run, restores the game speed and queues at most one startup prompt. Update ignores input
 * until PlayOpening clears opening, then turns arrow buttons or touch flicks into MoveHero calls,
 * and held input repeats a step along the hero's facing. Reaching the exit cell saves the hero and
 * starts the walk out, and Update loads Game once the transition has nearly finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FloorZeroManager : MonoBehaviour
{
    /// <summary>
    /// Grid bounds for MoveHero: x indexes the first dimension of field (0 to 6) and y the second
    /// (0 to 5), matching the 7 rows of 6 values below.
    /// </summary>
    const int w = 7;
    const int h = 6;

    /// <summary>
    /// Cell codes as MoveHero reads them: 1 can be walked on, 2 makes the hero face it and talk to
    /// the wizard, 3 makes the hero face it and head for the dungeon, and any other value blocks
    /// the step. Indexed field[x, y], so field[5, 4] is the 2 and field[3, 5] is the 3.
    /// </summary>
    private readonly int[,] field = new int[,]
   {
       {0,1,1,1,1,1},
       {1,1,1,1,1,0},
       {1,1,1,1,1,0},
       {1,1,1,1,1,3},
       {1,1,1,1,1,0},
       {0,1,1,1,2,0},
       {0,0,1,1,1,1},
   };


    [HideInInspector]
    public Hero hero;
    [HideInInspector]
    public Wizard wizard;
    public TitleMenuScrollView scrollView;
    public Dialog dialog;
    public TutorialDialog tutorialDialog;
    public SaveData saveData;
    public EMTransition transition;
    public HeroCamera heroCamera;
    /// <summary>
    /// True until PlayOpening finishes; while it is set, Update returns early and pausing or
    /// quitting skips the save.
    /// </summary>
    private bool opening = true;
    /// <summary>
    /// Seconds spent with neither the scroll view nor the tutorial dialog open; tutorial prompts
    /// wait for it to pass 3.
    /// </summary>
    private float tutorialInterval = 0;

    public ParticleSystem summonsParticle;

    /// <summary>
    /// toDungeon marks that the exit cell was reached, and goToDungeon marks that the transition
    /// has started and Update should only wait for it.
    /// </summary>
    private bool isTalking = false;
    private bool toDungeon = false;
    private bool goToDungeon = false;

    /// <summary>
    /// Hold state for repeated steps: key_down marks a held button or touch, and key_down_time
    /// counts how long it has been held.
    /// </summary>
    private bool key_down = false;
    private float key_down_time = 0;
    private bool useArrowKey = true;
    public GameObject ArrowKey;

    private Vector3 touchStartPos;
    private Vector3 touchEndPos;
    private FlickType flickType;
    //フリック方向
    private enum FlickType
    {
        Touch,      //タッチ
        Rignt,      //右フリック
        Left,       //左フリック
        Up,         //上フリック
        Down        //下フリック
    }

    // Use this for initialization
    void Start ()
    {
        hero = FindObjectOfType<Hero>();
        wizard = FindObjectOfType<Wizard>();
        StartCoroutine(PlayOpening());
        // The SaveData found in the scene replaces any inspector reference before the save calls
        // below use it.
        saveData = FindObjectOfType<SaveData>();
        // The saved return, hero and map are removed and floor 1 is stored, so a new run begins
        // from this floor.
        saveData.DeleteReturn();
        saveData.DeleteHero();
        saveData.DeleteMap();
        saveData.SaveFloor(1);
        Time.timeScale = saveData.GetGameSpeed();
        SoundManager.PlayBGM(SoundManager.BGM.Opening);
        // AddReview is counted before ToReview is checked, and the else chain allows one prompt
        // per start: review first, then the first-time welcome, then the difficulty notice.
        saveData.AddReview();
        if(saveData.ToReview())
        {
            StartCoroutine(ToReview());
        }
        else if (saveData.IsFirstTime())
        {
            StartCoroutine(ToFirst());
        }
        else if (saveData.IsShowEnding() && saveData.IsShowDif())
        {
            StartCoroutine(ToDif());
        }
        useArrowKey = saveData.UseArrow();
        ArrowKey.SetActive(useArrowKey);
	}

    IEnumerator ToDif()
    {
        yield return new WaitForSeconds(2);
        tutorialDialog.ShowDif();
    }
    IEnumerator ToFirst()
    {
        yield return new WaitForSeconds(2);
        ShowFirst();
        // The first-time flag is cleared as soon as the welcome is shown, whatever the player
        // answers.
        saveData.ToNotFirstTime();
    }
    IEnumerator ToReview()
    {
        yield return new WaitForSeconds(2);
        ShowReview();
    }

    // Update is called once per frame
    void Update ()
    {
        if (opening)
        {
            return;
        }

        // Once the transition is playing, only its progress is watched; at 0.99 the turn and items
        // are saved, the hero record is dropped and Game is loaded.
        if (goToDungeon)
        {
            if (transition.threshold >= 0.99f)
            {
                saveData.SaveTurn(true);
                saveData.SaveItems(hero);
                saveData.DeleteHero();
                SceneManager.LoadScene("Game");
                // LoadScene takes effect after the current frame, so this call still runs in this
                // scene.
                saveData.DeleteReword();
            }
            return;
        }

        // In either mode an open scroll view cancels any held input; in touch mode, having no
        // finger down does too.
        if (useArrowKey)
        {
            if (scrollView.IsVisible())
            {
                key_down = false;
                key_down_time = 0;
            }
        }
        else
        {
            if (Input.touchCount == 0 || scrollView.IsVisible())
            {
                key_down = false;
            }
        }
        ArrowKey.SetActive(useArrowKey && !scrollView.IsVisible());

        if (useArrowKey)
        {
            // Repeat while held: past 0.25 the counter drops back to 0.2 and a step is taken along
            // the hero's rounded facing, so later steps come every 0.05. Because Time.deltaTime is
            // scaled by timeScale like the thresholds, this is 0.25 s then 0.05 s of real time at
            // any game speed.
            if (key_down_time > 0.25f * Time.timeScale)
            {
                key_down_time = 0.2f * Time.timeScale;
                Vector3 heroDir = hero.transform.forward;
                Operation((int)Mathf.Round(heroDir.x), (int)Mathf.Round(heroDir.z));
            }
            else if (key_down)
            {
                key_down_time += Time.deltaTime;
            }
        }
        else
        {
            if (!scrollView.IsVisible())
            {
                // Touch mode: a press records the start point, the same repeat rule runs while the
                // touch is held, and on release the flick direction picks the step, with a tap
                // stepping along the current facing.
                if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    key_down = true;
                    touchStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
                }
                else if (key_down_time > 0.25f * Time.timeScale)
                {
                    key_down_time = 0.2f * Time.timeScale;
                    Vector3 heroDir = hero.transform.forward;
                    Operation((int)Mathf.Round(heroDir.x), (int)Mathf.Round(heroDir.z));
                }
                else if (key_down && Input.GetKeyUp(KeyCode.Mouse0))
                {
                    key_down = false;
                    // Release ends the hold so the repeat branch stops, and GetDirection then sets
                    // flickType from the start and end points.
                    touchEndPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);

                    //フリック方向判定
                    GetDirection();
                    //判定された方向に移動
                    if (flickType == FlickType.Up)
                    {
                        OperationUp();
                    }
                    else if (flickType == FlickType.Down)
                    {
                        OperationDown();
                    }
                    else if (flickType == FlickType.Rignt)
                    {
                        OperationRight();
                    }
                    else if (flickType == FlickType.Left)
                    {
                        OperationLeft();
                    }
                    else if(flickType == FlickType.Touch)
                    {
                        Vector3 heroDir = hero.transform.forward;
                        Operation((int)Mathf.Round(heroDir.x), (int)Mathf.Round(heroDir.z));
                    }
                }
                else if (key_down)
                {
                    key_down_time += Time.deltaTime;
                }
            }
            if (Input.touchCount == 0)
            {
                key_down = false;
                key_down_time = 0;
            }
        }

        // Setting goToDungeon sends the next Update into the early-return branch, so the curve is
        // flipped and the transition played only once.
        if (toDungeon)
        {
            transition.FlipAnimationCurve();
            transition.Play();
            goToDungeon = true;
            SoundManager.ChangeBGM();
        }

        // Tutorial prompts need 3 s with nothing open: the shop prompt needs more than 100 coins
        // and the skill prompt more than 10 books, each only while its first-time flag holds.
        // Opening the scroll view or tutorial dialog restarts the count.
        if (!scrollView.IsVisible() && !tutorialDialog.gameObject.activeSelf)
        {
            if (tutorialInterval > 3 && hero.GetCoin() > 100 && saveData.IsFirstShop())
            {
                tutorialDialog.ShowShop();
            }
            else if (tutorialInterval > 3 && hero.GetBook() > 10 && saveData.IsFirstSkill())
            {
                tutorialDialog.ShowSkill();
            }
            else
            {
                tutorialInterval += Time.deltaTime;
            }
        }
        else
        {
            tutorialInterval = 0;
        }
    }

    /// <summary>
    /// Uses a dead zone of Screen.width / 20 pixels with integer division (54 at width 1080). Moves
    /// past it on both axes map up-right to Up, up-left to Left, down-left to Down and down-right
    /// to Right; otherwise the longer axis decides if it passes the dead zone. Example: dx 100, dy
    /// 20 gives Right, and dx 30, dy 20 gives Touch.
    /// </summary>
    private void GetDirection()
    {
        float directionX = touchEndPos.x - touchStartPos.x;
        float directionY = touchEndPos.y - touchStartPos.y;

        if (Screen.width / 20 < directionX && Screen.width / 20 < directionY)
        {
            flickType = FlickType.Up;
        }
        else if (-Screen.width / 20 > directionX && Screen.width / 20 < directionY)
        {
            flickType = FlickType.Left;
        }
        else if (-Screen.width / 20 > directionX && -Screen.width / 20 > directionY)
        {
            flickType = FlickType.Down;
        }
        else if (Screen.width / 20 < directionX && -Screen.width / 20 > directionY)
        {
            flickType = FlickType.Rignt;
        }
        //左右方向
        else if (Mathf.Abs(directionY) < Mathf.Abs(directionX) && Screen.width / 20 < Mathf.Abs(directionX))
        {
            if (Screen.width / 20 < directionX)//右方向
            {
                flickType = FlickType.Rignt;
            }
            else if (-Screen.width / 20 > directionX)//左方向
            {
                flickType = FlickType.Left;
            }
        }
        //上下方向
        else if (Mathf.Abs(directionX) < Mathf.Abs(directionY) && Screen.width / 20 < Mathf.Abs(directionY))
        {
            if (Screen.width / 20 < directionY)//上方向
            {
                flickType = FlickType.Up;
            }
            else if (-Screen.width / 20 > directionY)//下方向
            {
                flickType = FlickType.Down;
            }
        }
        else//判定外ならタッチ判定
        {
            flickType = FlickType.Touch;
        }
    }

    /// <summary>
    /// Arrow buttons step once on press and set key_down so Update can repeat the step;
    /// OnButtonCancel ends the hold.
    /// </summary>
    public void OnButtonCancel()
    {
        key_down = false;
        key_down_time = 0;
    }
    public void OnButtonUp()
    {
        key_down = true;
        OperationUp();
    }
    public void OnButtonDown()
    {
        key_down = true;
        OperationDown();
    }
    public void OnButtonRight()
    {
        key_down = true;
        OperationRight();
    }
    public void OnButtonLeft()
    {
        key_down = true;
        OperationLeft();
    }

    private void OperationUp()
    {
        MoveHero(0, 1);
    }
    private void OperationDown()
    {
        MoveHero(0, -1);
    }
    private void OperationRight()
    {
        MoveHero(1, 0);
    }
    private void OperationLeft()
    {
        MoveHero(-1, 0);
    }

    /// <summary>
    /// Used for taps and held repeats with the forward vector rounded to a grid step, e.g. forward
    /// (0.98, 0, 0.17) gives (1, 0).
    /// </summary>
    private void Operation(int x, int y)
    {
        MoveHero(x, y);
    }

    /// <summary>
    /// Steps from the hero's move target, not its current position, and grid y is world z. Example:
    /// a target of (2, 0, 3) plus (0, 1) checks field[2, 4], which is 1, so the hero moves up;
    /// cells out of range do nothing.
    /// </summary>
    private void MoveHero(int addX, int addY)
    {
        Vector3 pos = hero.GetMoveTarget();
        int x = (int)(Mathf.Round(pos.x) + addX);
        int y = (int)(Mathf.Round(pos.z) + addY);

        if (x < 0 || y < 0 || x >= w || y >= h)
        {
            //範囲外
        }
        else if (field[x, y] == 1)
        {
            //移動可能
            if (addX == 0)
            {
                if (addY > 0)
                {
                    hero.MoveUp();
                }
                else
                {
                    hero.MoveDown();
                }
            }
            else
            {
                if (addX > 0)
                {
                    hero.MoveRight();
                }
                else
                {
                    hero.MoveLeft();
                }
            }

        }
        else if (field[x, y] == 2)
        {
            if (addX == 0)
            {
                if (addY > 0)
                {
                    hero.RotateUp();
                }
                else
                {
                    hero.RotateDown();
                }
            }
            else
            {
                if (addX > 0)
                {
                    hero.RotateRight();
                }
                else
                {
                    hero.RotateLeft();
                }
            }

            // For the wizard cell the hero only turns to face it, and the camera stays zoomed in
            // until EndTalking.
            heroCamera.Zoom(true);
            wizard.Talk(hero.transform);
            isTalking = true;
        }
        else if (field[x, y] == 3 && !toDungeon)
        {
            //ゲーム部分へ
            if (addX == 0)
            {
                if (addY > 0)
                {
                    hero.RotateUp();
                }
                else
                {
                    hero.RotateDown();
                }
            }
            else
            {
                if (addX > 0)
                {
                    hero.RotateRight();
                }
                else
                {
                    hero.RotateLeft();
                }
            }

            // For the exit cell the hero turns and its items and state are saved; toDungeon blocks
            // a second trigger and tells Update to start the transition.
            saveData.SaveItems(hero);
            saveData.SaveHero(hero);
            toDungeon = true;
            StartCoroutine(GoToDungeon());
        }
    }

    /// <summary>
    /// Called when the wizard's dialog is answered; it stops the talk loop and zooms the camera
    /// back out.
    /// </summary>
    public void EndTalking()
    {
        isTalking = false;
        wizard.EndTalk();
        heroCamera.Zoom(false);
    }

    IEnumerator ShowWizardTextBox()
    {
        yield return new WaitForSeconds(0.75f);
        if (!isTalking)
        {
        }
    }

    /// <summary>
    /// Runs in scaled time: the particles stop at 0.25 s, the hero cheers at 1 s, and input is
    /// enabled at 1.5 s.
    /// </summary>
    IEnumerator PlayOpening()
    {
        yield return new WaitForSeconds(0.25f);
        summonsParticle.Stop();
        yield return new WaitForSeconds(0.75f);
        hero.PlaySwordCheer();
        yield return new WaitForSeconds(.5f);
        opening = false;
    }

    /// <summary>
    /// Moves the hero along (0, 2, 6) normalised, about 0.32 up and 0.95 forward per second. The
    /// loop has no exit, so it runs until the scene change destroys this object.
    /// </summary>
    IEnumerator GoToDungeon()
    {
        heroCamera.Zoom(true);
        hero.PlayWalk();
        Vector3 dir = new Vector3(0, 2, 6);
        dir.Normalize();
        Vector3 pos = hero.transform.position;
        while (true)
        {
            pos += dir * Time.deltaTime * 1;
            hero.transform.position = pos;
            yield return null;
        }
    }

    /// <summary>
    /// Welcome prompt: YES on the left opens the tutorials, and NO on the right just closes the
    /// dialog.
    /// </summary>
    public void ShowFirst()
    {
        dialog.SetText(TextManager.GetMessageTitle(TextManager.Message.Welcom), TextManager.GetMessageDescription(TextManager.Message.Welcom));
        dialog.SetDialogButtonC(false, null);
        dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.YES));
        dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.NO));
        Dialog.OnClicked onClicked = OnFirstResult;
        dialog.ShowDialog(onClicked);
    }
    public void OnFirstResult(Dialog.ClickResult result)
    {
        if (result == Dialog.ClickResult.L_Clicked)
        {
            scrollView.ShowTutorials();
        }
        else if (result == Dialog.ClickResult.R_Clicked)
        {
        }
        dialog.CloseDialog();
    }

    /// <summary>
    /// Left is the negative answer and right the positive one; OnReviewResult handles both.
    /// </summary>
    public void ShowReview()
    {
        dialog.SetText(TextManager.GetMessageTitle(TextManager.Message.Review1), TextManager.GetMessageDescription(TextManager.Message.Review1));
        dialog.SetDialogButtonC(false, null);
        dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.Review_not_really));
        dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.Review_Yes));
        Dialog.OnClicked onClicked = OnReviewResult;
        dialog.ShowDialog(onClicked);
    }
    /// <summary>
    /// Either answer keeps the dialog open with new text and registers ToReview(result), which the
    /// delegate picks over the coroutine of the same name by its signature.
    /// </summary>
    public void OnReviewResult(Dialog.ClickResult result)
    {
        if (result == Dialog.ClickResult.L_Clicked)
        {
            dialog.SetText(TextManager.GetMessageTitle(TextManager.Message.Review3), TextManager.GetMessageDescription(TextManager.Message.Review3));
            dialog.SetDialogButtonC(false, null);
            dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.Review_No));
            dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.Review_Ok));
        }
        else if (result == Dialog.ClickResult.R_Clicked)
        {
            dialog.SetText(TextManager.GetMessageTitle(TextManager.Message.Review2), TextManager.GetMessageDescription(TextManager.Message.Review2));
            dialog.SetDialogButtonC(false, null);
            dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.Review_No));
            dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.Review_Ok));
        }
        Dialog.OnClicked onClicked = ToReview;
        dialog.ShowDialog(onClicked);
    }
    public void ToReview(Dialog.ClickResult result)
    {
        if (result == Dialog.ClickResult.L_Clicked)
        {
        }
        else if (result == Dialog.ClickResult.R_Clicked)
        {
            // Only the right button adds 500 coins and opens the store page with
            // Application.OpenURL; either answer closes the dialog.
            hero.AddCoin(500);
            Application.OpenURL(string.Format("market://details?id={0}", "com.example.dungeonquest"));
        }
        dialog.CloseDialog();
    }

    public void OnClickMail()
    {
        dialog.SetText(TextManager.GetMessageTitle(TextManager.Message.Dialog_Get_100Coin), TextManager.GetMessageDescription(TextManager.Message.Dialog_Get_100Coin));
        dialog.SetDialogButtonC(false, null);
        dialog.SetDialogButtonL(true, TextManager.GetButtonText(TextManager.Button.YES));
        dialog.SetDialogButtonR(true, TextManager.GetButtonText(TextManager.Button.NO));
        Dialog.OnClicked onClicked = OnDialogClicked;
        dialog.ShowDialog(onClicked);
        SoundManager.PlaySE(SoundManager.SE.BUTTON_TAB);
    }

    public void OnDialogClicked(Dialog.ClickResult result)
    {
        if (result == Dialog.ClickResult.L_Clicked)
        {
            // YES stops the music and starts an ad with a coin reward; the dialog is hidden by
            // deactivating its object rather than through CloseDialog.
            SoundManager.StopBGM();
            AdButton ads = FindObjectOfType<AdButton>();
            ads.ShowAds(AdButton.RewordType.Coin);
        }
        else
        {
            SoundManager.PlaySE(SoundManager.SE.BUTTON);
        }
        dialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// On resume the game speed is restored, since SaveUserData sets timeScale to 0 when pausing.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Saving on pause or quit waits until the opening has set the hero up.
        if (!goToDungeon && !opening && pauseStatus && saveData != null && hero != null)
        {
            SaveUserData();
        }
        else if (!pauseStatus && saveData != null)
        {
            Time.timeScale = saveData.GetGameSpeed();
        }
    }

    private void OnApplicationQuit()
    {
        if (!goToDungeon && !opening && saveData != null && hero != null)
        {
            SaveUserData();
        }
    }

    /// <summary>
    /// Freezes time, stores items and hero, and calls PlayerPrefs.Save so they are written to disk
    /// now rather than on a normal exit.
    /// </summary>
    private void SaveUserData()
    {
        Time.timeScale = 0;
        saveData.SaveItems(hero);
        saveData.SaveHero(hero);
        PlayerPrefs.Save();
    }
}
