/*
 * Runs the main lifting scene as a small state machine over start, play, miss, idle and end, fed
 * by Action with input types and by ball collisions. A successful lift stores the trick score in
 * addScore and blocks further lifts until the player's trick-finish callback pushes the score to
 * the UI and clears it. A collision during play is a miss that resets the round after a delay.
 * From sequence 3 on, a miss instead plays a finish animation and moves toward the result scene,
 * which is activated on the next input once the fade-in ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ゲームメインシーン
/// </summary>
public class GameMain : BaseScene
{
	/// <summary>
	/// There is no case for idle in Action, so input is ignored while the finish animation plays.
	/// </summary>
	public enum State
	{
		start,
		miss,
		play,
		idle,
		end,
	}

	private Player player;// プレイヤー
	private GameMainUI ui;// メインUI

	private int[] addScore;
	private bool isAddScore;

	public GameMain.State gameState;

	/// <summary>
	/// 起動時処理
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// アスペクト比からビューポートを求める
		Rect rect = Camera.main.rect;

		// 全てのカメラに背景と同じビューポートを設定
		Camera spriteCamera = GameObject.Find("SpriteCamera").GetComponent<Camera>();
		spriteCamera.rect = rect;

		GameObject.Find("PlayerCamera").GetComponent<Camera>().rect = rect;
		GameObject.Find("AnimationCamera").GetComponent<Camera>().rect = rect;
		GameObject.Find("BGCamera").GetComponent<Camera>().rect = rect;

		player = GameObject.Find("Player").GetComponent<Player>();

		// UIスクリプトを取得
		ui = GetComponent<GameMainUI>();

		// ゲームシーケンス取得
		int seq = SingleTon<GameManager>.Instance.sequenceNum + 1;
		// The sequence number is shown 1-based and capped at 3; sequence 0 gives
		// "01_Main_sequence1".
		if(seq > 3)
		{
			seq = 3;
		}
		string s = seq.ToString();

		// BGM
		SingleTon<SoundControl>.Instance.PlayBGM("0" + s + "_Main_sequence" + s, false);
	}

	/// <summary>
	/// 起動直後の初期化処理
	/// </summary>
	void Start()
	{

		//1シーケンス以降はここでプレイヤーに値を格納して早めにゲームスタートする
		if (SingleTon<GameManager>.Instance.sequenceNum > 0)
		{
			ui.GameStart();
			if(SingleTon<GameManager>.Instance.isMiniGameClear == false)
			{
				SingleTon<GameManager>.Instance.combo = 0;
			}

			// コンボ数が50より多いか
			bool resetFanGage = SingleTon<GameManager>.Instance.combo > 50;			
			
			addScore = player.MiniGameEnd(SingleTon<GameManager>.Instance.isMiniGameClear,resetFanGage);
			if (addScore != null)
			{
				addScore[0] += SingleTon<GameManager>.Instance.miniGameBonus;
			}
			gameState = GameMain.State.play;
		}
		else
		{
			gameState = GameMain.State.start;

			// プレイヤーリセット
			player.Reset();
		}

		//ゲームマネージャーのフェードがあった（もしくはオープニングから上がってきたとき）
		if(SingleTon<GameManager>.Instance.fade.gameObject.activeSelf)
		{
			SingleTon<GameManager>.Instance.fade.SettingUpdate(Camera.main);
			SingleTon<GameManager>.Instance.fade.StartFadeOut();
		}


		// トリック演出終了時の処理
		SingleTon<GameManager>.Instance.trickTimeAnimFinished = () =>
		{
			// ミニゲームへ
			Application.LoadLevel(SingleTon<GameManager>.Instance.sequenceNum + 3);
			Resources.UnloadUnusedAssets();
		};


		// コールバック
		ui.EffectFinished = ScoreEffectFinishCallback;
		player.trickFinishCallback = TrickFinishCallback;

		// スコア未加算状態
		isAddScore = false;
	}

	/// <summary>
	/// ダブルタップしたか
	/// </summary>
	/// <returns></returns>
	public bool IsDoubleTap()
	{
		// Without the state check that Action applies.
		return player.IsSwitchBehaviour();
	}

	/// <summary>
	/// アクション
	/// </summary>
	/// <param name="inputType">入力タイプ</param>
	/// <param name="length">フリックの場合は長さを入れる</param>
	public void Action(InputType inputType, float length = 0f)
	{
		switch (gameState)
		{
		#region ゲーム開始直後

		case GameMain.State.start:

			//ゲームマネージャのフェードが動いているなら、操作できないようにしちゃう
			if (!SingleTon<GameManager>.Instance.fade.IsIdle())
			{
				return;
			}

			// ゲームスタート
			ui.GameStart();
			player.GameStart();
			gameState = GameMain.State.play;
			SingleTon<SoundControl>.Instance.PlaySE("start");
			break;

		#endregion

		#region プレイ中

		case GameMain.State.play:

			// ボールを撃つ
			if (inputType == InputType.wTap && player.IsSwitchBehaviour())
			{
				player.SwitchBehaviour();
			}
			else
			{
				// One lift is scored per trick; TrickFinishCallback clears isAddScore to allow the
				// next.
				if (isAddScore) return;

				// 判定
				Rank rank = player.Lift(inputType, length);

				if (rank == Rank.MISS) return;

				// 得点取得
				addScore = player.GetTrickScore(rank);

				//結果書き込み済みフラグ
				isAddScore = true;

				// 判定表示
				ui.ShowJudge(rank);
			}
			break;

		#endregion

		#region ミスったとき

		case GameMain.State.miss:
			// トリック中はリセットしない
			if (player.state == Player.State.trick) return;

			// 遅延させてプレイ開始のコルーチンを停止
			StopCoroutine("ResetState");

			// プレイ待機状態に戻す
			ui.Reset();
			player.Reset();
			gameState = GameMain.State.start;
			break;

		#endregion


		#region ゲーム終了

		case GameMain.State.end:
			//ゲームマネージャのフェードが表示中なら何もしない
			if (SingleTon<GameManager>.Instance.fade.gameObject.activeSelf)
			{
				return;
			}

			SingleTon<GameManager>.Instance.fade.SettingUpdate(Camera.main);
			SingleTon<GameManager>.Instance.fade.StartFadeIn();

			//フェードインが終わったらファイナルリザルトへ
			SingleTon<GameManager>.Instance.fade.fadeInFinishedCallback = () =>
			{
				AllowSceneActivation();
			};

			break;

		#endregion

		}
	}

	/// <summary>
	/// コリジョンイベント
	/// </summary>
	/// <param name="col"></param>
	void OnCollisionEnter2D(Collision2D col)
	{
		// 接触時のサウンド
		SingleTon<SoundControl>.Instance.PlaySE("bounds");

		// The bounce sound plays for every collision, but only one during play counts as a miss.
		if (gameState != GameMain.State.play) return;

		// コンボ数を0に戻す
		SingleTon<GameManager>.Instance.combo = 0;
		gameState = GameMain.State.miss;

		// 失敗時のUI
		player.TrickMiss();
		ui.ShowJudge(Rank.MISS);

		// 加点処理を途中でやめた場合に備える
		addScore = null;
		isAddScore = false;

		// ミニゲーム挑戦確定したら一気に進ませる
		if(SingleTon<GameManager>.Instance.sequenceNum >= 3 &&
			gameState != GameMain.State.end)
		{
			//リセット処理までを一気に終わらせる
			ScoreEffectFinishCallback(null);
		}
		else
		{
			// ResetState waits out any trick, then one more second, then feeds a tap into Action,
			// which in the miss state returns to start.
			StartCoroutine("ResetState", 1f);
		}
	}

	/// <summary>
	/// 遅延させてリセットする
	/// </summary>
	/// <param name="time"></param>
	/// <returns></returns>
	private IEnumerator ResetState(float time)
	{
		while (player.state == Player.State.trick)
		{
			yield return null;
		}

		yield return new WaitForSeconds(time);
		// タップ入力としてリセットする
		Action(InputType.tap, 0f);
	}

	/// <summary>
	/// プレイヤースクリプトのトリックコールバック
	/// </summary>
	private void TrickFinishCallback()
	{
		// addScore may be null here, for example after a miss; UIUpdate then only refreshes the
		// cached values.
		ui.UIUpdate(addScore);

		// スコア表示更新
		ui.UpdateScoreEffect();

		// 待機
		isAddScore = false;
		addScore = null;
	}

	/// <summary>
	/// スコアエフェクト終了コールバック
	/// </summary>
	/// <param name="sprite"></param>
	private void ScoreEffectFinishCallback(SsSprite sprite)
	{
		// Below sequence 3 this callback does nothing.
		if (SingleTon<GameManager>.Instance.sequenceNum >= 3)
		{
			// ミニゲームへ遷移
			TransitionScene(SceneList.RESULT, false);
			// idle blocks input until the finish animation sets end, where the next Action starts
			// the fade.
			gameState = GameMain.State.idle;

			// エフェクトプレイ
			Object obj = Resources.Load("Prefab/FinishAnimation");
			GameObject animObj = Instantiate(obj) as GameObject;
			animObj.transform.parent = GameObject.Find("Animation").transform;
			animObj.transform.localPosition = Vector3.zero;
			// A z of -9 is meant to place the animation in front of the other scene sprites.
			animObj.transform.SetPosZ(-9f);

			// アニメーション終了処理
			SsSprite anim = animObj.GetComponent<SsSprite>();
			anim.AnimationFinished = (SsSprite ssSprite) =>
			{
				gameState = GameMain.State.end;
			};

			// サウンド
			SingleTon<SoundControl>.Instance.PlaySE("finish");
		}
	}
}
