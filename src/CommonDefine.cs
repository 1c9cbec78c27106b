/*
 * Declares shared enums with explicit integer values: room kind, time of day, result rate, feed
 * kind and a momentary animation.
 */
using UnityEngine;

public enum RoomType
{
    RoomTypeNormal = 0,
    RoomTypeSweet = 1,
}

public enum DayType
{
    DayTypeMorning = 0,
    DayTypeEvening = 1,
    DayTypeNight = 2,
}

public enum ResultItemRate
{
    High = 0,
    Middle = 1,
    Low = 2,
    None = 3,
}

public enum FeedType
{
    FeedTypeWhiteCarrot = 0,
    FeedTypeRedCarrot = 1,
    FeedTypeGreenCarrot = 2,
    FeedTypeBlueCarrot = 3,
    FeedTypeEvolution = 4,
    /// <summary>
    /// Each debug feed value is its normal counterpart plus five, e.g. red carrot 1 and its debug
    /// twin 6.
    /// </summary>
    FeedTypeWhiteCarrot_ForDebug = 5,
    FeedTypeRedCarrot_ForDebug = 6,
    FeedTypeGreenCarrot_ForDebug = 7,
    FeedTypeBlueCarrot_ForDebug = 8,
    FeedTypeEvolution_ForDebug = 9,
}

public enum MoffunMomentAnimation
{
    None = 0,
    Angry = 1,
    Happy = 2,
    Mog = 3,
}
