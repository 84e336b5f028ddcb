using System;


public enum CloudRegionCode
{
    eu,       // 0 EUROPE (Netherlands)
    us,       // 1 USA East (Virginia)
    asia,     // 2 ASIA (Singapore)
    jp,       // 3 JAPAN (Tokyo)
    /// <summary>
    /// Values are explicit, so au stays 5 and none stays 4 despite the declaration order.
    /// </summary>
    au = 5,   // 5 AUSTRALIA (Melbourne)
    none = 4, // 4
}

[Flags]
public enum CloudRegionFlag
{
    eu = 0x1,
    us = 0x2,
    asia = 0x4,
    jp = 0x8,
    au = 0x10,
}
