/*
 * Builds the gallery's list of trick buttons and opens a trick detail popup from them. Awake
 * clones the Btn0 button once for each remaining trick. It unlocks each trick by comparing the
 * player's level with the trick data, and fills popUpScroll.openTrickIdList with the unlocked ids
 * in ascending order; the popup later pages through that list. ShowPopUp and ClosePopUp toggle the
 * popup, and while it is open isShowPopUp blocks a second open.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Gallery : BaseScene 
{
	public GameObject popUpObj;
	public GalleryPopUpScroll popUpScroll;

	Button[] btns;
	ScrollRect btnScroll;
	Scrollbar btnScrollBar;

	bool isShowPopUp;

	protected override void Awake ()
	{
		base.Awake ();

		Object obj = Resources.Load ("Data/TrickData",typeof(TrickScoreData));
		TrickScoreData trickScoreData = obj as TrickScoreData;
		Transform t = popUpObj.transform.FindChild ("PlayerAnimCamera");
		// The popup's animation camera copies the main camera's viewport rect so both cameras
		// render into the same screen area.
		t.GetComponent<Camera> ().rect = Camera.main.rect;
		isShowPopUp = false;

		// There is one button per sprite except the last, which serves as the locked-trick image;
		// for example, 8 sprites give 7 buttons, and locked buttons show sprite 7.
		btns = new Button[popUpScroll.trickNameSprite.Length - 1];
		Button btn = GameObject.Find("Btn0").GetComponent<Button>();
		btn.image.sprite = popUpScroll.trickNameSprite[0];
		btns[0] = btn;
		btns [0].onClick.AddListener (() => ShowPopUp (0));

		popUpScroll.openTrickIdList = new List<int> ();
		// Trick 0 is always unlocked and always stays first in the list.
		popUpScroll.openTrickIdList.Add (0);

		int level = SingleTon<GameManager>.Instance.level;
		for(int i = 1;i < btns.Length;i++)
		{
			GameObject prefab = Instantiate(btn.gameObject);
			prefab.name = "Btn" + i;
			btns[i] = prefab.GetComponent<Button>();
			btns[i].transform.SetParent(btn.transform.parent);
			btns[i].transform.localScale = Vector3.one;
			// Trick i opens once level + 1 reaches the openLv of trick data entry i + 3.
			if(level + 1 >= trickScoreData.data [i + 3].openLv)
			{
				btns[i].image.sprite = popUpScroll.trickNameSprite[i];
				popUpScroll.openTrickIdList.Add (i);
				// Copy i so each listener captures its own index rather than the shared loop
				// variable.
				int index = i;
				btns[i].onClick.AddListener(() => ShowPopUp(index));
			}
			else
			{
				btns[i].image.sprite = popUpScroll.trickNameSprite[popUpScroll.trickNameSprite.Length - 1];
				btns[i].onClick.AddListener(() => SingleTon<SoundControl>.Instance.PlaySE("beep"));
			}
			btns[i].transform.position = btn.transform.position;
			// Clones stack below Btn0, 110 units further down per index.
			btns[i].transform.Translate(Vector3.down * 110f * i);
		}

		Button popUpCloseBtn = popUpObj.transform.FindChild ("PopUpClose").GetComponent<Button> ();
		popUpCloseBtn.onClick.AddListener (() => ClosePopUp ());
		popUpObj.SetActive (false);

		ImageNumber levelNumber = GameObject.Find ("LevelNumber").GetComponent<ImageNumber> ();
		Sprite[] numberSprite = Resources.LoadAll<Sprite>("Image/number0000");
		levelNumber.SetSprite (numberSprite);
		levelNumber.ValueUpdate (level + 1);

		ButtonAnimation closeBtn = GameObject.Find("CloseBtn").GetComponent<ButtonAnimation>();
		SsAssetDatabase db = GameObject.Find ("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();
		SsAnimation disabledAnim = db.GetAnime("lift_gallery0000_return_btn0000_on_ssa");
		closeBtn.CreateButton(db.GetAnime ("lift_gallery0000_return_btn0000_ssa"), 0);
		closeBtn.disabledAnim = disabledAnim;
		// Start registers the title scene through TransitionScene, and this button's TapEnd then
		// calls AllowSceneActivation.
		closeBtn.TapEnd = AllowSceneActivation;

		btnScroll = GameObject.Find ("Scroll").GetComponent<ScrollRect> ();
		btnScrollBar = GameObject.Find ("Scrollbar").GetComponent<Scrollbar> ();
	}

	void Start () 
	{
		popUpObj.SetActive (false);
		TransitionScene(SceneList.TITLE,false);
	}

	void ShowPopUp(int index)
	{
		if(isShowPopUp)
			return;
		isShowPopUp = true;

		popUpScroll.ShowPopUp (index);
		popUpObj.SetActive (true);

		// While the popup is open, the list cannot scroll and no list button reacts.
		btnScroll.enabled = false;
		btnScrollBar.enabled = false;
		for (int i = 0; i < btns.Length; i++) 
		{
			btns[i].enabled = false;
		}

		SingleTon<SoundControl>.Instance.PlaySE ("btn");
	}

	void ClosePopUp()
	{
		popUpScroll.ClosePopUp();
		isShowPopUp = false;

		btnScroll.enabled = true;
		btnScrollBar.enabled = true;
		for (int i = 0; i < btns.Length; i++) 
		{
			btns[i].enabled = true;
		}

		SingleTon<SoundControl>.Instance.PlaySE("btn_hover");
		popUpObj.SetActive(false);
		Resources.UnloadUnusedAssets ();
	}
}
