/*
 * Runs the title screen. The title animation plays until frame 140 or until a touch skips ahead,
 * and then the four buttons appear and loop frames 140 to 180. Update counts an idle timer that
 * switches to the ranking scene after 20 seconds, and replays the button animations every 3.5
 * seconds. Each button's Click picks the target scene and its TapEnd activates it; the start
 * button first plays the title's closing frames through GameStart. isReverse stops all of Update
 * once a game start has begun.
 */
using UnityEngine;
using System;
using System.Collections;

public class Title : BaseScene 
{	
	/// <summary>
	/// Seconds without leaving the title before the ranking scene is shown. It is reset whenever
	/// the app resumes.
	/// </summary>
	const float RANKING_TRANSITION_TIME = 20.0f;
	
	//ボタン用enum
	private const int START       = 0;
	private const int OPTION      = 1;
	private const int GALLERY     = 2;
	private const int WORLD_RANK  = 3;	
	
	//タイトルアニメーション用
	private SsSprite titleAnim;
	
	//ボタンアニメーション用
	private ButtonAnimation[] btns;
	
	//見出しにクリックしたら再生継続
	bool isPause;
	bool isReverse;
	
	float rankingTime;
	//ボタンアニメーション再生用
	private float btnsAnimTime;
	
	override protected void Awake()
	{
		base.Awake();

		//カメラアスペクトわわり 
		Camera.main.rect = ScreenControl.GetViewPortRect(ScreenControl.SCREEN_WIDTH, ScreenControl.SCREEN_HEIGHT);
		//SpriteStudioのアセットデータベース
		SsAssetDatabase ssDB = GameObject.Find("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();
		
		//タイトルアニメの取得
		titleAnim = GameObject.Find("Title").GetComponent<SsSprite>();
		// Frames up to 140 are the intro, frames 140 to 180 loop behind the buttons, and frames
		// 180 to 210 are played by GameStart.
		titleAnim.EndFrame = 180.0f;
		
		//ボタンのアニメ
		btns = new ButtonAnimation[4];
		string[] btnName = new string[]{"start", "option", "gallery", "world_rank"};
		for(int i = 0; i < btns.Length; ++i)
		{
			btns[i] = GameObject.Find(btnName[i] + "Btn").GetComponent<ButtonAnimation>();
			//ssdb名前は"ボタンの名前 + "_ss""となってる
			btns[i].CreateButton(ssDB.GetAnime("lift_tit0000_" + btnName[i] + "_ssa"), 1);
			btns[i].disabledAnim = ssDB.GetAnime("lift_tit0000_" + btnName[i] + "_on_ssa");
			//有効ボタンは全部消しておく
			btns[i].gameObject.SetActive(false);
		}

		btns[START].Click = delegate{
			isReverse = true;
			BtnsControl(false);
			//遊び方表示してたら戻って再スタートしてたらゲーム開始
			if(PlayerPrefs.HasKey( "Tutorial" ))
			{
				TransitionScene((int)C.UI_CAM.DEFAULT, false);
			}
			else
			{
				TransitionScene((int)C.UI_CAM.TUTORIAL, false);
			}
		};
		btns[START].TapEnd = delegate{
			//タップ出来ないように
			BtnsControl(false);
			base.StartCoroutine("GameStart");
		};
		
		btns[OPTION].Click = delegate{
			BtnsControl(false);
			TransitionScene((int)C.UI_CAM.CREDIT, false);
		};
		// Refers to the parameterless TransitionScene below, which allows the scene chosen in
		// Click to activate.
		btns[OPTION].TapEnd = TransitionScene;
		
		btns[GALLERY].Click = delegate{
			BtnsControl(false);
			TransitionScene((int)C.UI_CAM.GALLERY, false);
		};
		btns[GALLERY].TapEnd = TransitionScene;		
		
		
		btns[WORLD_RANK].TapEnd = delegate{
			btns[WORLD_RANK].SetFrameAnimationPlay(10.0f, 1, SsAnimePlayDirection.Forward);
			// This button has no Click handler. It opens the ranking view over the title instead
			// of changing scene.
			Kayac.Lobi.SDK.LobiRankingBridge.PresentRanking();
		};
		
		isPause       = false;
		this.rankingTime    = RANKING_TRANSITION_TIME;
		// Negative so the first replay waits until ShowBtns resets the timer to 0.
		this.btnsAnimTime   = -100.0f;
		
		SingleTon<GameManager>.Instance.NewGame();
	}
	
	void Start()
	{
		SingleTon<SoundControl>.Instance.Start();
		//BGM再生
		SingleTon<SoundControl>.Instance.PlayBGM("00_Title_bgm", true);
		//ゲーム初期化
		SingleTon<GameManager>.Instance.NewGame();
		SingleTon<GameManager>.Instance.fade.SettingUpdate(Camera.main);

		Kayac.Lobi.SDK.LobiCoreBridge.IsSignedIn();
		
		this.isReverse = false;
		if(! ADGUnitySDK.canCallADG())
		{
			ADGUnitySDK.initADG();
		}else{
			ADGUnitySDK.showADG();
		}
	}
	
	void Update()
	{
		if(isReverse)
		{
			return;
		}
		//ランキングへ遷移する処理
		if(isPause == false)
		{
			this.rankingTime -= Time.deltaTime;
			if(this.rankingTime < 0)
			{
				this.rankingTime = RANKING_TRANSITION_TIME;
				// After the idle time runs out, the ranking scene is chosen and the timer starts
				// over.
				TransitionScene((int)C.UI_CAM.RANKING, true);
			}
		}
		
		//ボタン出現制御
		if(btns[START].gameObject.activeSelf == false && titleAnim.AnimFrame > 140.0f)
		{
			// Moves the loop start so the title keeps repeating frames 140 to 180 once the buttons
			// are shown.
			titleAnim.StartFrame = 140.0f;//見出しアニメを最初に戻す
			ShowBtns();
		}
		
		//ボタンアニメーション再生制御
		if(btns[START].gameObject.activeSelf == true)
		{
			btnsAnimTime += Time.deltaTime;
		}
		//再生
		if(btnsAnimTime > 3.5f)
		{
			// Random.Range with ints excludes the upper bound, so all buttons play 1 or 2 loops
			// together.
			int loop = UnityEngine.Random.Range(1, 3);
			for(int i = 0; i < btns.Length;i++)
			{
				btns[i].SetFrameAnimationPlay (10.0f, loop, SsAnimePlayDirection.Forward);
			}
			btnsAnimTime = 0;
		}
		
		// A touch during the intro jumps the title straight to frame 140 and shows the buttons at
		// once.
		if(Input.touchCount > 0 && titleAnim.AnimFrame < 140.0f)
		{
			titleAnim.AnimationFinished = null;
			titleAnim.Play(titleAnim.Animation, 0, 140.0f, 1.0f);
			titleAnim.EndFrame = 180.0f;
			titleAnim.StartFrame = 140.0f;
			ShowBtns();
		}
	}
	
	
	//ポーズしていたらアニメ再開
	void OnApplicationPause( bool pause )
	{
		if(pause == true)
		{
			isPause = true;
			ADGUnitySDK.pauseADG();
			return;
		}
		
		// Only a resume that follows a recorded pause resets the timer and re-enables the buttons.
		if(isPause == false)
		{
			return;	
		}
		isPause = false;
		ADGUnitySDK.resumeADG();
		
		//タイトルに戻ったらカウントを初期化
		this.rankingTime = RANKING_TRANSITION_TIME;
		BtnsControl(true);
		
	}
	
	//ボタン表示制御
	void ShowBtns()
	{
		for(int i = 0; i < this.btns.Length;i++)
		{
			this.btns[i].gameObject.SetActive(true);
		}
		isPause = false;
		btnsAnimTime = 0.0f;
	}
	
	void BtnsControl(bool isTap)
	{
		for(int i = 0; i < this.btns.Length; i++)
		{
			this.btns[i].isTap = isTap;
		}
	}
	
	
	//ゲーム開始の時の処理
	IEnumerator GameStart()
	{
		isReverse = true;
		titleAnim.AnimationFinished = null;
		
		//アニメ再生制御を元に戻す
		titleAnim.PlayCount = 1;
		titleAnim.EndFrame = 210;
		titleAnim.AnimFrame = 180.0f; 
		// Starts at 1, so every button except START plays backwards while the title plays its
		// closing frames.
		for(int i = 1; i < this.btns.Length;i++)
		{
			this.btns[i].SetFrameAnimationPlay (10.0f, 1, SsAnimePlayDirection.Reverse);
		}
		
		//各セルアニメーション終了まで待機
		while(titleAnim.IsPlaying() || btns[WORLD_RANK].ssSprite.IsPlaying())
		{
			yield return null;
		}
		TransitionScene();
	}
	
	void TransitionScene()
	{
		AllowSceneActivation();
		ADGUnitySDK.hideADG();
	}
}
