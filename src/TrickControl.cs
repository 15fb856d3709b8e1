/*
 * Static rules that pick a lift's type, a trick number and a combo bonus, reading trickPoint,
 * score and level from the GameManager singleton. GetLiftingType decides the type from the lift
 * count and the input. GetTrickNumber maps a type and stance to a number, raising the trickM and
 * trickL results with score and level. GetComboBonus derives a bonus from a base score and the
 * type.
 */
using UnityEngine;

//これは複数の画面にまたがって使用するものなのでクラスにしておく。
public class TrickControl
{
    public const int TRICK_S_POINT = 4;
    public const int TRICK_XS_POINT = 3;
    /// <summary>
    /// Lift counts that are multiples of this become mini-game lifts.
    /// </summary>
    public const int FASE = 29;

    public static LiftingType GetLiftingType(int liftNum, InputType inputType, bool isHigh = false, float length = 0f)
    {
        // Checked before the input, so lifts 29, 58 and so on are mini-game lifts whatever the
        // gesture. Lift 0 is excluded.
        if(liftNum > 0 && liftNum % FASE == 0)
        {
            return LiftingType.miniGameLift;
        }

        switch(inputType)
        {
            case InputType.flickUp:
            {
                return LiftingType.high;
            }

            case InputType.flickLeft:
            {
                // A left flick gives trickS only when high with at least 4 trick points, and a
                // right flick gives trickXS with at least 3. Otherwise both fall through to
                // normal, as do taps and other inputs.
                if(isHigh && SingleTon<GameManager>.Instance.trickPoint >= TRICK_S_POINT)
                {
                    return LiftingType.trickS;
                }
            }
            break;

            case InputType.flickRight:
            {
                if(isHigh && SingleTon<GameManager>.Instance.trickPoint >= TRICK_XS_POINT)
                {
                    return LiftingType.trickXS;
                }
            }
            break;
        }

        return LiftingType.normal;
    }

    public static int GetTrickNumber(LiftingType type, bool isStand = true)
    {
        switch(type)
        {
            case LiftingType.normal:
            case LiftingType.high:
                // isStand chooses between two numbers per type; for example trickXS gives 3
                // standing and 5 otherwise.
                return isStand ? 0 : 2;

            case LiftingType.trickXS:
                return isStand ? 3 : 5;

            case LiftingType.trickS:
                return isStand ? 4 : 6;

            case LiftingType.trickM:
            {
                int score = SingleTon<GameManager>.Instance.score;
                int level = SingleTon<GameManager>.Instance.level;

                // Tiers are tested from the top down and the first one met wins. Score 60000 at
                // level 12 fails 80000 but passes 50000 with level 11, giving 10. Score 9000 at
                // any level gives 7.
                if(score > 80000 && level >= 15)
                {
                    return 11;
                }

                if(score > 50000 && level >= 11)
                {
                    return 10;
                }

                if(score > 30000 && level >= 4)
                {
                    return 9;
                }

                if(score > 10000 && level >= 1)
                {
                    return 8;
                }

                return 7;
            }

            case LiftingType.trickL:
            {
                int score = SingleTon<GameManager>.Instance.score;
                int level = SingleTon<GameManager>.Instance.level;

                // Score 250000 at level 20 misses the 300000 tier but meets 200000 with level 8,
                // giving 13.
                if(score > 300000 && level >= 19)
                {
                    return 14;
                }

                if(score > 200000 && level >= 8)
                {
                    return 13;
                }

                return 12;
            }

            default:
                break;
        }

        // Types not listed above, such as miniGameLift, give 1.
        return 1;    
    }

    public static int GetComboBonus(int baseScore, LiftingType type)
    {
        int ret = 0;

        switch(type)
        {
            case LiftingType.normal:
            case LiftingType.high:
            case LiftingType.miniGameLift:
            {
                // These types get a flat 300 regardless of baseScore.
                ret = 300;
            }
            break;

            case LiftingType.trickXS:
            case LiftingType.trickS:
            {
                ret = baseScore / 2;
            }
            break;

            case LiftingType.trickM:
            {
                // trickM gets the base divided by 1.5, truncated, so base 1000 gives 666.
                ret = (int)(baseScore / 1.5f);
            }
            break;

            case LiftingType.trickL:
            {
                ret = baseScore;
            }
            break;

            default:
                break;
        }

        return ret;
    }
}
