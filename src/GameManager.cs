/*
 * A singleton kept across scenes that holds the run's score, combo, trick points and sequence
 * count, plus the level and experience read from SaveData and written back by Save. It also plays
 * the shared trick-time effect at a camera's position and reports its end once through
 * trickTimeAnimFinished.
 */
using UnityEngine;
using System;

// データ保管用シーン
public class GameManager : SingleTon<GameManager>
{
	public Int32 score;// シーケンス中加算していくスコア
	public Int32 combo;// 現在のコンボ数
	public Int32 comboScore;// シーケンス中のトリックからのスコア
	public Int32 miniGameBonus;// ミニゲーム中のボーナス
	public Int32 trickPoint;// トリック強制演出用ポイント
	public Int32 level;// プレイヤーが現在いるレベル
	public Int32 exp;// 現在の経験値レベル
	public Int32 sequenceNum;// ゲームシーケンスの回数
	public Boolean isMiniGameClear;// ミニゲームを達成したかどうか
	public Fade fade;
	public SaveData data { get; private set; }
	private SsSprite trickTime;
	public delegate void TrickTimeAnimFinished();
	public TrickTimeAnimFinished trickTimeAnimFinished;

	void Awake()
	{
		// シーン間で持ち回る必要が無いオブジェクトを移動
		if(this != Instance)
		{
			// Later copies destroy themselves, so the first instance and its values survive scene
			// loads.
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad(this.gameObject);
		// 保存情報のロードを行う
		this.data = SaveLoad.Load();
		if(this.data != null)
		{
			this.level = this.data.level;
			this.exp = this.data.exp;
		}else{
			this.level = 0;
			this.exp = 0;
		}
		// フェードオブジェクトを取得
		this.fade = transform.FindChild("Fade").GetComponent<Fade>();
		// トリックタイムオブジェクトを取得し、アニメーションを設定
		this.trickTime = transform.FindChild("TrickTime").GetComponent<SsSprite>();
		trickTime.SettingAnimation(trickTime.Animation);
	}

	/// <summary>
	/// level and exp are left alone, so they carry over from game to game.
	/// </summary>
	public void NewGame()
	{
		// ニューゲームであれば、スコア等を初期化する
		this.score = 0;
		this.combo = 0;
		this.comboScore = 0;
		this.sequenceNum = 0;
		this.trickPoint = 0;
		this.miniGameBonus = 0;
		this.isMiniGameClear = false;
	}

	// ゲームオーバー時に呼び出す用
	public void Save(Int32[] ranking = null)
	{
		// プレイヤーのスコアとランキング情報をセーブ
		data.level = this.level;
		data.exp = this.exp;
		// Without a ranking argument, the loaded ranking is saved back unchanged.
		if(ranking != null)
		{
			data.ranking = ranking;
		}
		SaveLoad.Save(data);
	}

	// トリックタイムの演出を再生
	public void PlayTrickTime(Camera camera)
	{
		this.SetTrickTimePos(camera);
		trickTime.EndFrame = 30;
		trickTime.PlayFirst();
		// The listener fires once and is then cleared, so each play needs it assigned again.
		trickTime.AnimationFinished = (SsSprite sprite)=>{
			if(this.trickTimeAnimFinished != null) 
			{
				this.trickTimeAnimFinished();
				this.trickTimeAnimFinished = null;
			}
		};
	}

	// トリックタイムの演出を再生（再開時）
	public void RestartTrickTime(Camera camera)
	{
		this.SetTrickTimePos(camera);
		trickTime.EndFrame = 40;
		trickTime.Play();
		trickTime.AnimationFinished = (SsSprite sprite)=>{
			// After finishing, the effect is shifted by 960 on x and y until SetTrickTimePos
			// places it again.
			trickTime.transform.Translate(new Vector3(960f, 960f));
			if(this.trickTimeAnimFinished != null) 
			{
				this.trickTimeAnimFinished();
				this.trickTimeAnimFinished = null;
			}
		};
	}

	// カメラポジションにオブジェクトを設置
	private void SetTrickTimePos(Camera camera)
	{
		trickTime.transform.SetPosX(camera.transform.position.x);
		trickTime.transform.SetPosY(camera.transform.position.y);
	}
}

// セーブするデータのクラス
[Serializable]
public class SaveData
{
	public Int32[] ranking;
	public int level;
	public int exp;
	public SaveData()
	{
		// Three ranking slots, all zero.
		this.ranking = new int[3];
		this.level = 0;
		this.exp = 0;
	}
}
