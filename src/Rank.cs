/// <summary>
/// 判定
/// </summary>
public enum Rank
{
	MISS,
	GOOD,
	GREAT,
}
