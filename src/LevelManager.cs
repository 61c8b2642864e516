/// <summary>
/// Static balance tables with no instance state: an experience curve that maps total experience to
/// hero level, the experience a monster yields per floor, and monster attack, defense and speed
/// values per floor and difficulty. Floors 1 to 16 use hand-set stat values. From floor 17 a linear
/// formula built on a growth constant takes over, from floor 20 it is raised by a band multiplier,
/// and finally it is scaled by the difficulty factor. GetMonsterEX reads the same experience table
/// that GetLevel uses, so both depend on its order and length.
/// </summary>
public class LevelManager {

    /// <summary>
    /// Difficulty multipliers applied last by the three monster criterion methods; any difficulty
    /// other than Hard or Nomal leaves the value unscaled.
    /// </summary>
    private const float nomal = 1.2f;
    private const float hard = 1.4f;

    // 基本攻撃力の成長値
    private const int c_attack = 640;

    // 基本防御力の成長値
    private const int c_defense = 850;

    // 基本速さの成長値
    private const int c_speed = 600;

    /// <summary>
    /// Holds 100 ascending entries, indices 0 to 99; entry i is the total experience at which
    /// GetLevel starts returning i + 1, so 10 points give level 2 and 40 give level 3.
    /// </summary>
    public static readonly int[] experiencePoints
        = { 
                  0,      10,      40,      90,     200,     400,     700,    1100,     1500,    2000,
               2500,    3100,    3700,    4400,    5000,    6200,    7600,    9800,    12000,   15000, 
              18000,   23000,   30000,   38000,   46000,   56000,   66000,   80000,   100000,  120000, 
             150000,  180000,  210000,  250000,  300000,  350000,  400000,  450000,  500000,  550000, 
             600000,  650000,  700000,  750000,  800000,  850000,  900000,  950000, 1000000, 1050000,  
            1100000, 1150000, 1200000, 1300000, 1400000, 1500000, 1600000, 1700000, 1800000, 1900000, 
            2000000, 2100000, 2200000, 2300000, 2400000, 2500000, 2600000, 2700000, 2800000, 2900000,
            3000000, 3200000, 3400000, 3600000, 3800000, 4000000, 4200000, 4400000, 4600000, 4800000,
            5000000, 5200000, 5400000, 5600000, 5800000, 6000000, 6200000, 6400000, 6600000, 6800000,
            7000000, 7200000, 7400000, 7600000, 7800000, 8000000, 8500000, 9000000, 9900000,10000000};

    // モンスターを倒したときにもらえる経験値はlevelをX分割した値と等しい
    public static int GetMonsterEX(int floor)
    {
        // Floors 1 to 99 yield a share of the experience gap between levels floor and floor + 1.
        // Floor must be at least 1 because floor - 1 is used as an index, and floor 100 and above
        // get a flat 1.
        if( floor < experiencePoints.Length )
        {
            // Divisor bands: 4 below floor 4, 5 up to floor 7, 6 up to 11, 8 up to 15, 10 up to
            // 19, and 12.75 from floor 20 on.
            float zyouseichi = 12.75f;
            if ( floor < 4 )
            {
                zyouseichi = 4f;
            }
            else if( floor < 8 )
            {
                zyouseichi = 5f;
            }
            else if( floor < 12 )
            {
                zyouseichi = 6f;
            }
            else if( floor < 16 )
            {
                zyouseichi = 8f;
            }
            else if( floor < 20 )
            {
                zyouseichi = 10f;
            }

            // The int difference is divided as a float and truncated: floor 1 gives 10 / 4 = 2.5,
            // returned as 2; floor 5 gives (400 - 200) / 5 = 40; floor 20 gives (18000 - 15000) /
            // 12.75, about 235.3, returned as 235.
            return (int)((LevelManager.experiencePoints[floor] - LevelManager.experiencePoints[floor - 1]) / zyouseichi);
        }

        // もしもステージ数がexperiencePointsに設定されてる指定値より大きいとき
        return 1;
    }

    // 経験値から、勇者のレベルを算出
    public static int GetLevel(int experiencePoint)
    {
        // Scans for the first threshold above the given experience: 0 returns 1, 10 returns 2, a
        // negative value returns 0, and 10000000 or more falls through to 100.
        for (int i = 0; i < experiencePoints.Length; i++)
        {
            if (experiencePoint < experiencePoints[i]) 
            {
                return i;
            }
        }
        return 100;
    }

    // 階層によって数値変更モンスター攻撃力
    public static int MonsterAttackCriterion(int floor, SaveData.Difficulty d)
    {
        float t = 0f;
        
        // Floors 1 to 16 take fixed values; any other floor, including 0 or a negative one, goes
        // to the formula branch.
        if (floor == 1) {
            t = 5;
        } else if (floor == 2) {
            t = 6;
        } else if (floor == 3) {
            t = 7;
        } else if (floor == 4) {
            t = 8;
        } else if (floor == 5) {
            t = 10;
        } else if (floor == 6) {
            t = 12;
        } else if (floor == 7) {
            t = 14;
        } else if (floor == 8) {
            t = 17;
        } else if (floor == 9) {
            t = 20;
        } else if (floor == 10) {
            t = 23;
        } else if (floor == 11) {
            t = 26;
        } else if (floor == 12) {
            t = 31;
        } else if (floor == 13) {
            t = 36;
        } else if (floor == 14) {
            t = 42;
        } else if (floor == 15) {
            t = 49;
        } else if (floor == 16) {
            t = 56;
        }
        else
        {
            // Growth is c_attack times (floor - 6 + extra) percent. The extra term is 0 below
            // floor 40 and otherwise ((floor - 50) / 10) * 2, with integer division truncating
            // toward zero: -2 at floor 40, 0 for 41 to 59, 2 for 60 to 69, 4 for 70 to 79, up to
            // 10 at floor 100. Floor 17 gives 640 * 0.11, about 70.4.
            t = c_attack * ((floor - 6 + (floor < 40 ? 0 : ((floor - 50) / 10)*2) ) * 0.01f);

            // Bands are checked from the highest down, so each floor gets exactly one multiplier,
            // and floors 17 to 19 match none and keep the fractional value. The product is
            // truncated here: at floor 60, 640 * 0.56 = 358.4, times 1.12 is about 401.4, stored
            // as 401.
            if( floor >= 100 )
            {
                t = (int)(t * 1.26f);
            }
            else if (floor >= 90)
            {
                t = (int)(t * 1.235f);
            }
            else if (floor >= 85)
            {
                t = (int)(t * 1.21f);
            }
            else if( floor >= 80 )
            {
                t = (int)(t * 1.2f);
            }
            else if( floor >= 75 )
            {
                t = (int)(t * 1.18f);
            }
            else if( floor >= 70 )
            {
                t = (int)(t * 1.17f);
            }
            else if( floor >= 65 )
            {
                t = (int)(t * 1.14f);
            }
            else if( floor >= 60 )
            {
                t = (int)(t * 1.12f);
            }
            else if (floor >= 55)
            {
                t = (int)(t * 1.1f);
            }
            else if( floor >= 50 )
            {
                t = (int)(t * 1.08f);
            }
            else if( floor >= 45 )
            {
                t = (int)(t * 1.06f);
            }
            else if( floor >= 40 )
            {
                t = (int)(t * 1.04f);
            }
            else if( floor >= 35 )
            {
                t = (int)(t * 1.029f);
            }
            else if( floor >= 30 )
            {
                t = (int)(t * 1.022f);
            }
            else if( floor >= 25 )
            {
                t = (int)(t * 1.016f);
            }
            else if( floor >= 20 )
            {
                t = (int)(t * 1.01f);
            }
            
        }
        
        // Difficulty scaling truncates once more: floor 17 on Nomal gives 70.4 * 1.2, about 84.5,
        // returned as 84, and on Hard 70.4 * 1.4, about 98.6, returned as 98.
        if (d == SaveData.Difficulty.Hard)
        {
            return (int)(t * hard);
        }
        else if(d == SaveData.Difficulty.Nomal)
        {
            return (int)(t * nomal);
        }
        else
        {
            return (int)(t);
        }
    }

    // 階層によって数値変更モンスター防御力
    public static int MonsterDefenseCriterion(int floor, SaveData.Difficulty d)
    {
        float t = 0f;

        if (floor == 1)
        {
            t = 3;
        }
        else if (floor == 2)
        {
            t = 5;
        }
        else if (floor == 3)
        {
            t = 7;
        }
        else if (floor == 4)
        {
            t = 9;
        }
        else if (floor == 5)
        {
            t = 12;
        }
        else if (floor == 6)
        {
            t = 15;
        }
        else if (floor == 7)
        {
            t = 18;
        }
        else if (floor == 8)
        {
            t = 21;
        }
        else if (floor == 9)
        {
            t = 25;
        }
        else if (floor == 10)
        {
            t = 29;
        }
        else if (floor == 11)
        {
            t = 35;
        }
        else if (floor == 12)
        {
            t = 41;
        }
        else if (floor == 13)
        {
            t = 48;
        }
        else if (floor == 14)
        {
            t = 56;
        }
        else if (floor == 15)
        {
            t = 65;
        }
        else if (floor == 16)
        {
            t = 75;
        }
        else
        {
            // Follows the attack formula with c_defense and subtracts 4 before the band
            // multiplier; floor 17 gives 850 * 0.11 - 4 = 89.5, above the fixed 75 at floor 16.
            // The band multipliers here are smaller than the attack ones.
            t = c_defense * ((floor - 6 + (floor < 40 ? 0 : ((floor - 50) / 10) * 2)) * 0.01f) - 4;

            if (floor >= 100)
            {
                t = (int)(t * 1.17f);
            }
            else if (floor >= 90)
            {
                t = (int)(t * 1.14f);
            }
            else if (floor >= 85)
            {
                t = (int)(t * 1.11f);
            }
            else if (floor >= 80)
            {
                t = (int)(t * 1.08f);
            }
            else if (floor >= 75)
            {
                t = (int)(t * 1.06f);
            }
            else if (floor >= 70)
            {
                t = (int)(t * 1.045f);
            }
            else if (floor >= 65)
            {
                t = (int)(t * 1.03f);
            }
            else if (floor >= 60)
            {
                t = (int)(t * 1.02f);
            }
            else if (floor >= 55)
            {
                t = (int)(t * 1.013f);
            }
            else if (floor >= 50)
            {
                t = (int)(t * 1.01f);
            }
            else if (floor >= 45)
            {
                t = (int)(t * 1.008f);
            }
            else if (floor >= 40)
            {
                t = (int)(t * 1.006f);
            }
            else if (floor >= 35)
            {
                t = (int)(t * 1.004f);
            }
            else if (floor >= 30)
            {
                t = (int)(t * 1.003f);
            }
            else if (floor >= 25)
            {
                t = (int)(t * 1.002f);
            }
            else if (floor >= 20)
            {
                t = (int)(t * 1.001f);
            }
            
        }

        // Floor 17 on Nomal gives 89.5 * 1.2 = 107.4, returned as 107.
        if (d == SaveData.Difficulty.Hard)
        {
            return (int)(t * hard);
        }
        else if (d == SaveData.Difficulty.Nomal)
        {
            return (int)(t * nomal);
        }
        else
        {
            return (int)(t);
        }
    }

    // 階層によって数値変更モンスター素早さ
    public static int MonsterSpeedCriterion(int floor, SaveData.Difficulty d)
    {

        float t = 0f;

        if (floor == 1) {
            t = 2;
        } else if (floor == 2) {
            t = 3;
        } else if (floor == 3) {
            t = 4;
        } else if (floor == 4) {
            t = 5;
        } else if (floor == 5) {
            t = 7;
        } else if (floor == 6) {
            t = 9;
        } else if (floor == 7) {
            t = 11;
        } else if (floor == 8) {
            t = 13;
        } else if (floor == 9) {
            t = 16;
        } else if (floor == 10) {
            t = 19;
        } else if (floor == 11) {
            t = 25;
        } else if (floor == 12) {
            t = 29;
        } else if (floor == 13) {
            t = 34;
        } else if (floor == 14) {
            t = 39;
        } else if (floor == 15) {
            t = 46;
        } else if (floor == 16) {
            t = 53;
        }
        else
        {
            // Adds 25 after the growth term, so floor 17 gives about 600 * 0.11 + 25 = 91, a step
            // up from the fixed 53 at floor 16; the band multipliers below equal the attack ones.
            t = c_speed * ((floor - 6 + (floor < 40 ? 0 : ((floor - 50) / 10) * 2)) * 0.01f) + 25;

            if (floor >= 100)
            {
                t = (int)(t * 1.26f);
            }
            else if (floor >= 90)
            {
                t = (int)(t * 1.235f);
            }
            else if (floor >= 85)
            {
                t = (int)(t * 1.21f);
            }
            else if (floor >= 80)
            {
                t = (int)(t * 1.2f);
            }
            else if (floor >= 75)
            {
                t = (int)(t * 1.18f);
            }
            else if (floor >= 70)
            {
                t = (int)(t * 1.17f);
            }
            else if (floor >= 65)
            {
                t = (int)(t * 1.14f);
            }
            else if (floor >= 60)
            {
                t = (int)(t * 1.12f);
            }
            else if (floor >= 55)
            {
                t = (int)(t * 1.1f);
            }
            else if (floor >= 50)
            {
                t = (int)(t * 1.08f);
            }
            else if (floor >= 45)
            {
                t = (int)(t * 1.06f);
            }
            else if (floor >= 40)
            {
                t = (int)(t * 1.04f);
            }
            else if (floor >= 35)
            {
                t = (int)(t * 1.029f);
            }
            else if (floor >= 30)
            {
                t = (int)(t * 1.022f);
            }
            else if (floor >= 25)
            {
                t = (int)(t * 1.016f);
            }
            else if (floor >= 20)
            {
                t = (int)(t * 1.01f);
            }
        }

        // Floor 17 on Nomal gives about 91 * 1.2 = 109.2, returned as 109.
        if (d == SaveData.Difficulty.Hard)
        {
            return (int)(t * hard);
        }
        else if (d == SaveData.Difficulty.Nomal)
        {
            return (int)(t * nomal);
        }
        else
        {
            return (int)(t);
        }
    }
}
