/*
 * Extension helpers for transforms, game objects, colors and 2D rigidbodies. Each position setter
 * reads the whole vector, changes one axis and writes it back, because the vector a transform
 * returns is a copy and setting its field alone would change nothing on the object. The layer and
 * alpha overloads each pass through one shared worker, so every overload behaves the same way.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拡張メソッド
/// </summary>
public static class Extensions
{
	public static void SetPosX(this Transform t, float x)
	{
		Vector3 pos = t.position;
		pos.x = x;
		t.position = pos;
	}

	public static void SetPosY(this Transform t, float y)
	{
		Vector3 pos = t.position;
		pos.y = y;
		t.position = pos;
	}

	public static void SetPosZ(this Transform t, float z)
	{
		Vector3 pos = t.position;
		pos.z = z;
		t.position = pos;
	}

	public static void SetLocalPosX(this Transform t, float x)
	{
		Vector3 pos = t.localPosition;
		pos.x = x;
		t.localPosition = pos;
	}

	public static void SetLocalPosY(this Transform t, float y)
	{
		Vector3 pos = t.localPosition;
		pos.y = y;
		t.localPosition = pos;
	}

	// あれば取得、なければ追加
	public static T SafeGetComponent<T>(this GameObject obj) where T : Component
	{
		T component = obj.GetComponent<T>();
		// Unity's == also reports a destroyed component as null, so that case gets a new component
		// too.
		if(component == null)
		{
			component = obj.AddComponent<T>();
		}
		return component;
	}

	// 子供も含めてレイヤーを設定
	public static void SetLayer(this GameObject obj, string layerName)
	{
		int layer = LayerMask.NameToLayer(layerName);
		obj.layer = layer;
		foreach(Transform child in obj.transform)
		{
			// The recursion reaches every descendant, and each one gets the same layer.
			child.gameObject.SetLayer(layerName);
		}
	}

	public static void SetLayer(this Component component, string layerName)
	{
		component.gameObject.SetLayer(layerName);
	}

	// アルファ値を加算 (0～1)
	public static void AddAlpha(this SpriteRenderer renderer, float alpha)
	{
		renderer.color = AddAlpha(renderer.color, alpha);
	}

	public static void AddAlpha(this Image image, float alpha)
	{
		image.color = AddAlpha(image.color, alpha);
	}

	private static Color AddAlpha(Color color, float alpha)
	{
		// The sum is clamped to 0..1: 0.8 + 0.5 gives 1, and 0.2 - 0.5 gives 0.
		color.a = Mathf.Clamp01(color.a + alpha);
		return color;
	}

	// 画面全体を覆うスケール
	public static Vector3 FitSprite(this SpriteRenderer renderer, Vector3 worldScreenSize)
	{
		if(renderer.sprite == null)
		{
			// With no sprite there is no size to divide by, so the scale stays at one.
			return Vector3.one;
		}
		Vector3 size = renderer.sprite.bounds.size;
		// For a worldScreenSize of (5, 8) and a sprite of size (2, 4), the scale is (5, 4, 1).
		return new Vector3(worldScreenSize.x * 2f / size.x, worldScreenSize.y * 2f / size.y, 1f);
	}

	public static Vector3 GetWorldScreenSize(this Camera camera)
	{
		return ScreenControl.GetWorldScreenSize(camera);
	}

	// 速度と回転をリセット
	public static void Reset(this Rigidbody2D rigidbody)
	{
		rigidbody.velocity = Vector2.zero;
		rigidbody.angularVelocity = 0f;
	}
}
