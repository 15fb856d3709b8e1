/*
 * Runs an order-tapping minigame built on MiniGameBase. Each of the five buttons gets a randomly
 * drawn face (a to e, with one replaced by q from level 9), and the player must tap the buttons in
 * face order before the timer runs out. correctTurn maps each face slot to the button that shows
 * it, and Judge walks that table with count. Clearing all five turns the remaining time into the
 * bonus. A wrong tap or a timeout reports failure and drops the buttons off screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniGameAMain : MiniGameBase
{
  ButtonAnimation[] btns;
  SpriteNumber timer;
  float time;

  float bottomScreen;
  int[] correctTurn;
  int count;

  protected override void Awake()
  {
    base.Awake();

    GameObject.Find("UICamera").GetComponent<Camera>().rect = Camera.main.rect;

    List<int> animList = new List<int>();
    // Holds the face slots not yet handed out; each button draws one at random and removes it, so
    // no two buttons share a face and at most five buttons can be filled.
    for (int i = 0; i < 5; i++)
    {
      animList.Add(i);
    }

    Transform btnParent = GameObject.Find("Btns").transform;
    btns = new ButtonAnimation[btnParent.childCount];
    correctTurn = new int[btnParent.childCount];

    // From level 9 one random slot shows q art, but it keeps its slot's place in the tapping
    // order.
    string[] c = { "a", "b", "c", "d", "e" };
    if (SingleTon<GameManager>.Instance.level >= 9)
    {
      int ran = Random.Range(0, 5);
      c[ran] = "q";
    }

    for (int i = 0; i < btns.Length; i++)
    {
      btns[i] = btnParent.FindChild("Btn" + i).GetComponent<ButtonAnimation>();

      int r = Random.Range(0, animList.Count);
      int anim = animList[r];
      btns[i].CreateButton(ssDB.GetAnime("lift_m_game0000_btn_" + c[anim] + "_ssa"));
      btns[i].disabledAnim = ssDB.GetAnime("lift_m_game0000_btn_" + c[anim] + "_1_ssa");

      // Copies the loop index so each closure keeps its own button number.
      int btnNum = i;
      btns[i].Click = () =>
      {
        if (!btns[btnNum].isTap) { return; }

        Judge(btnNum);
      };
      btns[i].TapEnd = () =>
      {
        if (!btns[btnNum].isTap) { return; }

        btns[btnNum].gameObject.SetActive(false);
      };

      // If button 3 drew face 0, then correctTurn[0] is 3, so button 3 must be tapped first.
      correctTurn[anim] = i;

      animList.RemoveAt(r);
    }

    btnParent.gameObject.SetActive(false);

    timer = GameObject.Find("Timer").GetComponent<SpriteNumber>();
    Sprite[] sprites = Resources.LoadAll<Sprite>("Image/number0000");

    timer.SetSprite(sprites, true);
    timer.SetComma(System.Array.Find(sprites, sprite => sprite.name.Equals("number0000_comma")), 2);
    timer.gameObject.SetActive(false);

    Vector3 screenSize = Camera.main.GetWorldScreenSize();
    // Target for FallBtns, which moves the buttons until they pass below this height.
    bottomScreen = screenSize.y * -1.2f;
  }

  protected override void Start()
  {
    base.Start();
    int level = SingleTon<GameManager>.Instance.level / 3;

    // Every three levels take half a second off, with a floor of 3.5 s: level 7 gives 6 - 2 × 0.5
    // = 5 s, and level 15 or more gives 3.5 s.
    time = 6f - level * 0.5f;
    if (time < 3.5f)
    {
      time = 3.5f;
    }
  }

  protected override void Update()
  {
    base.Update();

    switch (state)
    {
      case State.play:
        time -= Time.deltaTime;
        if (time < 0f)
        {
          timer.ValueUpdate(0);
          StartCoroutine("FallBtns");
          // MiniGameResult moves state out of play, so this branch runs for only one frame.
          MiniGameResult(false);
        }
        else
        {
          // The display is in hundredths: 4.37 s becomes 437, and the comma is set two digits in.
          int frame = (int)(time * 100);
          timer.ValueUpdate(frame);
        }
        break;
    }
  }

  protected override void MiniGameStart()
  {
    base.MiniGameStart();

    btns[0].transform.parent.gameObject.SetActive(true);

    int frame = (int)(time * 100);
    timer.ValueUpdate(frame);
    timer.gameObject.SetActive(true);
  }

  void Judge(int btnIndex)
  {
    if (correctTurn[count] == btnIndex)
    {
      //正解演出
      SingleTon<SoundControl>.Instance.PlaySE("phase");
      count++;
      if (count >= 5)
      {
        MiniGameResult(true);

        // The bonus is the remaining hundredths × 100: 2.50 s left gives 250, which becomes 25000.
        int result = (int)(time * 100);
        float bonus = result * 100;
        SingleTon<GameManager>.Instance.miniGameBonus = (int)bonus;
      }
    }
    else
    {
      //間違え演出
      for (int i = 0; i < btns.Length; i++)
      {
        // Clearing isTap makes every later Click and TapEnd return early.
        btns[i].isTap = false;
      }

      timer.ValueUpdate(0);

      StartCoroutine("FallBtns");
      MiniGameResult(false);
    }
  }

  IEnumerator FallBtns()
  {
    float speed = 0;
    while (btns[0].transform.position.y > bottomScreen)
    {
      // Gravity's y is negative, so speed grows downward each frame, and the whole button parent
      // accelerates until button 0 passes bottomScreen.
      speed += Time.deltaTime * Physics2D.gravity.y * 50;
      btns[0].transform.parent.Translate(Vector3.up * speed * Time.deltaTime);
      yield return null;
    }
  }
}
