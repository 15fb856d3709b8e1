/*
 * Serializable record per trick: names, animation names, great and good values, openLv,
 * endPosition, changeFrame.
 */
using UnityEngine;
[System.Serializable]
public class TrickData
{
    public string trickName;
    public string animationName;
    public string trickNameAnimName;
    public int great;
    public int good;
    public int openLv;
    public Vector3 endPosition;
    public int changeFrame;
}
