/*
 * Provides the shared flow and ball animation for the minigame scenes. Awake wires the cameras,
 * background, ball and ready-go sprite. Start registers a callback that runs when the trick-time
 * animation ends: it plays ready-go, launches the ball, and calls MiniGameStart when the animation
 * finishes. MiniGameResult accepts one result per play round. A clear preloads the main scene and
 * activates it after the trick-name animation reaches its end frame, while a failure lets the ball
 * fall and loads the main scene once it drops far enough.
 */
using UnityEngine;

public class MiniGameBase : BaseScene
{
  const float BASE_ROTATE_SPEED = 25f;

  SsSprite startAnim;
  Transform ballObj;

  float ballSpeed;
  float rotateSpeed;

  public SsAssetDatabase ssDB { get; private set; }

  enum BallState
  {
    up,
    down,
    idle
  }

  public State state { get; set; }

  BallState ballState { get; set; }

  public enum State
  {
    start,
    play,
    result,
    end
  }

  protected override void Awake()
  {
    base.Awake();
    ssDB = GameObject.Find("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();

    GameObject.Find("AnimationCamera").GetComponent<Camera>().rect = Camera.main.rect;
    GameObject bgScreen = Instantiate(Resources.Load("Prefab/MiniGame/MiniGameBG")) as GameObject;
    ballObj = GameObject.Find("Ball").transform;
    bgScreen.transform.FindChild("BgCamera").GetComponent<Camera>().rect = Camera.main.rect;

    startAnim = GameObject.Find("StartAnim").GetComponent<SsSprite>();
    startAnim.Stop();

    rotateSpeed = BASE_ROTATE_SPEED;
  }

  protected virtual void Start()
  {
    state = State.start;
    ballState = BallState.idle;

    SingleTon<SoundControl>.Instance.PlayBGM("04_Skii_Phase");
    // Counts minigame rounds; MiniGameResult picks the trick type from this count.
    SingleTon<GameManager>.Instance.sequenceNum++;

    SingleTon<GameManager>.Instance.trickTimeAnimFinished = () =>
    {
      startAnim.Play(ssDB.GetAnime("lift_m_game0000_ready_go_ssa"));
      startAnim.AnimationFinished = sprite =>
      {
        MiniGameStart();
        startAnim.gameObject.SetActive(false);
      };

      float startAnimTime = startAnim.EndFrame / startAnim.Animation.FPS;
      // Gives an upward speed that gravity cancels just as ready-go ends: with gravity -9.81 and
      // 45 frames at 30 FPS (1.5 s), the speed is about 14.7.
      ballSpeed = -Physics2D.gravity.y * startAnimTime;
      ballState = BallState.up;
    };
    SingleTon<GameManager>.Instance.RestartTrickTime(Camera.main);
  }

  protected virtual void Update()
  {
    ballObj.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);

    switch (ballState)
    {
      case BallState.idle:
        if (state == State.play)
        {
          ballObj.Translate(Vector3.up * 0.05f * Time.deltaTime);
        }
        break;
      case BallState.up:
        ballSpeed += Physics2D.gravity.y * Time.deltaTime;

        // While the ball is above the origin, its spin loses 20% each frame.
        if (ballObj.position.y > 0)
        {
          rotateSpeed *= 0.8f;
        }

        break;
      case BallState.down:
        ballSpeed += Physics2D.gravity.y * Time.deltaTime;

        // Below y = -10 the main scene loads directly, without TransitionScene.
        if (ballObj.position.y < -10)
        {
          ballSpeed = 0;
          ballState = BallState.idle;
          Application.LoadLevel(SceneList.MAIN);
        }

        break;
    }

    // Applies in every ball state, so in down the speed gained from gravity keeps pulling the ball
    // lower.
    ballObj.Translate(Vector3.up * ballSpeed * Time.deltaTime);
  }

  protected virtual void MiniGameStart()
  {
    state = State.play;
    ballState = BallState.idle;
    rotateSpeed = 2.5f;
    ballSpeed = 0.01f;
  }

  protected virtual void MiniGameResult(bool isClear)
  {
    // Subclasses report results from several paths (timeout, wrong input, coroutines); only the
    // first one in a play round counts.
    if (state != State.play) { return; }

    state = State.result;

    GameObject resultObj = Instantiate(Resources.Load("Prefab/MiniGame/MiniGameResult")) as GameObject;
    resultObj.transform.SetPosZ(-5);

    SsSprite result = resultObj.GetComponent<SsSprite>();
    string resultName = isClear ? "lift_m_game0000_ok00_ssa" : "lift_m_game0000_miss00_ssa";
    result.Play(ssDB.GetAnime(resultName));
    SingleTon<GameManager>.Instance.isMiniGameClear = isClear;

    if (isClear)
    {
      result.AnimationFinished = sprite =>
      {
        Object trickObject = Resources.Load("Data/TrickData", typeof(TrickScoreData));
        TrickScoreData trickData = (TrickScoreData)trickObject;

        int trickNum = 7;
        // Sequence counts above 2 choose the three-count sitting trick, and that result replaces
        // the initial 7.
        LiftingType type = SingleTon<GameManager>.Instance.sequenceNum > 2 ? LiftingType.SittingOffWithThree : LiftingType.SittingOffWithOne;
        trickNum = TrickControl.GetTrickNumber(type);

        GameObject textObj = Instantiate(Resources.Load("Prefab/MiniGame/TrickNameAnim")) as GameObject;
        textObj.name = "MGameTrickNameAnim";

        // Loading starts with activation held off; the scene switches only when
        // AllowSceneActivation runs after the trick name reaches frame 20.
        TransitionScene(SceneList.MAIN, false);

        SsSprite trickNameAnim = textObj.GetComponent<SsSprite>();
        trickNameAnim.Play(ssDB.GetAnime(trickData.data[trickNum].trickNameAnimName));
        trickNameAnim.EndFrame = 20;
        trickNameAnim.AnimationFinished = ssSprite =>
        {
          AllowSceneActivation();
          trickNameAnim.Pause();
          trickNameAnim.EndFrame = 40;

          trickData = null;
          trickObject = null;
          Resources.UnloadUnusedAssets();
        };

        SingleTon<SoundControl>.Instance.PlaySE("phase");
      };
    }
    else
    {
      result.AnimationFinished = sprite =>
      {
        // The ball enters the falling state, and Update loads the main scene once the ball drops
        // below -10.
        ballState = BallState.down;
      };
      SingleTon<GameManager>.Instance.miniGameBonus = 0;
      rotateSpeed = BASE_ROTATE_SPEED;
    }
  }
}
