/// <summary>
/// 定数
/// </summary>
public class C
{
	// 画面遷移先のシーン番号
	public enum UI_CAM
	{
		/// <summary>
		/// Each member takes its value from SceneList, so it converts to that scene's number.
		/// </summary>
		DEFAULT = SceneList.MAIN,
		TUTORIAL = SceneList.TUTORIAL,
		GALLERY = SceneList.GALLERY,
		RANKING = SceneList.RANKING,
		CREDIT = SceneList.HELP,
	}
}
