using UnityEngine;
using Xunit;

// Rules of the menus (issue 4): the crystal return with too few crystals, a branch no job takes.
// The scene is the host's, so the menu is wired as the game plays it.
[Collection("engine")]
public class MenuRulesTests
{
    [Fact]
    public void ReturnDialog_TooFewCrystalsOnlySaysSo()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadScene("Game");
        for (int i = 0; i < 5; i++) Engine.Step();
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
    }
}
