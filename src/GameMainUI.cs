/*
 * Builds and updates the main-scene HUD: the score and combo counters, a floating "+N" label, the
 * trick judgement sprite, a mirror ball and a ten-segment gauge. Awake looks up scene objects by
 * name, loads the digit sprites and clones one gauge template into ten segments, showing only as
 * many as the stored trick points. UIUpdate applies a score array to the shared game state, counts
 * the combo and refreshes the gauge; UpdateScoreEffect then clamps the score and redraws it.
 * Update fades and lifts the "+N" label while moveAddScore is set.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ゲームメインUIクラス
/// </summary>
public class GameMainUI : MonoBehaviour
{
	// ゲージ数
	private const float GAGE = 50f;
		
	/// <summary>
	/// スタートテキスト
	/// </summary>
	private GameObject startText;

	/// <summary>
	/// スコアスプライト
	/// </summary>
	private SpriteNumber scoreNum;

	/// <summary>
	/// コンボスプライト
	/// </summary>
	private SpriteNumber comboNum;

	/// <summary>
	/// 加点スコア数
	/// </summary>
	private Text addScoreNum;

	/// <summary>
	/// ミラーボールエフェクト
	/// </summary>
	private GameObject mirrorBall;
	

	/// <summary>
	/// GANGE
	/// </summary>
	private SsSprite[] gauge;
	
	private SsAssetDatabase ssDB;

	/// <summary>
	/// 判定
	/// </summary>
	private SsSprite trickJudge;

	/// <summary>
	/// テキストエフェクト
	/// </summary>
	private SsSprite scoreEffect;
	private SsSprite comboEffect;

	// 現在の得点
	private int currentScore;

	// 現在のトリック数
	private int currentTrickPoint;

	// スコアエフェクト終了後の処理
	public SsSprite.AnimationCallback EffectFinished;

	// ポイント加算開始
	private bool moveAddScore;

	/// <summary>
	/// 生成時の初期設定
	/// ゲーム開始直後に1度だけ行われる。
	/// </summary>
	void Awake()
	{
		ssDB = GameObject.Find("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();

		#region スタートテキスト

		startText = GameObject.Find("StartText");

		#endregion

		#region スコア

		scoreNum = GameObject.Find("ScoreSprite").GetComponent<SpriteNumber>();
		Sprite[] number = Resources.LoadAll<Sprite>("Image/number0001");
		scoreNum.SetSprite(number, true);
		scoreNum.ValueUpdate(SingleTon<GameManager>.Instance.score);

		// 加点得点
		addScoreNum = GameObject.Find("AddScoreSprite").GetComponent<Text>();
		addScoreNum.text = string.Empty;

		// エフェクト
		scoreEffect = GameObject.Find("Effect").GetComponent<SsSprite>();
		scoreEffect.AnimFrame = scoreEffect.StartFrame;


		//コンボ
		int combo = SingleTon<GameManager>.Instance.combo;
		comboNum = GameObject.Find("ComboSprite").GetComponent<SpriteNumber>();
		Sprite[] combonumber = Resources.LoadAll<Sprite>("Image/combo_number0000");
		Sprite[] cons = new Sprite[10];
		for (int i = 0; i < 10; i++)
		{
			// Array.Find returns null for a digit sprite whose name is absent, leaving that slot
			// empty.
			cons[i] = System.Array.Find(combonumber, (Sprite sprite) => sprite.name.Equals("combo_number0000_" + i));
		}
		
		comboNum.SetSprite(cons, true);
		// The combo counter is shown only from 2 up, and the mirror ball only from 50.
		if (combo < 2)
		{
			comboNum.transform.parent.gameObject.SetActive(false);
		}
		else
		{
			comboNum.ValueUpdate(combo);
		}

		// エフェクト
		comboEffect = GameObject.Find("ComboEffect").GetComponent<SsSprite>();
		comboEffect.Animation = ssDB.GetAnime("lift_main0000_combo_ef_ssa");
		comboEffect.gameObject.SetActive(false);

		// ミラーボール
		mirrorBall = GameObject.Find("MirrorBall");
		SsSprite mirror = mirrorBall.GetComponent<SsSprite>();
		mirror.Animation = ssDB.GetAnime("lift_main0000_mirror_ball_ssa");
		if (combo < 50)
		{
			mirrorBall.SetActive(false);
		}

		#endregion

		#region GAGE

		gauge = new SsSprite[10];
		GameObject baseGange = GameObject.Find("gauge");

		// ゲージを横に並べる
		for (int i = 0; i < gauge.Length; i++)
		{
			// 複製
			GameObject gage = Object.Instantiate(baseGange);
			gage.transform.SetParent(baseGange.transform.parent);

			// 基準点に合わせる
			gage.transform.localPosition = Vector3.zero;
			// 横に並ばせる
			gage.transform.Translate(Vector3.right * i * 63f);

			// 名前
			gage.name = "gauge" + i.ToString();

			// とりあえず現在のトリック数より下のゲージのみ表示しておく
			gage.SetActive(i < SingleTon<GameManager>.Instance.trickPoint);

			// SS取得
			SsSprite add = gage.GetComponent<SsSprite>();

			// アニメーション切り替え
			add.Animation = ssDB.GetAnime("lift_main0000_gauge" + i.ToString("D2") + "_ssa");

			// 配列に格納
			gauge[i] = add;
		}
		// Only the clones are kept; the template is destroyed so it never shows.
		Object.Destroy(baseGange);

		#endregion

		#region 成功・失敗時のボール表示

		trickJudge = GameObject.Find("Judge").GetComponent<SsSprite>();
		trickJudge.SettingAnimation(trickJudge.Animation, 1, false, false);
		trickJudge.gameObject.SetActive(false);

		#endregion
	}
	
	/// <summary>
	/// 起動直後の初期化処理
	/// </summary>
	void Start ()
	{
		// Copies the delegate as it is at this moment; Reset copies it again so later assignments
		// also take effect.
		scoreEffect.AnimationFinished = EffectFinished;
		startText.SetActive(SingleTon<GameManager>.Instance.sequenceNum <= 0);

		// Starting these at 0 makes the first UIUpdate replay the score effect and gauge when a
		// resumed game already has a score or trick points.
		currentTrickPoint = 0;
		currentScore = 0;
    }

	/// <summary>
	/// リセット
	/// </summary>
	public void Reset()
	{
		startText.gameObject.SetActive(true);
		trickJudge.gameObject.SetActive(false);
		scoreEffect.AnimationFinished = EffectFinished;
	}

	/// <summary>
	/// ゲーム開始
	/// </summary>
	public void GameStart()
	{
		startText.gameObject.SetActive(false);
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
		// 加点の動き
		if (moveAddScore)
		{
			addScoreNum.rectTransform.anchoredPosition += Vector2.up * 10f * Time.deltaTime;

			Color color = addScoreNum.color;
			// Alpha falls by 1.5 per second, so the label fades from 1 to 0 in about 0.67 s while
			// rising 10 units per second.
			color.a -= Time.deltaTime * 1.5f;
			addScoreNum.color = color;

			if (addScoreNum.color.a <= 0f)
			{
				addScoreNum.color = new Color(1f, 1f, 1f, 0f);

				// 移動終了
				moveAddScore = false;
			}
		}
    }

	/// <summary>
	/// UI更新
	/// </summary>
	public void UIUpdate(int[] addScore)
	{
		// 得点加算
		if (addScore != null)
		{
			//得点加算
			SingleTon<GameManager>.Instance.score += addScore[0];

			// 加点の移動
			addScoreNum.rectTransform.anchoredPosition = new Vector2(134f, -80f);
			addScoreNum.text = "+ " + addScore[0].ToString();
			addScoreNum.color = Color.white;
			moveAddScore = true;

			// スコアの桁数を調べる
			int len = addScore[0].ToString().Length;

			// エフェクトの切り替え
			scoreEffect.Animation = ssDB.GetAnime("score_effect00_score_ef_0" + len.ToString() + "_ssa");
			scoreEffect.AnimFrame = scoreEffect.StartFrame;

			// コンボをカウントする
			SingleTon<GameManager>.Instance.combo++;
			int combo = SingleTon<GameManager>.Instance.combo;

			if (combo >= 2)
			{
				if (!comboNum.gameObject.activeInHierarchy)
				{
					comboNum.transform.parent.gameObject.SetActive(true);
				}

				comboNum.ValueUpdate(combo);

				// コンボ数段階でミラーボールを回す
				if (combo >= 50)
				{
					// The cheer plays only when the combo reaches exactly 50. At every combo from
					// 50 up, index 1 of the array is added to the combo score.
					if (combo == 50)
					{
						//歓喜の声
						SingleTon<SoundControl>.Instance.PlaySE("jubilation");

					}

					SingleTon<GameManager>.Instance.comboScore += addScore[1];

					mirrorBall.SetActive(true);
					comboEffect.gameObject.SetActive(true);
					comboEffect.Play(null, 1, 0f, 1f);
				}
			}
		}

		// 更新
		if (currentScore != SingleTon<GameManager>.Instance.score)
		{
			currentScore = SingleTon<GameManager>.Instance.score;

			// 再生
			scoreEffect.Play(scoreEffect.Animation, 1, 0f, 1f);
		}

		// 表示ゲージの更新
		if (currentTrickPoint != SingleTon<GameManager>.Instance.trickPoint)
		{
			// Segments with index up to trickPoint − 1 are shown: trickPoint 3 shows segments 0 to
			// 2. Each replays from segment 0's current frame so they animate in step.
			int trick = SingleTon<GameManager>.Instance.trickPoint - 1;
			for (int i = 0; i < gauge.Length; i++)
			{
				if (i <= trick)
				{
					gauge[i].gameObject.SetActive(true);
					gauge[i].Play(gauge[i].Animation, 0, gauge[0].AnimFrame, 1f);
				}
				else
				{
					gauge[i].gameObject.SetActive(false);
				}
			}

			currentTrickPoint = SingleTon<GameManager>.Instance.trickPoint;
		}
	}

	/// <summary>
	/// 判定表示
	/// </summary>
	/// <param name="judge"></param>
	public void ShowJudge(Rank judge)
	{
		string s = string.Empty;

		// A rank not listed leaves s empty, giving "lift_main0000_judge__ssa".
		switch (judge)
		{
			case Rank.MISS:
				s = "miss";
				comboNum.transform.parent.gameObject.SetActive(false);
				comboNum.ValueUpdate(0);
				comboEffect.gameObject.SetActive(false);
				mirrorBall.SetActive(false);
				break;

			case Rank.GOOD:
				s = "good";
				break;

			case Rank.GREAT:
				s = "great";
				break;
		}

		// 切り替え
		trickJudge.Animation = ssDB.GetAnime("lift_main0000_judge_" + s + "_ssa");
		trickJudge.AnimFrame = trickJudge.StartFrame;
		trickJudge.ShowPlay();
	}

	/// <summary>
	/// スコアエフェクト
	/// </summary>
	public void UpdateScoreEffect()
	{
		// The score is capped at 9999999, the largest seven-digit value, before it is drawn.
		if (SingleTon<GameManager>.Instance.score > 9999999)
		{
			SingleTon<GameManager>.Instance.score = 9999999;
		}

		scoreNum.ValueUpdate(SingleTon<GameManager>.Instance.score);
	}
}
