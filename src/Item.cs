/*
 * Serializable record of one item's texts, ids, sprite and cost, which SetDictionary fills field
 * by field from a keyed dictionary.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Item
{
    public string name_j;
    public string name_u;
    public string desc_j;
    public string desc_u;
    public int item_id;
    public int item_type;
    public string sprite_name;
    public int cost;

    public void SetDictionary(System.Collections.IDictionary dic)
    {
        name_j = (string)dic["name_j"];
        name_u = (string)dic["name_u"];
        desc_j = (string)dic["desc_j"];
        desc_u = (string)dic["desc_u"];
        // Numbers arrive boxed as long, so each is unboxed to long first; a direct int cast would
        // throw InvalidCastException.
        item_id = (int)(long)dic["item_id"];
        item_type = (int)(long)dic["item_type"];
        sprite_name = (string)dic["sprite_name"];
        cost = (int)(long)dic["cost"];
    }

}
