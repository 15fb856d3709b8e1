/*
 * Runs a swipe-direction minigame built on MiniGameBase. Ten arrows sit in a row, and each gets a
 * random direction code from 0 to 3 that rotates it by code × 90°. Drag deltas build up until one
 * axis passes a threshold scaled to the screen, and that axis and its sign give a code that Judge
 * compares with the current arrow. On a correct swipe Update slides the row left by one spacing
 * and swaps the arrow sizes. A wrong swipe flings the arrow off screen and then reports failure,
 * and a timeout also fails.
 */
using UnityEngine;
using System.Collections;

public class MiniGameBMain : MiniGameBase, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IEndDragHandler
{
  const int ARROW_COUNT = 10; //矢印の数
  const float ARROW_DIS = 3; //矢印の間
  const float NON_TARGET_SIZE = 0.3f; //非選択矢印の大きさ
  const float SWIPE = 20f;

  /// <summary>
  /// move builds up drag delta in pixels; screenRatio scales the design-pixel SWIPE threshold to
  /// real pixels.
  /// </summary>
  Vector2 move, screenRatio;
  int arrowCount = 0;
  GameObject arrowParent;
  Transform[] arrows;
  SpriteNumber timer;
  Collider2D col;
  int[] correct;
  float time;

  bool isJudge = false, isMove = false, isMiss = false;
  float arrowMove = 0f; //矢印が移動する値（３で移動完了となる）

  protected override void Awake()
  {
    base.Awake();

    GameObject.Find("UICamera").GetComponent<Camera>().rect = Camera.main.rect;

    //矢印オブジェクト生成
    BoxCollider2D boxCol = GetComponent<BoxCollider2D>();
    // Sizes the collider to the whole screen in world units so drags anywhere reach this object.
    boxCol.size = Camera.main.GetWorldScreenSize();

    arrows = new Transform[ARROW_COUNT];
    correct = new int[ARROW_COUNT];

    GameObject arrowObj = GameObject.Find("Arrow");
    Transform arrowResource = arrowObj.transform.parent;
    arrowParent = arrowResource.gameObject;

    for (int i = 0; i < ARROW_COUNT; i++)
    {
      GameObject instantiateObj = Instantiate(arrowObj) as GameObject;
      instantiateObj.name = "Arrow" + i;

      arrows[i] = instantiateObj.transform;
      arrows[i].parent = arrowResource;
      // Arrow i sits ARROW_DIS × i to the right of the template: arrow 4 sits 12 units away.
      arrows[i].Translate(Vector3.right * ARROW_DIS * i);
      arrows[i].localScale = Vector3.one * NON_TARGET_SIZE;

      correct[i] = Random.Range(0, 4);

      int angle = correct[i] * 90;
      arrows[i].Rotate(Vector3.forward * angle);
    }

    // Only the current target arrow is at full size.
    arrows[0].localScale = Vector3.one;
    arrowParent.gameObject.SetActive(false);
    Destroy(arrowObj);

    //タイマー管理オブジェクト
    timer = GameObject.Find("Timer").GetComponent<SpriteNumber>();
    Sprite[] sprites = Resources.LoadAll<Sprite>("Image/number0000");

    timer.SetSprite(sprites, true);
    timer.gameObject.SetActive(false);
    timer.SetComma(System.Array.Find(sprites, sprite => sprite.name.Equals("number0000_comma")), 2);

    col = GetComponent<Collider2D>();
    col.enabled = false;

    isMiss = false;

    Rect viewPort = Camera.main.rect;
    // Actual viewport pixels per design pixel: a viewport twice the design width gives hRate 2 and
    // a 40-pixel horizontal swipe threshold.
    float hRate = UnityEngine.Screen.width * viewPort.width / ScreenControl.SCREEN_WIDTH;
    float vRate = UnityEngine.Screen.height * viewPort.height / ScreenControl.SCREEN_HEIGHT;
    screenRatio = new Vector2(hRate, vRate);
  }

  protected override void Start()
  {
    base.Start();

    move = Vector2.zero;
    arrowCount = 0;
    isJudge = false;
    isMove = false;
    int level = SingleTon<GameManager>.Instance.level / 3;
    // Loses one second every three levels: level 9 gives 9 s.
    time = 12f - level;

    timer.ValueUpdate((int)(time * 100));
  }

  protected override void Update()
  {
    base.Update();

    if (state == MiniGameBase.State.play)
    {
      time -= Time.deltaTime;
      if (time < 0f)
      {
        time = 0f;
        MiniGameResult(false);
      }
      timer.ValueUpdate((int)(time * 100));
    }

    if (isMove)
    {
      // The row moves 9 units a second. Meanwhile the new target grows and the old one shrinks by
      // 2.1 a second, so across the roughly 1/3 s shift a 0.3 arrow reaches about 1.
      float speed = (ARROW_DIS * Time.deltaTime) * 3f;
      arrowParent.transform.Translate(Vector3.left * speed);

      arrowMove += speed;

      float point = 0.7f;
      arrows[arrowCount].localScale += Vector3.one * Time.deltaTime * 3 * point;
      // arrowCount is at least 1 here, because isMove is set only after arrowCount has been
      // incremented.
      arrows[arrowCount - 1].localScale -= Vector3.one * Time.deltaTime * 3 * point;

      if (arrowMove > ARROW_DIS)
      {
        // The overshoot past one spacing carries into the next shift instead of being dropped.
        arrowMove -= ARROW_DIS;
        move = Vector2.zero;
        isMove = false;
      }
    }
  }

  protected override void MiniGameStart()
  {
    base.MiniGameStart();

    timer.gameObject.SetActive(true);
    arrowParent.SetActive(true);
    col.enabled = true;
  }

  //ドラッグ中
  public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
  {
    if (state != MiniGameBase.State.play) { return; }

    // Ignores input while a judgement is pending, the row is sliding, or a miss is playing.
    if (isJudge || isMove || isMiss) { return; }

    move += eventData.delta;
    float beforeX = Mathf.Abs(move.x);
    float beforeY = Mathf.Abs(move.y);

    // The dominant axis wins. With a ratio of 1, a build-up of (30, 10) is horizontal and past 20,
    // so a rightward swipe gives code 3.
    if (beforeX > beforeY && beforeX > SWIPE * screenRatio.x)
    {
      int r = move.x > 0 ? 3 : 1;
      Judge(r);
      SingleTon<SoundControl>.Instance.PlaySE("swaip");
    }
    else if (beforeY > beforeX && beforeY > SWIPE * screenRatio.y)
    {
      int r = move.y > 0 ? 0 : 2;
      Judge(r);
      SingleTon<SoundControl>.Instance.PlaySE("swaip");
    }
  }

  //ドラッグ終了時
  public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
  {
    // isJudge clears only when the drag ends, so one drag yields at most one judgement.
    isJudge = false;
  }

  void Judge(int angle)
  {
    isJudge = true;

    if (angle != correct[arrowCount])
    {
      //失敗演出
      StartCoroutine("MissEffect", angle);
    }
    else
    {
      //正解演出
      isMove = true;

      arrowCount++;

      // After the last arrow, hiding the row and clearing isMove keeps Update from indexing
      // arrows[ARROW_COUNT].
      if (arrowCount == ARROW_COUNT)
      {
        MiniGameResult(true);

        int result = (int)(time * 100);
        float bonus = result * 100;
        SingleTon<GameManager>.Instance.miniGameBonus = (int)bonus;

        arrowParent.SetActive(false);
        isMove = false;
      }
    }
  }

  IEnumerator MissEffect(int inputAngle)
  {
    isMiss = true;
    float speed = 10;
    //画面サイズの1.2倍の範囲を考える
    Camera uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    Vector3 worldScreen = uiCamera.GetWorldScreenSize() * 1.2f;
    // worldScreen is already 1.2 times the size, so the rectangle reaches 1.44 times the UI
    // camera's world size on each side of the origin.
    Rect swipeArea = new Rect(-worldScreen.x * 1.2f, -worldScreen.y * 1.2f, worldScreen.x * 2.4f, worldScreen.y * 2.4f);
    Vector2 missMove = new Vector2();

    // Even codes are vertical (0 up, 2 down) and odd codes are horizontal (1 left, 3 right), so
    // the arrow flies the way the player swiped.
    if (inputAngle % 2 == 0)
    {
      missMove.y = inputAngle == 0 ? 1 : -1;
    }
    else
    {
      missMove.x = inputAngle == 1 ? -1 : 1;
    }

    missMove *= 10;

    while (swipeArea.Contains(arrows[arrowCount].position))
    {
      // It starts at 100 units a second, and the multiplier grows by 2 each second.
      arrows[arrowCount].Translate(missMove * Time.deltaTime * speed, Space.World);

      speed += Time.deltaTime * 2;

      yield return null;
    }

    // Failure is reported only once the arrow has left the area.
    MiniGameResult(false);
  }
}
