/*
 * Holds one piece of equipment as plain serializable fields and fills them from a parsed key/value
 * dictionary through SetDictionary. The shop and inventory cells read its names, descriptions,
 * sprite, stats and cost. HeroItemCell toggles e and compares item_type to manage what is
 * equipped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Equipment {

  public enum ItemType { Weapon, Helmet, Armer, Shield, Boot, Accessory }

  public bool e;
  public string name_j;
  public string name_u;
  public string desc_j;
  public string desc_u;
  public int item_id;
  public int item_type;
  public string sprite_name;
  public int attack;
  public int defense;
  public int speed;
  public int m_attack;
  public int m_defense;
  public int shield;
  public int am;
  public int ax;
  public int mam;
  public int max;
  public int dm;
  public int dx;
  public int mdm;
  public int mdx;
  public int sdm;
  public int sdx;
  public int sm;
  public int sx;
  public int cost;

  /// <summary>
  /// A missing key either throws from the indexer or yields null; the bool and numeric casts reject
  /// null, while the string casts pass it through as null.
  /// </summary>
  public void SetDictionary(IDictionary dic) {
    e = (bool)dic["e"];
    name_j = (string)dic["name_j"];
    name_u = (string)dic["name_u"];
    desc_j = (string)dic["desc_j"];
    desc_u = (string)dic["desc_u"];
    // Unboxing needs the exact boxed type, so numbers must arrive as boxed long before being
    // narrowed to int. A boxed int or double here throws InvalidCastException.
    item_id = (int)(long)dic["item_id"];
    item_type = (int)(long)dic["item_type"];
    sprite_name = (string)dic["sprite_name"];
    attack = (int)(long)dic["attack"];
    defense = (int)(long)dic["defense"];
    speed = (int)(long)dic["speed"];
    m_attack = (int)(long)dic["m_attack"];
    m_defense = (int)(long)dic["m_defense"];
    shield = (int)(long)dic["shield"];
    am = (int)(long)dic["am"];
    ax = (int)(long)dic["ax"];
    mam = (int)(long)dic["mam"];
    max = (int)(long)dic["max"];
    dm = (int)(long)dic["dm"];
    dx = (int)(long)dic["dx"];
    mdm = (int)(long)dic["mdm"];
    mdx = (int)(long)dic["mdx"];
    sdm = (int)(long)dic["sdm"];
    sdx = (int)(long)dic["sdx"];
    sm = (int)(long)dic["sm"];
    sx = (int)(long)dic[ "sx"];
    cost = (int)(long)dic["cost"];
  }
}
