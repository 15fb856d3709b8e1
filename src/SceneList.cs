/*
 * Gives names to integer scene numbers. The values do not follow declaration order: MINI_GAME_B is
 * 3 and MINI_GAME_A is 4.
 */
using UnityEngine;

public class SceneList
{
    public const int LOGO = 0;
    public const int TITLE = 1;
    public const int MAIN = 2;
    public const int MINI_GAME_A = 4;
    public const int MINI_GAME_B = 3;
    public const int MINI_GAME_C = 5;
    public const int RESULT = 6;
    public const int RANKING = 7;
    public const int GALLERY = 8;
    public const int HELP = 9;
    public const int TUTORIAL = 10;
    public const int SUB_OPTION = 11;
}
