/*
 * Static tuning tables and formulas for scoring, stars, super-bubble upgrades and per-level player
 * stats. Most lists are read by index with a player or upgrade level, and the accessors do no
 * bounds check, so a level past a list's end throws ArgumentOutOfRangeException. The lists have
 * different lengths, so the highest usable level depends on which table is read.
 */
using UnityEngine;
using System.Collections.Generic;

public static class XPLevels {
    /// <summary>
    /// Fractions of the three-star score that set the one- and two-star thresholds in StarsEarned.
    /// </summary>
    public static readonly float oneStarsPointsMult = 0.68f;
    public static readonly float twoStarsPointsMult = 0.86f;
    
    public static readonly float pointsForBubblePop = 10f;
    public static readonly float pointsForBubbleDrop = 15f;
    public static readonly float pointsForRemainingFish = 20f;
    
    /// <summary>
    /// Three-star score per level index; the 0 at index 0 means any positive score there earns
    /// three stars.
    /// </summary>
    public static List<int> threeStarsPoints = new List<int> {
        0,
        50000, 
        50000, 
        50000, 
        50000, 
        50000,
        50000,
        50000,
        50000,
        50000,
        50000
    };

    /// <summary>
    /// Upgrade durations in seconds, indexed first by power in the order size, time, strength,
    /// potato and then by upgrade level; index 0 is always zero, so level 0 has no wait.
    /// </summary>
    public static List<List <int>> superBubLevelUpgradeTime = new List<List<int>> { 
        //  size
        new List<int> {
            // With 60 and 1200 here, going from level 1 to level 2 of size takes 20 times as long
            // as reaching level 1.
            0, 
            60, //  1 minute
            1200, //  20 minutes
            72000, //  20 hours
            216000 //  2.5 days
        },
        
        //  time
        new List<int> {
            0, 
            14400, //  4 hours
            72000, //  20 hours
            144000, //  40 hours
            432000 //  5 days
        },
        
        //  strength
        new List<int> {
            0, 
            28800, //  8 hours
            144000, //  40 hours
            216000, //  2.5 days
            504000 //  140 hours
        },
        
        //  potato
        new List<int> {
            0, 
            72000, //  20 hours
            216000, //  2.5 days
            432000, //  5 days
            576000 //  160 hours
        }
    };

    /// <summary>
    /// Power granted per upgrade level, with the same row and column order as the time table above.
    /// </summary>
    public static List<List <int>> superBubLevelUpgradePower = new List<List<int>> { 
        //  size
        new List<int> {
            0,
            4,
            7,
            8,
            8
        },
        
        //  time
        new List<int> {
            0,
            7,
            9,
            11,
            13
        },
        
        //  strength
        new List<int> {
            0,
            7,
            9,
            11,
            13
        },
        
        //  potato
        new List<int> {
            0,
            7,
            9,
            11,
            13
        }
    };
    
    /// <summary>
    /// Display names in the same order as the rows of the two super-bubble tables.
    /// </summary>
    public static List<string> superBubPowerName = new List<string> { 
        "Size", 
        "Speed", 
        "Strength", 
        "Potato" 
    };
    
    /// <summary>
    /// Prediction length per player level; the first and last values repeat, so levels 0 and 1
    /// share a value, as do the two highest indexes.
    /// </summary>
    public static List<float> predictionLengthValues = new List<float> {
        24,
        24,
        25,
        26,
        27,
        28,
        29,
        30,
        31,
        32,
        33,
        34,
        35,
        36,
        37,
        38,
        39,
        40,
        41,
        42,
        43,
        44,
        45,
        46,
        47,
        48,
        49,
        50,
        51,
        52,
        53,
        54,
        55,
        56,
        57,
        58,
        59,
        60,
        61,
        62,
        63,
        64,
        65,
        66,
        67,
        68,
        69,
        70,
        71,
        72,
        73,
        74,
        74
    };
    
    /// <summary>
    /// Raw launch force per level; MaxLaunchForceDisplayValue squares it for display.
    /// </summary>
    public static List<float> maxLaunchForceValues = new List<float> {
        99,
        100,
        101,
        102,
        103,
        104,
        105,
        106,
        107,
        108,
        109,
        110,
        111,
        112,
        113,
        114,
        115,
        116,
        117,
        118,
        119,
        120,
        121,
        122,
        123,
        124,
        125,
        126,
        127,
        128,
        129,
        130,
        131,
        132,
        133,
        134,
        135,
        136,
        137,
        138,
        139,
        140,
        140
    };
    
    /// <summary>
    /// Recruitment multiplier per level, rising by 0.01, then 0.005, then 0.0025 per level and
    /// stopping at 1.2.
    /// </summary>
    public static List<float> recruitmentValues = new List<float> {
        0.99f,
        1f,
        1.01f,
        1.02f,
        1.03f,
        1.04f,
        1.05f,
        1.06f,
        1.07f,
        1.08f,
        1.09f,
        1.1f,
        1.105f,
        1.11f,
        1.115f,
        1.12f,
        1.125f,
        1.13f,
        1.135f,
        1.14f,
        1.145f,
        1.15f,
        1.1525f,
        1.155f,
        1.1575f,
        1.16f,
        1.1625f,
        1.165f,
        1.1675f,
        1.17f,
        1.1725f,
        1.175f,
        1.1775f,
        1.18f,
        1.1825f,
        1.185f,
        1.1875f,
        1.19f,
        1.1925f,
        1.195f,
        1.1975f,
        1.2f,
        1.2f
    };
    
    public static List<float> fishEnergyValues = new List<float> {
        29,
        30,
        31,
        32,
        33,
        34,
        35,
        36,
        37,
        38,
        39,
        40,
        41,
        42,
        43,
        44,
        45,
        46,
        47,
        48,
        49,
        50,
        51,
        52,
        53,
        54,
        55,
        56,
        57,
        58,
        59,
        60,
        61,
        62,
        63,
        64,
        65,
        66,
        67,
        68,
        69
    };
    
    /// <summary>
    /// XP needed per level index; the first four entries are zero, so those levels need no XP.
    /// </summary>
    public static List<int> xpToLevels = new List<int> {
        0,
        0,
        0,
        0,
        5200,
        11204,
        18013,
        25629,
        34053,
        43286,
        53330,
        64186,
        75856,
        88341,
        101642,
        115761,
        130699,
        146458,
        163039,
        180443,
        198672,
        217727,
        237610,
        258322,
        279864,
        302238,
        325445,
        349487,
        374365,
        400080,
        426634,
        454028,
        482264,
        511343,
        541266,
        572035,
        603651,
        636116,
        669431,
        703597,
        738616,
        774489,
        811218,
        848804,
        887248,
        926552,
        966717,
        1007745,
        1049637,
        1092394,
        1136018,
        1180510,
        1225872,
        1272105,
        1319210,
        1367189,
        1416043,
        1465774,
        1516383,
        1567871,
        1620240,
        1673491,
        1727626,
        1782646
    };
    
    /// <summary>
    /// Upgrade durations in seconds per level index; the first four are zero, index 4 is 1440
    /// seconds, and later rows give hours times 3600, so 4 hours is 14400.
    /// </summary>
    public static List<float> levelUpgradeTimes = new List<float> {
        0.0f,
        0.0f,
        0.0f,
        0.0f,
        1440,
        (60*60)*4, //  4 hours
        (60*60)*8, //  8 hours
        (60*60)*12, //  12 hours
        (60*60)*16, //  16 hours
        (60*60)*20, //  20 hours
        (60*60)*24, //  24 hours
        (60*60)*28, //  28 hours
        (60*60)*32, //  32 hours
        (60*60)*36, //  36 hours
        (60*60)*40, //  40 hours
        (60*60)*44, //  44 hours
        (60*60)*48, //  48 hours
        (60*60)*52, //  52 hours
        (60*60)*56, //  56 hours
        (60*60)*60, //  60 hours
        (60*60)*64, //  64 hours
        (60*60)*68, //  68 hours
        (60*60)*72, //  72 hours
        (60*60)*76, //  76 hours
        (60*60)*80, //  80 hours
        (60*60)*88, //  88 hours
        (60*60)*96, //  96 hours
        (60*60)*104, //  104 hours
        (60*60)*112, //  112 hours
        (60*60)*120, //  120 hours
        (60*60)*132, //  132 hours
        (60*60)*144, //  144 hours
        (60*60)*156, //  156 hours
        (60*60)*164, //  164 hours
        (60*60)*176, //  176 hours
        (60*60)*188, //  188 hours
        (60*60)*200, //  200 hours
        (60*60)*216, //  216 hours
        (60*60)*232, //  232 hours
        (60*60)*248, //  248 hours
        (60*60)*256, //  256 hours
        (60*60)*272, //  272 hours
        (60*60)*288, //  288 hours
        (60*60)*304 //  304 hours
    };
    
    public static float RecruitmentValue (int level) {
        return recruitmentValues[level];
    }
    
    public static float MaxLaunchForceDisplayValue (int level) {
        // Squares the raw force and divides by 100 before rounding: 100 shows as 100, 140 as 196,
        // and 99 gives 98.01, shown as 98.
        return Mathf.Round(maxLaunchForceValues[level]*maxLaunchForceValues[level]/100);
    }
    
    public static float PredictionLengthValue (int level) {
        return predictionLengthValues[level];
    }

    public static float MaxFishEnergy (int level) {
        return fishEnergyValues[level];
    }

    public static float XPMult (int level) {
        // Adds 0.25 percent per level: level 4 gives 1.01 and level 40 gives 1.1.
        return 1+(0.0025f*level);
    }

    /// <summary>
    /// Each threshold must be strictly exceeded: with a three-star score of 50000, 50001 earns 3,
    /// exactly 50000 earns 2, above 43000 earns 2, above 34000 earns 1, and 34000 or less earns 0.
    /// </summary>
    public static int StarsEarned (int level, int points) {
        if (points > threeStarsPoints[level]) {
            return 3;
        }
        else if (points > threeStarsPoints[level]*twoStarsPointsMult) {
            return 2;
        }
        else if (points > threeStarsPoints[level]*oneStarsPointsMult) {
            return 1;
        }
        else {
            return 0;
        }
    }
}
