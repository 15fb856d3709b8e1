/// <summary>
/// Serializable pair of a numeric id and a text string.
/// </summary>
[System.Serializable]
public class CustomText
{
    public int id;
    public string text;
}
