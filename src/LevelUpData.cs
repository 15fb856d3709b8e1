/*
 * Asset that stores the level table as an array of LevelData.
 */
using UnityEngine;

public class LevelUpData : ScriptableObject
{
    public LevelData[] levelUpData;
}
