/*
 * Runs the post-game result screen. It takes score, combo score, level and exp from GameManager,
 * counts the three score displays up, then spends the total score as experience on a percentage
 * gauge, playing a level-up effect and message window each time the gauge fills. Coroutines are
 * started by name in a chain: Standby, ScoreCountUp, GageUp, LevelUp, ShowWindow. The state field
 * records which one is running so that OKBtnAction can jump that stage to its end or move on.
 * messageStr is filled by SetLevelMessage, ShowSendScorePopUp or SendScoreCallback and then typed
 * out by ShowWindow. TransitionRanking writes level and useScore back to GameManager and saves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Result : BaseScene
{
	//状態
	public enum State
	{
		standby, scoreUp, gageUp, levelUp, showWindow, sendScore,  idle
	}
	
	
	//各点数用
	private const int SCORE = 0;
	/// <summary>
	/// Indexes into scoreSprite and setScore: 0 is score, 1 is combo score, 2 is their sum.
	/// </summary>
	private const int COMBO_SCORE = 1;
	private const int TOTAL_SCORE = 2;
	
	//レベル上限
	private const int MAX_LEVEL = 19;
	
	//各スコア用の配列
	private SpriteNumber[] scoreSprite;
	
	//TextData
	private TextData textData;
	
	//LevelUpTextData
	private LevelUpData levelData;
	
	//TrickScoreData
	private TrickScoreData trickData;
	
	//TrickTextData
	TextData trickTextData;
	
	//ゲージ上昇中にメッセージ表示用
	private TextMesh message;
	
	//メッセージ表示用 文字列　back_levels用変数
	private string messageStr;
	
	//ゲージUP中の音
	private AudioSource gageUpSEPlayer;
	
	//窓用セル
	private SsSprite window;
	
	//ゲージ用セル
	private SsSprite gage;
	
	//レベルアップ時のエフェクト用セル
	private SsSprite levelUp;
	
	//OKボタン用
	private ButtonAnimation OkBtn;

	//SpriteStudioアセットデータベース
	private SsAssetDatabase ssDB;
	
	//Tweetボタン(見栄え調整用)
	GameObject tweetBtn;
	
	//スコア用 
	public int score;
	
	//レベル
	public int level;			//レベル
	/// <summary>
	/// Progress inside the current level, in the same units as levelUpData[level].needExp.
	/// </summary>
	public int exp;				//現在の経験値
	/// <summary>
	/// Set by SetGageEndFrame and saved as GameManager exp in TransitionRanking.
	/// </summary>
	public int useScore;		//BACKレベルで使用したスコア
	int hiscore;				//ハイスコア格納用 Local save

	//トリックメッセージ表示用
	private bool isShowTrickText;
	
	//ランキング送信済み
	bool isSendScore;		
	
	//状態
	public State state; 
	
	override protected void Awake()
	{
		base.Awake();
		
		// Copied into fields so the result screen can spend them without touching GameManager
		// until TransitionRanking.
		score  = SingleTon<GameManager>.Instance.score;
		level  = SingleTon<GameManager>.Instance.level;
		exp    = SingleTon<GameManager>.Instance.exp;

		//SpriteStudioの取得
		ssDB = GameObject.Find("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();

		//カメラサイズ振り合わせ
		Camera gameCamera = GameObject.Find("AnimationCamera").GetComponent<Camera>();
		// Keeps the animation camera on the same viewport as the main camera, and places the fade
		// one unit in front of the main camera on its layer.
		gameCamera.rect = Camera.main.rect;
		SingleTon<GameManager>.Instance.fade.transform.position = Camera.main.transform.position;
		SingleTon<GameManager>.Instance.fade.transform.Translate(Vector3.forward * 1.0f);
		SingleTon<GameManager>.Instance.fade.gameObject.layer = Camera.main.gameObject.layer;
		
		
		//TricData
		Object trickObject = Resources.Load("Data/TrickData", typeof(TrickScoreData));
		trickData = trickObject as TrickScoreData;		
		
		//LevelData
		Object levelObject = Resources.Load("Data/LevelData", typeof(LevelUpData));
		levelData = levelObject as LevelUpData;
		
		//TextData
		Object scriptObject = Resources.Load("Data/ResultTextData", typeof(TextData));
		textData = scriptObject as TextData;
		
		//スコア用の画像を取得
		Sprite[] numberArray = Resources.LoadAll<Sprite>("Image/number0000");
		
		//配列の作成 & 各オブジェクトを参照
		scoreSprite = new SpriteNumber[3];
		// SCORE, COMBO_SCORE and TOTAL_SCORE pick the slot each object goes into.
		scoreSprite[TOTAL_SCORE] = GameObject.Find("TotalScoreSprite").GetComponent<SpriteNumber>();
		scoreSprite[SCORE]       = GameObject.Find("ScoreSprite").GetComponent<SpriteNumber>();
		scoreSprite[COMBO_SCORE] = GameObject.Find("ComboSprite").GetComponent<SpriteNumber>();

		for(int i = 0; i < scoreSprite.Length; ++i)
		{
			scoreSprite[i].SetSprite(numberArray, true);
			// Every display starts at 0, and ScoreCountUp raises each one in turn.
			scoreSprite[i].ValueUpdate(0);
		}
		
		//ゲージの取得
		gage = GameObject.Find("ExpGage").GetComponent<SsSprite>();
		
		if(level < MAX_LEVEL)
		{
			// Gauge frames 0 to 100 stand for percent of the level's needExp. For example, exp 30
			// with needExp 120 gives frame 25.
			gage.AnimFrame = (float)exp / (float)levelData.levelUpData[level].needExp * 100.0f;
		}
		//レベルがMAXだったら経験値を最大にしておく
		else
		{
			gage.AnimFrame = gage.EndFrame;
		}
		
		// A separate looping AudioSource for the gauge sound. GageUp, LevelUp and the OK skip
		// start and stop it.
		GameObject newSEPlayer = new GameObject("gageUpSEPlayer");
		gageUpSEPlayer = newSEPlayer.AddComponent<AudioSource>();
		AudioClip ac = Resources.Load("Sounds/SE/17_Result_score") as AudioClip;
		gageUpSEPlayer.clip = ac;
		gageUpSEPlayer.Stop();
		gageUpSEPlayer.loop = true;
		
		levelUp = GameObject.Find("LevelUp").GetComponent<SsSprite>();
		
		window = GameObject.Find("Window").GetComponent<SsSprite>();
		window.gameObject.SetActive(false);
		
		message= GameObject.Find("LevelUpText").GetComponent<TextMesh>();
		message.text = string.Empty;
		
		OkBtn = GameObject.Find("OkBtnAnim").GetComponent<ButtonAnimation>();
		OkBtn.CreateButton(ssDB.GetAnime("lift_result0000_ko_btn0000_ssa"),0);
		OkBtn.disabledAnim = ssDB.GetAnime("lift_result0000_ko_btn0000_on_ssa");

		// The OK button's behaviour depends on the current state. See OKBtnAction.
		OkBtn.TapEnd = delegate{ 
			OKBtnAction();
		};
		
		//ツイート系===============
		//ボタン取得
		this.tweetBtn = GameObject.Find("TweetBtn");
		ButtonAnimation tweetBtnAnim = this.tweetBtn.SafeGetComponent<ButtonAnimation>();

		//スコア
		int totalScore = SingleTon<GameManager>.Instance.score + SingleTon<GameManager>.Instance.comboScore;
		// totalScore is captured once here, so the tweet text always uses the sum from the end of
		// play, even while score is spent on the gauge.
		tweetBtnAnim.TapEnd = delegate{
			string text = textData.data[15].text + totalScore.ToString() + textData.data[16].text;
			ShareManager.SendTweet(text);
		};
		//==============
				
		//BGM再生
		SingleTon<SoundControl>.Instance.PlayBGM("05_Result", false);
	}

	void Start()
	{
		state = State.standby;
		
		SingleTon<GameManager>.Instance.fade.StartFadeOut();
		
		this.StartCoroutine("Standby");
		// Hands the ranking scene id to BaseScene. TransitionRanking later calls
		// AllowSceneActivation to finish the move.
		this.TransitionScene((int)C.UI_CAM.RANKING, false);
		
		this.isShowTrickText = false;
		this.isSendScore     = false;
	}
	
	override protected void OnDestroy() 
	{
		this.trickData = null;
		this.trickTextData = null;
		
		base.OnDestroy();	
	}
	
	IEnumerator Standby()
	{
		// Counting waits until the fade-out started in Start reports idle.
		while( SingleTon<GameManager>.Instance.fade.IsIdle() == false )
		{
			yield return null;
		}
		ADGUnitySDK.showADG();
		this.StartCoroutine("ScoreCountUp");
	}
	
	IEnumerator ScoreCountUp()
	{
		state = State.scoreUp;
		
		//各点数を代入した配列
		int[] setScore = { score, SingleTon<GameManager>.Instance.comboScore, score + SingleTon<GameManager>.Instance.comboScore };
		
		for(int i = 0; i < scoreSprite.Length; ++i)
		{
			int showScore = 0;
			
			//指定の点まで数え上げ
			while(setScore[i] > showScore)
			{
				// The step per frame is score times deltaTime, with a minimum of 1, and all three
				// counters use it. With score 600 at 60 fps the step is 10, so the total of 600
				// plus combo takes a little over a second. An overshoot is corrected by the exact
				// value written after the loop.
				showScore += Mathf.Max(1, (int)(score * Time.deltaTime));
				scoreSprite[i].ValueUpdate(showScore);
				yield return null;
			}
			scoreSprite[i].ValueUpdate(setScore[i]);
		}
		
		//1秒止める
		yield return new WaitForSeconds(1);

		// From here on, score means the total still available to spend as experience.
		score = setScore[TOTAL_SCORE];
		
		// At MAX_LEVEL the gauge was already drawn full in Awake, so the screen just waits for OK.
		if(level < MAX_LEVEL)
		{
			StartCoroutine("GageUp");
			window.gameObject.SetActive(false);
			message.text = string.Empty;
		}	
		else
		{
			state = State.idle;
		}

	}
	
	IEnumerator GageUp()
	{
		//姿勢制御（途中スキップ時の重複防止）
		if(state == State.gageUp)
		{
			yield break;
		}
		
		state = State.gageUp;
		
		gageUpSEPlayer.Play();
		
		//終了点を設定
		SetGageEndFrame();
		
		//ゲージ再生
		gage.Play();
		
		//タイマー計算
		float time = (gage.EndFrame - gage.AnimFrame) / gage.Animation.FPS;
		
		//必要分解 * 再生時間 → レベルアップに必要な残り経験値分を減らすのに必要な時間
		float ratio = (gage.EndFrame - gage.AnimFrame) / 100.0f;
		
		//必要経験値
		int need = levelData.levelUpData[level].needExp - exp;
		
		//1秒当たりに減る経験値
		float subValue = need * ratio / time;
		
		//表示用
		int showScore = score;
		
		//ゲージ再生 or スキップされるまでループ
		while(gage.IsLastFrame() == false)
		{
			showScore -= (int)(subValue * Time.deltaTime);
			if(showScore < 0)
			{
				showScore = 0;
			}
			//スコア更新
			scoreSprite[TOTAL_SCORE].ValueUpdate(showScore);
			yield return null;
		}
	
		//レベルアップ処理
		if(gage.EndFrame >= 100)
		{
			StartCoroutine("LevelUp");
			//スコアの減らす
			score -= need;
			scoreSprite[TOTAL_SCORE].ValueUpdate(score);
		}
		//そのまま終了
		else
		{
			//ハイスコア取得
			int totalScore = SingleTon<GameManager>.Instance.score + SingleTon<GameManager>.Instance.comboScore;
			
			hiscore = 0;
			// Without save data, any positive total counts as a new high score.
			if(SaveLoad.IsHaveData())
			{
				hiscore = SingleTon<GameManager>.Instance.data.ranking[0];
			}

			
			//ハイスコア判定
			if(totalScore > hiscore && !this.isSendScore)
			{
				hiscore = totalScore;
				ShowSendScorePopUp();
			}
			else
			{
				state = State.idle;
			}
			
			//スコアの減らす
			score = 0;
		}
		
		//スコア更新
		scoreSprite[TOTAL_SCORE].ValueUpdate(score);
		
		//経験値更新
		exp = 0;

		gageUpSEPlayer.Stop();
	}
	
	IEnumerator LevelUp()
	{
		//姿勢制御（途中スキップ時の重複防止）
		if(state == State.levelUp)
		{
			yield break;
		}
		
		state = State.levelUp;
		
		// Incremented before SetLevelMessage, which therefore reads the entry for the level just
		// completed at level-1.
		level++;
		
		gageUpSEPlayer.Stop();
		
		//レベルアップ処理再生
		levelUp.PlayFirst();
		//レベルアップ時にoutroも再生するため
		SingleTon<SoundControl>.Instance.PlaySE("result");
		
		while(levelUp.IsLastFrame() == false)
		{
			yield return null;
		}
		
		//シークレット解除かトリックの情報表示
		SetLevelMessage();
		
		StartCoroutine("ShowWindow", false);
	}
	
	IEnumerator ShowWindow(bool isTrickText)
	{
		//姿勢制御（途中スキップ時の重複防止）
		if(state == State.showWindow)
		{
			yield break;
		}
		
		state = State.showWindow;
		
		//表示されていなかったら再生しておく
		if(window.gameObject.activeSelf == false)
		{
			window.AnimFrame = window.StartFrame;
			window.gameObject.SetActive(true);
			window.Play();
		}
		
		while(window.IsLastFrame() == false)
		{
			yield return null;
		}
		
		char[] messageChar = messageStr.ToCharArray();
		int count = 0;
		
		message.text = string.Empty;
		
		// Types one character every 0.05 s, so a 20-character message takes about one second. The
		// OK press in showWindow shows the whole text at once.
		while(count < messageChar.Length)
		{
			message.text += messageChar[count];
			count++;
			//0.05秒毎
			yield return new WaitForSeconds(0.05f);	
		}
		
		// ShowSendScorePopUp sets sendScore after starting this coroutine, and that state must
		// survive the typing.
		if(state != State.sendScore)
		{
			state = State.idle;
		}
	}
	
	void SetGageEndFrame()
	{
		//必要経験値
		float expSum = exp + score;
		
		//終了フレーム割り出し or レベルアップに使ったスコア算出
		float fFrame = expSum / levelData.levelUpData[level].needExp * 100.0f;
		
		if(fFrame > 100.0f)
		{
			fFrame = 100.0f;
			useScore = levelData.levelUpData[level].needExp - exp;
		}
		else
		{
			useScore = (int)expSum;
		}
		
		//終了フレーム設定
		gage.EndFrame = fFrame;	
	}
	
	private void SetLevelMessage()
	{
		// openTrick minus 1 selects the trick for the level just completed. Values of 0 or less
		// mean the level message is shown without trick text.
		int trickNo   = levelData.levelUpData[level-1].openTrick - 1;
		
		//確認用
		if(isShowTrickText == false)
		{
			levelUp.AnimFrame = 0.0f;
			levelUp.Pause();
			
			messageStr = textData.data[0].text + (level + 1) + textData.data[1].text;
			//トリックがある場合
			if(trickNo > 0)
			{
				string trickName = trickData.data[trickNo].trickName;
				
				Debug.Log(trickName);
				messageStr += textData.data[trickNo - 5].text;
				this.isShowTrickText = true;
			}
		}
		else
		{
			// TrickTextData is loaded only on first need and kept until OnDestroy.
			if(trickTextData == null)
			{
				//text読み込み
				Object trickTextObject = Resources.Load("Data/TrickTextData", typeof(TextData));
				trickTextData = trickTextObject as TextData;
			}
			
			messageStr = trickTextData.data[trickNo - 3].text;
			
			this.isShowTrickText = false;
		}
	}
	
	void TransitionRanking(SsSprite sprite)
	{
		AllowSceneActivation();
		
		//状態保存
		SingleTon<GameManager>.Instance.level = level;
		// useScore becomes the stored exp, which is the progress into the new level set by the
		// last SetGageEndFrame.
		SingleTon<GameManager>.Instance.exp   = useScore;
		SingleTon<GameManager>.Instance.Save(null);
	}

	//スコア送信処理
	private void SendScore()
	{
		//スコア送信
		Kayac.Lobi.SDK.LobiRankingAPIBridge.SendRanking(this.name, "SendScoreCallback", "FSF_RNK", hiscore);
		
		// Removes the yes/no prompt so it cannot be pressed again while the request is pending.
		GameObject.Find("YesNoBtn").SetActive(false);

	}
	
	private void ShowSendScorePopUp()
	{
		// Set first so later high-score checks in GageUp and the idle OK branch do not prompt
		// again.
		this.isSendScore = true;
		this.messageStr = textData.data[11].text;
		StartCoroutine("ShowWindow", false);
		state = State.sendScore;

		// Only the yes and no buttons stay usable. SendScoreCallback shows OK and tweet again.
		tweetBtn.SetActive(false);
		OkBtn.gameObject.SetActive(false);
		
		GameObject yesNo = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/YesNoBtn"));
		yesNo.name = "YesNoBtn";
		yesNo.transform.SetLocalPosY(74.0f);
		yesNo.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		ButtonAnimation yesButton = yesNo.transform.FindChild("YesBtn").GetComponent<ButtonAnimation>();
		yesButton.CreateButton(0);
		yesButton.TapEnd = delegate{ 
			SendScore();
		};
		ButtonAnimation noButton  = yesNo.transform.FindChild("NoBtn").GetComponent<ButtonAnimation>();
		noButton.CreateButton(0);
		noButton.TapEnd = delegate{ 
			TransitionRanking(null);
		};		
	}

	//通信後コールバック
	private void SendScoreCallback(string message)
	{
		OkBtn.gameObject.SetActive(true);
		tweetBtn.SetActive(true);
		
		// The reply is JSON. A status_code of "0" counts as success, and any other value shows the
		// error text.
		Dictionary<string, object> result  = LobiMiniJSON.Json.Deserialize(message) as Dictionary<string, object>;
		string status_code                 = result["status_code"].ToString();
		
		switch(status_code)
		{
			//送信成功
			case "0":
				messageStr = textData.data[13].text;
				break;
			//通信エラーを想定するに
			default:
				messageStr = textData.data[14].text;
				break;
		}
		
		// ShowWindow finishes in idle here, so the next OK goes through the idle branch and, since
		// isSendScore is set, to the ranking.
		StartCoroutine("ShowWindow", false);
	}

	//OKボタンを押した時のアクション
	private void OKBtnAction()
	{
		// Each case finishes the running stage at once and then moves on to what that stage would
		// have started.
		OkBtn.SetFrameAnimationPlay(0.0f, 0, SsAnimePlayDirection.Forward);
		switch(state)
		{
			//スコア増加中
			case State.scoreUp:
				StopCoroutine("ScoreCountUp");
				// Sets the same values that ScoreCountUp would have reached, including score as
				// the total to spend.
				score = SingleTon<GameManager>.Instance.score + SingleTon<GameManager>.Instance.comboScore;
				//スコア更新
				scoreSprite[SCORE].ValueUpdate(SingleTon<GameManager>.Instance.score);
				scoreSprite[COMBO_SCORE].ValueUpdate(SingleTon<GameManager>.Instance.comboScore);
				scoreSprite[TOTAL_SCORE].ValueUpdate(SingleTon<GameManager>.Instance.score + SingleTon<GameManager>.Instance.comboScore);
				
				//ゲージ上昇制御をスキップ
				if(level >= MAX_LEVEL)
				{
					state  = State.idle;
				}
				else
				{
					StartCoroutine("GageUp");
				}
				break;
			//ゲージ上昇中
			case State.gageUp:
				StopCoroutine("GageUp");	//ゲージ上昇処理停止
				gageUpSEPlayer.Stop();
			{
					// Jumps the gauge to its end. Because the coroutine is stopped, its own
					// subtraction and exp reset do not run, so the full-gauge case repeats them
					// here.
					gage.AnimFrame = gage.EndFrame;	//ゲージ上昇処理を最後の状態にしておく
					
					//スキップ時にレベルアップ制御に行けるように
					if(gage.EndFrame >= 100.0f)
					{
						int need = levelData.levelUpData[level].needExp - exp;
						exp = 0;
						score -= need;
						scoreSprite[TOTAL_SCORE].ValueUpdate(score);
					
						StartCoroutine("LevelUp");
					}
					else
					{
						state = State.idle;
						// The gauge did not fill, so all remaining score was used and the total
						// shows 0.
						scoreSprite[TOTAL_SCORE].ValueUpdate(0);
					}
					
					break;
			}
			//レベルアップ演出中
			case State.levelUp:
				StopCoroutine("LevelUp");
				// SetLevelMessage also resets the effect to frame 0 and pauses it on the first
				// call.
				levelUp.AnimFrame = 0.0f;	//レベルアップ演出を最後の状態へ
				levelUp.Pause();
	
				//トリック情報もしくは解放情報を取得
				SetLevelMessage();

				StartCoroutine("ShowWindow", false);
				break;
			//メッセージ表示中
			case State.showWindow:
				StopCoroutine("ShowWindow");
				// The window may still be closed if the skip came before its open animation.
				window.gameObject.SetActive(true);		//開かれていない場合もあるので一応
				window.AnimFrame = window.EndFrame;
				message.text = messageStr;
				state = State.idle;
				break;
			
			case State.idle:
				//レベルアップ時にトリック説明があった場合
				if(isShowTrickText)
				{
					SetLevelMessage();
					StartCoroutine("ShowWindow", true);
					break;
				}
					//レベルMAX以外でゲージが満タンになった時
				else if(level < MAX_LEVEL && gage.EndFrame >= 100.0f)
				{
					//レベルアップ演出を止める
					levelUp.Stop();
					state = State.idle;
				
					//ゲージ処理を最初に戻す
					gage.AnimFrame = gage.StartFrame;
					window.gameObject.SetActive(false);
					message.text = string.Empty;
				
					StartCoroutine("GageUp");
					break;
				}
					
				hiscore = 0;
				//Save Check
				if(SaveLoad.IsHaveData() == true)
				{
					hiscore = SingleTon<GameManager>.Instance.data.ranking[0];
				}

				//ハイスコア判定
				int totalScore	= SingleTon<GameManager>.Instance.score + SingleTon<GameManager>.Instance.comboScore;
				if(totalScore > hiscore && !this.isSendScore)
				{
					hiscore = totalScore;
					ShowSendScorePopUp();
				}
				else
				{
					this.TransitionRanking(null);
				}

				break;
			case State.sendScore:
				this.TransitionRanking(null);
				break;
			
		}
	}
}
