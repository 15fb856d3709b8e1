/*
 * Serializable interpolation curve settings: the curve type plus start and end control points,
 * each given as a time and a value. IsNone marks a key that holds its value, and Equals compares
 * all five fields exactly.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SsCurveParams
{
    public SsInterpolationType Type;
    public float StartT;
    public float StartV;
    public float EndT;
    public float EndV;

    public bool IsNone
    {
        get
        {
            return Type == SsInterpolationType.None;
        }
    }

    /// <summary>
    /// Floats are compared with !=, so values that differ only by rounding count as different. r
    /// must not be null.
    /// </summary>
    public bool Equals(SsCurveParams r)
    {
        if(Type != r.Type)
        {
            return false;
        }
        if(StartT != r.StartT)
        {
            return false;
        }
        if(StartV != r.StartV)
        {
            return false;
        }
        if(EndT != r.EndT)
        {
            return false;
        }
        if(EndV != r.EndV)
        {
            return false;
        }

        return true;
    }

    public override string ToString()
    {
        return "Type: " + Type + ", StartT: " + StartT + ", StartV: " + StartV + ", EndT: " + EndT + ", EndV: " + EndV; 
    }
}
