/*
 * Asset holding CustomText entries; Tutorial reads them in order, ending groups at id 0.
 */
using UnityEngine;

public class TextData : ScriptableObject
{
    public CustomText[] data;
}
