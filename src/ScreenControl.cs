/*
 * Fits a 640x960 portrait reference into the real screen by centring a viewport rectangle with
 * bars on two sides, and gives the reference ratio and world size.
 */
using UnityEngine;

// 解像度を特定のサイズに固定して比率計算をするクラス
public class ScreenControl
{
	//----------------------------------
	//  固定値
	//----------------------------------	
	/// <summary>"比率を固定する解像度の横幅 (基準解像度)"/// </summary>
	public const float SCREEN_WIDTH = 640f;
	/// <summary>"比率を固定する解像度の高さ (基準解像度)"/// </summary>
	public const float SCREEN_HEIGHT = 960f;

	// ビューポートの座標を取得
	public static Rect GetViewPortRect(float w = ScreenControl.SCREEN_WIDTH , float h = ScreenControl.SCREEN_HEIGHT)
	{
		// 初期化
		Rect rect = new Rect(0,0,1,1);
		
		// アスペクト比を計算
		float targetAspect = h/w;
		
		// 現在の解像度
		float currentAspect = (float)Screen.height / (float)Screen.width;
		
		// 必要なビューポートサイズを求める
		if(targetAspect > currentAspect)
		{			
			// A wider screen gets side bars: at 1536x2048 the aspect 1.333 is below 1.5, so the
			// width is 0.889 and x is 0.056.
			var padding = currentAspect/targetAspect;
			rect.width = padding;
			rect.x = (1.0f-padding)*0.5f;
		}else{			
			// A taller screen gets bars above and below: at 1080x1920 the height is 1.5/1.778 =
			// 0.844 and y is 0.078.
			var padding = targetAspect/currentAspect;
			rect.height = padding;
			rect.y = (1.0f-padding)*0.5f;
		}
		
		// 戻り値
		return rect;
	}

	// 画面比率を取得
	public static float GetAspectRatio(float width = ScreenControl.SCREEN_WIDTH , float height = ScreenControl.SCREEN_HEIGHT)
	{
		// Width over height, 0.667 by default, the inverse of the height-over-width aspect used
		// above.
		return width / height;
	}

	// 画面の大きさから求めたワールドサイズを取得
	public static Vector3 GetWorldScreenSize(Camera camera)
	{
		// Treats the reference size as a pixel point at depth 1 from the camera and returns its
		// world position.
		var screenSize = new Vector3(ScreenControl.SCREEN_WIDTH, ScreenControl.SCREEN_HEIGHT, 1);
		
		// 座標変換
		return camera.ScreenToWorldPoint(screenSize);
	}
}
