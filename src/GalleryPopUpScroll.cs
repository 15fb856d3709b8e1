/*
 * Pages horizontally through the unlocked tricks using three recycled GalleryPopUp panels.
 * Dragging moves the content and the trick animation together. Once a drag passes 160 units,
 * IsChangePage moves to the next page, and the ResetPosition coroutine refills the panels through
 * SetPage and eases the content onto the next 800-unit slot. ShowPopUp sets up the first page, and
 * ClosePopUp stops any running slide.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GalleryPopUpScroll : MonoBehaviour, IDragHandler,IEndDragHandler
{
	private const float POPUP_WIDTH = 800;

	public Sprite[] trickNameSprite;
	public RectTransform content;
	public List<int> openTrickIdList;

	SsSprite player;
	GalleryPopUp[] popUp;
	TextData trickTextData;
	Text pageNum;

	/// <summary>
	/// This is the ratio of the animation camera's orthographic size to the main camera's, used to
	/// turn UI moves into moves of the animation object.
	/// </summary>
	float playerViewRatio;
	float move;
	/// <summary>
	/// page indexes openTrickIdList, showPopUpIndex picks the centre panel (0 to 2), and slideCount
	/// is the content slot, because content rests at slideCount * -800.
	/// </summary>
	int showPopUpIndex, page;
	int slideCount;

	enum State
	{
		drag,move,idle
	}
	State state;

	void Awake()
	{
		Object obj = Resources.Load ("Data/TrickTextData",typeof(TextData));
		trickTextData = obj as TextData;
		Transform t = transform;
		Transform child = t.GetChild(0);
		pageNum = GameObject.Find ("PageNum").GetComponent<Text> ();

		popUp = new GalleryPopUp[3];
		for(int i = 0;i < popUp.Length;i++)
		{
			popUp[i] = child.FindChild("PopUp" + i).GetComponent<GalleryPopUp>();
		}

		state = State.idle;
		move = 0;
		page = 1;
		slideCount = 1;
		Camera playerCamera = GameObject.Find ("PlayerAnimCamera").GetComponent<Camera>();
		playerViewRatio = playerCamera.orthographicSize / Camera.main.orthographicSize;
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (state == State.move)
			return;
		state = State.drag;

		float moveX = eventData.delta.x;
		move += moveX;

		content.anchoredPosition += Vector2.right * moveX;
		player.transform.localPosition += Vector3.right * moveX * playerViewRatio;

		// Beyond the first or last page, the drag may go at most 160 units, so this frame's delta
		// is undone.
		if (page == 0 && move > 160 || page == openTrickIdList.Count - 1 && move < -160)
		{
			move -= moveX;

			content.anchoredPosition -= Vector2.right * moveX;
			player.transform.localPosition -= Vector3.right * moveX * playerViewRatio;
		}

		// Crossing the threshold mid-drag starts the slide at once; later drag events then see the
		// move state and are ignored.
		if(IsChangePage () && state != State.idle)
		{
			StartCoroutine("ResetPosition");
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// Releasing may still cross the threshold. If no slide is running yet, ResetPosition snaps
		// back to the current slot or on to the new one.
		IsChangePage ();

		if (state == State.drag)
		{
			StartCoroutine("ResetPosition");
		}
	}
	
	public void ShowPopUp(int trickId)
	{
		// IndexOf gives the trick's position among unlocked tricks, or -1 if trickId is not in the
		// list.
		page = openTrickIdList.IndexOf (trickId);

		pageNum.text = (page + 1) + " / " + openTrickIdList.Count;
		showPopUpIndex = 1;
		slideCount = 1;
		// The panels sit at 400, 1200 and 2000, so with content at -800, panel 1 appears where
		// panel 0 would with content at 0.
		content.anchoredPosition = Vector2.right * slideCount * -POPUP_WIDTH;
		for(int i = 0;i < popUp.Length;i++)
		{
			popUp[i].rectTrans.anchoredPosition = (POPUP_WIDTH * i + 400) * Vector2.right;
		}
		SetPage (trickId);
	}

	void SetPage(int trickId)
	{
		int id = trickTextData.data [trickId].id;
		popUp[showPopUpIndex].SetPopUp(trickTextData.data[trickId].text,trickNameSprite[trickId]);

		if(player!= null)
		{
			Destroy(player.gameObject);
			Resources.UnloadUnusedAssets();
		}
		// D2 pads the id to two digits, so 7 becomes 07, and the result builds the animation
		// prefab path.
		string trickIdStr = id.ToString("D2");
		GameObject obj = Instantiate (Resources.Load ("Prefab/TrickAnimation/lift_trick00" + trickIdStr + "_trick" + trickIdStr + "_ssa")) as GameObject;
		obj.name = "PlayerAnim";
		obj.transform.SetParent (transform.parent);
		obj.transform.localScale = Vector3.one;
		float posX = popUp [showPopUpIndex].transform.position.x * playerViewRatio;
		obj.transform.localPosition = new Vector3 (posX, 0, 1);
		obj.SetLayer ("Animation");
		player = obj.GetComponent<SsSprite> ();
		if(id == 8 || id == 10 || id == 7)
		{
			switch (id) 
			{
			case 8:
				player.EndFrame = 26;
				break;
			case 10:
				player.EndFrame = 37;
				break;
			case 7:
				player.EndFrame = 35;
				break;
			}
		}

		popUp[showPopUpIndex].gameObject.SetActive (true);

		// Neighbour panels are shown and filled only when a previous or next unlocked trick
		// exists.
		popUp [showPopUpIndex].prev.gameObject.SetActive (page > 0);
		if(page > 0)
		{
			int prevId = openTrickIdList [page - 1];
			popUp[showPopUpIndex].prev.SetPopUp(trickTextData.data[prevId].text, trickNameSprite[prevId]);
		}

		int pageMax = openTrickIdList.Count - 1;
		popUp [showPopUpIndex].next.gameObject.SetActive (page != pageMax);
		if (page != pageMax) 
		{
			int nextId = openTrickIdList [page + 1];
			popUp[showPopUpIndex].next.SetPopUp(trickTextData.data[nextId].text, trickNameSprite[nextId]);
		}
	}

	public void ClosePopUp()
	{
		StopCoroutine ("ResetPosition");
		state = State.idle;

		for(int i = 0;i < popUp.Length;i++)
		{
			popUp[i].rectTrans.anchoredPosition = (POPUP_WIDTH * i + 400) * Vector2.right;
		}
	}

	IEnumerator ResetPosition()
	{		
		state = State.move;
		move = 0;
		pageNum.text = (page + 1) + " / " + openTrickIdList.Count;
		SetPage (openTrickIdList [page]);

		float currentPos = content.anchoredPosition.x;
		float targetPosX = slideCount * -POPUP_WIDTH;
		float countTime = 0;
		// The duration is 0.8 seconds per full panel width still to travel; going from -960 to
		// -1600 is 640 units, so 0.8 × 0.8 = 0.64 s.
		float moveTime = ((targetPosX - currentPos) / POPUP_WIDTH) * 0.8f;
		moveTime = Mathf.Abs(moveTime);

		while(countTime < moveTime)
		{
			countTime += Time.deltaTime;
			if(countTime > moveTime)
			{
				countTime = moveTime;
			}

			Vector2 pos = content.anchoredPosition;
			pos.x = EaseIn(currentPos,targetPosX,countTime / moveTime);
			float sub = pos.x - content.anchoredPosition.x;
			// The animation object moves by the same step as the content, scaled to its own
			// camera.
			player.transform.localPosition += Vector3.right * sub * playerViewRatio;
			content.anchoredPosition = pos;

			yield return null;
		}
		popUp [showPopUpIndex].UpdatePosition ();
		state = State.idle;
	}

	bool IsChangePage()
	{
		bool isChange = false;
		// Paging back decrements all three counters and wraps the panel index from 0 to 2; paging
		// forward wraps it from 2 to 0.
		if (move > 160 && page > 0) 
		{
			showPopUpIndex--;
			page--;
			slideCount--;

			if(showPopUpIndex < 0)
				showPopUpIndex = popUp.Length - 1;
			isChange = true;
		}
		else if (move < -160 && page < openTrickIdList.Count - 1) 
		{
			showPopUpIndex++;
			page++;
			slideCount++;

			if(showPopUpIndex > popUp.Length - 1)
				showPopUpIndex = 0;
			isChange = true;
		}

		return isChange;
	}

	public static float EaseIn(float from, float to, float time)
	{
		float ret = from;
		float diff = to - from;
		// t*(2-t) starts fast and slows down: at time 0.5, t is 0.75, so three quarters of the
		// distance is covered.
		float t = time * (2.0f - time);

		ret += diff * t;
		return ret;
	}
}
