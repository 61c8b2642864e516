/*
 * Checks rules of the game's model classes and data tables directly, without playing through
 * scenes. Status must keep HP and MP between zero and their maxima, and Status and ItemStatus must
 * survive a save round trip. AStar must find 4-neighbour shortest paths, or none. GameData's JSON
 * tables must hold the ids and types the code relies on. The first three tests build their objects
 * alone; the table test resets the engine and loads a registered scene that attaches the four
 * tables before GameData is read. Sharing the "engine" xUnit collection keeps these tests from
 * running in parallel with the others on the same host.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiniJSON;
using UnityEngine;
using Xunit;

// Rules of the game's own model classes and data tables (issue 3) that the jobs rest on.
[Collection("engine")]
public class ModelRulesTests
{
    [Fact]
    public void Status_HpAndMpStayInBounds()
    {
        // A new hero, as HeroBase.InitHero makes it.
        Status s = new Status();
        s.Level = 1;
        s.AddMaxHp(15);
        s.AddMaxMp(15);
        // A loss of 100 is far beyond the maximum of 15, so whatever HP the new status starts
        // with, it must clamp at zero rather than go negative.
        s.AddHp(-100);
        Assert.Equal(0, s.GetHp());
        // Healing by 999 must stop at the maximum of 15 set above.
        s.AddHp(999);
        Assert.Equal(15, s.GetHp());
        s.AddMp(-100);
        Assert.Equal(0, s.GetMp());
        s.AddMp(999);
        Assert.Equal(15, s.GetMp());
    }

    [Fact]
    public void StatusAndItemStatus_SaveRoundTrip_CarriesEveryField()
    {
        Status s = new Status();
        s.SetType(DungeonObjectBuilder.Snapper);
        s.AddExperiencePoint(45);
        s.AddBaseAttack(7);
        s.AddBaseDefense(8);
        s.AddBaseSpeed(9);
        s.AddMaxHp(30);
        // The HP check below expects 26, which holds only if AddMaxHp(30) also raised current HP
        // to 30: 30 - 4 = 26.
        s.AddHp(-4);
        s.AddMaxMp(12);
        s.AddMp(-5);
        s.MagicDefense = 15;
        s.isPanic = true;
        s.isSleeping = true;
        s.isStop = true;
        s.isPoison = true;
        s.SetVector3(new Vector3(3f, 0f, 7f), 270f);

        // Written with JsonUtility but read back through MiniJSON and SetDictionary, the path a
        // save takes when it is loaded.
        string json = JsonUtility.ToJson(s);
        Status back = new Status();
        back.SetDictionary((IDictionary)Json.Deserialize(json));
        // Comparing the whole re-serialized string catches any field that SetDictionary leaves
        // unread, beyond the few fields checked one by one below.
        Assert.Equal(json, JsonUtility.ToJson(back));
        Assert.Equal(26, back.GetHp());
        Assert.Equal(270, back.rotate);
        Assert.Equal(new Vector3(3f, 0f, 7f), back.GetVector3());

        ItemStatus i = new ItemStatus();
        i.itemType = DungeonObjectBuilder.Scroll;
        i.x = 4;
        i.z = 9;
        string ijson = JsonUtility.ToJson(i);
        ItemStatus iback = new ItemStatus();
        iback.SetDictionary((IDictionary)Json.Deserialize(ijson));
        Assert.Equal(ijson, JsonUtility.ToJson(iback));
    }

    [Fact]
    public void AStar_GoesAroundAWall_AndReturnsEmptyWithoutAPath()
    {
        // field[x, y]; column x = 2 is a wall except at y = 4.
        int[,] field = new int[5, 5];
        for (int x = 0; x < 5; x++)
            for (int y = 0; y < 5; y++)
                field[x, y] = (x == 2 && y != 4) ? DungeonBuilder.DungeonNone : DungeonBuilder.DungeonField;

        // AStar is a component, so it needs a GameObject to live on.
        AStar astar = new GameObject("astar").AddComponent<AStar>();
        astar.SetField(field, 5, 5);
        List<Point> path = astar.GetPath(new Point(0, 0), new Point(4, 0));

        // Shortest: up 4, across 4, down 4; start left out, end included, 4-neighbour steps.
        Assert.Equal(12, path.Count);
        Point prev = new Point(0, 0);
        foreach (Point p in path)
        {
            // Measuring from the start proves that the first step leaves (0,0), that every step
            // moves exactly one cell along one axis, and that no diagonals occur.
            Assert.Equal(1, Math.Abs(p.X - prev.X) + Math.Abs(p.Y - prev.Y));
            // The test expects walkable cells to be positive and the wall not, so no step may land
            // in column 2 below y = 4.
            Assert.True(field[p.X, p.Y] > 0);
            prev = p;
        }
        Assert.Equal(4, prev.X);
        Assert.Equal(0, prev.Y);

        // A neighbour is a path of one step.
        Assert.Single(astar.GetPath(new Point(0, 0), new Point(1, 0)));

        // Closing the only gap cuts the grid in two, and the answer must then be an empty list
        // rather than null.
        field[2, 4] = DungeonBuilder.DungeonNone;
        Assert.Empty(astar.GetPath(new Point(0, 0), new Point(4, 0)));
    }

    /// <summary>
    /// Reads Data/&lt;name&gt;.json from beside the test binary into a TextAsset, the form in which
    /// GameData receives its tables.
    /// </summary>
    static TextAsset Table(string name)
    {
        return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", name + ".json")));
    }

    [Fact]
    public void GameData_ReadsTheTables_WithEveryIdTheCodeUses()
    {
        Engine.Reset();
        // GameData is built inside a registered scene and fetched only after LoadScene, so it is
        // read after the scene has loaded, not straight after AddComponent.
        Engine.RegisterScene("tables", () =>
        {
            GameData d = new GameObject("GameData").AddComponent<GameData>();
            d.equipment = Table("equipment");
            d.item = Table("item");
            d.magic = Table("magic");
            d.skill = Table("skill");
        });
        Engine.LoadScene("tables");
        GameData data = UnityEngine.Object.FindObjectOfType<GameData>();

        // Items by the item_type under which HeroItemCell handles them.
        int[][] byType = {
            new[] { 1, 2, 42, 43, 48, 50, 52, 53, 54, 55, 56 },
            new[] { 11, 12, 13, 14, 15, 16 },
            new[] { 3, 4, 5, 17, 18, 19, 20, 21, 23, 24, 25, 26, 27 },
            new[] { 30, 31, 32, 33, 34, 35, 36, 37, 38, 39, 40, 41 },
        };
        // The row index is the expected item_type; for example, id 11 sits in row 1, so its
        // item_type must be 1.
        for (int t = 0; t < byType.Length; t++)
            foreach (int id in byType[t])
                Assert.Equal(t, data.GetItem(id).item_type);
        // No Lottery.ITEM value, cast to an int id, may name an entry in the item table.
        foreach (Lottery.ITEM shield in Enum.GetValues(typeof(Lottery.ITEM)))
            Assert.Null(data.GetItem((int)shield));

        // Floor items (DungeonObjectBuilder codes) map onto their items.
        Assert.Equal(52, data.GetItemForItemType(DungeonObjectBuilder.Coin_S).item_id);
        Assert.Equal(30, data.GetItemForItemType(DungeonObjectBuilder.Mg_Potion_S).item_id);
        Assert.Equal(35, data.GetItemForItemType(DungeonObjectBuilder.Fg_Potion_L).item_id);
        Assert.Equal(55, data.GetItemForItemType(DungeonObjectBuilder.Book).item_id);
        Assert.Equal(56, data.GetItemForItemType(DungeonObjectBuilder.Gem).item_id);
        // The scroll is checked only by its item_type, which is 2, the same row as ids 3 to 27.
        Assert.Equal(2, data.GetItemForItemType(DungeonObjectBuilder.Scroll).item_type);

        // Spells 1-16 in four kinds, with an MP cost; skills 1-18.
        for (int id = 1; id <= 16; id++)
        {
            // Spells come in blocks of four: for example, id 5 gives (5 - 1) / 4 = 1 and id 16
            // gives 3.
            Assert.Equal((id - 1) / 4, data.GetMagic(id).magic_type);
            Assert.True(data.GetMagic(id).a > 0);
        }
        // Skills come in blocks of six: ids 1-6 give type 0, ids 7-12 give type 1, and ids 13-18
        // give type 2.
        for (int id = 1; id <= 18; id++)
            Assert.Equal((id - 1) / 6, data.GetSkill(id).skill_type);

        // Every id range a chest draws from (TreasureBox: min inclusive, max exclusive) holds equipment.
        int[][] ranges = { new[] { 0, 3 }, new[] { 2, 5 }, new[] { 4, 8 }, new[] { 7, 20 } };
        // For the range {7, 20}, at least one entry with id 7 to 19 and an item_type no higher
        // than Accessory must exist.
        foreach (int[] r in ranges)
            Assert.Contains(data.GetEquipmentList(), e => e.item_id >= r[0] && e.item_id < r[1] && e.item_type <= (int)Equipment.ItemType.Accessory);
    }
}
