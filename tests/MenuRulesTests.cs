using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Rules of the menus (issue 4): the crystal return and what the lists show. The scenes are the
// host's, so the lists are wired as the game plays them.
[Collection("engine")]
public class MenuRulesTests
{
    static void Load(string scene)
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene(scene);
        for (int i = 0; i < 5; i++) Engine.Step();
    }

    /// <summary>
    /// The first Text of each cell is its name.
    /// </summary>
    static List<string> Names(Transform content)
    {
        List<string> names = new List<string>();
        for (int i = 0; i < content.childCount; i++)
        {
            names.Add(content.GetChild(i).GetComponentInChildren<Text>().text);
        }
        return names;
    }

    [Fact]
    public void ReturnDialog_TooFewCrystalsOnlySaysSo_EnoughSpendsThemAndGoesToTown()
    {
        Load("Game");
        GameMenuScrollView scroll = Object.FindObjectOfType<GameMenuScrollView>();
        Hero hero = Object.FindObjectOfType<Hero>();
        SaveData save = Object.FindObjectOfType<SaveData>();
        int count = scroll.GetUseCrystalCount();

        hero.AddCrystal(count - 1 - hero.GetCrystal());
        scroll.ShowReturnDialog();
        Assert.True(scroll.IsVisible());
        Assert.False(scroll.dialog.button_L.gameObject.activeSelf);
        scroll.dialog.OnClickC();
        Assert.Equal(count - 1, hero.GetCrystal());
        Assert.False(save.HasReturn());

        hero.AddCrystal(1);
        scroll.ShowReturnDialog();
        scroll.dialog.OnClickL();
        Assert.Equal(0, hero.GetCrystal());
        for (int i = 0; i < 90 && SceneManager.GetActiveScene().name != "Floor0"; i++) Engine.Step();
        Assert.Equal("Floor0", SceneManager.GetActiveScene().name);
        Assert.Equal(0, save.GetGem());
    }

    [Fact]
    public void GameMenuLists_ShowTheOwnedSpells_ThenTheBagInPlaceOfThem()
    {
        Load("Game");
        GameMenuScrollView scroll = Object.FindObjectOfType<GameMenuScrollView>();
        GameData data = Object.FindObjectOfType<GameData>();
        SaveData save = Object.FindObjectOfType<SaveData>();
        Hero hero = Object.FindObjectOfType<Hero>();
        save.BuyMagic(2);
        save.BuyMagic(7);

        scroll.ShowHeroMagic();
        Assert.Equal(new[] { data.GetMagic(2).name_u, data.GetMagic(7).name_u }, Names(scroll.content));

        hero.GetItems().Clear();
        hero.GetEquipment().Clear();
        hero.AddItem(data.GetItem(3));
        hero.AddEquipment(data.GetEquipmentList()[0]);
        scroll.ShowHeroItem();
        Engine.Step();
        Assert.Equal(new[] { data.GetItem(3).name_u, data.GetEquipmentList()[0].name_u }, Names(scroll.content));
    }

    [Fact]
    public void TitleLists_ShowWhatIsNotOwnedAndWhatIsCarried_AndRedrawAfterAChange()
    {
        Load("Floor0");
        TitleMenuScrollView scroll = Object.FindObjectOfType<TitleMenuScrollView>();
        GameData data = Object.FindObjectOfType<GameData>();
        SaveData save = Object.FindObjectOfType<SaveData>();
        Hero hero = Object.FindObjectOfType<Hero>();
        save.BuySkill(1);
        save.BuyMagic(1);

        scroll.ShowSkill(false);
        List<string> expected = data.GetSkillList().Where(s => s.skill_id != 1).Select(s => s.name_u)
            .Concat(data.GetMagicList().Where(m => m.magic_id != 1).Select(m => m.name_u)).ToList();
        Assert.Equal(expected, Names(scroll.content));

        // Buying spell 2 with books saves it and takes it off the list.
        Magic magic = data.GetMagic(2);
        hero.AddBook(magic.cost);
        scroll.content.GetChild(expected.IndexOf(magic.name_u)).GetComponent<SkillCell>().OnClickBuy();
        Engine.Step();
        Assert.True(save.HasMagic2());
        Assert.Equal(0, hero.GetBook());
        Assert.Equal(expected.Where(n => n != magic.name_u), Names(scroll.content));

        // The carried things are listed; deleting one redraws the list without it.
        hero.AddItem(data.GetItem(3));
        scroll.ShowItems(false);
        Engine.Step();
        Assert.Equal(new[] { data.GetItem(3).name_u }, Names(scroll.content));
        scroll.content.GetChild(0).GetComponent<HeroItemCell>().OnClickUse();
        scroll.dialog.OnClickL();
        Engine.Step();
        Assert.Empty(hero.GetItems());
        Assert.Equal(0, scroll.content.childCount);
    }
}
