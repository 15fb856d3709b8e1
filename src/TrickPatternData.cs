/*
 * Asset with three integer arrays named first, second and third.
 */
using UnityEngine;

public class TrickPatternData : ScriptableObject 
{
    public int[] first;
    public int[] second;
    public int[] third;
}
