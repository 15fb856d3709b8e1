/*
 * Asset holding the TrickData records as one serialized array.
 */
using UnityEngine;

public class TrickScoreData : ScriptableObject
{
    public TrickData[] data;
}
