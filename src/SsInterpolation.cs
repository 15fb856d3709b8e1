/// <summary>
/// Blends values between two key frames. InterpolateKeyValue turns a time between the keys into a
/// fraction t. It then either passes the pair to the value's own SsInterpolatable.GetInterpolated,
/// or converts both values to float and applies the curve's linear, Hermite or Bezier formula. A
/// None curve holds the previous key's value, and other unhandled curve types return the start
/// value.
/// </summary>
public class SsInterpolation
{
    /*
	 * 線形補間
	 */
    public static float Linear(float cur, float start, float end)
    {
        // cur 0 gives start and cur 1 gives end; 0.25 between 10 and 30 gives 15.
        return start + (end - start) * cur;
    }

    public static int Linear(float cur, int istart, int iend)
    {
        float start = istart;
        float end = iend;
        // The cast truncates toward zero, so 0.5 between 0 and 3 gives 1.
        return (int)(start + (end - start) * cur);
    }

    /*
	 * Hermite補間
	 */
    public static float Hermite(float fTime, float fStartV, float fEndV, float fSParamV, float fEParamV)
    {
        var t = fTime;
        var tt = t * t;
        var ttt = tt * t;
        // Cubic Hermite basis whose tangents are the differences fSParamV - fStartV and fEParamV -
        // fEndV. At t 0 it gives fStartV and at t 1 it gives fEndV.
        var ret = (2 * ttt - 3 * tt + 1.0f) * fStartV + (-2 * ttt + 3 * tt) * fEndV + (ttt - 2 * tt + t) * (fSParamV - fStartV) + (ttt - tt) * (fEParamV - fEndV);

        return ret;
    }

    public static int Hermite(float fTime, int fStartV, int fEndV, float fSParamV, float fEParamV)
    {
        return (int)Hermite(fTime, (float)fStartV, (float)fEndV, fSParamV, fEParamV);
    }

    /*
	 * Bezier補間
	 */
    public static float Bezier(float fTime, float fStartT, float fStartV, float fEndT, float fEndV, float fSParamT, float fSParamV, float fEParamT, float fEParamV)
    {
        // tx is the target time inside the key span, since fTime is a fraction while fStartT and
        // fEndT are absolute times. The control points are offsets added to the start and end
        // keys.
        float tx = (fEndT - fStartT) * fTime + fStartT;
        float r = fEndV;
        float t2 = 0.5f;
        float dt2 = 0.5f;
        // Bisects the curve parameter t2 so that the curve's time component lands near tx. Eight
        // halvings from 0.5 end with steps of 1/512, and the value component is then evaluated at
        // that t2.
        for(int i = 0; i < 8; i++)
        {
            float it2 = 1.0f - t2;
            float it22 = it2 * it2;
            float it23 = it22 * it2;
            float t = it23 * fStartT + 3.0f * it22 * t2 * (fSParamT + fStartT) + 3.0f * it2 * t2 * t2 * (fEParamT + fEndT) + t2 * t2 * t2 * fEndT;
            dt2 = dt2 / 2.0f;
            if(t > tx)
            {
                t2 -= dt2;
            }
            else
            {
                t2 += dt2;
            }
        }

        float t2_ = 1.0f - t2;
        float t2_2 = t2_ * t2_;
        float t2_3 = t2_2 * t2_;
        r = t2_3 * fStartV + 3.0f * t2_2 * t2 * (fSParamV + fStartV) + 3.0f * t2_ * t2 * t2 * (fEParamV + fEndV) + t2 * t2 * t2 * fEndV;

        return r;
    }

    public static float Interpolate<T>(SsCurveParams curve, float time, T startValue, T endValue, int startTime, int endTime)
    {
        switch(curve.Type)
        {
            case SsInterpolationType.Linear:
                return Linear(time, System.Convert.ToSingle(startValue), System.Convert.ToSingle(endValue));
            case SsInterpolationType.Hermite:
                return Hermite(
                    time,
                    System.Convert.ToSingle(startValue),
                    System.Convert.ToSingle(endValue),
                    curve.StartV,
                    curve.EndV
                );
            case SsInterpolationType.Bezier:
                return Bezier(
                    time,
                    startTime,
                    System.Convert.ToSingle(startValue),
                    endTime,
                    System.Convert.ToSingle(endValue),
                    curve.StartT,
                    curve.StartV,
                    curve.EndT,
                    curve.EndV
                );
            default:
                // None and other unhandled curve types keep the start value.
                return System.Convert.ToSingle(startValue);
        }
    }

    public static int Interpolate(SsCurveParams curve, float time, int startValue, int endValue, int startTime, int endTime)
    {
        // The float result is truncated toward zero.
        return (int)Interpolate<float>(curve, time, startValue, endValue, startTime, endTime);
    }

    public static object InterpolateKeyValue(SsKeyFrameInterface prevKey, SsKeyFrameInterface nextKey, int time)
    {
        // A key with no curve holds its value until the next key.
        if(prevKey.Curve.IsNone)
        {
            return prevKey.ObjectValue;
        }
        var prevTime = prevKey.Time;
        var nextTime = nextKey.Time;
        float t = 0f;
        // Equal or reversed key times leave t at 0 and avoid a division by zero. Keys at 10 and 20
        // with time 15 give t 0.5.
        if(prevTime < nextTime)
        {
            t = (float)(time - prevTime) / (float)(nextTime - prevTime);
        }

        // Values that implement SsInterpolatable interpolate themselves. Others go through
        // Convert.ToSingle, which throws for values that are not numeric.
        var i = prevKey.ObjectValue as SsInterpolatable;
        if(i == null)
        {
            return Interpolate<object>(prevKey.Curve, t, prevKey.ObjectValue, nextKey.ObjectValue, prevTime, nextTime);
        }

        return i.GetInterpolated(prevKey.Curve, t, (SsInterpolatable)prevKey.ObjectValue, (SsInterpolatable)nextKey.ObjectValue, prevTime, nextTime);
    }
}
