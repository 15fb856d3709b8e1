/// <summary>
/// Describes one key attribute: which attribute it is, its value type and its cast type.
/// NeedsInterpolatable is false for User, Sound and Param values and true for every other value
/// type.
/// </summary>
public class SsKeyAttrDesc
{
    public SsKeyAttrDesc(SsKeyAttr a, SsKeyValueType v, SsKeyCastType c)
    {
        Attr = a;
        ValueType = v;
        CastType = c;
    }

    public SsKeyAttr Attr
    {
        get;
        set;
    }

    public SsKeyValueType ValueType
    {
        get;
        set;
    }

    public SsKeyCastType CastType
    {
        get;
        set;
    }

    public bool NeedsInterpolatable
    {
        get
        {
            switch(ValueType)
            {
                case SsKeyValueType.User:
                case SsKeyValueType.Sound:
                case SsKeyValueType.Param:
                    return false;
                default:
                    return true;
            }
        }
    }
}
