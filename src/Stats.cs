/*
 * Holds one character's values, which Card reads to fill its widget; copyStats overwrites all nine
 * fields with those of another Stats.
 */
using UnityEngine;

/// <summary>
/// A character's stats, on every roster entry and every card.
/// </summary>
public class Stats : MonoBehaviour
{
    public string Name;
    public Sprite avatar;
    public int health;
    public float range;
    public float movSpeed;
    public int dmg;
    /// <summary>
    /// Card treats ids above 7 as locked until the saved uCard&lt;id&gt; value is 1.
    /// </summary>
    public int id;
    public int price;
    public int level = 1;

    public void copyStats(Stats other)
    {
        Name = other.Name;
        avatar = other.avatar;
        health = other.health;
        range = other.range;
        movSpeed = other.movSpeed;
        dmg = other.dmg;
        id = other.id;
        price = other.price;
        level = other.level;
    }
}
