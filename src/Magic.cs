/*
 * Serializable data record for one magic entry, holding paired texts, numeric fields and a sprite
 * name.
 */
using UnityEngine;

[System.Serializable]
public class Magic
{

    public string name_j;
    public string name_u;
    public string desc_j;
    public string desc_u;
    public int magic_id;
    public int magic_type;
    public int a;
    public int cost;
    public string sprite_name;

}
