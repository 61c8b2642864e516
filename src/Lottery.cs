/// <summary>
/// Ids that a chest never gives as an item. They lie clear of every item id in Data/item.json.
/// </summary>
public class Lottery
{
    public enum ITEM
    {
        ITEM_SHIELD_PANIC = 201,
        ITEM_SHIELD_POISON = 202,
        ITEM_SHIELD_SEAL = 203,
        ITEM_SHIELD_SLEEP = 204,
        ITEM_SHIELD_STUN = 205,
    }
}
