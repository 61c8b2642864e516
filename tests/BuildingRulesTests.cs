/*
 * Checks three game rules without the host's commands: where DungeonBuilder puts walls, corners,
 * stairs and floors around a small room, how Dialog hides itself and sends a click to the callback
 * of its latest ShowDialog, and LevelManager's level, monster experience and monster attack
 * formulas. The first two classes call Engine.Reset and share the "engine" collection, so they run
 * one at a time on the static engine. The level tests call only static LevelManager methods and
 * join no collection.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class DungeonBuilderRulesTests
{
    [Fact]
    public void SmallRoomGetsWallsOnOpenSidesCornersWhereTheyMeetAndStairsOnItsCell()
    {
        Engine.Reset();
        DungeonBuilder builder = new GameObject("builder").AddComponent<DungeonBuilder>();
        GameObject wall = Engine.Prefab(new GameObject("wall"));
        builder.floorPrefabs = new[] { Engine.Prefab(new GameObject("floor")) };
        builder.wallPrefabs = new[] { wall };
        // Both wall lists hold the one "wall" prefab, so whichever wall kind the builder picks for
        // a side, Cells("wall") counts it.
        builder.wall_2_Prefabs = new[] { wall };
        builder.cornerPrefabs = new[] { Engine.Prefab(new GameObject("corner")) };
        builder.archPrefab = Engine.Prefab(new GameObject("arch"));
        builder.stairsPrefab = Engine.Prefab(new GameObject("stairs"));

        // A 2 x 2 room in the middle of a 5 x 5 grid, the stairs on cell (2, 2).
        int[,] field = new int[5, 5];
        // The grid is indexed [x, z], and every cell left at 0 is outside the room, so a side
        // facing one is open. Cell (1,1), for example, has its -x and -z sides open: that gives
        // walls at (-1,0,1) and (1,0,-1), and where those sides meet, the corner at (0,0,0).
        field[1, 1] = DungeonBuilder.DungeonField;
        field[2, 1] = DungeonBuilder.DungeonField;
        field[1, 2] = DungeonBuilder.DungeonField;
        field[2, 2] = DungeonBuilder.DungeonStairs;
        builder.Build(field, 5, 5);

        List<Transform> built = new List<Transform>();
        for (int i = 0; i < builder.transform.childCount; i++)
        {
            built.Add(builder.transform.GetChild(i));
        }
        // Matches by name prefix, so instance names with a suffix still count. Positions are
        // written in the invariant culture and sorted ordinally, so the expected arrays hold
        // whatever the build order or locale.
        string[] Cells(string name) => built.Where(t => t.gameObject.name.StartsWith(name))
            .Select(t => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", t.position.x, t.position.y, t.position.z))
            .OrderBy(s => s, System.StringComparer.Ordinal).ToArray();

        // Two units out from each open side of each cell.
        Assert.Equal(new[] { "-1,0,1", "-1,0,2", "1,0,-1", "1,0,4", "2,0,-1", "2,0,4", "4,0,1", "4,0,2" }, Cells("wall"));
        // One corner diagonally out from each cell with two adjacent open sides, turned toward them.
        Assert.Equal(new[] { "0,0,0", "0,0,3", "3,0,0", "3,0,3" }, Cells("corner"));
        // This corner comes from cell (2,2), whose +x and +z sides are both open.
        Transform cornerRightFront = built.Single(t => t.gameObject.name.StartsWith("corner") && t.position.x == 3 && t.position.z == 3);
        Assert.Equal(180f, cornerRightFront.eulerAngles.y);
        // The stairs stand on their cell, which gets no floor tile.
        Assert.Equal(new[] { "1.75,1,2.5" }, Cells("stairs"));
        // Cell (2,2) holds DungeonStairs and gets no floor, while the plain room cell (1,1) does.
        Assert.DoesNotContain("2,0,2", Cells("floor"));
        Assert.Contains("1,0,1", Cells("floor"));
    }
}

[Collection("engine")]
public class DialogRulesTests
{
    [Fact]
    public void DialogHidesAndReportsTheClickedButtonToTheLatestCaller()
    {
        Engine.Reset();
        Dialog dialog = new GameObject("dialog").AddComponent<Dialog>();
        // Each button's click calls the matching handler of this dialog.
        dialog.button_C = MakeButton(dialog, dialog.OnClickC);
        dialog.button_L = MakeButton(dialog, dialog.OnClickL);
        dialog.button_R = MakeButton(dialog, dialog.OnClickR);

        List<Dialog.ClickResult> first = new List<Dialog.ClickResult>();
        dialog.ShowDialog(r => first.Add(r));
        Assert.True(dialog.gameObject.activeSelf);
        dialog.button_R.onClick.Invoke();
        Assert.Equal(new[] { Dialog.ClickResult.R_Clicked }, first);
        Assert.False(dialog.gameObject.activeSelf);

        List<Dialog.ClickResult> second = new List<Dialog.ClickResult>();
        // This second ShowDialog replaces the callback, so the L click and the direct OnClickClose
        // both go to second, while first keeps its single R result.
        dialog.ShowDialog(r => second.Add(r));
        dialog.button_L.onClick.Invoke();
        dialog.ShowDialog(r => second.Add(r));
        dialog.OnClickClose();
        Assert.Equal(new[] { Dialog.ClickResult.L_Clicked, Dialog.ClickResult.CloseClicked }, second);
        Assert.Single(first);
        Assert.False(dialog.gameObject.activeSelf);
    }

    static Button MakeButton(Dialog dialog, UnityEngine.Events.UnityAction onClick)
    {
        GameObject go = new GameObject("button");
        go.transform.parent = dialog.transform;
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }
}

public class LevelManagerRulesTests
{
    [Fact]
    public void LevelIsTheFirstThresholdAboveTheExperience()
    {
        // Experience 9 is below level 2's threshold of 10, and 39 is below level 3's 40, so each
        // stays a level lower; 10,000,000 shows the level stops at 100.
        Assert.Equal(1, LevelManager.GetLevel(0));
        Assert.Equal(1, LevelManager.GetLevel(9));
        Assert.Equal(2, LevelManager.GetLevel(10));
        Assert.Equal(2, LevelManager.GetLevel(39));
        Assert.Equal(3, LevelManager.GetLevel(40));
        Assert.Equal(100, LevelManager.GetLevel(10000000));
    }

    [Fact]
    public void MonsterExperienceIsTheFloorsThresholdGapOverItsDivisor()
    {
        Assert.Equal(2, LevelManager.GetMonsterEX(1));
        Assert.Equal(40, LevelManager.GetMonsterEX(5));
        Assert.Equal(784, LevelManager.GetMonsterEX(25));
        Assert.Equal(1, LevelManager.GetMonsterEX(100));
    }

    [Fact]
    public void MonsterStrengthGrowsWithDifficulty()
    {
        // At floor 17 each step up in difficulty adds 14: 70 on Easy, 84 on Nomal and 98 on Hard.
        Assert.Equal(70, LevelManager.MonsterAttackCriterion(17, SaveData.Difficulty.Easy));
        Assert.Equal(84, LevelManager.MonsterAttackCriterion(17, SaveData.Difficulty.Nomal));
        Assert.Equal(98, LevelManager.MonsterAttackCriterion(17, SaveData.Difficulty.Hard));
    }
}
