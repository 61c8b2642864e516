using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 1-10: the start and the town, played through the host with the commands a player types.
/// </summary>
[Collection("engine")]
public class TownJobsTests : JobTest
{
    SaveData Save
    {
        get { return session.Find<SaveData>(); }
    }

    Hero Hero
    {
        get { return session.Find<Hero>(); }
    }

    /// <summary>
    /// Writes what the test put in the save and starts the game again on it.
    /// </summary>
    void Restart()
    {
        PlayerPrefs.Save();
        Start();
    }

    [Fact]
    public void Job01_OpeningAppliesTheSoundSettingsAndHandsOverToTheTownAfterASecond()
    {
        Start();
        Assert.Equal("Floor0", session.Scene);
        // The session lets the town run 2.9 s (2.5 s and 12 waiting frames); the rest is the opening.
        Assert.InRange(Time.fixedTime - 2.9f, 0.9f, 1.2f);
        Assert.Contains("sound: Opening", session.View());

        Save.SetGameBGM(false);
        Save.SetGameSE(false);
        Restart();
        string view = Play("click items");
        Assert.DoesNotContain("sound:", view);
    }

    [Fact]
    public void Job02_ArrowsStepAndRepeat_SwipesAndTouchStep_BlockedCellsDoNothing()
    {
        Start();
        Play("click No", "up");
        Assert.Equal(new Vector3(3, 0, 2), Hero.GetMoveTarget());
        Play("hold left 1");
        // (2,2), (1,2), (0,2): then the edge of the town.
        Assert.Equal(new Vector3(0, 0, 2), Hero.GetMoveTarget());

        Save.SetUseArrow(false);
        Restart();
        Play("swipe right", "touch");
        Assert.Equal(new Vector3(5, 0, 1), Hero.GetMoveTarget());
        // (6,1) is blocked.
        Play("touch");
        Assert.Equal(new Vector3(5, 0, 1), Hero.GetMoveTarget());

        // To (2,0) facing left; a swipe down off the town turns nothing. A tap that comes up a
        // few pixels off then steps forward, not down.
        Play("swipe left", "swipe left", "swipe down", "swipe left", "swipe down");
        Assert.Equal(new Vector3(2, 0, 0), Hero.GetMoveTarget());
        session.Swipe(new Vector3(5, 2, 0));
        Assert.Equal(new Vector3(1, 0, 0), Hero.GetMoveTarget());
    }

    [Fact]
    public void Job03_WizardTellsTheNextTipAndSavesTheCounter()
    {
        Start();
        Save.SetTips(3);
        Restart();
        // The wizard stands at (5,4); the third step up faces it.
        string view = Play("right", "right", "up", "up", "up");
        Assert.Contains("dialog: Wizard's tip 3", view);
        Assert.Equal(4, Save.GetTips());
        Assert.DoesNotContain("dialog:", Play("click Yes"));
    }

    [Fact]
    public void Job04_EntranceSavesCoinsAndItemsAndLoadsFloor1()
    {
        Start();
        Save.AddCoin(40);
        Restart();

        // What the hero holds now differs from the save until the entrance saves it.
        Play("click shop", "click Herb", "click close list");
        // Three steps up, then the entrance: the command runs on through the transition.
        Play("up", "up", "up", "up");
        Assert.Equal("Game", session.Scene);
        Assert.Equal(1, session.Find<GameManager>().Floor);
        Assert.Equal(20, Hero.GetCoin());
        Assert.Equal("Herb", Assert.Single(Hero.GetItems()).name_u);
    }

    [Fact]
    public void Job05_CarriedItemsAndEquipmentAreListed_TheTownOnlyOffersToDiscard()
    {
        Start();
        GameData data = session.Find<GameData>();
        Hero.AddEquipment(data.GetEquipmentList()[0]);
        Hero.AddItem(data.GetItem(50));
        Save.SaveHero(Hero);
        Restart();

        string view = Play("click items");
        Assert.Contains("1. Herb", view);
        Assert.Contains("2. Wooden Sword", view);
        Assert.Contains("dialog: Wooden Sword -- A weapon. -- [Discard] [Cancel]", Play("click Wooden Sword"));
        view = Play("click Discard");
        Assert.DoesNotContain("Wooden Sword", view);
        Assert.Empty(Hero.GetEquipment());
        Assert.Single(Hero.GetItems());
    }

    [Fact]
    public void Job06_ShopSellsForCoins_NotWithTooFewCoinsNorIntoAFullBag()
    {
        Start();
        Save.AddCoin(700);
        Restart();

        Play("click shop", "click Wooden Sword");
        Assert.Equal(600, Hero.GetCoin());
        Assert.Equal("Wooden Sword", Assert.Single(Hero.GetEquipment()).name_u);
        // Too few coins for the helmet.
        Play("click Dragon Helmet");
        Assert.Equal(600, Hero.GetCoin());
        for (int i = 0; i < 29; i++)
        {
            Play("click Herb");
        }
        Assert.Equal(20, Hero.GetCoin());
        // The bag holds 30 things: another herb is not sold, though the coins would do.
        string view = Play("click Herb");
        Assert.Equal(20, Hero.GetCoin());
        Assert.Contains("bag 30/30", view);
    }

    [Fact]
    public void Job07_SkillsSellForBooks_TheStoreAnswersUnpaid_RestoreShowsItsDialog()
    {
        Start();
        Save.AddBook(2);
        Restart();

        Play("click skills");
        string view = Play("click Attack +10%");
        Assert.True(Save.HasSkill1());
        Assert.Equal(0, Hero.GetBook());
        Assert.DoesNotContain("Attack +10%", view);

        view = Play("click close list", "click store", "click Defense +10%");
        Assert.Contains("OnPurchaseFailed", view);
        Assert.False(Save.HasSkill7());
        Assert.Contains("Defense +10% | Raises your defense by 10%. | $0.99", view);
        // Only a test's own call makes a purchase go through; Purchaser then grants the skill.
        UnityEngine.Purchasing.StoreStandIn.CompletePurchaseForTest(CompleteProject.Purchaser.Product_Skill_07);
        Assert.True(Save.HasSkill7());

        view = Play("click close list", "click restore");
        Assert.Contains("dialog: Restore purchases -- No purchases could be restored.", view);

        // Quitting in town keeps the books spent.
        Play("quit");
        Start();
        Assert.Equal(0, Hero.GetBook());
    }

    [Fact]
    public void Job08_TutorialsPlayEachMovieWithTheIndicatorAndEscapeCloses()
    {
        Start();
        Play("click No", "click tutorials");
        string[] videos = { "70vZ7uB6D5k", "oboni2_iU9M", "PRIAR5AbdXM", "puiT1c3O20g" };
        for (int i = 0; i < 4; i++)
        {
            string view = Play("click tutorial " + (i + 1));
            Assert.Contains("indicator: shown", view);
            Assert.Contains("movie: https://www.youtube.com/watch?v=" + videos[i], view);
            Assert.DoesNotContain("indicator 100%", view);
        }
        Assert.DoesNotContain("tutorials panel open", Play("key Escape"));
    }

    [Fact]
    public void Job09_WelcomeOpensTheTutorials_FifthVisitAsksForAReview_TheEndingBringsTheDifficultyTip()
    {
        Start();
        Assert.Contains("dialog: Welcome!", session.View());
        Assert.Contains("tutorials panel open", Play("click Yes"));

        // This was visit 1; three more make the next one the fifth.
        for (int i = 0; i < 3; i++)
        {
            Save.AddReview();
        }
        Save.ShowEnding();
        Restart();
        Assert.Contains("dialog: Enjoying the game?", session.View());
        Play("click Yes!");
        string view = Play("click OK");
        Assert.Contains("url: market://details?id=", view);
        Assert.Equal(500, Hero.GetCoin());

        Restart();
        Assert.Contains("hint: Difficulty", session.View());
    }

    [Fact]
    public void Job10_MailAdGives300CoinsOnce()
    {
        Start();
        // The mail button turns on when it finds an ad ready, 5 s after the town starts.
        Assert.Contains("mail,", Play("click No", "wait 3"));
        Assert.Contains("dialog: Mail", Play("click mail"));
        string view = Play("click Yes");
        Assert.Contains("ad: ", view);
        Assert.Equal(300, Hero.GetCoin());
        Assert.Contains("mail (off)", view);

        // Quitting in town keeps the coins won.
        Play("quit");
        Start();
        view = Play("wait 6");
        Assert.Contains("mail (off)", view);
        Assert.Equal(300, Hero.GetCoin());
    }
}
