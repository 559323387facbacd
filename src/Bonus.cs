/*
 * Serializable bonus data holding its images, id, BonusType and targeting flags, so it can be
 * edited in the Unity inspector; Use is an empty virtual hook.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Bonus
{
    public Image bonusSprite;
    public Image background;
    public int BonusId=0;

    /// <summary>
    /// The order of these values matters wherever the enum is cast to int, as Bonus1.Use does when
    /// it fills a BonusTapEvent.
    /// </summary>
    public enum BonusType
    {
        LargeBall,
        SmallBall,
        LargePlayer,
        SmallPlayer,
        LargeGates,
        SmallGates,
        Injured,
        HeavyBall,
        Bounce,
        AddTime,
        Freezed,
        MoveReverse,
        Clone,
        Mixed,
        PowerKick,
        SpeedIncrease,
        SpeedDecrease,
        JumpIncrease,
        JumpDecrease
    }

    public bool isGlobal;
    public bool toEnemy;
    public bool toTimer;
    public bool toBall;
    public bool isLegendary;
    public BonusType type;

    public virtual void Use()
    {
    }
}
