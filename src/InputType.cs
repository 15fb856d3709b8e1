/// <summary>
/// 入力の種類
/// </summary>
public enum InputType
{
	tap,
	wTap,
	flickUp,
	flickDown,
	flickLeft,
	flickRight,
}
