/*
 * Drives the lifted ball: it launches it on a computed ballistic arc toward a target spot, judges
 * its height, and moves the on-screen target frame. Awake caches the transform, the "Frame" object
 * and the rigidbody, then fills two FramePos sets, great and good, that Lift, TargetPosSwitch and
 * SetTrickDecision all read. Lift solves for the launch velocity so the apex equals a per-type
 * height and the ball lands at the spot's x. The isPlay flag gates Lift and IsCorrectArea; Reset,
 * BallStop and the SpotActive methods set it.
 */
using UnityEngine;

/// <summary>
/// ボールクラス
/// </summary>
public class Ball : MonoBehaviour
{
	// リフティング目標円のサイズ
	private const float GOOD_RADIUS = 1f;
	private const float GREAT_RADIUS = 0.55f;

	// スポットの最高到達フレーム
	private const int SPOT_BEST_FRAME = 37;

	// Rigidbody
	public Rigidbody2D ballRigidbody;

	// 目標地点
	private FramePos good;
	private FramePos great;

	private Transform myTrans;
	private GameObject frame;

	// ヒットエフェクト
	private SsSprite hitEffect;

	// 自動打ち返し
	private bool isAuto;

	// エフェクト座標
	private Vector3 effectPos;

	/// <summary>
	/// ボールの初期設定を行う
	/// </summary>
	private void Awake()
	{
		myTrans = transform;

		frame = GameObject.Find("Frame");

		// Rigidbody取得
		ballRigidbody = GetComponent<Rigidbody2D>();

		// Must run after myTrans and ballRigidbody are assigned, since Reset writes both. It also
		// sets isPlay to true, which the sequence check below may turn back off.
		Reset(Vector3.zero);

		// シーケンス開始時にフレームとボールを非表示にする
		if (SingleTon<GameManager>.Instance.sequenceNum > 0)
		{
			frame.SetActive(false);

			// From sequence 3 on, the ball starts stopped: BallStop clears isPlay, so Lift and
			// IsCorrectArea do nothing until Reset or SpotActiveTrue runs.
			if (SingleTon<GameManager>.Instance.sequenceNum >= 3)
			{
				// ボールストップ
				BallStop();
			}
		}

		hitEffect = GameObject.Find("HitEffect").GetComponent<SsSprite>();

		#region 目標地点

		// 基準点からの距離を求める
		good = new FramePos();
		good.Set(new Vector3(1.37f, -1f, 0f), -1.66f, new Vector3(130f, -93.2f, -1f), -174.9f);

		great = new FramePos();
		great.Set(new Vector3(0.23f, -1.53f, 0f), -0.23f, new Vector3(22.7f, -145f, -1f), -22f);

		#endregion
	}

	/// <summary>
	/// ボールをリセットする（座標と速度）
	/// </summary>
	public void Reset(Vector3 pos)
	{
		// プレイ中フラグオンにする
		isPlay = true;

		// 自動打ち返し
		isAuto = false;

		// ボールの状態を初期化
		myTrans.position = pos;
		ballRigidbody.gravityScale = 1f;
		ballRigidbody.velocity = Vector3.zero;
		ballRigidbody.angularVelocity = 0f;
		myTrans.eulerAngles = Vector3.zero;

		// 表示
		gameObject.SetActive(true);
	}

	/// <summary>
	/// プレイ中状態
	/// </summary>
	public bool isPlay
	{
		get;
		private set;
	}

	/// <summary>
	/// 適正位置環境かどうか
	/// </summary>
	/// <returns>true:適正範囲/false:適正範囲外</returns>
	public bool IsCorrectArea()
	{
		// Only y is tested; the ball passes when strictly inside good.ballPosR.y ± GOOD_RADIUS, an
		// open band two units tall.
		if (!isPlay) return false;

		// ボールY座標
		float y = myTrans.position.y;

		// Y座標チェック
		if (y >= good.ballPosR.y + GOOD_RADIUS || y <= good.ballPosR.y - GOOD_RADIUS)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// ボールを目標の高さまで打ち上げ、スポット位置へ向かわせる
	/// </summary>
	/// <param name="type">リフティングの種類</param>
	/// <param name="isNextAuto">次が自動打ち返しか</param>
	/// <param name="isHigh">高いリフトか</param>
	/// <param name="rank">判定</param>
	/// <param name="isStand">立ち状態か</param>
	/// <param name="length">フリックの長さ</param>
	public void Lift(LiftingType type, bool isNextAuto = false, bool isHigh = false, Rank rank = Rank.GREAT, bool isStand = true, float length = 0f)
	{
		if (!isPlay) return;

		// 目標高さ
		float height = GetTargetHeight(type);

		// 現在高さ - ボールのX座標から目標高さにするオフセット値
		float offsetY = myTrans.position.y - height;

		// リフト事故防止
		if (offsetY >= 0f)
		{
			type = LiftingType.high;
			height = GetTargetHeight(type);
			offsetY = myTrans.position.y - height;
			if (offsetY >= 0f)
			{
				offsetY = -0.1f;
			}
		}

		// 目標高さにするのに必要なY方向への初期速度(y方向の等加速度運動の公式より)
		float velocityY = Mathf.Sqrt(2f*Physics2D.gravity.y*offsetY);

		// GREAT or GOOD
		FramePos frame = great;
		// Lying down (isStand false) always uses the good spot, whatever the rank.
		if (!isStand || rank == Rank.GOOD)
		{
			frame = good;
		}

		// スポットの高さに来るまでの時間
		float timeToMax = 0f;

		// 打ち上げて戻ってくるまでの時間を計算する
		timeToMax += GetTimeToTop(velocityY);
		// Adds the free-fall time from the apex down to the spot's right-side ball height. In the
		// example, apex -0.4 and great's ballPosR.y -1.53 give √(1.13·2/10) ≈ 0.48 s, plus 0.72 s
		// to the top, about 1.2 s in all.
		timeToMax += Mathf.Sqrt((height - frame.ballPosR.y) * 2f / -Physics2D.gravity.y);

		// 今のフレーム位置に応じたスポット位置の参照先
		float spotPosX = this.frame.transform.localPosition.x > 0 ? frame.ballPosR.x : frame.ballPosL.x;

		// 現在のX座標の差分
		float offsetX = spotPosX - myTrans.localPosition.x;

		// X方向へ進む速度を算出
		float velocityX = offsetX / timeToMax;

		// リジッドボディに力を伝える
		ballRigidbody.velocity = new Vector3(velocityX, velocityY, 0f);
		ballRigidbody.angularVelocity = 0f;

		//トリックのジャンプ時なら回転させる
		float r = 10f;
		// Relies on the enum order: every type declared at or after trickXS counts as a trick and
		// gets the stronger opposite spin.
		if(type >= LiftingType.trickXS)
		{
			r = -60f;
		}
		ballRigidbody.AddTorque(r);

		//シーケンスが自動打ち返しか次にトリックがない場合
		isAuto = isNextAuto;
		// While auto-return is on, the target marker is hidden.
		this.frame.SetActive(!isAuto);
	
		//SE
		if(type == LiftingType.trickM || type == LiftingType.trickL)
		{
			SingleTon<SoundControl>.Instance.PlaySE("kickL");
		}
		else
		{
			SingleTon<SoundControl>.Instance.PlaySE("kickS");
		}
	}

	/// <summary>
	/// ボールが下方向に落下するときの時間を求める
	/// </summary>
	public float GetTimeToFall(float fromPosY, float startPos)
	{
		// Solves v² = u² + 2gΔ for the downward final speed, with Δ = second argument minus first,
		// then t = (v − u)/g. If the ball cannot fall that far (negative argument), Mathf.Sqrt
		// returns NaN.
		float offsetY = startPos - fromPosY;
		float sqrt = 2f * Physics2D.gravity.y * offsetY + ballRigidbody.velocity.y * ballRigidbody.velocity.y;
		sqrt = -Mathf.Sqrt(sqrt);

		// 到達する時間
		float time = (sqrt - ballRigidbody.velocity.y) / Physics2D.gravity.y;
		return time;
	}

	/// <summary>
	/// ボールが上方向に打ち出される際の最高ポイントまでの時間を求める
	/// </summary>
	public float GetTimeToTop(float velocityY)
	{
		// Time to the apex is −v/g; a downward launch would give a negative time, so it is clamped
		// to 0.
		float time = -velocityY / Physics2D.gravity.y;
		if (time < 0f) time = 0f;
		return time;
	}

	/// <summary>
	/// リフトトリック：結果が確定
	/// </summary>
	/// <returns></returns>
	public bool SetTrickDecision()
	{
		// スポットサイズ
		float spotRadius;

		// フレームのY座標に応じて決める
		float adjLiftPosY = frame.transform.localPosition.y < -100f ? great.ballPosR.y : good.ballPosR.y;

		// 通常時：範囲チェック
		float y = myTrans.localPosition.y;

		// GREATサークルサイズ
		spotRadius = GREAT_RADIUS;

		// 判定位置の補正値
		float offset = 0.1f;

		// 判定値
		float max = adjLiftPosY + spotRadius - offset;
		float min = adjLiftPosY - spotRadius - offset;

		// 所定の領域内に入っているか
		if (y > min && y < max)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 目標高さ
	/// </summary>
	/// <returns></returns>
	private float GetTargetHeight(LiftingType type)
	{
		float height;

		// Heights are world y values for the apex; unlisted types fall to 2.7.
		switch (type)
		{
			// グリグリ、高低リフト系 /
			case LiftingType.normal:// 初級
				height = -0.4f;
				break;
			case LiftingType.high:// 中級
				height = 5f;
				break;

			// 取り除き系：高低取り除き
			case LiftingType.removeNormal:// 普通相手へのフリックリフト
				height = -0.2f;
				break;
			case LiftingType.removeNormalHigh:// 高く高く相手へのフリックリフト
				height = 3f;
				break;

			// ハードトリック XSSMLL
			case LiftingType.trickXS:
				height = 2.4f;
				break;
			case LiftingType.trickS:
				height = 2.4f;
				break;
			case LiftingType.trickM:
				height = 15f;
				break;
			case LiftingType.trickL:
				height = 15f;
				break;

			case LiftingType.miniGameLift:// ミニゲーム内限定リフト
				height = -0.2f;
				break;

			default:
				height = 2.7f;
				break;
		}

		return height;
	}

	/// <summary>
	/// エフェクトのプレイ
	/// </summary>
	public void PlayEffect(Rank rank, bool isRight)
	{
		// Places the effect at the frame position cached by the last TargetPosSwitch, not where
		// the frame is now.
		hitEffect.transform.position = effectPos;
		hitEffect.PlayFirst();
	}

	/// <summary>
	/// スポット座標切り替え
	/// </summary>
	public void TargetPosSwitch(Rank rank, bool isStand, bool isRight)
	{
		// Caches the frame's world position before moving it, so PlayEffect shows the hit where
		// the previous spot was.
		effectPos = frame.transform.position;

		FramePos f = rank == Rank.GREAT ? great : good;
		if (!isStand)
		{
			f = good;
		}

		Vector3 vec = isRight ? f.spotPosR : f.spotPosL;

		// フレームをスポット位置に移動
		frame.transform.localPosition = vec;
	}

	/// <summary>
	/// ボールを表示する
	/// </summary>
	public void BallShow()
	{
		gameObject.SetActive(true);
		frame.SetActive(true);
	}

	/// <summary>
	/// ボールをストップする
	/// </summary>
	public void BallStop()
	{
		isPlay = false;
		// 目印を消す
		frame.SetActive(false);
	}

	/// <summary>
	/// ボールを隠す
	/// </summary>
	public void BallHide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ボールを一時停止
	/// </summary>
	public void BallPause()
	{
		// Zeroing gravityScale freezes the ball in place; Reset restores it to 1.
		ballRigidbody.velocity = Vector3.zero;
		ballRigidbody.angularVelocity = 0f;
		ballRigidbody.gravityScale = 0f;
	}

	/// <summary>
	/// スポットアクティブ false
	/// </summary>
	public void SpotActiveFalse()
	{
		isPlay = false;
	}

	/// <summary>
	/// スポットアクティブ true
	/// </summary>
	public void SpotActiveTrue()
	{
		isPlay = true;
	}
}
