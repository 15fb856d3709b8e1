/*
 * Asset holding an array of TrickPatternData, each itself a separate asset.
 */
using UnityEngine;

public class TrickPattern : ScriptableObject
{
    public TrickPatternData[] pattern;
}
