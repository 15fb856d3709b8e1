/*
 * Runs a timed-tap minigame built on MiniGameBase. Targets stack at heights FRAME_DIS ×
 * correctCount[i], and a coroutine moves the whole stack down one frame per step while moveCount
 * counts the steps. A tap scores when moveCount is within one step of the current target's count,
 * and it is a great when the two match exactly. A tap outside that window fails, and so does a
 * target left more than three steps past. Level / 5 selects the target pattern and the step
 * interval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MiniGameCMain : MiniGameBase, UnityEngine.EventSystems.IPointerDownHandler
{
  const float FRAME_DIS = 63;

  float[] framePos;
  int[] correctCount;
  SsSprite judge, correctEffect;
  Collider2D col;
  Transform frameParent, targetParent;
  Transform[] targets;

  int moveCount, tapCount = 0, greatCount = 0;
  float speed;

  protected override void Awake()
  {
    base.Awake();

    int dataNum = SingleTon<GameManager>.Instance.level / 5;

    // Seconds per step: dataNum 0 gives 0.12 and dataNum 3 gives 0.09. Level 20 or more gives
    // dataNum 4 or higher, which uses the default pattern at a faster step (0.08 at 4).
    speed = 1.2f - dataNum * 0.1f;
    speed *= 0.1f;

    switch (dataNum)
    {
      case 1:
        correctCount = new int[] { 10, 20, 30, 35, 40, 45 };
        break;
      case 2:
        correctCount = new int[] { 10, 14, 28, 32, 44, 48, 58, 62, 66 };
        break;
      case 3:
        correctCount = new int[] { 5, 10, 15, 20, 25, 30, 35, 40, 45, 50, 55, 60 };
        break;
      default:
        correctCount = new int[] { 10, 20, 30 };
        break;
    }

    //カメラ調整
    GameObject.Find("Camera").GetComponent<Camera>().rect = Camera.main.rect;

    //MGame中のFrame作成
    //BG以下に生成するとZ軸のズレ以外もずれるので初期配置
    frameParent = GameObject.Find("Frames").transform;
    GameObject frame1 = frameParent.GetChild(0).gameObject;
    framePos = new float[14];
    for (int i = 0; i < framePos.Length; i++)
    {
      //Y軸のみ操作、X,Zは初期値
      Vector3 pos = frame1.transform.position;
      // Fourteen frames at y = (i - 6) × 63, running from -378 up to 441.
      pos.y = ((i - 6) * FRAME_DIS);
      GameObject frame = Instantiate(frame1, pos, Quaternion.identity) as GameObject;
      frame.name = "Frame" + i;
      frame.transform.SetParent(frameParent);

      framePos[i] = pos.y;
    }
    Destroy(frame1);

    //MGame中のTarget作成
    targets = new Transform[correctCount.Length];
    targets[0] = GameObject.Find("Target").transform;
    // Target height follows its count: a count of 10 puts it at 630.
    targets[0].SetPosY(FRAME_DIS * correctCount[0]);

    GameObject targetInitParent = new GameObject("TargetParent");
    targetParent = targetInitParent.transform;
    // Moving this parent moves every target together.
    targetParent.transform.position = targets[0].position;
    targets[0].SetParent(targetParent);

    for (int i = 1; i < targets.Length; i++)
    {
      GameObject target = Instantiate(targets[0].gameObject);
      targets[i] = target.transform;
      targets[i].parent = targetParent;
      // Copies x and z from target 0, then sets y from this target's count.
      targets[i].position = targets[0].position;
      targets[i].SetPosY(FRAME_DIS * correctCount[i]);
    }

    greatCount = 0;
    tapCount = 0;//タップした回数（次のtargetが必要な為）
    // The mark sits at framePos[2] = -252. After moveCount reaches m, the stack has moved 63 × (m
    // + 4) down, so a target with count c is at 63 × (c - m - 4), which equals -252 exactly when m
    // equals c.
    moveCount = -4;

    //演出系の初期化
    Transform judgeZone = GameObject.Find("Mark").transform;
    judgeZone.SetPosY(framePos[2]);

    judge = GameObject.Find("Grade").GetComponent<SsSprite>();
    judge.gameObject.SetActive(false);

    //targetを配置したのでMgameの画面下部以下に退避
    targetParent.parent = frameParent.parent;
    frameParent.parent.gameObject.SetActive(false);

    correctEffect = GameObject.Find("CorrectEffect").GetComponent<SsSprite>();
    correctEffect.transform.SetPosY(judgeZone.position.y);
    correctEffect.gameObject.SetActive(false);

    col = GetComponent<Collider2D>();
    col.enabled = false;
  }

  protected override void Start()
  {
    base.Start();

    correctEffect.Pause();
  }

  protected override void MiniGameStart()
  {
    base.MiniGameStart();

    col.enabled = true;
    frameParent.parent.gameObject.SetActive(true);

    StartCoroutine("MoveTarget");
  }

  public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
  {
    // Taps after every target has been cleared are ignored.
    if (tapCount >= correctCount.Length) { return; }

    // Accepts moveCount from count - 1 to count + 1: a count of 20 accepts 19, 20 or 21.
    if (correctCount[tapCount] + 1 >= moveCount && correctCount[tapCount] - 1 <= moveCount)
    {
      //正解演出
      SingleTon<SoundControl>.Instance.PlaySE("phase");
      if (correctCount[tapCount] == moveCount)
      {
        judge.Animation = ssDB.GetAnime("lift_main0000_judge_great_ssa");
        greatCount++;
      }
      else
      {
        judge.Animation = ssDB.GetAnime("lift_main0000_judge_good_ssa");
      }
      judge.gameObject.SetActive(true);
      judge.Play();

      correctEffect.gameObject.SetActive(true);
      correctEffect.transform.SetPosY(targets[tapCount].position.y);
      correctEffect.Play();

      targets[tapCount].gameObject.SetActive(false);
      tapCount++;

      if (tapCount >= correctCount.Length)
      {
        //終了演出
        StopCoroutine("MoveTarget");

        //パーフェクト５０００点　グッド２５００点　失敗０点
        int result = greatCount * 5000;
        // With three targets and two greats, the bonus is 10000 + 2500 = 12500.
        result += (correctCount.Length - greatCount) * 2500;
        SingleTon<GameManager>.Instance.miniGameBonus = result;

        MiniGameResult(true);
      }
    }
    else
    {
      //失敗演出
      StopCoroutine("MoveTarget");

      MiniGameResult(false);
    }
  }

  IEnumerator MoveTarget()
  {
    // Stops after 73 steps.
    while (moveCount < 73)
    {
      //３ｍずつ下方向に移動
      moveCount++;
      SingleTon<SoundControl>.Instance.PlaySE("fall");

      //判定より上にある場合、判定範囲を超えて移動するのでミス
      targetParent.Translate(Vector3.down * FRAME_DIS);

      // A target is missed once moveCount reaches its count + 4. The coroutine is stopped after
      // the final tap, so tapCount stays in range here.
      if (correctCount[tapCount] < moveCount - 3)
      {
        MiniGameResult(false);
        yield break;
      }

      //スピードが速くなるほど速度は遅くなる
      yield return new WaitForSeconds(speed);
    }
  }
}
