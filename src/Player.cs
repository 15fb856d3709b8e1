/*
 * Drives the player sprite through a state machine, kept in step with the shared Ball. Update
 * moves it on each frame, and the SpriteStudio AnimationFinished handler, swapped between
 * StartAnimationFinished, PlayerTrickFinished and one-off lambdas, moves it too. Reset and
 * GameStart stage the opening kick. Lift handles each tap while the state is idle: it asks
 * TrickControl for the next lifting type and either kicks normally or hands over to the trick-name
 * effect. A trick runs from trickName to trick_play, then returns to idle or auto. Score, combo
 * and trick points live on the GameManager singleton.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour 
{
    //5/13 デフォルトキックアニメ名
    const string DEFAULT_KICK = "defo_0000new_anime_1_ssa";
	//行動状態
	public enum State
	{
		standby,// 待ち状態
		start,// スタート演出再生中
		idle,// 入力待ち
		auto,// ボールに追従する
		lifting,// 文字再生後再生可能状態になるまで
		trickName,// トリック名表示
		trick,// キック演出
        trick_play,// トリック演出
		end,// ゲーム終了
	};
	/// <summary>
	/// Only Lift acts in idle, and auto lets Update kick by itself when the ball falls; Update
	/// ignores standby, idle and end, so outside calls must move the state on from those.
	/// </summary>
	public State state;
	public delegate void TrickFinishCallback();// トリック演出が終了した時に呼ばれるデリゲート
	/// <summary>
	/// PlayerTrickFinished calls this directly each time a player animation finishes, so it must be
	/// assigned before the first one ends.
	/// </summary>
	public TrickFinishCallback trickFinishCallback;// トリック演出が終了した時に呼ばれるコールバック
	private GameObject startBall;// スタート演出用ボール
	private GameObject spotLight;// トリック演出用スポットライト
	/// <summary>
	/// TrickControl is asked about liftNum+1 to pick the type of the coming lift.
	/// </summary>
	public int liftNum { get; private set; } // リフト回数
	private SsAssetDatabase ssDB;// ssデータベース
	private SsSprite ssSprite;// プレイヤーのSsSprite
	private SsSprite trickAnim;// トリック演出から表示されるSsSprite
	private SsSprite subPlayer;// トリック演出の最中の人
    private Ball ball;// ボール
	private TrickScoreData trickData;// トリックデータ
	/// <summary>
	/// Compared by order (below trickM, trickL or above), so the LiftingType declaration order
	/// decides the behaviour.
	/// </summary>
	private LiftingType liftType;// 次に蹴る枚数の種類
	/// <summary>
	/// After a MISS, the next standing kick uses DEFAULT_KICK; two GREATs in a row on normal lifts
	/// make SwitchLeg alternate legs.
	/// </summary>
	private Rank currentRank;// 1回前の評価
	private bool isRight;// 片足
	private bool isStand;// 両足か
	/// <summary>
	/// Set by SwitchBehaviour and cleared by the next valid tap in Lift; while set,
	/// IsSwitchBehaviour returns false and SwitchLeg forces the right leg.
	/// </summary>
	private bool isSwitchBehaviour;// 高く上げてスポットライト中に転換したか
	private bool isFirst;// 転換後最初の1回か
	/// <summary>
	/// Index into trickData.data: 0 is the standing pose, 1 the standing kick-out, 2 one-leg; 7 and
	/// above get the trick-name effect at the ball's drop, 12 and above end the run.
	/// </summary>
	private int trickNum;// トリック種類

	/// <summary>
	/// Finds its partners by scene object name, so SpriteStudioDatabase, SubPlayer, TrickName,
	/// Ball, StartBall and SpotLight must exist when this runs. The lift count starts at
	/// sequenceNum times 29; for example, sequenceNum 2 starts at 58.
	/// </summary>
	void Awake()
	{
        // リフト回数をセット
        this.liftNum = SingleTon<GameManager>.Instance.sequenceNum * TrickControl.FASE;
		// SsDatabase取得
		this.ssDB = GameObject.Find("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();
		this.ssSprite = GetComponent<SsSprite>();
		// Nothing plays until Reset or GameStart starts an animation.
		this.ssSprite.PlayAtStart = false;
		this.ssSprite.Animation = this.ssDB.GetAnime("");

		// サブプレイヤーの設定
		this.subPlayer = GameObject.Find("SubPlayer").GetComponent<SsSprite>();
		this.subPlayer.Animation = null;
		this.subPlayer.gameObject.SetActive(false);
		// トリック名演出のオブジェクトを取得
		this.trickAnim = GameObject.Find("TrickName").GetComponent<SsSprite>();
		this.trickAnim.PlayAtStart = false;
		this.trickAnim.Stop();
		// ボール取得
		this.ball = GameObject.Find("Ball").GetComponent<Ball>();
		// スタート演出用ボールを取得
		this.startBall = GameObject.Find("StartBall");
		this.startBall.SetActive(false);
		// トリック演出用スポットライトを取得
		this.spotLight = GameObject.Find("SpotLight");
		this.spotLight.SetActive(false);
		// トリックデータを読み込む
		this.trickData = (TrickScoreData)Resources.Load("Data/TrickData", typeof(TrickScoreData));

		// isStand is first set in Reset, not here, so until then it keeps the default false.
		this.state = State.standby;
		this.isFirst = true;
		this.isSwitchBehaviour = false;
		this.isRight = true;
		this.trickNum = 0;
		// 最初はgreatとして初期化
		this.currentRank = Rank.GREAT;
	}

	/// <summary>
	/// Puts both feet down, hides the real ball at the kick x of -0.25 (the same x Update uses to
	/// release it) and shows the start ball at x 0.7.
	/// </summary>
	public void Reset()
	{
		//5/13 足は両方付いている状態
		this.isStand = true;
		this.isRight = true;
		// ボールにスタート演出前の初期値をセットする
		this.ball.BallHide();
		this.ball.transform.SetPosX(-0.25f);
		this.ssSprite.Speed = 1f;
		//5/13 リフトの足が地面についてる状態からスタート
		this.ssSprite.Play(this.ssDB.GetAnime("lift_wait0000_anime_1_ssa"), 0);

		// スタート演出用のボールの初期位置を指定する
		float posX = 0.7f;
		this.startBall.transform.SetPosX(posX);
		this.startBall.SetActive(true);
	}
		
	public void GameStart()
	{
        // Every start after the first counts as a lift.
        if (!this.isFirst)
        {
            // リフト回数を増やす
            this.liftNum++;
        }
        this.isFirst = false;
		// フラグを初期化
		this.isRight = true;

		// ボールを初期位置にセットする
		this.ball.TargetPosSwitch(Rank.GREAT, this.isStand, this.isRight);

		this.ssSprite.Reset();
		this.ssSprite.Play(this.ssDB.GetAnime("lift_trick0004_anime_1_ssa"), 1);
		// Runs after this forward play ends; StartAnimationFinished then hands finishes over to
		// PlayerTrickFinished.
		this.ssSprite.AnimationFinished = StartAnimationFinished;

		this.state = State.start;
		this.startBall.SetActive(false);
	}

	// スタート演出が終わったときに呼ばれる
	void StartAnimationFinished(SsSprite ssSprite)
	{
		// 順再生のアニメーション終了
		if(ssSprite.PlayDirection == SsAnimePlayDirection.Forward)
		{
			// 逆再生でリフトの足を戻す
			ssSprite.Speed = 4f;
			// The same animation plays backward at 4x speed from frame 12 to pull the leg back;
			// its end calls this handler again and takes the else branch.
			ssSprite.SetPlayDirection(SsAnimePlayDirection.Reverse, false);
			ssSprite.StartFrame = 12;
			ssSprite.Play();
		}
		else
		{// 逆再生のアニメーション終了
			// スタート演出用のイベントを解除するため、トリック演出に使用するイベントに変更する
			this.liftType = TrickControl.GetLiftingType(this.liftNum, InputType.tap);
			// Restoring Forward before stopping leaves later plays running forward. From here on,
			// finishes reach PlayerTrickFinished and so the game's trickFinishCallback.
			ssSprite.SetPlayDirection(SsAnimePlayDirection.Forward, false);
			ssSprite.Stop();
			ssSprite.AnimationFinished = PlayerTrickFinished;
		}
	}

	/// ミニゲーム終了時
	public int[] MiniGameEnd(bool isClear, bool isFeaver)
	{
		// 立ちのアニメーション再生
		this.ssSprite.SettingAnimation(this.ssDB.GetAnime(this.trickData.data[0].animationName));
		// Returns to standing in auto state with the ball at y 6, so Update kicks again once the
		// ball falls below -1. On clear it returns the GREAT score pair for a trickL (trickM while
		// sequenceNum is below 3) and shows its trick name; otherwise it sets a normal lift and
		// returns null.
		this.ssSprite.AnimationFinished = PlayerTrickFinished;
		this.ball.transform.SetPosY(6f);
		// ミニゲーム中に転換しているので各種フラグをfalseにする
		this.isFirst = false;
		this.isStand = true;
		this.state = State.auto;
		if(isClear)
		{
			// 難しい動作をさせる
			this.liftType = LiftingType.trickL;
			// 標準ボールの場合
			if(SingleTon<GameManager>.Instance.sequenceNum < 3)
			{
				// 蹴りやすい技にする
				this.liftType = LiftingType.trickM;
			}
			// Must come before GetTrickScore, which reads trickNum.
			this.trickNum = TrickControl.GetTrickNumber(this.liftType, this.isStand);
			int[] result = this.GetTrickScore(Rank.GREAT);
			this.trickAnim.Play(this.ssDB.GetAnime(this.trickData.data[this.trickNum].trickNameAnimName), 1, 20f);

			this.state = State.trickName;

			return result;
		}
		else
		{
			this.liftType = LiftingType.normal;
			this.trickNum = TrickControl.GetTrickNumber(this.liftType, this.isStand);
		}

		return null;
	}

	/// <summary>
	/// states not handled here (standby, idle, end) wait for outside calls such as Lift or
	/// MiniGameEnd.
	/// </summary>
	void Update()
	{
		switch(this.state)
		{
		case State.start:
			// Frame 12 is where the opening kick meets the ball; past it the ball appears at the
			// kick spot and is lifted as a GREAT normal lift.
			if(this.ssSprite.AnimFrame > 12)
			{
				// ボールを蹴る位置にセットする
				this.ball.Reset(new Vector3(-0.25f, -1.1f, 0f));
				this.ball.BallShow();
				this.ball.Lift(LiftingType.normal, true, true, Rank.GREAT, this.isStand, 0f);
				// 最初はgreatとして初期化
				this.currentRank = Rank.GREAT;
				this.state = State.auto;
			}
			break;
		case State.auto:
			// Above y 7 the trick-time effect starts and the player parks in standby until a call
			// such as MiniGameEnd sets a new state.
			if(this.ball.transform.position.y > 7f)
			{
                SingleTon<SoundControl>.Instance.PlaySE("wind");
                SingleTon<GameManager>.Instance.PlayTrickTime(Camera.main);
				// ボールの位置に合わせてtrickTimeを表示開始
				this.state = State.standby;
			}
			// Acts only while the ball falls, once it drops below y -1. Auto kicks never increment
			// liftNum, so TrickControl is asked about the same count each time.
			if(this.ball.ballRigidbody.velocity.y > 0f) break;
			if(this.ball.transform.position.y < -1f)
			{
				if(this.liftType < LiftingType.trickM)
				{
					// ボールが上がっていないときの枚数チェック
					this.liftType = TrickControl.GetLiftingType(this.liftNum+1, InputType.tap);
				}
                //5/13　最後のトリック以降はTRICKXLが発生しないようにとりあえずトリックMを出しておく
				else this.liftType = LiftingType.trickM;

                // A trick index of 7 or more, set by MiniGameEnd on clear, shows the trick name
                // instead of kicking.
                if(this.trickNum >= 7)
				{
					// トリック名演出
					this.PlayTrickAnim(this.liftType);
				}
				else
				{
					// trickM or higher keeps kicking automatically; lower types return control to
					// taps. The pose is data[2] on one leg, data[0] standing for low types, and
					// otherwise DEFAULT_KICK mirrored for the left leg.
					if(this.liftType >= LiftingType.trickM)
					{
						this.state = State.auto;
					}
					else
					{
						this.state = State.idle;
					}

					this.currentRank = Rank.GREAT;
					if(!isStand)
					{
						this.ssSprite.Play(this.ssDB.GetAnime(this.trickData.data[2].animationName), 1, 9f);
					}else if (liftType < LiftingType.trickM)
					{
						this.ssSprite.Play(this.ssDB.GetAnime(this.trickData.data[0].animationName), 1, 9f);
						//リフトが降りてきたとき用のアニメ再生
					}
					else
					{
						//ball降下時、リフト立ち弱中状態
                        this.ssSprite.hFlip = !this.isRight;
                        this.ssSprite.Play(this.ssDB.GetAnime(DEFAULT_KICK), 1, 9f);
					}
					// The ball rises on its own only for trickL or higher.
					this.ball.Lift(this.liftType, this.liftType >= LiftingType.trickL, false, Rank.GREAT, this.isStand);
				}
			}
			break;

		// Halfway through the name animation, while the ball object is still active, the trick's
		// animation is loaded and the ball hidden. At 90%, once the player sprite is idle, the
		// trick plays from its start frame and the translucent sub-player starts.
		case State.trickName:
			// トリック名演出からボールとリフトの演出
			if(this.trickAnim.AnimFrame > this.trickAnim.EndFrame * 0.5f && this.ball.gameObject.activeSelf)
			{
				this.isRight = true;
				this.ssSprite.Animation = this.ssDB.GetAnime(this.trickData.data[this.trickNum].animationName);
				this.ball.BallHide();
				this.ball.TargetPosSwitch(Rank.GREAT, this.isStand, this.isRight);
			}

			if(!this.ssSprite.IsPlaying() && this.trickAnim.AnimFrame > this.trickAnim.EndFrame * 0.9f)
			{
				this.isRight = true;
				this.ssSprite.hFlip = false;
				this.ssSprite.Play(this.ssSprite.Animation, 1, this.ssSprite.StartFrame);
				StartCoroutine("ShowSubPlayer");
				this.state = State.trick_play;
			}
			break;

		case State.trick_play:
			// The next step opens at the trick's changeFrame or once its animation stops, and only
			// while the ball object is inactive.
			bool isEnableNext = this.ssSprite.AnimFrame >= this.trickData.data[this.trickNum].changeFrame || !this.ssSprite.IsPlaying();
			//5/13 リフト演出中にすでにボールが出してある問題解決
			if(isEnableNext && !this.ball.gameObject.activeSelf)
			{
                SingleTon<SoundControl>.Instance.PlaySE("jubilation");
				this.state = State.trick;
				bool isAuto = this.IsNextAuto ();
				int preTrickNum = this.trickNum;

                // ミニゲーム終了判定
                if (this.trickNum >= 12)
                {
					state = State.end;
					return;
                }
                // Indexes 7 to 11 return to the standing pose at index 0, in idle, with
                // removeNormalHigh as the next type. Otherwise types up to high become normal, or
                // removeNormal right after trick 4.
                if (this.trickNum >= 7)
                {
                    this.state = State.idle;
                        //ここでトリックXL中に次の判定でFeverが出てこないように調整
                        this.liftType = LiftingType.removeNormalHigh;
                    // ミニゲームからトリック一回目はデフォルトキック
                    this.ssSprite.Animation = this.ssDB.GetAnime(DEFAULT_KICK);

                    this.trickNum = 0;
                    //立ち状態のポーズ
                    this.ssSprite.Play(this.ssDB.GetAnime(this.trickData.data[0].animationName), 1, 9f);
                }
                else
                {
                    if (this.liftType <= LiftingType.high)
                    {
						if(preTrickNum == 4)
	                        this.liftType = LiftingType.removeNormal;
						else
							this.liftType = LiftingType.normal;
                    }
                }

				// Okを出さず自動で上げるのでリフトを自動に変更
				if (this.liftType == LiftingType.miniGameLift) isAuto = true;
				
				if(isAuto)
				{
					this.state = State.auto;
				}

                // 演出最後のポーズに移行
                if (this.ssSprite.EndFrame == this.trickData.data[preTrickNum].changeFrame)
                    {
                       
	                    int num = this.isStand ? 0 : 2;
	                    this.ssSprite.Play(this.ssDB.GetAnime(this.trickData.data[num].animationName), 1, 9f);
                }

                                bool isHigh = this.liftType == LiftingType.high;
                this.spotLight.SetActive(isHigh);

				// Uses preTrickNum because trickNum may have just been reset to 0 above.
				this.ball.Reset(this.trickData.data[preTrickNum].endPosition);
				this.ball.Lift(this.liftType, isAuto, isHigh, Rank.GREAT, this.isStand);
				this.currentRank = Rank.GREAT;
			}
			break;

		// Returns to idle once the trick, switch or miss animation reaches its last frame.
		case State.trick:
			// トリック演出が終了し、停止フレームに来たらidle状態にする
			if(this.ssSprite.IsLastFrame()) this.state = State.idle;
			break;

		}
	}

	// 高く上げてスポットライトあてた時点でスイッチするか
	public bool IsSwitchBehaviour()
	{
		// True only mid-combo, at most once per high lift, and only while the ball is above y 0.
		if(SingleTon<GameManager>.Instance.combo == 0) return false;
		if(this.isSwitchBehaviour) return false;
		if(this.liftType == LiftingType.high)
		{
			// 上に上がってるかどうか
			return this.ball.transform.position.y > 0f;
		}
		return false;
	}
	// 片足両足を切り替える
	public void SwitchBehaviour()
	{
		// Returning to standing plays a transition, and its one-off handler then pauses on the
		// standing pose's first frame and restores PlayerTrickFinished. Going to one leg keeps the
		// current handler.
		this.isStand = !this.isStand;
		this.isSwitchBehaviour = true;
		if(this.isStand)
		{
			this.ssSprite.AnimationFinished = (SsSprite sprite)=>
			{
				this.ssSprite.PlayDirection = SsAnimePlayDirection.Forward;
				this.ssSprite.Animation = this.ssDB.GetAnime(this.trickData.data[0].animationName);
				this.ssSprite.AnimFrame = this.ssSprite.StartFrame;
				this.ssSprite.Pause();
				this.ssSprite.AnimationFinished = PlayerTrickFinished;
			};
			this.ssSprite.Play(this.ssDB.GetAnime("lift_trick0002_trick02_02_ssa"));
		}
		else
		{
			this.ssSprite.Play(this.ssDB.GetAnime("lift_trick0002_trick02_ssa"));
		}
		this.state = State.trick;
		this.spotLight.SetActive(false);
	}


	// ユーザーによるボールを上げる処理
	public Rank Lift(InputType inputType, float length = 0f)
	{
		// Returns MISS without effect unless the state is idle. The next type is worked out first
		// but committed only after the area check, so an out-of-area tap plays the kick-out
		// (data[1] standing, data[2] one-leg) without using a lift or changing state.
		Rank rank = Rank.MISS;
		// プレイヤーがidle状態じゃないとタップ出来ない
		if(state != State.idle) return rank;

		// 次に表示させる枚数の種類を取得
		LiftingType nextLiftType = TrickControl.GetLiftingType(this.liftNum + 1, inputType, this.liftType == LiftingType.high, length);

		// そもそも取ることが出来ない領域で取った時はキックアウトアニメをする
		if(!this.ball.IsCorrectArea())
		{
			int num = this.isStand ? 1 : 2;
			this.ssSprite.Play(this.ssDB.GetAnime(this.trickData.data[num].animationName), 1, 0f, 6f);
            return rank;
		}
		this.isSwitchBehaviour = false;
		this.liftNum++;
		this.liftType = nextLiftType;
        //判定　ok=1 out=0
		// 00の位置に当たっていたらGreatタイミング
		rank = (this.ball.SetTrickDecision()) ? Rank.GREAT : Rank.MISS;
		// トリックXS/S強制演出処理
		if(this.liftType == LiftingType.trickXS || this.liftType == LiftingType.trickS)
		{
			// trickS costs 4 trick points and trickXS costs 3; for example, 10 points with trickS
			// leaves 6.
			SingleTon<GameManager>.Instance.trickPoint -= (this.liftType == LiftingType.trickS) ? TrickControl.TRICK_S_POINT : TrickControl.TRICK_XS_POINT;
			this.trickNum = TrickControl.GetTrickNumber(this.liftType, this.isStand);
			// トリック名演出を行う
			this.PlayTrickAnim(this.liftType);
		}
		else
		{
			// trickPointを1上げる（最大10）
			if (this.liftType != LiftingType.high && rank == Rank.GREAT)
			{
				// Adds one point per GREAT non-high tap, capped at 10, so 10 stays 10.
				int point = SingleTon<GameManager>.Instance.trickPoint;
				point++;
				if(point > 10) point = 10;
				SingleTon<GameManager>.Instance.trickPoint = point;
			}
			
			Rank trickRank = rank;
			// High上げだけ判定で失敗になるがGoodにする
			bool isHigh = this.liftType == LiftingType.high;
			// For a high lift the ball is aimed and lifted as GOOD, while the returned rank stays
			// the timing result.
			if(isHigh)
			{
				trickRank = Rank.GOOD;
			}
           
            //トリック演出を入れる立ち位置は0番目
            this.trickNum = this.isStand ? 0 : 2;
            // Standing kicks use DEFAULT_KICK after a MISS, mirrored and moved to local x 22 for
            // the left leg; otherwise they alternate the right and left kick animations.
            // PlayerTrickFinished moves any positive x back to -42.
            string animName = this.trickData.data[trickNum].animationName;
            // 蹴りアニメは左右交互、立ち状態はデフォルトキック
            if (this.isStand)
            {
                this.ssSprite.hFlip = false;
                if (this.currentRank == Rank.MISS)
                {
                    animName = DEFAULT_KICK;
                    //左右確定（右足）
                    this.ssSprite.hFlip = !isRight;
                    //もととちょっと位置変えて調整
                    if (!isRight)
                    {
                        this.ssSprite.transform.SetLocalPosX(22);
                    }
                }
                else
                {
                    animName = isRight ? "defo_0002_kick_r00_ssa" : "defo_0002_kick_l00_ssa";
                }
            }
			this.ssSprite.Play(this.ssDB.GetAnime(animName), 1, 9f);
			// トリックXLが出たら自動で上げていく
			if(this.liftType == LiftingType.miniGameLift)
			{
				this.state = State.auto;
			}else if(this.IsNextAuto())
			{
				this.state = State.auto;
			}
			else
			{
				this.state = State.idle;
			}
			// モーションの方向を変える
			this.SwitchLeg(rank);
			this.currentRank = rank;
			// リリース時点の移動方向で高く上げたかを判定する
			this.spotLight.SetActive(this.liftType == LiftingType.high);
			this.ball.TargetPosSwitch(trickRank, this.isStand, this.isRight);
			this.ball.Lift(this.liftType, this.state == State.auto, isHigh, trickRank, this.isStand);
			//ここから上げる音
			this.ball.PlayEffect(this.currentRank, this.isRight);
		}

		return rank;
	}

	public int[] GetTrickScore(Rank rank)
	{
		// Returns base score and combo bonus for the current trickNum, or null for any rank but
		// GOOD or GREAT.
		int[] arr = new int[2];
		switch(rank)
		{
		case Rank.GOOD:
			arr[0] = this.trickData.data[this.trickNum].good;
			break;
		case Rank.GREAT:
			arr[0] = this.trickData.data[this.trickNum].great;
			break;
		default:
			return null;
		}
		// コンボボーナス
		arr[1] = TrickControl.GetComboBonus(arr[0], this.liftType);
		return arr;
	}

	/// トリック失敗時
	public void TrickMiss()
	{
		// しりもち演出
		this.isRight = true;
		this.ssSprite.hFlip = false;
		// With no handler, the fall animation never reaches PlayerTrickFinished or
		// trickFinishCallback; Update's trick state returns to idle at its last frame.
		this.ssSprite.AnimationFinished = null;
        //ミス判定になったときのアニメ
        this.ssSprite.Play(this.ssDB.GetAnime("lift_trick0005_anime_1_ssa"));

		this.state = State.trick;
		this.spotLight.SetActive(false);
		this.ball.BallStop();
	}

	// 次に上げたときに自動で上がる枚数以上か
	bool IsNextAuto()
	{
		// Called after liftNum has grown, so it asks about the lift after the current one; trickL
		// or higher counts as automatic.
		LiftingType nextLiftType = TrickControl.GetLiftingType(this.liftNum+1, InputType.tap);
		return nextLiftType >= LiftingType.trickL;
	}

	void PlayerTrickFinished(SsSprite sprite)
	{
		//5/13 プレイヤー失敗時の輪　調整
        if(this.ssSprite.transform.localPosition.x > 0f) this.ssSprite.transform.SetLocalPosX(-42);
		this.ssSprite.hFlip = false;

		// コールバックが呼ばれていたら、Gameに通知する
		this.trickFinishCallback();

		//5/13 miniGame終了時にプレイヤー立ちアニメを再生
		if (!this.isStand || SingleTon<GameManager>.Instance.sequenceNum >= 3) return;
		if(this.liftType == LiftingType.miniGameLift)
		{
			if(this.ssSprite.Animation.name != DEFAULT_KICK)
			{
				this.ssSprite.Play(this.ssDB.GetAnime(DEFAULT_KICK));
            }
            else
            {
				this.ssSprite.Play(this.ssDB.GetAnime("lift_wait0000_anime_1_ssa"), 0);
            }
		}
		else
		{
			this.ssSprite.Play(this.ssDB.GetAnime("defo_0002_wait00_ssa"), 0);
		}
	}

	// トリック名演出に切り替える
	void PlayTrickAnim(LiftingType liftType)
	{
		// trickNum must already be set, since the name animation is chosen by it; Update then
		// carries the effect on.
		this.state = State.trickName;
		// ボールを止めて非表示
		this.ball.BallPause();
		trickAnim.Play(this.ssDB.GetAnime(this.trickData.data[this.trickNum].trickNameAnimName));
        SingleTon<SoundControl>.Instance.PlaySE("trickOpen");
    }

	// 形成不利ならisRightを真にする
	public void SwitchLeg(Rank rank)
	{
		// The right leg is forced after a switch, on one leg or on a high lift. It alternates only
		// for a normal lift after two GREATs: right becomes left, and a MISS leaves it as is.
		if(this.isSwitchBehaviour || !this.isStand || this.liftType == LiftingType.high)
		{
			this.isRight = true;
		}else if(this.liftType == LiftingType.normal && this.currentRank == Rank.GREAT && rank == Rank.GREAT)
		{
			this.isRight = !this.isRight;
		}
	}


    /// <summary>
    /// Builds a copy of the current trick at alpha 0.25. One individualized material per material
    /// name is shared by the following parts, and the loop stops at the first null part or
    /// material.
    /// </summary>
    IEnumerator ShowSubPlayer()
    {
		this.subPlayer.Animation = this.ssSprite.Animation;
		this.subPlayer.PlayAtStart = false;
		this.subPlayer.gameObject.SetActive(true);

		SsPart[] part = this.subPlayer.GetParts ();
		Material setMat = null;
		for (int i = 1; i < part.Length; i++) {

			// NULLブレイク
			if (part[i] == null) {
				break;
			}

			Material mat = part[i].GetMaterial();
			// NULLならブレイク
			if (mat == null) {
				break;
			}

			if (setMat == null || setMat.name != mat.name) {
				setMat = part[i].IndividualizeMaterial(true);
				// Cutting the name at '(' keeps it comparable with the names of later parts'
				// materials.
				string[] matName = setMat.name.Split('(');
				setMat.name = matName[0];
				setMat.color = new Color(1f, 1f, 1f, 0.25f);
			} else {
				part[i].ChangeMaterial(setMat);
			}
		}

		// Stays on the Default layer until the trick name ends, then plays on the Player layer,
		// and on finish hides itself and reverts the materials.
		subPlayer.SetLayer("Default");
		while (!trickAnim.IsLastFrame())
		{
				yield return null;
		}
		subPlayer.SetLayer("Player");
		subPlayer.Play (this.ssSprite.Animation);
		subPlayer.AnimationFinished = (SsSprite sprite) => {
			subPlayer.gameObject.SetActive(false);
			for(int i=0;i<part.Length; i++)
			{
				if(part[i].GetMaterial() != null)
				{
					part[i].RevertChangedMaterial();
				}
			}
		};
    }
}
