/*
 * Plays runs through the dungeon via the JobTest session. Commands go in through Play, state is
 * read back through session.Find, and a fresh Start shows what the save kept. Dungeon gets a new
 * game to the first floor, and Guard fills the bag with items that absorb killing blows. Walk
 * steers the hero cell by cell along an AStar path. Floor turns the layout and every object's
 * place into one sorted string, so two moments of a run can be compared for equality. Each test
 * changes the hero or the save directly where playing up to that state would take too long.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 19–26: a run in the dungeon, its save, its ends and the panels around it, played through
/// the host's scenes.
/// </summary>
[Collection("engine")]
public class RunJobsTests : JobTest
{
    /// <summary>
    /// A new game walked into the dungeon, its first hints (settings, then mail) closed.
    /// </summary>
    void Dungeon()
    {
        Start();
        // After the settings hint is closed, waiting 3 s gives the mail hint time to appear, and
        // the last click closes it.
        Play("click No", "up", "up", "up", "up", "click Yes", "wait 3", "click Yes");
    }

    /// <summary>
    /// Surrogate Books in the bag, each of which takes a blow that would kill.
    /// </summary>
    void Guard(int books)
    {
        // Each call adds one copy of item 1, so books is the number of blows survived.
        for (int i = 0; i < books; i++) session.Find<Hero>().AddItem(session.Find<GameData>().GetItem(1));
    }

    /// <summary>
    /// Maps each direction command to its grid delta; "up" adds one to z. Walk matches a path step
    /// against these deltas.
    /// </summary>
    static readonly (string dir, int dx, int dz)[] Steps = { ("up", 0, 1), ("down", 0, -1), ("left", -1, 0), ("right", 1, 0) };

    /// <summary>
    /// Steps along the game's own shortest path (AStar) to the cell, around chests and stairs
    /// (monsters in the way are bumped), closing hints, until the hero is there, the scene changes
    /// or done says so.
    /// </summary>
    string Walk(int x, int z, Func<string, bool> done)
    {
        GameManager gm = session.Find<GameManager>();
        DungeonMaker maker = session.Find<DungeonMaker>();
        // The grid is 48 cells across in x and 90 in z, the same size Floor draws.
        int[,] field = new int[48, 90];
        for (int fx = 0; fx < 48; fx++)
            for (int fz = 0; fz < 90; fz++)
                field[fx, fz] = maker.CanMove(fx, fz) && !maker.IsStair(fx, fz) && !gm.HaveTreasureBoxs(fx, fz) ? 1 : 0;
        AStar astar = new GameObject("walk").AddComponent<AStar>();
        astar.SetField(field, 48, 90);
        string view = Play("show");
        // The loop gives up after 300 moves, or earlier when the scene stops being "Game" or the
        // caller's test passes on the latest view.
        for (int n = 0; n < 300 && session.Scene == "Game" && !done(view); n++)
        {
            // An open hint is closed before any move, and the loop restarts to read the fresh
            // view.
            if (view.Contains("hint: "))
            {
                view = Play("click Yes");
                continue;
            }
            // The move target, not the transform, gives the cell the hero is on or heading to;
            // rounding turns it into grid indices.
            Vector3 p = gm.hero.GetMoveTarget();
            Point hero = new Point((int)Mathf.Round(p.x), (int)Mathf.Round(p.z));
            if (hero.X == x && hero.Y == z) break;
            // The path is recomputed from where the hero actually stands, so a step that did not
            // move it, such as a bump into a monster, is just tried again; item 0 is the first
            // step because the start is left out.
            Point next = astar.GetPath(hero, new Point(x, z))[0];
            // A path step is one cell along one axis, so exactly one entry in Steps matches its
            // delta.
            view = Play(Steps.First(s => s.dx == next.X - hero.X && s.dz == next.Y - hero.Y).dir);
        }
        return view;
    }

    /// <summary>
    /// The floor's layout and where the hero, the monsters, the floor items and the chests are.
    /// </summary>
    string Floor()
    {
        DungeonMaker maker = session.Find<DungeonMaker>();
        GameManager gm = session.Find<GameManager>();
        StringBuilder sb = new StringBuilder();
        for (int z = 0; z < 90; z++)
        {
            // Each row is one z, with stairs tested first so that '>' wins over '.'.
            for (int x = 0; x < 48; x++) sb.Append(maker.IsStair(x, z) ? '>' : maker.CanMove(x, z) ? '.' : '#');
            sb.AppendLine();
        }
        sb.AppendLine("hero " + gm.hero.GetMoveTarget());
        List<string> things = new List<string>();
        // Null entries are skipped, so things that are gone leave no trace in the snapshot.
        things.AddRange(gm.monsters.Where(m => m != null).Select(m => m.GetType().Name + " " + m.moveTarget));
        things.AddRange(gm.items.Where(i => i != null).Select(i => "item " + i.itemType + " " + i.transform.position));
        things.AddRange(gm.treasureBoxs.Where(t => t != null).Select(t => "chest " + t.transform.position + (t.IsOpend() ? " open" : "")));
        // An ordinal sort makes the snapshot depend only on what is on the floor, not on list
        // order, so snapshots from two loads compare equal.
        things.Sort(StringComparer.Ordinal);
        return sb.Append(string.Join("\n", things)).ToString();
    }

    [Fact]
    public void Job19_PausingSavesTheFloorThatTheNextStartRebuilds_TheResetScrollBuildsItAnew()
    {
        Dungeon();
        string built = Floor();
        // Two steps down move the hero, so the saved snapshot must differ from the built one.
        Play("down", "down");
        // Item 17 is the Scroll of Reset used below.
        session.Find<Hero>().AddItem(session.Find<GameData>().GetItem(17));
        Play("pause");
        string saved = Floor();
        Assert.NotEqual(built, saved);

        // Start again on the saved run: the next start must rebuild the paused floor exactly.
        Start();
        Play("show");
        Assert.Equal("Game", session.Scene);
        Assert.Equal(saved, Floor());

        // The reset scroll rebuilds the floor as it was first laid out, and is used up.
        Play("click items", "click Scroll of Reset", "click Use");
        Assert.Equal(built, Floor());
        // The scroll was the only thing in the bag, so using it up leaves the bag empty.
        Assert.Empty(session.Find<Hero>().GetItems());
    }

    [Fact]
    public void Job20_DeathWithTheAdKeepsHalfTheCoinsAndBooks_WithoutItLosesAll()
    {
        Dungeon();
        Hero hero = session.Find<Hero>();
        hero.AddCoin(9);
        hero.AddBook(5);
        hero.AddItem(session.Find<GameData>().GetItem(3));
        // A magic hit of 999 kills the hero outright.
        hero.MagicDamage(0, 999, 1, 0, "Orc");
        Assert.Contains("dialog: You have fallen", Play("wait 3"));
        Play("click Watch");
        Assert.Equal("Floor0", session.Scene);
        hero = session.Find<Hero>();
        // Halves round down: 9 coins leave 4 and 5 books leave 2, while the bag is lost even with
        // the ad.
        Assert.Equal((4, 2, 0), (hero.GetCoin(), hero.GetBook(), hero.GetItems().Count));

        // Four steps up lead from the town start back into the dungeon.
        Play("up", "up", "up", "up");
        hero = session.Find<Hero>();
        hero.AddItem(session.Find<GameData>().GetItem(3));
        hero.MagicDamage(0, 999, 1, 0, "Orc");
        // Declining the ad with No drops every coin, book and item.
        Play("wait 3", "click No");
        Assert.Equal("Floor0", session.Scene);
        hero = session.Find<Hero>();
        Assert.Equal((0, 0, 0), (hero.GetCoin(), hero.GetBook(), hero.GetItems().Count));
    }

    [Fact]
    public void Job21_CrystalReturnKeepsTheBagAndTheCoins()
    {
        Dungeon();
        Hero hero = session.Find<Hero>();
        GameData data = session.Find<GameData>();
        hero.AddCoin(9);
        hero.AddItem(data.GetItem(3));
        hero.AddEquipment(data.GetEquipmentList()[0]);
        // The mail's ad gives the crystals.
        Play("click mail", "click Watch", "click crystal", "click Yes");
        Assert.Equal("Floor0", session.Scene);
        string view = Play("click items");
        // The bag count of 2 covers both the item and the equipment, and the crystal spent on the
        // return leaves 0.
        Assert.Contains("coins 9  books 0  crystals 0  bag 2/30", view);
        Assert.Contains("1. " + data.GetItem(3).name_u, view);
    }

    [Fact]
    public void Job22_MinimapDrawsTheSeenCellsTheStairsAndTheHero()
    {
        Dungeon();
        DungeonMaker maker = session.Find<DungeonMaker>();
        Assert.Contains("minimap: 0 cells drawn", Play("show"));
        int sx = 0, sz = 0;
        // The scan keeps the last stair it meets; the walk below ends on the cell just below it,
        // because Walk treats stairs as walls.
        for (int x = 0; x < 48; x++) for (int z = 0; z < 90; z++) if (maker.IsStair(x, z)) (sx, sz) = (x, z);
        Guard(15);
        Assert.Contains(", stairs found", Walk(sx, sz - 1, v => v.Contains("stairs found")));

        Texture2D map = session.Find<GameUI>().map.sprite.texture;
        Vector3 p = session.Find<Hero>().GetMoveTarget();
        // The minimap has one pixel per cell, so the stair's grid coordinates index its pixel
        // directly.
        Assert.Equal(new Color(0.25f, 1f, 1f, 1f), map.GetPixel(sx, sz));
        Assert.Equal(new Color(1f, 0.25f, 0.25f, 1f), map.GetPixel((int)p.x, (int)p.z));
    }

    [Fact]
    public void Job23_SettingsAreSavedAndTakenUpByTheNextStart_StatusPanelOpensAndCloses()
    {
        Dungeon();
        // Each setting is clicked once, then quit saves them; the values below are what a single
        // click leads to.
        Play("click settings", "click speed", "click bgm", "click se", "click arrow", "click zoom", "click difficulty", "click close settings", "quit");
        Start();
        SaveData save = session.Find<SaveData>();
        Assert.Equal((2f, false, false, false, 5f, SaveData.Difficulty.Nomal),
            (save.GetGameSpeed(), save.IsGameBGM(), save.IsGameSE(), save.UseArrow(), save.GameZoom(), save.GetDifficulty()));
        // The saved speed of 2 must already be applied to Time.timeScale at the next start.
        Assert.Equal(2f, Time.timeScale);
        // With arrows turned off, the view lists no up control.
        Assert.DoesNotContain(", up,", Play("show"));

        Assert.Contains("status panel: attack 5", Play("click status"));
        Assert.DoesNotContain("status panel", Play("click close status"));
    }

    [Fact]
    public void Job24_EachHintShowsTheFirstTimeOnly()
    {
        Start();
        Assert.Contains("hint: Settings", Play("click No", "up", "up", "up", "up"));
        Assert.Contains("hint: Mail", Play("click Yes", "wait 3"));
        Play("click Yes");

        Hero hero = session.Find<Hero>();
        GameData data = session.Find<GameData>();
        hero.AddItem(new ItemStatus { itemType = DungeonObjectBuilder.Scroll });
        Assert.Contains("hint: Items", Play("show"));
        Play("click Yes");
        // The same kind of pickup a second time must not bring the items hint back.
        hero.AddItem(new ItemStatus { itemType = DungeonObjectBuilder.Scroll });
        Assert.DoesNotContain("hint:", Play("show"));

        // The crystals are set one short of the count the menu uses, so the gem added next is what
        // brings the crystals hint.
        hero.AddCrystal(session.Find<GameMenuScrollView>().GetUseCrystalCount() - 1);
        hero.AddItem(new ItemStatus { itemType = DungeonObjectBuilder.Gem });
        Assert.Contains("hint: Crystals", Play("show"));
        Play("click Yes");

        Equipment sword = data.GetEquipmentList()[0];
        hero.AddEquipment(sword);
        Assert.Contains("hint: Status", Play("click items", "click " + sword.name_u, "click Equip"));
        Play("click Yes");

        // A spell in the save shows the magic hint at the next start; the game hint stays away.
        session.Find<SaveData>().BuyMagic(1);
        Play("quit");
        Start();
        string view = Play("show");
        Assert.Contains("hint: Magic", view);
        Assert.DoesNotContain("hint: Settings", view);
    }

    [Fact]
    public void Job25_TheBookOnFloor100EndsTheRun_TheCreditsScroll_AKeyReturnsToTownWithTheBag()
    {
        Start();
        // Saving floor 100 before entering makes the entrance load that floor, as the assertion
        // below checks.
        session.Find<SaveData>().SaveFloor(100);
        // Item 50 is the Herb, which is used before the walk.
        session.Find<Hero>().AddItem(session.Find<GameData>().GetItem(50));
        Play("click No", "up", "up", "up", "up");
        Assert.Equal(100, session.Find<GameManager>().Floor);
        // The herb carried in is used up on the way.
        Play("click items", "click Herb", "click Use");
        Guard(5);
        List<Item> bag = session.Find<Hero>().GetItems();
        Vector3 book = session.Find<GameManager>().items.First(i => i.itemType == DungeonObjectBuilder.End_BOOK).transform.position;
        // The done test never succeeds, so the walk ends only when the scene leaves "Game" on
        // reaching the book, or after 300 moves.
        Walk((int)book.x, (int)book.z, v => false);

        Assert.Equal("Ending", session.Scene);
        Assert.True(session.Find<SaveData>().IsShowEnding());
        float y = session.Find<TextMesh>().transform.position.y;
        Play("wait 2");
        // The credits text must have risen during 2 s of play.
        Assert.True(session.Find<TextMesh>().transform.position.y > y);
        Play("wait 2", "key Space");
        Assert.Equal("Floor0", session.Scene);
        // The town bag must hold the same names in the same order as the bag on floor 100.
        Assert.Equal(bag.Select(i => i.name_u), session.Find<Hero>().GetItems().Select(i => i.name_u));
    }

    [Fact]
    public void Job26_PauseSchedulesTheRemindersAndTheRecordingButtonFollowsTheMovieSetting()
    {
        Dungeon();
        Assert.DoesNotContain("recording button shown", Play("show"));
        string paused = Play("pause");
        // Reminders are expected at these day counts in seconds; for example, 3 days is 3 * 86400
        // = 259200 s.
        foreach (int days in new[] { 1, 3, 5, 7, 10, 14 })
        {
            Assert.Contains("notification: " + days * 86400 + "s The dungeon awaits", paused);
        }

        // Turning the movie setting on and restarting must show the recording button, which was
        // absent before.
        Play("resume", "click settings", "click movie", "click close settings", "quit");
        Start();
        Assert.Contains("recording button shown", Play("show"));
    }
}
