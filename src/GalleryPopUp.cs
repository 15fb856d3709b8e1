/*
 * This is one of three reusable popup panels. Awake caches the panel's text, title image and
 * RectTransform, and SetPopUp fills them. UpdatePosition places the prev and next panels 800 units
 * to either side of this one, so the three panels form a ring around whichever one is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class GalleryPopUp : MonoBehaviour {

	public RectTransform rectTrans{ get; private set; }
	Text description;
	Image trickName;
	public GalleryPopUp prev,next;

	void Awake()
	{
		Transform t = transform;
		description = t.FindChild ("PopUpText").GetComponent<Text>();
		trickName = t.FindChild ("PopUpTitle").GetComponent<Image>();
		rectTrans = GetComponent<RectTransform> ();
	}

	public void SetPopUp(string descriptionTxt,Sprite trickNameImg)
	{
		description.text = descriptionTxt;
		trickName.sprite = trickNameImg;
	}

	public void UpdatePosition()
	{
		prev.rectTrans.anchoredPosition = rectTrans.anchoredPosition + Vector2.right * -800;
		next.rectTrans.anchoredPosition = rectTrans.anchoredPosition + Vector2.right * 800;
	}
}
