/*
 * Builds the game's four scenes in code from the game's own components. Register pairs each scene
 * name with a builder method. Each builder creates GameObjects, adds components and fills their
 * public fields and button listeners directly. Shared helpers make the recurring parts: SaveData,
 * a GameData loaded from JSON tables beside the assembly, a SpriteManager of blank sprites,
 * dialogs, buttons and arrow buttons. The Game builder also makes the dungeon's pieces, hero,
 * monsters, chests and pickups, and passes each to Engine.Prefab. The static spriteNames list
 * caches the table sprite names across builds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using CompleteProject;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The four scenes, built from the game's own components with their inspector fields and buttons
/// wired as the scenes would wire them. Art is blank: empty objects, blank sprites, clips that only
/// have a length.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Length of every animation clip and particle effect.
    /// </summary>
    const float ClipLength = 0.3f;

    /// <summary>
    /// Each name is paired with a parameterless builder, so everything a scene needs has to be
    /// created inside that method; the builders share nothing but the cached spriteNames list.
    /// </summary>
    public static void Register()
    {
        // The opening scene has no name in the code; it is the one the program starts with.
        Engine.RegisterScene("Opening", BuildOpening);
        // Floor0 holds the town with its hero, wizard and shop menus; Game holds the dungeon with
        // its GameManager; Ending holds the credits.
        Engine.RegisterScene("Floor0", BuildFloor0);
        Engine.RegisterScene("Game", BuildGame);
        Engine.RegisterScene("Ending", BuildEnding);
    }

    // ---------------------------------------------------------------- scenes

    static void BuildOpening()
    {
        // Every builder makes its own SaveData object; none is ever handed from one scene to the
        // next.
        SaveData saveData = NewSaveData();

        // The recording button lives from here on (RecSupport keeps it across scene loads).
        GameObject rec = new GameObject("RecButton");
        // Both components share one object; the settings panel's movie button later reaches the
        // recording button through RecSupport's GetEveryPlayRecButton.
        rec.AddComponent<EveryplayRecButtons>();
        rec.AddComponent<RecSupport>();

        // The opening's manager is given only the save data; this scene has no camera, canvas or
        // data tables.
        OpeningManager opening = new GameObject("OpeningManager").AddComponent<OpeningManager>();
        opening.saveData = saveData;
    }

    static void BuildFloor0()
    {
        // The data objects come before every game component of the scene, so they already exist
        // when those components are added.
        SaveData saveData = NewSaveData();
        NewGameData();
        NewSpriteManager();

        // The camera object carries HeroCamera and EMTransition as well; the manager's heroCamera
        // and transition fields below point at these two components.
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.AddComponent<Camera>();
        HeroCamera heroCamera = cameraObject.AddComponent<HeroCamera>();
        EMTransition transition = cameraObject.AddComponent<EMTransition>();

        // The hero stands in the square below the dungeon entrance, facing it.
        GameObject heroObject = new GameObject("Hero");
        // The wizard below stands at (5, 0, 4), turned 270 degrees about the vertical axis.
        heroObject.transform.position = new Vector3(3, 0, 1);
        AddHero(heroObject);

        GameObject wizardObject = new GameObject("Wizard");
        wizardObject.transform.position = new Vector3(5, 0, 4);
        wizardObject.transform.rotation = Quaternion.Euler(0, 270, 0);
        // The wizard gets just two clips, Idle and Talk, each ClipLength long.
        AddAnimation(wizardObject, "Idle", "Talk");
        // The speech bubble is a child sprite renderer, handed to the wizard through its dialog
        // field.
        SpriteRenderer bubble = Child("Bubble", wizardObject.transform).AddComponent<SpriteRenderer>();
        Wizard wizard = wizardObject.AddComponent<Wizard>();
        wizard.dialog = bubble;

        // A scene object with no parent, not a prefab: it is not passed to Engine.Prefab and goes
        // straight to the manager's summonsParticle field.
        ParticleSystem summons = Particle("SummonsParticle", null);

        // A plain object with no Canvas component; only its Transform is used, as the parent of
        // every UI object of the scene.
        Transform canvas = new GameObject("Canvas").transform;
        // This one dialog is shared by the game menu, the title scroll view and the floor manager.
        Dialog dialog = NewDialog<Dialog>("Dialog", canvas);
        TutorialDialog tutorialDialog = NewTutorialDialog(canvas);
        Indicator indicator = NewIndicator(canvas);
        // Left empty here; its four arrow buttons are added at the end, once the manager whose
        // handlers they call exists.
        GameObject arrowKey = Child("ArrowKey", canvas);

        // GameMenu is parented to the canvas after creation, because its own object is not made
        // through Child.
        GameMenu gameMenu = new GameObject("GameMenu").AddComponent<GameMenu>();
        gameMenu.transform.parent = canvas;
        gameMenu.dialog = dialog;
        gameMenu.indicator = indicator;
        gameMenu.ArrowKey = arrowKey;

        // The tutorials panel (closed until opened from the menu or the welcome dialog).
        GameObject tutorialObject = Child("Tutorials", canvas);
        // The tutorial's buttons call its ShowTutorial methods directly; the panel is deactivated
        // only after its children are attached.
        Tutorial tutorial = tutorialObject.AddComponent<Tutorial>();
        tutorial.gameMenu = gameMenu;
        NewButton("tutorial 1", tutorialObject.transform, tutorial.ShowTutorial01);
        NewButton("tutorial 2", tutorialObject.transform, tutorial.ShowTutorial02);
        NewButton("tutorial 3", tutorialObject.transform, tutorial.ShowTutorial03);
        NewButton("tutorial 4", tutorialObject.transform, tutorial.ShowTutorial04);
        NewButton("close tutorials", tutorialObject.transform, tutorial.OnClose);
        tutorialObject.SetActive(false);

        // Unlike the tutorials, the scroll view object stays active; only its List child is
        // hidden.
        GameObject scrollObject = Child("TitleMenuScrollView", canvas);
        TitleMenuScrollView scrollView = scrollObject.AddComponent<TitleMenuScrollView>();
        scrollView.dialog = dialog;
        scrollView.tutorial = tutorial;
        // Content sits inside List, so hiding the list hides every cell placed in the content as
        // well.
        scrollView.list = Child("List", scrollObject.transform);
        scrollView.content = Child("Content", scrollView.list.transform).transform;
        // The close lambda captures this local, so it hides the list object that exists now even
        // if scrollView.list is reassigned later.
        GameObject closeList = scrollView.list;
        NewButton("close list", scrollView.list.transform, () => closeList.SetActive(false));
        scrollView.list.SetActive(false);
        // The three cell prefabs are given to the scroll view here; each is built once and passed
        // to Engine.Prefab inside its helper.
        scrollView.heroItemCell = HeroItemCellPrefab();
        scrollView.skillCell = SkillCellPrefab();
        scrollView.shopCell = ShopCellPrefab();

        // Purchaser and the ads object each get a bare object of their own; only the restore
        // button and the AdButton refer to them.
        Purchaser purchaser = new GameObject("Purchaser").AddComponent<Purchaser>();
        UnityAdsExample ads = new GameObject("UnityAdsExample").AddComponent<UnityAdsExample>();

        GameObject menu = Child("Menu", canvas);
        // Items and skills pass false to their Show methods; shop, store and tutorials take no
        // argument.
        NewButton("items", menu.transform, () => scrollView.ShowItems(false));
        NewButton("skills", menu.transform, () => scrollView.ShowSkill(false));
        NewButton("shop", menu.transform, scrollView.ShowShop);
        NewButton("store", menu.transform, scrollView.ShowStore);
        NewButton("tutorials", menu.transform, scrollView.ShowTutorials);
        NewButton("restore", menu.transform, purchaser.RestorePurchases);
        // The mail button starts with no listener, because its handler belongs to the manager
        // created further down; AdButton sits on the same object.
        Button mail = NewButton("mail", menu.transform, null);
        AdButton adButton = mail.gameObject.AddComponent<AdButton>();
        adButton.ads = ads;

        // The floor manager is added after every object it refers to, and each of its fields is
        // filled right after AddComponent.
        FloorZeroManager manager = new GameObject("FloorZeroManager").AddComponent<FloorZeroManager>();
        manager.scrollView = scrollView;
        manager.dialog = dialog;
        manager.tutorialDialog = tutorialDialog;
        manager.saveData = saveData;
        manager.transition = transition;
        manager.heroCamera = heroCamera;
        manager.summonsParticle = summons;
        manager.ArrowKey = arrowKey;
        // The mail listener is added only now that the manager exists.
        mail.onClick.AddListener(manager.OnClickMail);
        // The four arrows share the manager's OnButtonCancel as their release handler.
        NewArrows(arrowKey.transform, manager.OnButtonUp, manager.OnButtonDown, manager.OnButtonLeft, manager.OnButtonRight, manager.OnButtonCancel);
    }

    /// <summary>
    /// Builds a dungeon floor: the same data objects and camera as the town, plus path finding, the
    /// in-game UI and the dungeon maker.
    /// </summary>
    static void BuildGame()
    {
        SaveData saveData = NewSaveData();
        NewGameData();
        NewSpriteManager();

        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.AddComponent<Camera>();
        HeroCamera heroCamera = cameraObject.AddComponent<HeroCamera>();
        EMTransition transition = cameraObject.AddComponent<EMTransition>();

        // The AStar component lives on its own object and reaches the game only through
        // manager.astar.
        AStar astar = new GameObject("AStar").AddComponent<AStar>();

        Transform canvas = new GameObject("Canvas").transform;
        Dialog dialog = NewDialog<Dialog>("Dialog", canvas);
        TutorialDialog tutorialDialog = NewTutorialDialog(canvas);
        Indicator indicator = NewIndicator(canvas);
        GameObject arrowKey = Child("ArrowKey", canvas);

        GameMenu gameMenu = new GameObject("GameMenu").AddComponent<GameMenu>();
        gameMenu.transform.parent = canvas;
        gameMenu.dialog = dialog;
        gameMenu.indicator = indicator;
        gameMenu.ArrowKey = arrowKey;

        // This scene's scroll view closes its list through its own Close method rather than a
        // lambda that hides the list.
        GameObject scrollObject = Child("GameMenuScrollView", canvas);
        GameMenuScrollView scrollView = scrollObject.AddComponent<GameMenuScrollView>();
        scrollView.dialog = dialog;
        scrollView.list = Child("List", scrollObject.transform);
        scrollView.content = Child("Content", scrollView.list.transform).transform;
        NewButton("close list", scrollView.list.transform, scrollView.Close);
        scrollView.list.SetActive(false);
        scrollView.heroItemCell = HeroItemCellPrefab();
        scrollView.heroSkillCell = HeroSkillCellPrefab();

        // The toast starts invisible: a transparent black background and a white message with zero
        // alpha.
        GameObject toastObject = Child("Toast", canvas);
        UIToast toast = toastObject.AddComponent<UIToast>();
        toast.bg = toastObject.AddComponent<Image>();
        toast.bg.color = new Color(0, 0, 0, 0);
        toast.message = Child("Message", toastObject.transform).AddComponent<Text>();
        toast.message.color = new Color(1, 1, 1, 0);

        // The damage bar's red and green images and its HP text are children of one object that
        // stays hidden until the game shows it.
        GameObject barObject = Child("DamageBar", canvas);
        DamageBar damageBar = barObject.AddComponent<DamageBar>();
        damageBar.red = Child("Red", barObject.transform).AddComponent<Image>();
        damageBar.green = Child("Green", barObject.transform).AddComponent<Image>();
        damageBar.hp_text = Child("HP", barObject.transform).AddComponent<Text>();
        barObject.SetActive(false);

        // The enemy-turn text is left active with fixed text; the manager gets it through its
        // enemyTurn field.
        Text enemyTurn = Child("EnemyTurn", canvas).AddComponent<Text>();
        enemyTurn.text = "enemy turn";

        UnityAdsExample ads = new GameObject("UnityAdsExample").AddComponent<UnityAdsExample>();

        // GameUI's panels and buttons.
        GameObject uiObject = Child("GameUI", canvas);
        GameUI gameUI = uiObject.AddComponent<GameUI>();
        gameUI.scrollView = scrollView;
        gameUI.toast = toast;
        gameUI.tutorialDialog = tutorialDialog;
        // The floor text starts as white with zero alpha, so it is not visible until its colour
        // changes.
        gameUI.floorText = Child("FloorText", uiObject.transform).AddComponent<Text>();
        gameUI.floorText.color = new Color(1, 1, 1, 0);
        gameUI.floorText_all_time = Child("FloorTextAllTime", uiObject.transform).AddComponent<Text>();
        gameUI.map = Child("Map", uiObject.transform).AddComponent<Image>();
        // The map gets a sprite over a fresh 256 by 256 texture, so it has something to draw into.
        gameUI.map.sprite = Sprite.Create(new Texture2D(256, 256));
        // The status and settings panels are children of the canvas, not of the GameUI object, so
        // GameUI can show and hide them on their own.
        gameUI.heroStatus = Child("Status", canvas);
        NewButton("close status", gameUI.heroStatus.transform, () => gameUI.heroStatus.SetActive(false));
        gameUI.heroStatus.SetActive(false);
        gameUI.setting = Child("Settings", canvas);
        // The settings panel is filled before the GameManager exists, which is why its arrow
        // button looks the manager up at click time.
        NewSettings(gameUI.setting, saveData, heroCamera);
        gameUI.setting.SetActive(false);

        NewButton("items", uiObject.transform, gameUI.OnClickItem);
        // The magic button gets an extra MagicButton component on top of its click listener.
        NewButton("magic", uiObject.transform, gameUI.OnClickMagic).gameObject.AddComponent<MagicButton>();
        NewButton("status", uiObject.transform, gameUI.OnClickStatus);
        // Only the crystal button is kept in a GameUI field; the others are reached only through
        // their listeners.
        gameUI.crystalButton = NewButton("crystal", uiObject.transform, gameUI.OnClickCrystal);
        Button mail = NewButton("mail", uiObject.transform, gameUI.OnClickMail);
        AdButton adButton = mail.gameObject.AddComponent<AdButton>();
        adButton.ads = ads;
        NewButton("settings", uiObject.transform, gameUI.OnClickSetting);

        // The manager's object holds the dungeon maker (DungeonMaker looks up its GameManager in its
        // parents). The manager component comes last, so that everything it touches in Awake is
        // awake already.
        GameObject managerObject = new GameObject("GameManager");
        // The dungeon object is a child of the manager's object, so a parent lookup from
        // DungeonMaker reaches the GameManager.
        GameObject makerObject = Child("Dungeon", managerObject.transform);
        DungeonBuilder builder = makerObject.AddComponent<DungeonBuilder>();
        DungeonObjectBuilder objectBuilder = makerObject.AddComponent<DungeonObjectBuilder>();
        // DungeonMaker gets both builders on the same object, and their prefab fields are filled
        // right after.
        DungeonMaker maker = makerObject.AddComponent<DungeonMaker>();
        maker.builder = builder;
        maker.objectBuilder = objectBuilder;
        WireDungeonBuilder(builder);
        WireObjectBuilder(objectBuilder);

        GameManager manager = managerObject.AddComponent<GameManager>();
        manager.heroCamera = heroCamera;
        manager.dungeonMaker = maker;
        manager.astar = astar;
        manager.damageBar = damageBar;
        manager.saveData = saveData;
        // A prefab, unlike the floor scene's summons particle: it goes through Engine.Prefab and
        // destroys itself when done.
        manager.endParticle = ParticlePrefab("EndParticle");
        manager.scrollView = scrollView;
        manager.gameUI = gameUI;
        manager.gameMenu = gameMenu;
        manager.emt = transition;
        manager.enemyTurn = enemyTurn;
        // GameUI and GameManager point at each other; the back reference can only be set once the
        // manager has been added.
        gameUI.gameManager = manager;

        // The arrows and the attack button need the manager's handlers, so they come after it.
        NewArrows(arrowKey.transform, manager.OnButtonUp, manager.OnButtonDown, manager.OnButtonLeft, manager.OnButtonRight, manager.OnButtonCancel);
        NewButton("attack", uiObject.transform, manager.OnAttack);
    }

    /// <summary>
    /// The ending needs no sprites, so it makes no SpriteManager; it loads GameData and SaveData
    /// only.
    /// </summary>
    static void BuildEnding()
    {
        SaveData saveData = NewSaveData();
        NewGameData();

        GameObject music = new GameObject("Music");
        AudioSource source = music.AddComponent<AudioSource>();
        // Resources.Load returns null when nothing is found under that name; the AudioSource then
        // just has no clip.
        source.clip = Resources.Load<AudioClip>("Ending");

        GameObject credits = new GameObject("Credits");
        TextMesh text = credits.AddComponent<TextMesh>();
        // The credits text is a TextMesh, a world object rather than UI, handed to Ending through
        // its text field.
        text.text = "Credits\n\nThanks for playing";

        Ending ending = new GameObject("Ending").AddComponent<Ending>();
        ending.text = text;
        ending.saveData = saveData;
    }

    // ---------------------------------------------------------------- shared parts

    static SaveData NewSaveData()
    {
        // Each call makes a new object named SaveData with its own component; nothing here looks
        // up an older one.
        return new GameObject("SaveData").AddComponent<SaveData>();
    }

    /// <summary>
    /// The data tables that Game.csproj copies next to the game's assembly.
    /// </summary>
    static string TablePath(string table)
    {
        // For the table "item" this gives BaseDirectory/Data/item.json.
        return Path.Combine(AppContext.BaseDirectory, "Data", table + ".json");
    }

    /// <summary>
    /// File.ReadAllText throws if a table file is missing, so a scene that needs GameData cannot be
    /// built without all four files.
    /// </summary>
    static GameData NewGameData()
    {
        GameData data = new GameObject("GameData").AddComponent<GameData>();
        // Each table's whole JSON text is wrapped in a TextAsset; GameData does its own parsing of
        // that text.
        data.equipment = new TextAsset(File.ReadAllText(TablePath("equipment")));
        data.item = new TextAsset(File.ReadAllText(TablePath("item")));
        data.magic = new TextAsset(File.ReadAllText(TablePath("magic")));
        data.skill = new TextAsset(File.ReadAllText(TablePath("skill")));
        return data;
    }

    /// <summary>
    /// Filled on the first call to NewSpriteManager and reused by every later call for the rest of
    /// the process.
    /// </summary>
    static List<string> spriteNames;

    /// <summary>
    /// A blank sprite for every sprite name of the tables.
    /// </summary>
    static SpriteManager NewSpriteManager()
    {
        // The tables are parsed here only once, and each later call skips straight to making
        // sprites.
        if (spriteNames == null)
        {
            spriteNames = new List<string>();
            foreach (string table in new[] { "equipment", "item", "magic", "skill" })
            {
                // Each table must be a JSON array, or EnumerateArray throws; the using block
                // disposes the parsed document once the names are read.
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(TablePath(table))))
                {
                    foreach (JsonElement row in doc.RootElement.EnumerateArray())
                    {
                        // Every row must have a string sprite_name, or GetProperty throws.
                        string name = row.GetProperty("sprite_name").GetString();
                        // Duplicates are dropped but first-seen order is kept: rows naming a, b
                        // then b, c give the list a, b, c.
                        if (!spriteNames.Contains(name)) spriteNames.Add(name);
                    }
                }
            }
        }
        SpriteManager manager = new GameObject("SpriteManager").AddComponent<SpriteManager>();
        // All sprites share this one 1 by 1 texture; only their names tell them apart.
        Texture2D blank = new Texture2D(1, 1);
        // The array has one sprite per distinct name, in the same order as spriteNames.
        manager.sprites = new Sprite[spriteNames.Count];
        for (int i = 0; i < spriteNames.Count; i++)
        {
            manager.sprites[i] = Sprite.Create(blank);
            manager.sprites[i].name = spriteNames[i];
        }
        return manager;
    }

    static GameObject Child(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        // A null parent leaves the new object at the scene root.
        if (parent != null) go.transform.parent = parent;
        return go;
    }

    static Text NewText(string name, Transform parent, string text)
    {
        Text t = Child(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// A button with its label in a child Text; a null action leaves it to the caller.
    /// </summary>
    static Button NewButton(string name, Transform parent, UnityAction onClick)
    {
        // Image is added before Button, so the button has a graphic on its own object.
        GameObject go = Child(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // The label child repeats the button's name; it is the only Text inside the button, and
        // Label and GetComponentInChildren rely on that.
        NewText("Label", go.transform, name);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// The arrow buttons: pressing one steps (and holding it repeats), letting go cancels, as the
    /// scenes' pointer-down and pointer-up triggers do.
    /// </summary>
    static void NewArrows(Transform arrowKey, UnityAction up, UnityAction down, UnityAction left, UnityAction right, UnityAction cancel)
    {
        // All four arrows get the same cancel action for their release handler.
        NewArrow("up", arrowKey, up, cancel);
        NewArrow("down", arrowKey, down, cancel);
        NewArrow("left", arrowKey, left, cancel);
        NewArrow("right", arrowKey, right, cancel);
    }

    static void NewArrow(string name, Transform parent, UnityAction press, UnityAction release)
    {
        // No click listener is added; the arrow's press and release fields are its only actions.
        Button button = NewButton(name, parent, null);
        ArrowButton arrow = button.gameObject.AddComponent<ArrowButton>();
        arrow.press = press;
        arrow.release = release;
    }

    /// <summary>
    /// Works for Dialog and for any subclass, so the tutorial dialog gets the same title, text and
    /// three buttons.
    /// </summary>
    static T NewDialog<T>(string name, Transform parent) where T : Dialog
    {
        GameObject go = Child(name, parent);
        T dialog = go.AddComponent<T>();
        dialog.title = NewText("Title", go.transform, "");
        dialog.description = NewText("Description", go.transform, "");
        // Each button's listener is the dialog's own method, bound to the component created on
        // this object.
        dialog.button_L = NewButton("L", go.transform, dialog.OnClickL);
        // This finds the Label text that NewButton made, so the dialog can change each button's
        // caption.
        dialog.button_text_L = dialog.button_L.GetComponentInChildren<Text>();
        dialog.button_C = NewButton("C", go.transform, dialog.OnClickC);
        dialog.button_text_C = dialog.button_C.GetComponentInChildren<Text>();
        dialog.button_R = NewButton("R", go.transform, dialog.OnClickR);
        dialog.button_text_R = dialog.button_R.GetComponentInChildren<Text>();
        // The dialog is hidden only after all its fields are set.
        go.SetActive(false);
        return dialog;
    }

    static TutorialDialog NewTutorialDialog(Transform parent)
    {
        // The tutorial dialog adds eight image children to the common dialog layout, one for each
        // field filled below.
        TutorialDialog dialog = NewDialog<TutorialDialog>("TutorialDialog", parent);
        Transform t = dialog.transform;
        dialog.mail = Child("MailImage", t).AddComponent<Image>();
        dialog.crystal = Child("CrystalImage", t).AddComponent<Image>();
        dialog.item = Child("ItemImage", t).AddComponent<Image>();
        dialog.magic = Child("MagicImage", t).AddComponent<Image>();
        dialog.status = Child("StatusImage", t).AddComponent<Image>();
        dialog.shop = Child("ShopImage", t).AddComponent<Image>();
        dialog.skill = Child("SkillImage", t).AddComponent<Image>();
        dialog.setting = Child("SettingImage", t).AddComponent<Image>();
        return dialog;
    }

    static Indicator NewIndicator(Transform parent)
    {
        GameObject go = Child("Indicator", parent);
        Indicator indicator = go.AddComponent<Indicator>();
        // The indicator's bar image is a child; the whole indicator starts hidden.
        indicator.bar = Child("Bar", go.transform).AddComponent<Image>();
        go.SetActive(false);
        return indicator;
    }

    /// <summary>
    /// The settings panel: each button steps its setting on through SaveData's setter, and the
    /// scene takes up the new value where the game reads it only at start.
    /// </summary>
    static void NewSettings(GameObject panel, SaveData saveData, HeroCamera heroCamera)
    {
        // Each button below shows its current value on its label when built and rewrites the label
        // after each click.
        Transform t = panel.transform;
        // Speed steps through these values in order and wraps: 1, 2, 3, 5, 8, then back to 1.
        float[] speeds = { 1, 2, 3, 5, 8 };
        // Zoom steps 0, 5, 11, then wraps back to 0.
        float[] zooms = { 0, 5, 11 };

        Button speed = NewButton("speed", t, null);
        speed.onClick.AddListener(() =>
        {
            // The speed is saved, then read back, so timeScale and the label show whatever
            // SaveData holds after the set.
            saveData.SetGameSpeed(Next(speeds, saveData.GetGameSpeed()));
            Time.timeScale = saveData.GetGameSpeed();
            Label(speed, "speed " + saveData.GetGameSpeed());
        });
        Label(speed, "speed " + saveData.GetGameSpeed());

        Button bgm = NewButton("bgm", t, null);
        bgm.onClick.AddListener(() =>
        {
            // Switching BGM on starts the music through ChangeBGM; switching it off stops it.
            // SoundManager is told the new flag first.
            saveData.SetGameBGM(!saveData.IsGameBGM());
            SoundManager.IsBGM(saveData.IsGameBGM());
            if (saveData.IsGameBGM())
            {
                SoundManager.ChangeBGM();
            }
            else
            {
                SoundManager.StopBGM();
            }
            Label(bgm, "bgm " + OnOff(saveData.IsGameBGM()));
        });
        Label(bgm, "bgm " + OnOff(saveData.IsGameBGM()));

        Button se = NewButton("se", t, null);
        se.onClick.AddListener(() =>
        {
            saveData.SetGameSE(!saveData.IsGameSE());
            // The sound-effects toggle only updates the flag in SaveData and SoundManager; nothing
            // has to start or stop.
            SoundManager.IsSE(saveData.IsGameSE());
            Label(se, "se " + OnOff(saveData.IsGameSE()));
        });
        Label(se, "se " + OnOff(saveData.IsGameSE()));

        Button arrow = NewButton("arrow", t, null);
        arrow.onClick.AddListener(() =>
        {
            saveData.SetUseArrow(!saveData.UseArrow());
            // The GameManager is looked up at click time, since this panel is built before the
            // manager exists.
            UnityEngine.Object.FindObjectOfType<GameManager>().useArrowKey = saveData.UseArrow();
            Label(arrow, "arrow " + (saveData.UseArrow() ? "keys" : "swipe"));
        });
        Label(arrow, "arrow " + (saveData.UseArrow() ? "keys" : "swipe"));

        Button zoom = NewButton("zoom", t, null);
        zoom.onClick.AddListener(() =>
        {
            // From zoom 5, Next returns 11, which is saved and passed to the hero camera.
            saveData.SetGameZoom(Next(zooms, saveData.GameZoom()));
            heroCamera.SetZoom(saveData.GameZoom());
            Label(zoom, "zoom " + saveData.GameZoom());
        });
        Label(zoom, "zoom " + saveData.GameZoom());

        Button movie = NewButton("movie", t, null);
        movie.onClick.AddListener(() =>
        {
            saveData.SetMovie(!saveData.IsMovie());
            // RecSupport is created in the opening scene, so the lookup can come back empty when
            // no opening scene was built.
            RecSupport rec = UnityEngine.Object.FindObjectOfType<RecSupport>();
            if (rec != null)
            {
                rec.GetEveryPlayRecButton().enabled = saveData.IsMovie();
            }
            Label(movie, "movie " + OnOff(saveData.IsMovie()));
        });
        Label(movie, "movie " + OnOff(saveData.IsMovie()));

        Button difficulty = NewButton("difficulty", t, null);
        difficulty.onClick.AddListener(() =>
        {
            // Steps through the first three values of the enum: 0 to 1, 1 to 2, 2 back to 0.
            saveData.SetDifficulty((SaveData.Difficulty)(((int)saveData.GetDifficulty() + 1) % 3));
            Label(difficulty, "difficulty " + saveData.GetDifficulty());
        });
        Label(difficulty, "difficulty " + saveData.GetDifficulty());

        NewButton("close settings", t, () => panel.SetActive(false));
    }

    /// <summary>
    /// Returns the first value larger than current. With speeds, 3 gives 5, 8 gives 1 through the
    /// wrap, and a value not in the list such as 4 gives 5.
    /// </summary>
    static float Next(float[] values, float current)
    {
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] > current) return values[i];
        }
        return values[0];
    }

    static string OnOff(bool b)
    {
        return b ? "on" : "off";
    }

    static void Label(Button button, string text)
    {
        // Writes to the first Text under the button, which is the Label child made by NewButton.
        button.GetComponentInChildren<Text>().text = text;
    }

    // ---------------------------------------------------------------- effects and animations

    static Animation AddAnimation(GameObject go, params string[] clips)
    {
        // Each clip is added with just its name and the shared ClipLength; there is no animation
        // data behind it.
        Animation anim = go.AddComponent<Animation>();
        foreach (string clip in clips)
        {
            anim.AddClip(clip, ClipLength);
        }
        return anim;
    }

    static ParticleSystem Particle(string name, Transform parent)
    {
        ParticleSystem p = Child(name, parent).AddComponent<ParticleSystem>();
        // Every particle system lasts ClipLength, the same 0.3 seconds as the clips.
        p.duration = ClipLength;
        return p;
    }

    /// <summary>
    /// An effect that is instantiated where it happens and removes itself when done.
    /// </summary>
    static ParticleSystem ParticlePrefab(string name)
    {
        // Built like a scene particle, with no parent, then given AutoDestoryParticle and passed
        // to Engine.Prefab.
        ParticleSystem p = Particle(name, null);
        p.gameObject.AddComponent<AutoDestoryParticle>();
        Engine.Prefab(p.gameObject);
        return p;
    }

    /// <summary>
    /// The hero with its clips, its state effects, its spells and the fog that darkens black floors.
    /// Used for the town's hero and for the dungeon's hero prefab.
    /// </summary>
    static Hero AddHero(GameObject go)
    {
        // Sixteen clip names, each ClipLength long.
        AddAnimation(go, "Bind", "Idle", "Block", "Get_Hit_Front", "Get_Hit_Left", "Get_Hit_Right", "Attack",
            "Panic", "Die", "Talk", "Laugh", "Attack_Left", "Attack_Right", "Attack_Spin", "Sword_Cheer", "Walk");
        Hero hero = go.AddComponent<Hero>();
        // The hero starts with empty equipment and item lists rather than null ones.
        hero.haveEquipment = new List<Equipment>();
        hero.haveItems = new List<Item>();
        // The state effects are children of the hero and move with it; the spell effects below are
        // separate prefabs.
        hero.p_seibo = Particle("Seibo", go.transform);
        hero.p_doku = Particle("Doku", go.transform);
        hero.p_pawer = Particle("Pawer", go.transform);
        hero.p_difense = Particle("Difense", go.transform);
        hero.p_panic = Particle("Panic", go.transform);
        hero.useMagicParticle = Particle("UseMagic", go.transform);
        hero.fire1_particle_prefab = ParticlePrefab("Fire1");
        hero.fire2_particle_prefab = ParticlePrefab("Fire2");
        hero.fire3_particle_prefab = ParticlePrefab("Fire3");
        hero.fire4_particle_prefab = ParticlePrefab("Fire4");
        hero.ice1_particle_prefab = ParticlePrefab("Ice1");
        hero.ice2_particle_prefab = ParticlePrefab("Ice2");
        hero.ice3_particle_prefab = ParticlePrefab("Ice3");
        hero.ice4_particle_prefab = ParticlePrefab("Ice4");
        hero.rock1_particle_prefab = ParticlePrefab("Rock1");
        hero.rock2_particle_prefab = ParticlePrefab("Rock2");
        hero.rock3_particle_prefab = ParticlePrefab("Rock3");
        hero.rock4_particle_prefab = ParticlePrefab("Rock4");
        hero.care_particle_prefab = ParticlePrefab("Care");
        // The fog component sits on its own child of the hero.
        Child("Fog", go.transform).AddComponent<VolumetricFog>();
        return hero;
    }

    // ---------------------------------------------------------------- list cells

    static HeroItemCell HeroItemCellPrefab()
    {
        // Each cell prefab has the same shape: an Image and Button on the root, a cell component,
        // an icon image and texts as children, and a click listener bound to the cell.
        GameObject go = new GameObject("HeroItemCell");
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        HeroItemCell cell = go.AddComponent<HeroItemCell>();
        cell.icon = Child("Icon", go.transform).AddComponent<Image>();
        cell.name = NewText("Name", go.transform, "");
        cell.description = NewText("Description", go.transform, "");
        // The listener is bound before Engine.Prefab, to the cell component on this same object.
        button.onClick.AddListener(cell.OnClickUse);
        Engine.Prefab(go);
        return cell;
    }

    static HeroSkillCell HeroSkillCellPrefab()
    {
        GameObject go = new GameObject("HeroSkillCell");
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        HeroSkillCell cell = go.AddComponent<HeroSkillCell>();
        cell.icon = Child("Icon", go.transform).AddComponent<Image>();
        cell.name = NewText("Name", go.transform, "");
        cell.description = NewText("Description", go.transform, "");
        cell.cost = NewText("Cost", go.transform, "");
        button.onClick.AddListener(cell.OnClickUse);
        Engine.Prefab(go);
        return cell;
    }

    static SkillCell SkillCellPrefab()
    {
        GameObject go = new GameObject("SkillCell");
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        SkillCell cell = go.AddComponent<SkillCell>();
        cell.icon = Child("Icon", go.transform).AddComponent<Image>();
        cell.name = NewText("Name", go.transform, "");
        cell.description = NewText("Description", go.transform, "");
        // Only the shop's skill cell carries a book image, besides its cost text.
        cell.bookImage = Child("Book", go.transform).AddComponent<Image>();
        cell.cost = NewText("Cost", go.transform, "");
        button.onClick.AddListener(cell.OnClickBuy);
        Engine.Prefab(go);
        return cell;
    }

    static ShopCell ShopCellPrefab()
    {
        GameObject go = new GameObject("ShopCell");
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        ShopCell cell = go.AddComponent<ShopCell>();
        cell.icon = Child("Icon", go.transform).AddComponent<Image>();
        cell.name = NewText("Name", go.transform, "");
        cell.description = NewText("Description", go.transform, "");
        cell.cost = NewText("Cost", go.transform, "");
        button.onClick.AddListener(cell.OnClickBuy);
        Engine.Prefab(go);
        return cell;
    }

    // ---------------------------------------------------------------- the dungeon's prefabs

    static GameObject Piece(string name)
    {
        // Returns whatever Engine.Prefab returns for a new empty object with this name.
        return Engine.Prefab(new GameObject(name));
    }

    static void WireDungeonBuilder(DungeonBuilder builder)
    {
        // Each variant array has a single element, so every floor, wall and corner uses the same
        // piece.
        builder.floorPrefabs = new[] { Piece("Floor") };
        builder.wallPrefabs = new[] { Piece("Wall") };
        builder.wall_2_Prefabs = new[] { Piece("Wall2") };
        builder.cornerPrefabs = new[] { Piece("Corner") };
        builder.archPrefab = Piece("Arch");
        builder.stairsPrefab = Piece("Stairs");
    }

    static void WireObjectBuilder(DungeonObjectBuilder b)
    {
        GameObject heroObject = new GameObject("Hero");
        // The dungeon's hero is built by the same AddHero as the town's hero, then passed to
        // Engine.Prefab.
        b.heroPrefab = AddHero(heroObject);
        Engine.Prefab(heroObject);

        // One death particle prefab is shared by every monster below.
        ParticleSystem death = ParticlePrefab("DeathParticle");
        b.microDemonPrefab = MonsterPrefab<Demon>("MicroDemon", death,
            "Attack", "Block", "Die", "Get_Hit_Front", "Get_Hit_Left", "Get_Hit_Right", "Idle", "Panic", "Talk", "Searching", "Roar", "Ground_Spawn");
        // Micro("dragon", "idle") gives the sixteen shared dragon_ names plus dragon_idle,
        // seventeen in all.
        b.microDragonPrefab = MonsterPrefab<MicroDragon>("MicroDragon", death, Micro("dragon", "idle"));
        b.microGhostPrefab = MonsterPrefab<MicroGhost>("MicroGhost", death,
            "ghost_attack_spin", "ghost_bind", "ghost_bite", "ghost_lower_below_floor", "ghost_dizzy", "ghost_hit_front", "ghost_hit_left", "ghost_hit_right",
            "ghost_idle_hover", "ghost_land_on_ground", "ghost_laugh", "ghost_loop_da_loop", "ghost_panic", "ghost_stirr_on_ground", "ghost_swoop_down",
            "ghost_take_off", "ghost_talk", "ghost_sleeping");
        b.microMummyPrefab = MonsterPrefab<MicroMummy>("MicroMummy", death, Micro("mummy", "idle2", "walk"));
        b.microOrcPrefab = MonsterPrefab<MicroOrc>("MicroOrc", death, Micro("orc", "idle", "ground_smash", "sleeping"));
        b.microSkeletonPrefab = MonsterPrefab<MicroSkeleton>("MicroSkeleton", death,
            "skeleton_attack", "skeleton_bind", "skeleton_bite", "skeleton_die", "skeleton_dizzy", "skeleton_hit_front", "skeleton_hit_left", "skeleton_hit_right",
            "skeleton_idle1", "skeleton_land_on_ground", "skeleton_laugh", "skeleton_loop_da_loop", "skeleton_panic", "skeleton_stirr_on_ground",
            "skeleton_swoop_down", "skeleton_take_off", "skeleton_talk", "skeleton_walk", "skeleton_getup");
        b.microWerewolfPrefab = MonsterPrefab<MicroWerewolf>("MicroWerewolf", death, Micro("wolf", "idle1", "walk"));
        b.microZombiePrefab = MonsterPrefab<MicroZombie>("MicroZombie", death,
            "zombie_attack", "zombie_bind", "zombie_bite", "zombie_die", "zombie_dizzy", "zombie_hit_front", "zombie_hit_left", "zombie_hit_right",
            "zombie_idle1", "zombie_land_on_ground", "zombie_laugh", "zombie_loop_da_loop", "zombie_panic", "zombie_stirr_on_ground", "zombie_swoop_down",
            "zombie_take_off", "zombie_talk", "zombie_walk");
        // The Zombie class is the Commoner.
        b.commonerPrefab = MonsterPrefab<Zombie>("Commoner", death, Big("commoner", "swipe", "die", "roar"));
        b.fattyPrefab = MonsterPrefab<Fatty>("Fatty", death,
            "zombie_fatty_swipe", "zombie_fatty_die", "zombie_fatty_get_hit_from_front", "zombie_fatty_get_hit_from_left", "zombie_fatty_get_hit_from_right",
            "zombie_fatty_idle", "zombie_fatty_roar", "zombie_fatty_walk", "zombie_fatty_run", "zombie_fatty_roll_start", "zombie_fatty_roll_end", "zombie_fatty_roll");
        b.kingPrefab = MonsterPrefab<King>("King", death,
            "zombie_king_pickup_n_eat", "zombie_king_die", "zombie_king_get_hit_from_front", "zombie_king_get_hit_from_left", "zombie_king_get_hit_from_right",
            "zombie_king_idle", "zombie_king_roar", "zombie_king_walk", "zombie_king_run", "zombie_king_signal");
        b.murdererPrefab = MonsterPrefab<Murderer>("Murderer", death,
            "zombie_murderer_slash", "zombie_murderer_death", "zombie_murderer_get_hit_from_front", "zombie_murderer_get_hit_from_left",
            "zombie_murderer_get_hit_from_right", "zombie_murderer_idle", "zombie_murderer_roar", "zombie_murderer_walk", "zombie_murderer_run",
            "zombie_murderer_throw_knife", "zombie_murderer_slash_loop");
        b.snapperPrefab = MonsterPrefab<Snapper>("Snapper", death,
            "zombie_snapper_headbut", "zombie_snapper_death", "zombie_snapper_get_hit_from_front", "zombie_snapper_get_hit_from_left",
            "zombie_snapper_get_hit_from_right", "zombie_snapper_idle", "zombie_snapper_roar", "zombie_snapper_walk", "zombie_snapper_run", "zombie_snapper_enraged");
        Witch witch = MonsterPrefab<Witch>("Witch", death,
            "Spin_Spell", "Die", "dragon_dizzy", "Get_Hit_Front", "Get_Hit_Left", "Get_Hit_Right", "Idle", "Laugh", "dragon_loop_da_loop", "Panic", "Talk", "Walk", "Cast_Spell");
        // The witch's three spell effects are set after MonsterPrefab returns, so the prefab's
        // component gets them too.
        witch.magicA = ParticlePrefab("MagicA");
        witch.magicB = ParticlePrefab("MagicB");
        witch.magicC = ParticlePrefab("MagicC");
        b.WitchPrefab = witch;
        // The Baby has no class of its own: the zombie family's smallest, the Commoner's class, plays it.
        b.babyPrefab = MonsterPrefab<Zombie>("Baby", death, Big("commoner", "swipe", "die", "roar"));

        // All four treasure box sizes share the same get-item and trap particle prefabs.
        ParticleSystem getItem = ParticlePrefab("GetItemParticle");
        ParticleSystem trap = ParticlePrefab("TrapParticle");
        b.treasureBox_0_Prefab = TreasureBoxPrefab("TreasureBox_0", TreasureBox.TreasureType._0, getItem, trap);
        b.treasureBox_S_Prefab = TreasureBoxPrefab("TreasureBox_S", TreasureBox.TreasureType._S, getItem, trap);
        b.treasureBox_M_Prefab = TreasureBoxPrefab("TreasureBox_M", TreasureBox.TreasureType._M, getItem, trap);
        b.treasureBox_L_Prefab = TreasureBoxPrefab("TreasureBox_L", TreasureBox.TreasureType._L, getItem, trap);

        // Each pickup prefab differs only in its name and the item type constant that
        // DungeonObjectBuilder defines for it.
        b.coin_S_Prefab = ItemPrefab("Coin_S", DungeonObjectBuilder.Coin_S);
        b.coin_M_Prefab = ItemPrefab("Coin_M", DungeonObjectBuilder.Coin_M);
        b.coin_L_Prefab = ItemPrefab("Coin_L", DungeonObjectBuilder.Coin_L);
        b.mg_S_Prefab = ItemPrefab("Mg_Potion_S", DungeonObjectBuilder.Mg_Potion_S);
        b.mg_M_Prefab = ItemPrefab("Mg_Potion_M", DungeonObjectBuilder.Mg_Potion_M);
        b.mg_L_Prefab = ItemPrefab("Mg_Potion_L", DungeonObjectBuilder.Mg_Potion_L);
        b.fg_S_Prefab = ItemPrefab("Fg_Potion_S", DungeonObjectBuilder.Fg_Potion_S);
        b.fg_M_Prefab = ItemPrefab("Fg_Potion_M", DungeonObjectBuilder.Fg_Potion_M);
        b.fg_L_Prefab = ItemPrefab("Fg_Potion_L", DungeonObjectBuilder.Fg_Potion_L);
        b.scrollPrefab = ItemPrefab("Scroll", DungeonObjectBuilder.Scroll);
        b.bookPrefab = ItemPrefab("Book", DungeonObjectBuilder.Book);
        b.gemPrefab = ItemPrefab("Gem", DungeonObjectBuilder.Gem);
        b.endBookPrefab = ItemPrefab("EndBook", DungeonObjectBuilder.End_BOOK);
    }

    /// <summary>
    /// The clip names of the small monsters, which share one set of actions.
    /// </summary>
    static string[] Micro(string kind, params string[] own)
    {
        // Shared actions come first, then the kind's own ones, each prefixed with kind and an
        // underscore.
        List<string> clips = new List<string>();
        foreach (string a in new[] { "attack_repeatedly", "bind", "bite", "die", "dizzy", "hit_front", "hit_left", "hit_right", "land_on_ground",
            "laugh", "loop_da_loop", "panic", "stirr_on_ground", "swoop_down", "take_off", "talk" })
        {
            clips.Add(kind + "_" + a);
        }
        foreach (string a in own)
        {
            clips.Add(kind + "_" + a);
        }
        // For example, Micro("orc", "idle", "ground_smash", "sleeping") returns sixteen orc_ names
        // followed by orc_idle, orc_ground_smash and orc_sleeping.
        return clips.ToArray();
    }

    /// <summary>
    /// The clip names of the big zombies (zombie_kind_...).
    /// </summary>
    static string[] Big(string kind, params string[] own)
    {
        // Six shared actions; Big("commoner", "swipe", "die", "roar") gives nine names, from
        // zombie_commoner_get_hit_from_front to zombie_commoner_roar.
        List<string> clips = new List<string>();
        foreach (string a in new[] { "get_hit_from_front", "get_hit_from_left", "get_hit_from_right", "idle", "walk", "run" })
        {
            clips.Add("zombie_" + kind + "_" + a);
        }
        foreach (string a in own)
        {
            clips.Add("zombie_" + kind + "_" + a);
        }
        return clips.ToArray();
    }

    static T MonsterPrefab<T>(string name, ParticleSystem death, params string[] clips) where T : Monster
    {
        // Clips are added before the monster component, and a Body child carries the skinned mesh
        // renderer.
        GameObject go = new GameObject(name);
        AddAnimation(go, clips);
        Child("Body", go.transform).AddComponent<SkinnedMeshRenderer>();
        T monster = go.AddComponent<T>();
        // All monsters made through this helper hold the same death particle that the caller
        // passes in.
        monster.dethParticle = death;
        Engine.Prefab(go);
        return monster;
    }

    static TreasureBox TreasureBoxPrefab(string name, TreasureBox.TreasureType type, ParticleSystem getItem, ParticleSystem trap)
    {
        GameObject go = new GameObject(name);
        // Every box gets a single open clip; its type, particles and name are the only things that
        // differ between sizes.
        AddAnimation(go, "open");
        TreasureBox box = go.AddComponent<TreasureBox>();
        box.type = type;
        box.getItemParticle = getItem;
        box.trapParticlePrefab = trap;
        Engine.Prefab(go);
        return box;
    }

    static ItemObject ItemPrefab(string name, int itemType)
    {
        GameObject go = new GameObject(name);
        ItemObject item = go.AddComponent<ItemObject>();
        // The item type is the only field set; the pickup has no clips or renderer.
        item.itemType = itemType;
        Engine.Prefab(go);
        return item;
    }
}

/// <summary>
/// The pointer-down and pointer-up handlers of an arrow button (an EventTrigger in the scenes).
/// </summary>
public class ArrowButton : MonoBehaviour
{
    /// <summary>
    /// NewArrow fills both fields; the button itself gets no click listener.
    /// </summary>
    public UnityAction press;
    public UnityAction release;
}
