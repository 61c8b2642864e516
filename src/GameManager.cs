/*
 * Runs the turn-based dungeon scene. On wake it picks a floor and a map seed from saved data and
 * has the dungeon builder lay out the level. Each frame during the hero's turn it reads flicks,
 * taps or the on-screen arrow buttons and turns them into a move, an attack, a box opening or a
 * stair climb through MoveHero. Ending the hero's turn clears the turn flag, and once the hero's
 * animation is no longer pending, Update starts the EnemyTurn coroutine, which lets each living
 * monster act and then hands the turn back. Every scene change (next floor, reset, return, ending)
 * starts an async load that is held back until a screen transition finishes, and game state is
 * saved on pause, on quit and on stair climbs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    public HeroCamera heroCamera;
    public DungeonMaker dungeonMaker;
    public AStar astar;
    public DamageBar damageBar;
    public SaveData saveData;
    public ParticleSystem endParticle;

    [HideInInspector]
    public Hero hero;
    [HideInInspector]
    public List<Monster> monsters;
    [HideInInspector]
    public TreasureBox[] treasureBoxs;
    [HideInInspector]
    public ItemObject[] items;

    public GameMenuScrollView scrollView;
    public GameUI gameUI;
    public GameMenu gameMenu;

    /// <summary>
    /// Set while the EnemyTurn coroutine runs. Update reaches the enemy branch every frame, so this
    /// flag makes it start the coroutine only once per enemy turn.
    /// </summary>
    bool enemyTurning;
    [HideInInspector]
    public int Floor = 1;
    /// <summary>
    /// True while the hero may act. Every hero action path sets it false, and apart from Awake
    /// loading it from the save, only EnemyTurn sets it back to true.
    /// </summary>
    private bool turn = true;
    [HideInInspector]
    public bool isNotInTheNearEnemy;

    [HideInInspector]
    public bool waitForHeroAnimation;

    /// <summary>
    /// Once set, Update only drives the scene transition and ignores input. It also blocks saving
    /// on pause and quit.
    /// </summary>
    private bool toNext;

    /// <summary>
    /// The pending scene load, created with allowSceneActivation false. Update flips it to true
    /// only when the transition effect has reached 0.99 and the load has reached 0.9, the point
    /// where Unity holds a load that may not activate yet.
    /// </summary>
    private AsyncOperation ac;

    public EMTransition emt;

    public RecSupport recButton;

    /// <summary>
    /// Hold-to-repeat state. While a press is held during the hero's turn, key_down_time
    /// accumulates scaled delta time, and once it passes GetDownTimeT the hero steps forward again.
    /// </summary>
    bool key_down = false;
    float key_down_time = 0.0f;

    public UnityEngine.UI.Text enemyTurn;

    public bool useArrowKey;

    /// <summary>
    /// Mouse positions at press and release, compared by GetDirection to classify the gesture.
    /// </summary>
    Vector3 touchStartPos;
    Vector3 touchEndPos;
    enum FlickType
    {
        Touch,
        Rignt,
        Left,
        Up,
        Down,
        None,
    }
    FlickType flickType;
    /// <summary>
    /// Counts down enemy turns with no monster near the hero before the monster list is re-sorted.
    /// Zero means sort on the next enemy turn, which is also the case on the first one.
    /// </summary>
    int sortWaitCount;
    /// <summary>
    /// Set by ToEnd. From then on Update does nothing but wait to activate the ending scene.
    /// </summary>
    bool isEnd;

    /// <summary>
    /// ヒーローのターンならtrue
    /// </summary>
    /// <returns></returns>
    public bool IsHeroTurn()
    {
        return turn;
    }

    void Awake()
    {
        // Three start-up cases: a pending reset rebuilds the saved floor from its saved seed, a
        // pending next floor makes a fresh map with a new seed, and otherwise the saved floor is
        // resumed.
        if (saveData.HasReset())
        {
            saveData.DeleteReset();
            Floor = saveData.Floor();
            // Seeding with the stored seed before Make regenerates the same layout as before the
            // reset.
            Random.InitState(saveData.GetMapSeed());
            dungeonMaker.Make(Floor, false);
        }
        else if (saveData.HaveNextFloor())
        {
            Floor = saveData.NextFloor();
            saveData.DeleteNextFloor();
            // The new seed mixes the fixed time (scaled by 100 and truncated) with a roll of 0 to
            // 99. It is stored at once so a later resume can regenerate this same map.
            Random.InitState((int)(Time.fixedTime * 100) + Random.Range(0, 100));
            saveData.SaveMapSeed(Random.seed);
            dungeonMaker.Make(Floor, false);
            //ブラックダンジョンか？
            if(Floor > 10)
            {
                //二十分の一の確率
                saveData.SetBlackDungeon(Random.Range(0, 20) == 0);
            }
        }
        else
        {
            Floor = saveData.Floor();
            //マップはセーブされている
            bool haveMap = saveData.HasMapSeed();
            // With a saved seed, the saved hero, monsters, items and boxes go to the builder first
            // and Make is told the map exists. Without one, a fresh seed is made and saved as for
            // a new floor.
            if (haveMap)
            {
                Random.InitState(saveData.GetMapSeed());
                dungeonMaker.BuildForSaveData(saveData.GetHero(), saveData.GetMonsters(), saveData.GetItems(), saveData.GetTreasures());
            }
            else
            {
                Random.InitState((int)(Time.fixedTime * 100) + Random.Range(0, 100));
                saveData.SaveMapSeed(Random.seed);
                // Random.Range(0, 20) with int arguments returns 0 to 19, so the black dungeon
                // flag is set one time in twenty, and only above floor 10.
                if (Floor > 10)
                {
                    saveData.SetBlackDungeon(Random.Range(0, 20) == 0);
                }
            }
            dungeonMaker.Make(Floor, haveMap);
        }
        gameUI.ShowFloor(Floor);
        // Game speed is applied through Time.timeScale, which also scales the hold-repeat timing
        // and the WaitForSeconds pauses between monster actions.
        Time.timeScale = saveData.GetGameSpeed();
        // The saved turn owner is restored, so a game saved during the enemy's turn resumes with
        // the enemy moving.
        turn = saveData.IsTurn();
        // Reseeds from a value drawn from the current state, so the rolls made during play no
        // longer continue the map-generation sequence.
        Random.InitState(Random.Range(0, int.MaxValue));
    }

    void Start()
    {
        // Scene objects are gathered here, after Awake has had the dungeon built, so the lists
        // hold the spawned hero, monsters, boxes and items.
        hero = FindObjectOfType<Hero>();
        monsters = new List<Monster>();
        monsters.AddRange(FindObjectsOfType<Monster>());
        foreach (Monster m in monsters)
        {
            // Demon instances stay in the monster list but their game objects are deactivated.
            if (m is Demon)
            {
                //ゴーストは止める
                m.gameObject.SetActive(false);
            }
        }
        treasureBoxs = FindObjectsOfType<TreasureBox>();
        items = FindObjectsOfType<ItemObject>();
        recButton = FindObjectOfType<RecSupport>();
        if(recButton != null)
        {
            //エブリプレイの録画ボタンを消す
            recButton.GetEveryPlayRecButton().enabled = saveData.IsMovie();
        }

        // Fog visibility is 1.0 in a black dungeon and 6.5 otherwise.
        VolumetricFog fog = hero.GetComponentInChildren<VolumetricFog>();
        //ブラックダンジョンなら霧を出す
        fog.Visibility = saveData.IsBlackDungeon() == true ? 1.0f : 6.5f;

        ///初期位置が変な場所じゃないか検査
        Vector3 heroPos = hero.transform.position;
        // If the hero's rounded position is not a floor tile, the hero is moved to a random tile.
        // A returned point of (0, 0) is treated as no usable tile, and the whole floor is reloaded
        // through Reset with a freshly seeded generator.
        if (!dungeonMaker.IsField((int)Mathf.Round(heroPos.x), (int)Mathf.Round(heroPos.z)))
        {
            Point p = dungeonMaker.GetRandomPoint();
            //インポートした時にクラッシュしないように仮対策
            if (p.X == 0 && p.Y == 0)
            {
                Random.InitState((int)(Time.fixedTime * 100) + Random.Range(0, 100));
                Reset();
            }
            else
            {
                heroPos.x = p.X;
                heroPos.z = p.Y;
                hero.transform.position = heroPos;
                hero.DebugInitMoveTarget();
            }
        }

        HeroCamera cam = FindObjectOfType<HeroCamera>();
        //カメラの設定を変更
        cam.SetZoom(saveData.GameZoom());

        useArrowKey = saveData.UseArrow();

        // On the first game, the tutorial dialog opens 1.5 seconds later through ShowGame.
        if (saveData.IsFirstGame())
        {
            StartCoroutine("ShowGame");
        }

        //いらないアセットを削除する
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    IEnumerator ShowGame()
    {
        yield return new WaitForSeconds(1.5f);
        gameUI.tutorialDialog.ShowGame();
        yield break;
    }

    void Update()
    {
        // During the ending, activation waits for both the transition effect and the load. The BGM
        // is stopped at the moment the ending scene is allowed in.
        if (isEnd)
        {
            if (emt.threshold >= 0.99f && ac.progress >= 0.9f)
            {
                //だんだんエンド
                SoundManager.StopBGM();
                ac.allowSceneActivation = true;
            }
            return;
        }
        // While leaving the floor, the indicator shows load progress once the transition has
        // covered the screen, until activation.
        if (toNext)
        {
            if (emt.threshold >= 0.99f && ac.progress >= 0.9f)
            {
                ac.allowSceneActivation = true;
            }
            else if (emt.threshold >= 0.99f)
            {
                gameMenu.indicator.ShowIndicator(ac.progress);
            }
            return;
        }
        // A dead hero freezes both input and enemy turns.
        if (hero.IsDie())
        {
            return;
        }

        // With arrow buttons, opening any UI cancels a held button. In touch mode, lifting every
        // finger or opening UI also cancels the hold, but the timer is cleared further down only
        // in the no-touch case.
        if (useArrowKey)
        {
            if (gameUI.IsVisible())
            {
                key_down = false;
                key_down_time = 0.0f;
            }
        }
        else
        {
            if (Input.touchCount == 0 || gameUI.IsVisible())
            {
                // タッチが一つもないのでキー入力をキャンセル
                key_down = false;
            }
        }

        dungeonMaker.ShowMap(!gameUI.IsVisible(), gameUI.map);
        gameMenu.ArrowKey.SetActive(useArrowKey && !gameUI.IsVisible());
        //ヒーローのターン
        if (turn)
        {
            enemyTurn.enabled = false;
            enemyTurning = false;
            if(useArrowKey)
            {
                // Once the held time passes the threshold, the hero steps in its facing direction
                // and the timer drops to 95% of the threshold, so each further repeat needs only
                // the remaining 5%. Example at speed 1: the first repeat comes after 0.5 s, then
                // one every further 0.025 s of scaled hold.
                if (key_down_time > GetDownTimeT())
                {
                    key_down_time = GetDownTimeT() * 0.95f;
                    Vector3 direction = hero.transform.forward;
                    // Forward is rounded to a grid step. For example, forward (0, 0, 1) gives
                    // Operation(0, 1), an up move.
                    Operation((int)Mathf.Round(direction.x), (int)Mathf.Round(direction.z));
                }
                else if (key_down)
                {
                    key_down_time += Time.deltaTime;
                }
            }
            else
            {
                if (!gameUI.IsVisible())
                {
                    // 押下中
                    if (Input.GetKeyDown(KeyCode.Mouse0))
                    {
                        key_down = true;
                        //押した時の座標
                        touchStartPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
                    }
                    else if (key_down_time > GetDownTimeT())
                    {
                        key_down_time = GetDownTimeT() * 0.95f;
                        Vector3 direction = hero.transform.forward;
                        Operation((int)Mathf.Round(direction.x), (int)Mathf.Round(direction.z));
                    }
                    else if (key_down && Input.GetKeyUp(KeyCode.Mouse0))
                    {
                        key_down = false;
                        waitForHeroAnimation = true;
                        //離した時の座標
                        touchEndPos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, Input.mousePosition.z);
                        GetDirection();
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
                        else if (flickType == FlickType.Touch)
                        {
                            Vector3 direction = hero.transform.forward;
                            Operation((int)Mathf.Round(direction.x), (int)Mathf.Round(direction.z));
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
                    key_down_time = 0.0f;

                }
            }

        }
        //エネミーのターン
        else if (!toNext && !turn && !waitForHeroAnimation)
        {
            enemyTurn.enabled = true;
            if (!enemyTurning)
            {
                StartCoroutine("EnemyTurn");
            }
        }
    }

    /// <summary>
    /// Clears any hold so no repeat fires.
    /// </summary>
    public void OnButtonCancel()
    {
        key_down = false;
        key_down_time = 0;
    }

    /// <summary>
    /// Each arrow handler acts only on the hero's turn and marks the button as held. Update's
    /// repeat timer then keeps stepping the hero in its facing direction until OnButtonCancel.
    /// </summary>
    public void OnButtonUp()
    {
        if (turn)
        {
            waitForHeroAnimation = true;
            key_down = true;
            OperationUp();
        }
    }

    public void OnButtonDown()
    {
        if (turn)
        {
            waitForHeroAnimation = true;
            key_down = true;
            OperationDown();
        }
    }

    public void OnButtonRight()
    {
        if (turn)
        {
            waitForHeroAnimation = true;
            key_down = true;
            OperationRight();
        }
    }

    public void OnButtonLeft()
    {
        if (turn)
        {
            waitForHeroAnimation = true;
            key_down = true;
            OperationLeft();
        }
    }

    /// <summary>
    /// Attacks the tile one step ahead of the hero's move target in the facing direction. The
    /// monster found there may be null, and the turn ends either way.
    /// </summary>
    public void OnAttack()
    {
        if (turn)
        {
            waitForHeroAnimation = true;
            key_down = false;
            Vector3 direction = hero.transform.forward;
            int x = (int)Mathf.Round(direction.x);
            int z = (int)Mathf.Round(direction.z);
            // The target tile is the move target plus the rounded forward vector. For example,
            // move target (3, 0, 5) facing +x gives tile (4, 5).
            int tx = (int)Mathf.Round(direction.x + hero.moveTarget.x);
            int tz = (int)Mathf.Round(direction.z + hero.moveTarget.z);
            Monster tm = GetMonster(tx, tz);
            // An x of 0 means vertical, with z > 0 attacking up and anything else down. Otherwise
            // the sign of x picks right or left.
            if (x == 0)
            {
                if (z > 0)
                {
                    hero.AttackUp(tm);
                }
                else
                {
                    hero.AttackDown(tm);
                }
            }
            else if (x > 0)
            {
                hero.AttackRight(tm);
            }
            else
            {
                hero.AttackLeft(tm);
            }
            turn = false;
        }

    }

    /// <summary>
    /// The hold threshold, in scaled seconds, grows with game speed: timeScale 1 gives 0.5, 3 gives
    /// 0.75, 5 gives 1.0, and 7 or more gives 1.5. Because key_down_time accumulates scaled time,
    /// at speed 7 the 1.5 threshold is about 0.21 real seconds.
    /// </summary>
    public float GetDownTimeT()
    {
        float timeScale = Time.timeScale;
        if (timeScale >= 7)
        {
            return 1.5f;
        }
        else if (timeScale >= 5)
        {
            return 1.0f;
        }
        else if (timeScale >= 3)
        {
            return 0.75f;
        }
        return 0.5f;
    }

    /// <summary>
    /// Classifies a swipe against one twentieth of the screen width. Diagonal swipes are checked
    /// first and each maps to one side: up-right is Up, up-left is Left, down-left is Down and
    /// down-right is Right. With a width of 1080 the scale is 54, so a swipe of (100, 80) is Up and
    /// (-100, -80) is Down.
    /// </summary>
    void GetDirection()
    {
        //x軸y方向にドラッグした量
        float x = touchEndPos.x - touchStartPos.x;
        float y = touchEndPos.y - touchStartPos.y;

        //判定基準の1/20の長さ
        int judgeScale = Screen.width / 20;

        if (judgeScale < x && judgeScale < y)
        {
            flickType = FlickType.Up;
        }
        else if (-judgeScale > x && judgeScale < y)
        {
            flickType = FlickType.Left;
        }
        else if (-judgeScale > x && -judgeScale > y)
        {
            flickType = FlickType.Down;
        }
        else if (judgeScale < x && -judgeScale > y)
        {
            flickType = FlickType.Rignt;
        }
        else if (Mathf.Abs(y) < Mathf.Abs(x) && judgeScale < Mathf.Abs(x))
        {
            if (judgeScale < x)
            {
                flickType = FlickType.Rignt;
            }
            else if (-judgeScale > x)
            {
                flickType = FlickType.Left;
            }
        }
        else if (Mathf.Abs(x) < Mathf.Abs(y) && judgeScale < Mathf.Abs(y))
        {
            if (judgeScale < y)
            {
                flickType = FlickType.Up;
            }
            else if (-judgeScale > y)
            {
                flickType = FlickType.Down;
            }
        }
        else if (key_down_time < 0.1f * Time.timeScale)
        {
            flickType = FlickType.Touch;
        }
        else
        {
            flickType = FlickType.None;
        }
    }

    /// <summary>
    /// Monsters act in list order, and each Turn returns how long to wait before the next one acts.
    /// Any monster near the hero marks this turn as having a nearby enemy.
    /// </summary>
    IEnumerator EnemyTurn()
    {
        enemyTurning = true;
        isNotInTheNearEnemy = true;
        // The list is sorted by ascending path length, so monsters with shorter paths act first.
        // After a sort, the next one waits for four enemy turns without a nearby monster; turns
        // with one do not count down.
        if (sortWaitCount == 0)
        {
            sortWaitCount = 4;
            monsters.Sort((Monster a, Monster b) =>
            {
                return a.path.Count - b.path.Count;
            });
        }

        for (int i = 0; i < monsters.Count; i++)
        {
            // Null entries and dead monsters are skipped. A zero interval lets the next monster
            // act in the same frame.
            if (monsters[i] != null)
            {
                if (!monsters[i].isDie)
                {
                    float interval = monsters[i].Turn();
                    if (monsters[i].IsVicinityOfHero())
                    {
                        isNotInTheNearEnemy = false;
                    }

                    if (interval > 0.0f)
                    {
                        yield return new WaitForSeconds(interval);
                    }
                }
            }
        }
        // The turn returns to the hero only after every monster has acted and every wait has
        // elapsed.
        turn = true;
        enemyTurning = false;
        hero.UpdateHeroState();
        if(isNotInTheNearEnemy)
        {
            sortWaitCount--;
        }
    }

    /// <summary>
    /// ポーズ検知
    /// </summary>
    /// <param name="pauseStatus"></param>
    void OnApplicationPause(bool pauseStatus)
    {
        //ポーズでセーブ
        if (!toNext && !isEnd && pauseStatus && hero != null && !hero.IsDie())
        {
            // Going to the background with a live hero, outside a transition, stops time, saves
            // the game and flushes PlayerPrefs. It then schedules six reminder notifications.
            Time.timeScale = 0.0f;
            SaveUseData();
            PlayerPrefs.Save();
            // The delays are 86400 multiplied by 1, 3, 5, 7, 10 and 14.
            int[] intervalSeconds = new int[]
            {
                60 * 60 * 24,
                60 * 60 * 24 * 3,
                60 * 60 * 24 * 5,
                60 * 60 * 24 * 7,
                60 * 60 * 24 * 10,
                60 * 60 * 24 * 14,
            };
            for (int i = 0; i < intervalSeconds.Length; i++)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("image_url", "http://thecatapi.com/api/images/get?format=src&type=png&size=med");
                // Each call uses the title and text of the Push message and an extra-data
                // dictionary. Ids run from 1 to 6, one per delay.
                UTNotifications.Manager.Instance.ScheduleNotification(intervalSeconds[i],
                                                                      TextManager.GetMessageTitle(TextManager.Message.Push),
                                                                      TextManager.GetMessageDescription(TextManager.Message.Push),
                                                                      i + 1,
                                                                      dic);
            }
        }
        //ポーズが終わたら
        else if (!pauseStatus && saveData != null)
        {
            // On resume, the saved game speed replaces the zero time scale set on pause. This
            // branch also runs when the pause branch was skipped.
            Time.timeScale = saveData.GetGameSpeed();
        }
    }
    /// <summary>
    /// アプリ終了検知
    /// </summary>
    void OnApplicationQuit()
    {
        //遷移中、エンディング中、死亡中以外ならセーブ
        if (!toNext && !isEnd && hero != null && !hero.IsDie())
        {
            SaveUseData();
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Saves the floor, hero, monsters, items and boxes, plus whose turn it is. It does not flush
    /// PlayerPrefs itself.
    /// </summary>
    void SaveUseData()
    {
        saveData.Save(Floor, hero, monsters, items, treasureBoxs);
        saveData.SaveTurn(turn);
    }

    #region キーインプット
    void OperationUp()
    {
        MoveHero(0, 1);
    }

    void OperationDown()
    {
        MoveHero(0, -1);
    }

    void OperationRight()
    {
        MoveHero(1, 0);
    }

    void OperationLeft()
    {
        MoveHero(-1, 0);
    }

    /// <summary>
    /// Passes an arbitrary grid step. It is used for forward moves derived from the hero's facing.
    /// </summary>
    void Operation(int x, int y)
    {
        MoveHero(x, y);
    }
    #endregion

    /// <summary>
    /// Resolves one step from the hero's move target by checking, in order, stairs, an unopened
    /// box, a living monster and a walkable tile. The first match wins, and a tile matching none
    /// leaves the turn with the hero.
    /// </summary>
    void MoveHero(int addX, int addY)
    {
        // 混乱状態
        if (hero.IsPanic())
        {
            // Panic replaces the chosen direction. Random.Range(0, 5) gives 0 to 4, where 0 is up,
            // 1 down, 2 right, and 3 or 4 left.
            int panic = Random.Range(0, 5);
            if (panic == 0)
            {
                addX = 0; addY = 1;
            }
            else if (panic == 1)
            {
                addX = 0; addY = -1;
            }
            else if (panic == 2)
            {
                addX = 1; addY = 0;
            }
            else
            {
                addX = -1; addY = 0;
            }
        }
        Vector3 heroTarget = hero.GetMoveTarget();
        // The step is taken from the move target, not the transform position. For example, target
        // (2.0, 0, 4.0) with addY 1 gives tile (2, 5).
        int tx = (int)(Mathf.Round(heroTarget.x) + addX);
        int tz = (int)(Mathf.Round(heroTarget.z) + addY);
        //階段に移動した場合
        if (dungeonMaker.IsStair(tx, tz))
        {
            // Only stepping onto stairs upward climbs. Entering a stair tile from any other
            // direction does nothing, and the turn stays open.
            if (addY > 0)
            {
                SoundManager.ChangeBGM();
                // toNext is set first so input stops at once. The hero and items are then saved,
                // the floor is advanced and stored through SaveNextFloor, and the map and reward
                // data are cleared.
                toNext = true;
                emt.FlipAnimationCurve();
                emt.Play();
                StartCoroutine("GoUpStairsHero");
                //メニューの変更をセーブ
                saveData.SaveHero(hero);
                saveData.SaveItems(hero);
                Floor++;
                saveData.SaveNextFloor(Floor);
                saveData.DeleteMap();
                saveData.DeleteReword();

                // SaveUseData runs after Floor++, so the full save already carries the new floor
                // number.
                SaveUseData();


                // ロードを開始
				ac = SceneManager.LoadSceneAsync("Game");
				// シーンの移行を許可しない
				ac.allowSceneActivation = false;
            }
        }
        //宝箱にあたった場合
        else if (HaveTreasureBoxs(tx, tz))
        {
            // A box ends the turn only when GetItem returns true, and it then clears
            // waitForHeroAnimation itself so the enemy turn can start. Any pending next-floor
            // entry is deleted either way.
            TreasureBox treasureBox = GetTreasureBox(tx, tz);
            if (treasureBox.GetItem())
            {
                turn = false;
                waitForHeroAnimation = false;
            }
            saveData.DeleteNextFloor();
        }
        //モンスターにあたった場合
        else if (HaveMonster(tx, tz))
        {
            // Bumping a living monster attacks it in the direction of the step.
            Monster tm = GetMonster(tx, tz);
            if (addX == 0)
            {
                if (addY > 0)
                {
                    hero.AttackUp(tm);
                }
                else
                {
                    hero.AttackDown(tm);
                }
            }
            else if (addX > 0)
            {
                hero.AttackRight(tm);
            }
            else
            {
                hero.AttackLeft(tm);
            }
            turn = false;
        }
        else if (dungeonMaker.CanMove(tx, tz))
        {
            // A walkable tile moves the hero, picks up any items there and tells the camera
            // whether the tile is road.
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
            else if (addX > 0)
            {
                hero.MoveRight();
            }
            else
            {
                hero.MoveLeft();
            }
            GetItem(tx, tz);
            heroCamera.IsRoad(dungeonMaker.IsRoad(tx, tz));
            turn = false;
        }
    }

    /// <summary>
    /// Dead monsters and null entries neither block nor get returned. HaveMonster and GetMonster
    /// use the same test, and GetMonster returns the first match or null.
    /// </summary>
    public bool HaveMonster(int x, int y)
    {
        foreach (Monster m in monsters)
        {
            if (m != null && m.HaveMonster(x, y) && !m.IsDie())
            {
                return true;
            }
        }
        return false;
    }

    public Monster GetMonster(int x, int y)
    {
        foreach (Monster m in monsters)
        {
            if (m != null)
            {
                if (!m.IsDie() && m.HaveMonster(x, y))
                {
                    return m;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Opened boxes are not obstacles. GetTreasureBox, by contrast, returns the first box on the
    /// tile whether it is opened or not.
    /// </summary>
    public bool HaveTreasureBoxs(int x, int y)
    {
        foreach (TreasureBox tb in treasureBoxs)
        {
            if (tb != null)
            {
                if (tb.HaveBox(x, y) && !tb.IsOpend())
                {
                    return true;
                }
            }
        }
        return false;
    }

    TreasureBox GetTreasureBox(int x, int y)
    {
        foreach (TreasureBox tb in treasureBoxs)
        {
            if (tb != null)
            {
                if (tb.HaveBox(x, y))
                {
                    return tb;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Every item on the tile is picked up, not just the first.
    /// </summary>
    public void GetItem(int x, int y)
    {
        foreach (ItemObject item in items)
        {
            if (item != null)
            {
                if (item.HaveItem(x, y))
                {
                    item.GetItem();
                }
            }
        }
    }

    public bool HaveItem(int x, int y)
    {
        foreach (ItemObject item in items)
        {
            if (item != null)
            {
                if (item.HaveItem(x, y))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void ShowDamageBar(Monster target, int max, int hp, int damage)
    {
        damageBar.ShowDamage(target, max, hp, damage);
    }

    /// <summary>
    /// Walks the hero up and forward along the normalised (0, 1, 1), about 0.707 units per scaled
    /// second on each of y and z. The loop never ends by itself and stops only when the object
    /// running it is destroyed by the scene change.
    /// </summary>
    IEnumerator GoUpStairsHero()
    {
        hero.RotateUp();
        heroCamera.Zoom(true);
        hero.PlayWalk();
        Vector3 t = new Vector3(0, 1, 1);
        t.Normalize();
        Vector3 pos = hero.gameObject.transform.position;
        while (true)
        {
            pos += t * Time.deltaTime * 1.0f;
            hero.gameObject.transform.position = pos;
            yield return null;
        }
    }

    /// <summary>
    /// Lets other objects hand the turn to the enemies.
    /// </summary>
    public void EndHeroTurn()
    {
        turn = false;
    }

    public Point GetRandomPoint()
    {
        return dungeonMaker.GetRandomPoint();
    }

    /// <summary>
    /// Scatters every item, then every box, onto free floor tiles around the hero's move target.
    /// Each pass tries one random tile per unplaced object inside a square that grows by one per
    /// pass. Passes stop once everything is placed or after 15 passes, and anything still unplaced
    /// stays where it was.
    /// </summary>
    public void CollectItemsToHero()
    {
        Vector3 heroPos = hero.GetMoveTarget();
        //isもうもいるので始めは1
        int searchScaleX = 1;
        int searchScaleY = 1;
        bool isFinished = false;
        bool[] isDone = new bool[items.Length];
        while (!isFinished)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == null)
                {
                    isDone[i] = true;
                }
                if (isDone[i])
                {
                    continue;
                }
                // Random.Range with int arguments excludes the upper bound, so at scale s the
                // offsets run from -s to s-1. On the first pass only offsets -1 and 0 are
                // possible.
                int tx = (int)Mathf.Round(heroPos.x) + Random.Range(-searchScaleX, searchScaleX);
                int ty = (int)Mathf.Round(heroPos.z) + Random.Range(-searchScaleY, searchScaleY);

                // The hero's own tile is never used. A tile is taken only if it has no unopened
                // box and no item and is a floor tile.
                if (tx == (int)Mathf.Round(heroPos.x) && ty == (int)Mathf.Round(heroPos.z))
                {
                    continue;
                }
                else
                {
                    // HaveItem checks every item, including ones already moved, so placed items
                    // block later placements.
                    if (!HaveTreasureBoxs(tx, ty) && !HaveItem(tx, ty) && dungeonMaker.IsField(tx, ty))
                    {
                        items[i].Move(tx, ty);
                        isDone[i] = true;
                    }
                }
            }
            isFinished = true;
            foreach (bool v in isDone)
            {
                if (v == false)
                {
                    isFinished = false;
                }
            }
            searchScaleX++;
            searchScaleY++;
            // 支離滅裂な処理だが永遠にループするよりマシか
            if (searchScaleX > 15)
            {
                isFinished = true;
            }
        }
        searchScaleX = 1;
        searchScaleY = 1;
        isFinished = false;
        // Boxes use the same scheme with a fresh scale and fresh flags. Items placed above, and
        // boxes already moved, block their tiles.
        bool[] isBoxDone = new bool[treasureBoxs.Length];
        while (!isFinished)
        {
            for (int i = 0; i < treasureBoxs.Length; i++)
            {
                if (treasureBoxs[i] == null)
                {
                    isBoxDone[i] = true;
                }

                if (isBoxDone[i])
                {
                    continue;
                }

                int tx = (int)Mathf.Round(heroPos.x) + Random.Range(-searchScaleX, searchScaleX);
                int ty = (int)Mathf.Round(heroPos.z) + Random.Range(-searchScaleY, searchScaleY);

                if (tx == (int)Mathf.Round(heroPos.x) && ty == (int)Mathf.Round(heroPos.z))
                {
                    continue;
                }
                else
                {
                    if (!HaveTreasureBoxs(tx, ty) && !HaveItem(tx, ty) && dungeonMaker.IsField(tx, ty))
                    {
                        treasureBoxs[i].Move(tx, ty);
                        isBoxDone[i] = true;
                    }
                }
            }
            isFinished = true;
            foreach (bool v in isBoxDone)
            {
                if (v == false)
                {
                    isFinished = false;
                }
            }
            searchScaleX++;
            searchScaleY++;
            // 支離滅裂な処理だが永遠にループするよりマシか
            if (searchScaleX > 15)
            {
                isFinished = true;
            }
        }
    }

    /// <summary>
    /// セーブをリセットしてGAMEを読み直す
    /// </summary>
    public void Reset()
    {
        // Saves the floor, hero and items, clears the save through saveData.Reset, then reloads
        // the Game scene behind the transition, and Update activates it.
        toNext = true;
        emt.FlipAnimationCurve();
        emt.Play();
        //アイテムをセーブ
        saveData.SaveFloor(Floor);
        saveData.SaveHero(hero);
        saveData.SaveItems(hero);
        //リセット
        saveData.Reset();
        // ロードを開始
        ac = SceneManager.LoadSceneAsync("Game");
        // シーンの移行を許可しない
        ac.allowSceneActivation = false;
    }

    /// <summary>
    /// アイテムを回収してFLOORへ
    /// </summary>
    public void Return()
    {
        // Saves the items and hero, deletes the stored hero and map, and sets the floor back to 1
        // before heading to Floor0.
        saveData.Return();
        saveData.SaveItems(hero);
        saveData.SaveHero(hero);
        saveData.DeleteHero();
        saveData.DeleteMap();
        saveData.SaveFloor(1);
        //もうTitleに戻らんだろ
        ToFloor();
    }

    /// <summary>
    /// FLOORに戻る
    /// </summary>
    public void ToFloor()
    {
        // Also used by Return. It sets toNext, so Update shows load progress until activation.
        toNext = true;
        emt.FlipAnimationCurve();
        emt.Play();
        // ロードを開始
        ac = SceneManager.LoadSceneAsync("Floor0");
        // シーンの移行を許可しない
        ac.allowSceneActivation = false;
    }

    /// <summary>
    /// Does the same save clean-up as Return, then spawns the end particle at the hero's move
    /// target and loads Ending. Because isEnd is set, Update stops the BGM when it activates the
    /// scene.
    /// </summary>
    public void ToEnd()
    {
        saveData.Return();
        saveData.SaveItems(hero);
        saveData.SaveHero(hero);
        saveData.DeleteHero();
        saveData.DeleteMap();
        saveData.SaveFloor(1);
        //もうTitleに戻らんだろ
        //後は演出
        Instantiate(endParticle, hero.GetMoveTarget(), hero.transform.rotation);
        isEnd = true;
        emt.FlipAnimationCurve();
        emt.Play();
        // ロードを開始
        ac = SceneManager.LoadSceneAsync("Ending");
        // シーンの移行を許可しない
        ac.allowSceneActivation = false;
    }
}
