/*
 * Serializable key frame holding a value of type T with its time, value type and curve. It exposes
 * these through SsKeyFrameInterface, so interpolation code can handle any value type through
 * ObjectValue. The private fields carry SerializeField so that Unity stores them behind the
 * properties.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SsKeyFrameBase<T> : SsKeyFrameInterface
{
    public T Value;
    [SerializeField]
    private int _Time;
    [SerializeField]
    private SsKeyValueType _ValueType;
    [SerializeField]
    private SsCurveParams _Curve;

    #region SsKeyFrameInterface implementation
    public int Time
    {
        get
        {
            return _Time;
        }
        set
        {
            _Time = value;
        }
    }

    public SsKeyValueType ValueType
    {
        get
        {
            return _ValueType;
        }
        set
        {
            _ValueType = value;
        }
    }

    public SsCurveParams Curve
    {
        get
        {
            return _Curve;
        }
        set
        {
            _Curve = value;
        }
    }

    public bool EqualsValue(SsKeyFrameInterface rhs)
    {
        // Two null curves count as equal, but a null curve against a non-null one does not. Time
        // and ValueType are not compared.
        if(_Curve != null && rhs.Curve != null)
        {
            if(!_Curve.Equals(rhs.Curve))
            {
                return false;
            }
        }
        else if(_Curve != rhs.Curve)
        {
            return false;
        }

        // rhs must be an SsKeyFrameBase of the same T, or the cast throws.
        SsKeyFrameBase<T> r = (SsKeyFrameBase<T>)rhs;
        if(!Value.Equals(r.Value))
        {
            return false;
        }

        return true;
    }

    public object ObjectValue
    {
        get
        {
            return Value;
        }
        set
        {
            // Setting a value of another type throws an invalid cast.
            Value = ((T)value);
        }
    }
    #endregion

    public override string ToString()
    {
        return "MyType: " + typeof(T) + ", ValueType: " + _ValueType + ", Time: " + _Time + ", Value {" + Value + "}, Curve {" + _Curve + "}\n"; 
    }
}
