/*
 * Runs a scripted tutorial as a state machine. page counts the lesson step, and state says whether
 * a popup is opening, typing or waiting, or whether the player is playing. Awake finds and
 * prepares the scene objects. Update advances pages from ball height, timers and animation frames,
 * but only while state is animationPlay or animationPause. Action, fed finger input from outside,
 * answers the popup or the step's expected gesture. ShowPopUp and ClosePopUp switch between the
 * two modes, each close runs the setup for the current page, and SetDummyBall and ShowBall freeze
 * and resume the ball.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : BaseScene
{
    public Image[] minigameSS;

    private SsAssetDatabase ssDB;
    private SsSprite player;
    private SsSprite trickName;
    private SsSprite[] gauge;
    private SsSprite inputNavi;
    private SsSprite spot;
    private GameObject skipBtn;
    private TextData textData;
    private TextMesh popUpText;
    private SsSprite popUpWindow;
    private GameObject sendBtnObj;
    private Ball ball;
    private GameObject dummyBall;
    private Vector3 ballVelocity;
    private GameObject arrow;

    private string message;
    private float time;
    private int page;
    private int textId;
    private int minigameCount;
    private bool isSkip;
    public bool isAllowAction;

    private State state;

    private enum State
    {
        start,
        showWindow,
        showPopUp,
        idlePopUp,
        animationPlay,
        animationPause,
        end,
    }

    /// <summary>
    /// 生成時
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // All four cameras take the main camera's viewport rect so their layers line up with it on
        // any screen shape.
        GameObject.Find("PlayerCamera").GetComponent<Camera>().rect = Camera.main.rect;
        GameObject.Find("AnimationCamera").GetComponent<Camera>().rect = Camera.main.rect;
        GameObject.Find("SpriteCamera").GetComponent<Camera>().rect = Camera.main.rect;
        GameObject.Find("PopUpCamera").GetComponent<Camera>().rect = Camera.main.rect;

        ssDB = GameObject.Find("SpriteStudioDatabase").GetComponent<SsAssetDatabase>();

        Object data = Resources.Load("Data/TutorialTextData", typeof(TextData));
        textData = (TextData)data;

        player = GameObject.Find("Player").GetComponent<SsSprite>();
        // The player idles on a looping wait animation until the first gesture.
        player.Play(ssDB.GetAnime("lift_wait0000_anime_1_ssa"), 0, 0, 1);
        ball = GameObject.Find("Ball").GetComponent<Ball>();
        ball.gameObject.SetActive(false);
        dummyBall = GameObject.Find("DummyBall");

        trickName = GameObject.Find("TrickName").GetComponent<SsSprite>();
        trickName.gameObject.SetActive(false);

        spot = GameObject.Find("SpotLight").GetComponent<SsSprite>();
        spot.gameObject.SetActive(false);

        inputNavi = GameObject.Find("InputNavi").GetComponent<SsSprite>();
        // A null Animation is the flag the page logic reads as no input prompt on screen.
        // ClosePopUp and Update set a prompt, and each accepted gesture clears it again.
        inputNavi.Animation = null;
        inputNavi.gameObject.SetActive(false);

        gauge = new SsSprite[10];
        var main = GameObject.Find("gauge");
        for (int i = 0; i < gauge.Length; i++)
        {
            GameObject g = Instantiate(main);
            g.transform.SetParent(main.transform.parent);
            g.transform.localPosition = Vector3.zero;
            // Each clone moves 63 units along its own right axis per index, so gauge3 sits 189 to
            // the right of the template. D2 formats index 3 as 03 inside the animation name.
            g.transform.Translate(Vector3.right * i * 63);
            g.name = "gauge" + i;
            g.SetActive(false);
            SsSprite s = g.GetComponent<SsSprite>();
            s.Animation = ssDB.GetAnime("lift_main0000_gauge" + i.ToString("D2") + "_ssa");
            gauge[i] = s;
        }
        // The template is removed once cloned, so only the ten copies remain.
        Destroy(main);

        //画面表示
        SsSprite startAnim = GameObject.Find("StartAnim").GetComponent<SsSprite>();
        startAnim.Play(startAnim.Animation, 1, 0, 1);
        startAnim.DestroyAtEnd = true;
        // The first popup opens only after the opening animation ends; the sprite destroys itself
        // at that end.
        startAnim.AnimationFinished = (sprite) =>
        {
            ShowPopUp();
        };

        //ポップアップ
        var popUpTransform = GameObject.Find("PopUp").transform;
        popUpWindow = popUpTransform.FindChild("Window").GetComponent<SsSprite>();
        popUpWindow.SettingAnimation(popUpWindow.Animation, 1, false);
        // Text typing starts when the window's opening animation finishes. The coroutine is
        // started by name so Action can stop it by name.
        popUpWindow.AnimationFinished = (sprite) =>
        {
            StartCoroutine("ShowPopUpText");
        };
        // The window waits at x -980 while closed. ShowPopUp moves it to 0 and ClosePopUp moves it
        // back.
        popUpWindow.transform.SetPosX(-980);

        popUpText = popUpTransform.FindChild("Text").GetComponent<TextMesh>();

        sendBtnObj = popUpTransform.FindChild("SendBtn").gameObject;
        sendBtnObj.SetActive(false);

        //スキップボタン
        skipBtn = GameObject.Find("SkipBtn");
        ButtonAnimation skipBtnAnime = skipBtn.GetComponent<ButtonAnimation>();
        skipBtnAnime.CreateButton(0);
        // isSkip makes Action ignore all further input, and the Tutorial flag is stored as done.
        // The fade-in callback is set before the fade starts, so scene activation waits for the
        // fade to finish.
        skipBtnAnime.Press = () =>
        {

            isSkip = true;
            skipBtn.SetActive(false);
            PlayerPrefs.SetInt("Tutorial", 1);
            GameManager.Instance.fade.fadeInFinishedCallback = () =>
            {
                AllowSceneActivation();
            };
            GameManager.Instance.fade.SettingUpdate(GameObject.Find("PopUpCamera").GetComponent<Camera>());
            GameManager.Instance.fade.StartFadeIn();
            TransitionScene(SceneList.MAIN);
        };

        // Hidden until the first popup. ShowPopUp shows it and ClosePopUp hides it, so skipping is
        // offered only while a popup is up.
        skipBtn.SetActive(false);

        state = State.start;

        //初期化
        time = 0;
        page = 0;
        textId = 0;
        minigameCount = 0;
        isSkip = false;
        isAllowAction = true;

    }

    /// <summary>
    /// 画像のアスペクト比の調整
    /// </summary>
    private void Start()
    {
        var aspect = GameObject.Find("MinigameImage").GetComponent<AspectRatioFitter>();
        aspect.aspectRatio = ScreenControl.GetAspectRatio(ScreenControl.SCREEN_WIDTH, ScreenControl.SCREEN_HEIGHT);

        for (int i = 0; i < minigameSS.Length; i++)
        {
            // Images start fully transparent; pages 11 and 12 fade them.
            minigameSS[i].color = new Color(1, 1, 1, 0);
        }
    }

    #region 更新処理
    private void Update()
    {
        // Nothing advances while a popup is opening, typing or waiting for a press.
        if (state != State.animationPlay && state != State.animationPause)
            return;


        switch (page)
        {
            case 0:
                //プレイヤーのアニメーション終了(プレイヤーアニメの表示開始タイミングとインプットの表示タイミングが同じだから、プレイヤーのアニメでボールを投げる時間を決めてる)
                if (inputNavi.Animation == null && !ball.gameObject.activeSelf && player.AnimFrame >= 10)
                {
                    ball.transform.position = new Vector3(0.56f, -1.27f, 0);
                    ball.gameObject.SetActive(true);
                    ball.Lift(LiftingType.high);
                }

                // The popup opens on the first frame the ball is falling while still above y 0,
                // which is near the top of its arc.
                if (ball.ballRigidbody.velocity.y < 0)
                {
                    if (ball.transform.position.y > 0)
                    {
                        page++;
                        ShowPopUp();
                        SetDummyBall();
                        ball.SpotActiveFalse();
                    }
                }
                break;
            case 1:
                // Pages 1, 4 and 6 share this shape. When the ball drops below -1.27 it is pinned
                // there and frozen, and the prompt appears. A non-null prompt is what Action waits
                // for on page 1.
                if (inputNavi.Animation == null)
                {
                    if (ball.transform.position.y < -1.27f)
                    {
                        ball.transform.SetPosY(-1.27f);
                        SetDummyBall();
                        inputNavi.Play(ssDB.GetAnime("lift_tutorial00_tap_ssa"), 0, 0, 1);
                    }
                }
                break;
            case 2:
                if (ball.transform.position.y > -0.8f)
                {
                    SetDummyBall();
                    page++;
                    ShowPopUp();
                }
                break;
            case 3:
                // ClosePopUp zeroed time, and Update does not run while a popup is up, so this
                // counts 1.5 s of play after the arrow appears.
                time += Time.deltaTime;
                if (time > 1.5f)
                {
                    page++;
                    ShowPopUp();
                    Destroy(arrow);
                }
                break;

            case 4:
                if (inputNavi.Animation == null)
                {
                    if (ball.transform.position.y < -1.27f)
                    {
                        ball.transform.SetPosY(-1.27f);
                        SetDummyBall();
                        inputNavi.transform.localPosition = new Vector3(152, -55, 0);
                        inputNavi.Play(ssDB.GetAnime("lift_tutorial00_swaip02_ssa"), 0, 0, 1);
                    }
                }
                break;
            case 5:
                if (ball.transform.position.y > 2.0f)
                {
                    SetDummyBall();
                    ball.SpotActiveFalse();
                    page++;
                    ShowPopUp();
                }
                break;
            case 6:
                if (inputNavi.Animation == null)
                {
                    if (ball.transform.position.y < -1.27f)
                    {
                        ball.transform.SetPosY(-1.27f);
                        SetDummyBall();
                        inputNavi.transform.localPosition = new Vector3(50, -225, 0);
                        inputNavi.Play(ssDB.GetAnime("lift_tutorial00_swaip03_ssa"), 0, 0, 1);
                    }
                }
                break;
            case 7:
                switch (state)
                {
                    case State.animationPlay:
                        // Phase one waits for the trick name to pass 90% of its frames, for
                        // example frame 91 of 100, and for the player to be idle. It then starts
                        // the trick, places the ball and hides the last three gauges, indices 9, 8
                        // and 7.
                        if (trickName.AnimFrame > trickName.EndFrame * 0.9f)
                        {
                            if (!player.IsPlaying())
                            {
                                string str = "lift_trick0000_trick00_ssa";
                                player.Play(ssDB.GetAnime(str), 1, 0, 1);
                                player.AnimationFinished = (sprite) =>
                                {
                                    player.Animation = ssDB.GetAnime("defo_0002_wait00_ssa");
                                    player.AnimationFinished = null;
                                };
                                dummyBall.SetActive(false);
                                ball.transform.position = new Vector3(-0.48f, -1.34f, 0);

                                int stopNum = 3;
                                for (int i = 0; i < stopNum; i++)
                                    gauge[gauge.Length - 1 - i].gameObject.SetActive(false);

                                // animationPause keeps Update running but gives Action no matching
                                // case, so input is ignored through pages 7 and 8.
                                state = State.animationPause;
                            }
                        }
                        break;
                    case State.animationPause:
                        if (player.IsLastFrame())
                        {
                            // Restores the velocity saved at page 6, then resets the rigidbody
                            // before the new lift.
                            ShowBall();
                            ball.ballRigidbody.Reset();
                            ball.Lift(LiftingType.high, true);
                            SingleTon<SoundControl>.Instance.PlaySE("jubilation");
                            page++;
                        }
                        break;
                }
                break;
            case 8:
                //一回目
                if (ball.transform.position.y > 2.0f)
                {
                    SetDummyBall();
                    page++;
                    ShowPopUp();
                }
                break;
            case 10:
                //二回目
                if (ball.transform.position.y < -1.27f)
                {
                    ball.transform.SetPosY(-1.27f);
                    player.Play(ssDB.GetAnime("lift_trick0003_anime_1_ssa"), 1, 9, 1);
                    ball.Lift(LiftingType.trickM, true, true);
                }
                if (ball.transform.position.y > 6.0f)
                {
                    page++;
                    SetDummyBall();

                }
                break;
            case 11:
                //ミニゲームの表示
                if (minigameSS[0].color.a < 1.0f)
                {
                    minigameSS[0].AddAlpha(2f * Time.deltaTime);
                    if (minigameSS[0].color.a >= 1.0f)
                    {
                        for (int i = 0; i < minigameSS.Length; i++)
                        {
                            minigameSS[i].gameObject.SetActive(true);
                            minigameSS[i].color = Color.white;
                        }
                        page++;
                        player.Play(ssDB.GetAnime("defo_0002_wait00_ssa"), 0, 0, 1);
                        ShowPopUp();
                    }
                }
                break;
            case 12:
                //ミニゲームをあてたら非表示
                if (minigameSS[minigameCount].color.a > 0f)
                {
                    minigameSS[minigameCount].AddAlpha(-2f * Time.deltaTime);
                    if (minigameSS[minigameCount].color.a <= 0f)
                    {
                        minigameSS[minigameCount].AddAlpha(-1);
                        minigameCount++;

                        if (minigameCount >= minigameSS.Length)
                        {
                            page++;

                            ShowBall();
                            ball.ballRigidbody.Reset();
                        }
                        else
                        {
                            ShowPopUp();
                        }
                    }
                }
                break;
            case 13:
                //三回目
                if (ball.transform.position.y < -1.27f)
                {
                    SetDummyBall();
                    trickName.Play(ssDB.GetAnime("lift_trick0015_trick_name15_ssa"), 1, 0, 1);
                    SingleTon<SoundControl>.Instance.PlaySE("phase");
                    page++;
                }
                break;
            case 14:
                // Reacts at 80% of the trick name's frames. The popup opens when the player's
                // trick ends, and page 15 has no Update step, so closing that popup ends the
                // tutorial.
                if (trickName.AnimFrame > trickName.EndFrame * 0.8f)
                {
                    player.Play(ssDB.GetAnime("lift_trick0015_trick15_ssa"), 1, 0, 1);
                    SingleTon<SoundControl>.Instance.PlaySE("jubilation");
                    dummyBall.SetActive(false);
                    player.AnimationFinished = (sprite) =>
                    {
                        ShowPopUp();
                    };

                    page++;
                }
                break;
        }

    }
    #endregion

    #region 指の動き
    /// <summary>
    /// 指が離されたとき
    /// </summary>
    /// <param name="input"></param>
    public void Action(InputType input)
    {
        if (isSkip)
            return;

        switch (state)
        {
            case State.showWindow:
                // A press while the window is opening jumps it to its last frame.
                popUpWindow.AnimFrame = popUpWindow.EndFrame;
                break;
            case State.showPopUp:
                //1行表示中でさらに押したら全表示
                StopCoroutine("ShowPopUpText");
                popUpText.text = message;
                sendBtnObj.SetActive(true);
                state = State.idlePopUp;
                break;
            case State.idlePopUp:
                // SetMessage already advanced textId, so textId - 1 is the message on screen, and
                // id 0 marks the end of a group. With ids 1 then 0, the first press shows the
                // second text and the next press closes.
                if (textData.data[textId - 1].id == 0)
                {
                    //閉じる処理(最後のテキストだったら)
                    ClosePopUp();
                }
                else
                {
                    //次のテキスト表示
                    popUpText.text = string.Empty;
                    ShowPopUp();
                }
                SingleTon<SoundControl>.Instance.PlaySE("btn");
                break;
            case State.animationPlay:
                //ポップアップに入れる他の行動は阻止
                if (!isAllowAction)
                    return;

                switch (page)
                {
                    case 0:
                        if (input != InputType.tap)
                            return;

                        player.Play(ssDB.GetAnime("lift_trick0004_anime_1_ssa"), 1, 0, 1);
                        player.AnimationFinished = (sprite) =>
                        {
                            player.Animation = ssDB.GetAnime("defo_0002_wait00_ssa");
                            player.AnimationFinished = null;
                        };
                        inputNavi.Animation = null;
                        dummyBall.SetActive(false);
                        isAllowAction = false;
                        break;
                    case 1:
                        // Page 1 accepts any input type, but only after Update has pinned the ball
                        // and shown the prompt.
                        if (inputNavi.Animation != null)
                        {
                            ShowBall();
                            ball.Lift(LiftingType.normal);
                            isAllowAction = false;
                            SingleTon<SoundControl>.Instance.PlaySE("kickS");
                            player.Play(ssDB.GetAnime("defo_0002_kick_r00_ssa"), 1, 9, 1);
                            player.AnimationFinished = (sprite) =>
                            {
                                player.Animation = ssDB.GetAnime("defo_0002_wait00_ssa");
                                player.AnimationFinished = null;
                            };
                            inputNavi.Animation = null;

                            // The gauges are shown together, and each is started at gauge[0]'s
                            // current frame.
                            for (int i = 0; i < gauge.Length; i++)
                            {
                                gauge[i].gameObject.SetActive(true);
                                gauge[i].Play(null, 0, gauge[0].AnimFrame, 1);
                            }
                            page++;
                        }
                        break;
                    case 4:
                        if (input != InputType.flickUp)
                            return;

                        ShowBall();
                        ball.Lift(LiftingType.high);
                        player.Play(ssDB.GetAnime("defo_0002_kick_r00_ssa"), 1, 9, 1);
                        inputNavi.Animation = null;
                        spot.gameObject.SetActive(true);
                        isAllowAction = false;
                        page++;
                        break;
                    case 6:
                        // Any other direction is ignored without ending the step.
                        if (input == InputType.flickRight)
                        {
                            SetDummyBall();
                            trickName.gameObject.SetActive(true);
                            trickName.Play(ssDB.GetAnime("lift_trick0000_trick_name00_ssa"), 1, 0, 1);
                            SingleTon<SoundControl>.Instance.PlaySE("phase");
                            inputNavi.Animation = null;
                            isAllowAction = false;
                            page++;
                        }
                        break;
                    case 9:
                        if (input != InputType.wTap)
                            return;

                        player.Play(ssDB.GetAnime("lift_trick0002_trick02_ssa"), 1, 0, 1);
                        inputNavi.Animation = null;
                        ShowPopUp();
                        isAllowAction = false;
                        page++;
                        break;
                }
                break;
        }
    }

    #region ダブルタップ可能かどうか
    public bool IsDoubleTap()
    {
        // Reports a double tap as possible only on the page 9 step while playing.
        return state == State.animationPlay ? page == 9 : false;
    }
    #endregion

    #endregion

    #region 指を離していないとき必ずアニメが流れるオブジェクト

    #region ポップアップ処理
    /// <summary>
    ///ポップアップ表示
    /// </summary>
    private void ShowPopUp()
    {
        // Each call consumes the next text entry through SetMessage. The text appears only after
        // the window animation finishes and starts ShowPopUpText.
        state = State.showWindow;
        skipBtn.SetActive(true);
        sendBtnObj.SetActive(false);
        popUpWindow.transform.SetPosX(0);
        popUpWindow.Play();
        popUpText.text = string.Empty;

        //ポップアップ表示中スポットライトアニメも止める
        if (spot.gameObject.activeSelf)
            spot.Pause();

        SetMessage();
    }

    /// <summary>
    ///閉じたとき
    /// </summary>
    private void ClosePopUp()
    {
        // Returns to play and runs the setup for the page the popup belonged to. Pages with no
        // case simply resume in Update.
        skipBtn.SetActive(false);
        popUpWindow.transform.SetPosX(-980);
        // Frame 0, so the next Play opens the window from the start.
        popUpWindow.AnimFrame = 0;
        popUpText.text = string.Empty;
        sendBtnObj.SetActive(false);
        if (spot.gameObject.activeSelf)
            spot.Play();

        state = State.animationPlay;
        isAllowAction = true;

        // Starts the page 3 timer from zero.
        time = 0;

        switch (page)
        {
            case 0:
                inputNavi.gameObject.SetActive(true);
                inputNavi.Play(ssDB.GetAnime("lift_tutorial00_tap_ssa"), 0, 0, 1);
                break;
            case 1:
                ShowBall();
                ball.SpotActiveTrue();
                break;
            case 3:
                // Update destroys this arrow after 1.5 s of play on page 3.
                arrow = Instantiate(Resources.Load("Prefab/Tutorial/TutorialGageArrow")) as GameObject;
                break;
            case 4:
                ShowBall();
                ball.SpotActiveTrue();
                break;
            case 6:
                ShowBall();
                ball.SpotActiveTrue();
                break;
            case 9:
                inputNavi.transform.localPosition = new Vector3(78, -225, 0);
                inputNavi.Play(ssDB.GetAnime("lift_tutorial00_w_tap_ssa"), 0, 0, 1);
                break;
            case 10:
                // The player waits paused on the trick animation until Update replays it when the
                // ball comes down.
                player.Animation = ssDB.GetAnime("lift_trick0003_anime_1_ssa");
                player.Pause();
                ShowBall();
                break;
            case 15:
                // The final close stores the Tutorial flag and moves to the main scene once the
                // fade-in finishes.
                TransitionScene(SceneList.MAIN);
                PlayerPrefs.SetInt("Tutorial", 1);
                GameManager.Instance.fade.fadeInFinishedCallback = () =>
                {
                    AllowSceneActivation();
                };
                GameManager.Instance.fade.SettingUpdate(GameObject.Find("PopUpCamera").GetComponent<Camera>());
                GameManager.Instance.fade.StartFadeIn();
                break;
        }
    }
    #endregion

    #region 内容の更新

    /// <summary>
    /// 内容の設定
    /// </summary>
    private void SetMessage()
    {
        // Precondition: textId is below data.Length.
        message = textData.data[textId].text;
        textId++;
    }

    /// <summary>
    /// 1文字づつ表示させる
    /// </summary>
    /// <returns></returns>
    private IEnumerator ShowPopUpText()
    {
        state = State.showPopUp;

        // Characters are added two per step.
        var messageChar = message.ToCharArray();

        int count = 0;
        while (count < messageChar.Length)
        {
            string chars = messageChar[count].ToString();
            if (count + 1 < messageChar.Length)
                chars += messageChar[count + 1];

            // Appends to the text, so callers clear popUpText first, as ShowPopUp and the idle
            // branch of Action do.
            popUpText.text += chars;
            count += 2;

            // Waiting deltaTime seconds gives roughly one step per frame. For example, "abcde"
            // shows as ab, abcd, abcde over three steps.
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // After a short pause the popup takes presses as idle and shows the send button.
        yield return new WaitForSeconds(0.1f);
        state = State.idlePopUp;
        sendBtnObj.SetActive(true);
    }
    #endregion
    #endregion

    #region 定型分
    /// <summary>
    /// ポップアップ時などにボールの動きを止める
    /// </summary>
    private void SetDummyBall()
    {
        // The still copy takes the ball's pose while the real ball is disabled, and the ball's
        // velocity is kept for ShowBall.
        dummyBall.transform.position = ball.transform.position;
        dummyBall.transform.localRotation = ball.transform.localRotation;
        dummyBall.SetActive(true);
        ballVelocity = ball.ballRigidbody.velocity;
        ball.gameObject.SetActive(false);
    }

    /// <summary>
    /// ボールの動きを見せる
    /// </summary>
    private void ShowBall()
    {
        // Restores the velocity saved by the most recent SetDummyBall, or zero if none has been
        // saved yet.
        ball.gameObject.SetActive(true);
        ball.ballRigidbody.velocity = ballVelocity;
        dummyBall.SetActive(false);
    }

    #endregion
}
