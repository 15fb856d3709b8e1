/*
 * Inserts the current score into the saved top-three ranking, saves it, and animates the result
 * screen. Awake merges the score and builds the rows. During Update, the BG animation's frames
 * pace the rows sliding in, and its finish callback reveals the new-record marker, fades in this
 * run's score and shows an ad. The OK button calls AllowSceneActivation for the title scene
 * registered in Start.
 */
using UnityEngine;

public class Ranking : BaseScene 
{
	private readonly float SPEED = 200;

	Transform[] score = new Transform[3];
	SpriteNumber thisTimeScore;
	SpriteRenderer scoreSprite;
	SsSprite bg,newSprite;
	int count;
	bool isFade;

	protected override void Awake ()
	{
		base.Awake ();

		SsAssetDatabase db = GameObject.Find ("SpriteStudioDatabase").GetComponent<SsAssetDatabase> ();

		bg = GameObject.Find ("BG").GetComponent<SsSprite>();
		bg.AnimationFinished = (SsSprite sprite) => {
			if(newSprite != null)
				newSprite.ShowPlay ();
			if(this.thisTimeScore.GetShowValue() > 0)
			{
				this.thisTimeScore.transform.parent.gameObject.SetActive(true);
				this.thisTimeScore.StartFadeIn(1.0f);
				isFade = true;
				ADGUnitySDK.showADG();
			}
		};

		int[] ranking = SingleTon<GameManager>.Instance.data.ranking;
		int thisTimeScore = SingleTon<GameManager>.Instance.score + SingleTon<GameManager>.Instance.comboScore;
		// In a descending array, the carried score swaps into the first slot it ties or beats, and
		// the displaced value moves down; for example, {500, 300, 100} with 300 becomes {500, 300,
		// 300}, dropping 100.
		for(int i = 0;i < ranking.Length;i++)
		{
			if(ranking[i] <= thisTimeScore)
			{
				int buff = ranking[i];
				ranking[i] = thisTimeScore;
				thisTimeScore = buff;
			}
		}

		// Recomputed because the loop left the carried value in this variable.
		thisTimeScore = SingleTon<GameManager>.Instance.score + SingleTon<GameManager>.Instance.comboScore;
		if (thisTimeScore > 0)
		{
			//ランキングデータを保存
			SingleTon<GameManager>.Instance.Save(ranking);
		}

		bool isNew = false;
		Sprite[] numberSprite = Resources.LoadAll<Sprite>("Image/number0000");
		for(int i = 0;i < score.Length;i++)
		{
			score[i] = GameObject.Find("Rank" + i).transform;
			SpriteNumber spriteNumber = score[i].GetComponent<SpriteNumber>();
			spriteNumber.SetSprite(numberSprite,true);
			spriteNumber.ValueUpdate(ranking[i]);

			// Marks the first row equal to this score, which is the slot the swap rule gave the
			// new score; for row 1 the marker goes at y 117.
			if(ranking[i] > 0 && ranking[i] == thisTimeScore && !isNew)
			{
				isNew = true;
				Object prefab = Resources.Load("Prefab/RankingNew");
				GameObject obj = Instantiate(prefab) as GameObject;
				obj.transform.SetPosY(247 - (130 * i));
				newSprite = obj.GetComponent<SsSprite>();
				newSprite.Play();
				newSprite.gameObject.SetActive(false);
			}
		}

		scoreSprite = GameObject.Find ("ScoreBase").GetComponent<SpriteRenderer>();
		scoreSprite.color = new Color (1, 1, 1, 0);

		this.thisTimeScore = GameObject.Find ("ThisTimeScore").GetComponent<SpriteNumber> ();
		this.thisTimeScore.SetSprite (numberSprite,true);
		this.thisTimeScore.ValueUpdate (thisTimeScore);
		this.thisTimeScore.transform.parent.gameObject.SetActive (false);

		ButtonAnimation okBtn = GameObject.Find ("OKBtn").GetComponent<ButtonAnimation> ();

		okBtn.CreateButton (db.GetAnime("lift_ranking0000_ok_btn_ssa"),0);
		okBtn.disabledAnim = db.GetAnime("lift_ranking0000_ok_btn_on_ssa");
		okBtn.TapEnd = AllowSceneActivation;
	}

	void Start () 
	{
		TransitionScene (SceneList.TITLE, false);
		count = 0;
		isFade = false;
	}

	void Update () 
	{
		if (count < score.Length) 
		{
			score[count].Translate(Vector3.left * SPEED * Time.deltaTime);
			
			// Each row slides left until BG passes frame 10, 20 or 30 for rows 0, 1 and 2, then
			// snaps to x -128.
			if(bg.AnimFrame > (count + 1) * 10)
			{
				score[count].SetPosX(-128);
				count ++;
			}
		}

		if (isFade) 
		{
			// Fades the score base in at the number's fade speed and clamps it to opaque once
			// alpha passes 1.
			scoreSprite.AddAlpha (Time.deltaTime * thisTimeScore.fadeSpeed);
			if(scoreSprite.color.a > 1)
			{
				scoreSprite.color = Color.white;
				isFade = false;
			}
		}
	}

	void OnApplicationPause( bool pause )
	{
		if(pause)
		{
			ADGUnitySDK.pauseADG();
		}
		else
		{
			ADGUnitySDK.resumeADG();
		}
	}
}
