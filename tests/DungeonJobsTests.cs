using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 11-18 of JOBS.md, the dungeon: each test starts on a player's save whose run goes straight
/// into a new floor, and plays it with the commands a player types.
/// </summary>
[Collection("engine")]
public class DungeonJobsTests : JobTest
{
    GameManager gm;
    Hero hero;

    /// <summary>
    /// Starts on a player's save: the hints already seen and a run under way whose next floor is
    /// the given one, so the opening goes straight into a new floor of the dungeon. The start
    /// always takes the same time, so the floor's seed, and with it the layout, is the same each
    /// time: on floor 1 the hero stands at (1,9) facing up, with room cells around it to the
    /// right and below, and the stairs at (7,5).
    /// </summary>
    void StartOnFloor(int floor, Action<SaveData> set = null)
    {
        Engine.Reset();
        PlayerPrefs.Load(prefs);
        SaveData save = new GameObject("SaveData").AddComponent<SaveData>();
        save.IsFirstGame(); save.IsFirstMail(); save.IsFirstItem(); save.IsFirstMagic(); save.IsFirstStatus(); save.IsFirstCrystal();
        save.SaveMapSeed(1);
        save.SaveNextFloor(floor);
        if (set != null) set(save);
        PlayerPrefs.Save();
        Start();
        gm = session.Find<GameManager>();
        hero = gm.hero;
    }

    /// <summary>
    /// Puts a live monster of the floor on the cell (x, z), as a saved run could hold it.
    /// </summary>
    Monster PlaceMonster(int x, int z)
    {
        Monster m = gm.monsters.First(o => o != null && !o.IsDie());
        m.transform.position = m.moveTarget = new Vector3(x, 0, z);
        return m;
    }

    static Vector3 Cell(int x, int z)
    {
        return new Vector3(x, 0, z);
    }

    /// <summary>
    /// One monster of each kind that DungeonObjectBuilder places (each of its monster prefabs), made
    /// on the cell (x, z) for the given floor, awake.
    /// </summary>
    List<Monster> EveryKind(int floor, int x, int z)
    {
        DungeonObjectBuilder builder = session.Find<DungeonObjectBuilder>();
        List<Monster> kinds = new List<Monster>();
        foreach (FieldInfo prefab in typeof(DungeonObjectBuilder).GetFields().Where(f => f.FieldType == typeof(Monster)))
        {
            Monster m = UnityEngine.Object.Instantiate((Monster)prefab.GetValue(builder), Cell(x, z), Quaternion.Euler(0, 0, 0));
            m.InitMonster(floor, null, 0, 0);
            m.status.isSleeping = false;
            kinds.Add(m);
        }
        return kinds;
    }

    [Fact]
    public void Job11_NewFloorIsLaidOutWithStairsHeroMonstersChestsAndItems_AndAboveFloor10MayBeDark()
    {
        // Floor 13's 1-in-20 dark roll, drawn after the layout from the floor's seed, comes out dark.
        StartOnFloor(13);
        string view = Play("show");

        Assert.Equal(13, gm.Floor);
        Assert.Contains("floor label: FLOOR 13", view);
        Assert.True(session.Find<SaveData>().IsBlackDungeon());
        Assert.Contains("dark floor (fog)", view);
        DungeonMaker maker = gm.dungeonMaker;
        int stairs = 0;
        for (int x = 0; x < 48; x++) for (int z = 0; z < 120; z++) if (maker.IsStair(x, z)) stairs++;
        Assert.Equal(1, stairs);
        Assert.True(maker.IsField((int)hero.moveTarget.x, (int)hero.moveTarget.z));
        Assert.NotEmpty(gm.monsters);
        Assert.All(gm.monsters, m => Assert.True(maker.IsField((int)m.moveTarget.x, (int)m.moveTarget.z)));
        Assert.NotEmpty(gm.treasureBoxs);
        Assert.All(gm.treasureBoxs, b => Assert.True(maker.IsField((int)b.transform.position.x, (int)b.transform.position.z)));
        Assert.NotEmpty(gm.items);
        Assert.All(gm.items, i => Assert.True(maker.IsField((int)i.transform.position.x, (int)i.transform.position.z)));
    }

    [Fact]
    public void Job11_ALargeFatalPotionIsLaidOutAsOne_AndComesBackAsOneFromTheSave()
    {
        // Floor 1 built anew (the reset scroll's way) from map seed 3, which lays out a large one.
        StartOnFloor(1, s => { s.DeleteNextFloor(); s.SaveFloor(1); s.SaveMapSeed(3); s.Reset(); });
        Assert.Single(gm.items, i => i.itemType == DungeonObjectBuilder.Fg_Potion_L);

        Play("pause");
        Start();
        Play("show");
        Assert.Single(session.Find<GameManager>().items, i => i.itemType == DungeonObjectBuilder.Fg_Potion_L);
    }

    [Fact]
    public void Job12_SwipeAndTouchStepTheHero_AMonsterChasesAndHits_PanicScramblesTheDirection()
    {
        StartOnFloor(1, s => s.SetUseArrow(false));
        Monster m = PlaceMonster(6, 9);

        string view = Play("swipe right");
        Assert.Equal(Cell(2, 9), hero.moveTarget);
        Assert.Equal(Cell(5, 9), m.moveTarget);
        view += Play("touch");
        Assert.Equal(Cell(3, 9), hero.moveTarget);
        Assert.Equal(Cell(4, 9), m.moveTarget);
        Assert.True(hero.GetHp() < hero.GetMaxHp());
        Assert.Contains("dealt you", view);

        // In a panic, a swipe up goes where the roll says: a seed whose first roll is 1, down.
        hero.Panic();
        int seed = 0;
        do { UnityEngine.Random.InitState(++seed); } while (UnityEngine.Random.Range(0, 5) != 1);
        UnityEngine.Random.InitState(seed);
        Play("swipe up");
        Assert.Equal(Cell(3, 8), hero.moveTarget);

        // Out of the panic, a tap that comes up a few pixels off steps forward (down), not the way
        // the last swipe went.
        hero.CurePanic();
        session.Swipe(new Vector3(5, 2, 0));
        Assert.Equal(Cell(3, 7), hero.moveTarget);
    }

    [Fact]
    public void Job12_APanickedMonsterOfAnyKindWithNoPathToItsRandomCellLosesItsTurn()
    {
        StartOnFloor(1);
        // Three steps right of the hero: the hidden demon comes up there, the others step in.
        List<Monster> kinds = EveryKind(1, 4, 9);
        foreach (Monster m in kinds) m.Turn();
        // A seed whose random cell is the monsters' own (4,9), and whose panic stays.
        int seed = 0;
        Point end;
        do
        {
            UnityEngine.Random.InitState(++seed);
            end = gm.GetRandomPoint();
        } while (end.X != 4 || end.Y != 9 || UnityEngine.Random.Range(0, 10) == 0);

        foreach (Monster m in kinds)
        {
            m.status.isPanic = true;
            UnityEngine.Random.InitState(seed);
            Assert.Equal(0f, m.Turn());
            Assert.Empty(m.path);
        }
    }

    [Fact]
    public void Job12_APanickedWitchHitsTheMonsterInItsWayWithItsOwnAttack()
    {
        StartOnFloor(1);
        List<Monster> kinds = EveryKind(1, 4, 9);
        Monster witch = kinds.OfType<Witch>().Single();
        Monster demon = kinds.OfType<Demon>().Single();
        int hp = demon.GetHp();

        // Facing right, the way AttackTo turns it toward a monster on its right.
        witch.transform.rotation = Quaternion.Euler(0, 90, 0);
        witch.Attack(demon);
        Assert.Equal(hp - (witch.GetAttack() - demon.status.GetBaseDefense()), demon.GetHp());
    }

    [Fact]
    public void Job13_BumpAndAttackButtonHitAMonster_TheKillGivesExperienceAndALevel()
    {
        // A floor-3 monster is worth 12 experience, past level 2's 10.
        StartOnFloor(3);
        Monster m = PlaceMonster(2, 9);
        int maxHp = hero.GetMaxHp();

        string view = Play("right");
        Assert.Contains("damage bar: HP", view);
        Assert.Contains("took", view);
        for (int i = 0; i < 5 && !m.IsDie(); i++)
        {
            view += Play("attack");
        }
        Assert.True(m.IsDie());
        Assert.Equal(2, hero.GetLevel());
        Assert.True(hero.GetMaxHp() > maxHp);
        Assert.Contains("sound: LEVEL_UP", view);
    }

    [Fact]
    public void Job14_SteppingOnItemsCountsCoinsAndBooks_AndBagsThePotion()
    {
        StartOnFloor(1);
        ItemObject coin = gm.items.First(i => i.itemType == DungeonObjectBuilder.Coin_S);
        ItemObject potion = gm.items.First(i => i.itemType == DungeonObjectBuilder.Fg_Potion_S);
        ItemObject book = gm.items.First(i => i.itemType == DungeonObjectBuilder.Book);
        coin.Move(2, 9);
        potion.Move(3, 9);
        book.Move(4, 9);

        string view = Play("right", "right", "right");
        Assert.Equal(1, hero.GetCoin());
        Assert.Equal(1, hero.GetBook());
        Assert.Equal(new[] { "Life Potion (S)" }, hero.GetItems().Select(i => i.name_u));
        Assert.True(coin == null && potion == null && book == null);
        Assert.Contains("toast: You got 1 coins.", view);
    }

    [Fact]
    public void Job15_BumpingChestsGivesAThing_OrSpringsATrap()
    {
        StartOnFloor(1);
        gm.treasureBoxs.First(b => b.type == TreasureBox.TreasureType._0).Move(2, 9);
        gm.treasureBoxs.First(b => b.type == TreasureBox.TreasureType._S).Move(1, 8);

        string view = Play("right");
        Assert.Equal(1, hero.GetItems().Count + hero.GetEquipment().Count);
        Assert.Contains("toast: You got", view);

        // Seed 3 rolls a trap from the small chest, and a panic of the five.
        UnityEngine.Random.InitState(3);
        view += Play("down");
        Assert.True(hero.IsPanic());
        Assert.Contains("A trap! You are in a panic.", view);
        Assert.Equal(1, hero.GetItems().Count + hero.GetEquipment().Count);
        Assert.DoesNotContain(gm.treasureBoxs, b => b != null);
    }

    [Fact]
    public void Job16_ItemMenuUsesAnItem_EquipsUnequipsAndDiscardsEquipment()
    {
        StartOnFloor(1);
        GameData data = session.Find<GameData>();
        // The bag of a saved run: a Power Seed (+1 attack) and a Wooden Sword.
        hero.AddItem(data.GetItem(43));
        hero.AddEquipment(data.GetEquipment(0, 0));
        Equipment sword = hero.GetEquipment()[0];
        int attack = hero.GetHeroAttack();

        Play("click items", "click Power Seed", "click Use");
        Assert.Equal(attack + 1, hero.GetHeroAttack());
        Assert.Empty(hero.GetItems());
        Play("click items", "click Wooden Sword", "click Equip");
        Assert.True(sword.e);
        Assert.Equal(attack + 1 + sword.attack, hero.GetHeroAttack());
        Play("click items", "click E : Wooden Sword", "click Unequip");
        Assert.False(sword.e);
        Assert.Equal(attack + 1, hero.GetHeroAttack());
        Play("click items", "click Wooden Sword", "click Discard");
        Assert.Empty(hero.GetEquipment());
    }

    [Fact]
    public void Job17_MagicMenuCastsCareToHeal_AndFireEarthIceOnTheMonsterAhead()
    {
        StartOnFloor(1, s => { s.BuyMagic(1); s.BuyMagic(5); s.BuyMagic(9); s.BuyMagic(13); });
        // A run saved hurt.
        hero.AddHp(-10);

        Play("click magic", "click Care I", "click use MP 3");
        Assert.Equal(hero.GetMaxHp(), hero.GetHp());
        Assert.Equal(12, hero.GetMp());

        // Fire I, Earth I and Ice I each hit the monster ahead, for 3, 4 and 5 MP.
        Play("right");
        foreach ((string spell, int mp) in new[] { ("Fire I", 3), ("Earth I", 4), ("Ice I", 5) })
        {
            Monster m = PlaceMonster(3, 9);
            int hp = m.GetHp();
            Play("click magic", "click " + spell, "click use MP " + mp);
            Assert.True(m.IsDie() || m.GetHp() < hp, spell);
        }
        Assert.Equal(0, hero.GetMp());
    }

    [Fact]
    public void Job17_ASpellWeakerThanAMonstersDefenseStillTakesOneHp_OnEveryKind()
    {
        StartOnFloor(1);
        // Floor-100 monsters, hurt, against the first floor's hero's fire.
        foreach (Monster m in EveryKind(100, 5, 9))
        {
            m.AddHp(-1);
            int hp = m.GetHp();
            m.MagicDamage(0, hero.GetHeroAttack() + hero.GetHeroMagicAttack(), 0);
            Assert.True(hp - 1 == m.GetHp(), m.GetType().Name);
        }
    }

    [Fact]
    public void Job18_SteppingUpOntoTheStairsSavesAndLoadsTheNextFloor()
    {
        StartOnFloor(1);
        gm.items.First(i => i.itemType == DungeonObjectBuilder.Coin_S).Move(1, 8);

        // From (1,9) down to (1,4), right to (7,4), then up onto the stairs at (7,5).
        string view = Play(Enumerable.Repeat("down", 5).Concat(Enumerable.Repeat("right", 6)).Concat(new[] { "up" }).ToArray());
        SaveData save = session.Find<SaveData>();
        Assert.Equal("Game", session.Scene);
        Assert.Equal(2, session.Find<GameManager>().Floor);
        Assert.Contains("floor label: FLOOR 2", view);
        Assert.Equal(2, save.Floor());
        Assert.Equal(1, save.GetCoin());
        Assert.Equal(1, session.Find<Hero>().GetCoin());
    }

}
