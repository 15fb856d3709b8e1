/*
 * Runs the help screen: a menu of four category buttons, each opening a run of pages that the
 * arrow buttons step through. All pages share one index into the help text data. PAGE holds each
 * category's page count, and ShowDescription turns a category into its first and last page. The
 * arrows only change page, and Update then calls SetDescription to show that page's text and
 * animation. The back button and the Escape key both return from the pages to the menu, or from
 * the menu to the title scene.
 */
using UnityEngine;

public class Help : BaseScene 
{
	private readonly int BASE_OPERATION = 0;
	private readonly int GAME_FLOW = 1;
	private readonly int HOW_TO_TRICK = 2;
	private readonly int GET_TRICK = 3;
	/// <summary>
	/// These are the pages per category in menu order; their running sum gives each category's
	/// slice of the help text.
	/// </summary>
	private int[] PAGE = new int[]{ 10,3,5,3 };

	SsAssetDatabase ssDB;
	bool isDescription;
	int page, firstPage, lastPage;
	SsSprite image;
	ButtonAnimation rightBtn, leftBtn, backBtn;
	ButtonAnimation[] btns;
	GameObject btnGroup;
	GameObject helpParent;
	TextMesh description;
	TextData helpTextData;
	int category, currentPage;

	protected override void Awake ()
	{
		base.Awake ();

		Object obj = Resources.Load ("Data/HelpTextData",typeof(TextData));
		helpTextData = obj as TextData;

		ssDB = GameObject.Find ("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();

		rightBtn = GameObject.Find ("RightBtn").GetComponent<ButtonAnimation> ();
		rightBtn.gameObject.SetActive (false);
		rightBtn.CreateButton (ssDB.GetAnime ("lift_help0000_arrow_r_ssa"), 0);
		rightBtn.disabledAnim = ssDB.GetAnime ("lift_help0000_arrow_r_on_ssa");
		rightBtn.TapEnd = () => {
			page ++;
			if(!leftBtn.gameObject.activeSelf)
				leftBtn.gameObject.SetActive (true);
			if(page == lastPage)
				rightBtn.gameObject.SetActive (false);
			// Plays this arrow's animation from the other arrow's current frame.
			rightBtn.SetFrameAnimationPlay (leftBtn.GetAnimFrame());
		};

		leftBtn = GameObject.Find ("LeftBtn").GetComponent<ButtonAnimation> ();
		leftBtn.gameObject.SetActive (false);
		leftBtn.CreateButton (ssDB.GetAnime ("lift_help0000_arrow_l_ssa"), 0);
		leftBtn.disabledAnim = ssDB.GetAnime ("lift_help0000_arrow_l_on_ssa");
		leftBtn.TapEnd = () => {
			page --;
			if(!rightBtn.gameObject.activeSelf)
				rightBtn.gameObject.SetActive (true);
			if(page == firstPage)
				leftBtn.gameObject.SetActive (false);
			leftBtn.SetFrameAnimationPlay (rightBtn.GetAnimFrame());
		};

		btnGroup = GameObject.Find ("Animation");
		btns = new ButtonAnimation[4];
		btns[BASE_OPERATION] = GameObject.Find ("BaseOperation").GetComponent<ButtonAnimation>();
		btns[GAME_FLOW] = GameObject.Find ("GameFlow").GetComponent<ButtonAnimation>();
		btns[HOW_TO_TRICK] = GameObject.Find ("HowToTrick").GetComponent<ButtonAnimation>();
		btns[GET_TRICK] = GameObject.Find ("GetTrick").GetComponent<ButtonAnimation>();
		for(int i = 0;i < btns.Length;i++)
		{
			string number = (i + 1).ToString();
			btns[i].CreateButton(ssDB.GetAnime ("lift_help0000_help_btn0" + number  + "_ssa"),0);
			btns[i].disabledAnim = ssDB.GetAnime ("lift_help0000_help_btn0" + number  + "_on_ssa");
			int index = i;
			// A tap on one button changes isTap on every button, so the four buttons share one
			// state.
			btns[i].Click = () => {
				for (int j = 0; j < btns.Length; j++) 
				{
					btns[j].isTap = false;
				}
			};
			btns[i].TapEnd = () => {ShowDescription (index);
				for (int j = 0; j < btns.Length; j++) 
				{
					btns[j].isTap = true;
				}
				};
		}

		backBtn = GameObject.Find ("BackBtn").GetComponent<ButtonAnimation> ();
		backBtn.CreateButton (ssDB.GetAnime ("lift_help0000_re_btn_ssa"), 0);
		backBtn.disabledAnim = ssDB.GetAnime ("lift_help0000_re_btn_on_ssa");
		backBtn.TapEnd = BackBtnAnimFinished;


		description = GameObject.Find ("HelpText").GetComponent<TextMesh> ();
		image = GameObject.Find ("Image").GetComponent<SsSprite> ();
		helpParent = description.transform.parent.gameObject;
		helpParent.SetActive (false);
		category = 0;

	}

	void Start () 
	{
		// currentPage also starts at 0, so Update does not call SetDescription until the page
		// changes.
		page = 0;
		description.text = helpTextData.data [page].text;
	}

	protected override void OnDestroy ()
	{
		helpTextData = null;

		base.OnDestroy ();
	}

	void Update()
	{
		// Arrow taps only change page; the display catches up here.
		if (page != currentPage) 
		{
			SetDescription();
		}

		if (Input.GetKeyDown(KeyCode.Escape)) 
		{
			if(isDescription)
			{
				btnGroup.SetActive(true);
				for(int i = 0;i < btns.Length;i++)
				{
					btns[i].SetFrameAnimationPlay(0);
				}
				helpParent.SetActive(false);
				rightBtn.gameObject.SetActive(false);
				leftBtn.gameObject.SetActive(false);
				isDescription = false;
			}
			else
			{
				Application.LoadLevel(SceneList.TITLE);
			}
		}
	}

	void ShowDescription(int btnIndex)
	{
		category = btnIndex;
		lastPage = 0;
		// For category 2, the sum is 10 + 3 + 5 = 18, so its pages run from 13 to 17.
		for (int i = 0; i < category + 1; i++) 
		{
			lastPage += PAGE[i];
		}

		page = lastPage - PAGE [category];
		lastPage -= 1;
		firstPage = page;

		isDescription = true;
		leftBtn.gameObject.SetActive (false);
		rightBtn.gameObject.SetActive (true);
		btnGroup.SetActive (false);
		SetDescription ();
		helpParent.SetActive (true);
	}

	void BackBtnAnimFinished()
	{
		if(isDescription)
		{
			btnGroup.SetActive(true);
			for(int i = 0;i < btns.Length;i++)
			{
				btns[i].SetFrameAnimationPlay(0);
			}
			helpParent.SetActive(false);
			rightBtn.gameObject.SetActive(false);
			leftBtn.gameObject.SetActive(false);
			isDescription = false;
		}
		else
		{
			Application.LoadLevel(SceneList.TITLE);
		}
		// Resets the back button's animation to frame 0 whichever branch ran.
		backBtn.SetFrameAnimationPlay(0);
	}

	void SetDescription()
	{
		int id = helpTextData.data [page].id + 1;
		// Ids are shown 1-based and padded to two digits, so data id 4 gives 05 and id 11 gives
		// 12.
		string idStr = id < 10 ? "0" + id : id.ToString();
		string animName = "lift_help0000_page_" + idStr + "_ssa";
		image.Animation = ssDB.GetAnime (animName);
		description.text = helpTextData.data [page].text;

		currentPage = page;
	}
}
