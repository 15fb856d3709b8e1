/*
 * Serializable row holding a level, its needed experience and an openTrick value.
 */
using UnityEngine;

[System.Serializable]
public class LevelData 
{
    public  int level;
    public int needExp;
    public int openTrick;
}
