using UnityEngine;
using Xunit;

// A floor item goes to the hero only while the bag has room (job 14: ItemObject.GetItem -> Hero.AddItem).
[Collection("engine")]
public class ItemObjectTests
{
    [Fact]
    public void FloorItem_IsTakenOnlyWhenTheHeroHasRoom()
    {
        Engine.Reset();
        Hero hero = null;
        ItemObject potion = null;
        // Floor0, so the hero starts without a GameManager.
        Engine.RegisterScene("Floor0", () =>
        {
            new GameObject("SaveData").AddComponent<SaveData>();
            GameData data = new GameObject("GameData").AddComponent<GameData>();
            data.item = new TextAsset("[{\"name_j\":\"\",\"name_u\":\"Potion\",\"desc_j\":\"\",\"desc_u\":\"\",\"item_id\":33,\"item_type\":3,\"sprite_name\":\"\",\"cost\":10}]");
            data.equipment = data.magic = data.skill = new TextAsset("[]");
            GameObject h = new GameObject("Hero");
            h.AddComponent<Animation>();
            hero = h.AddComponent<Hero>();
            potion = new GameObject("Potion").AddComponent<ItemObject>();
            potion.itemType = DungeonObjectBuilder.Fg_Potion_S;
        });
        Engine.LoadScene("Floor0");
        Engine.Step();

        for (int i = 0; i < 30; i++) hero.haveItems.Add(new Item());
        potion.GetItem();
        Engine.Step();
        Assert.True(potion != null);
        Assert.Equal(30, hero.haveItems.Count);

        hero.haveItems.RemoveAt(0);
        potion.GetItem();
        Engine.Step();
        Assert.True(potion == null);
        Assert.Equal(33, hero.haveItems[0].item_id);
        Assert.Equal(30, hero.haveItems.Count);
    }
}
