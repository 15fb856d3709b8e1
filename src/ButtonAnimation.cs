/*
 * Extends the base button with sprite animations. CreateButton binds the object's SsSprite and
 * starts the normal animation. Pointer down plays an optional press animation. A click can run an
 * optional disabled animation that blocks input until it ends, and only then raises TapEnd.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnimation : CutstomButton
{

    public SsSprite ssSprite
    {
        get;
        private set;
    }

    // 通常時のアニメーション再生
    // pressAnim、disabledAnim 以外は よしなに 外部から
    private SsAnimation normalAnim = null;

    // 押下したとき
    public SsAnimation pressAnim = null;

    // 押下後のアニメ
    public SsAnimation disabledAnim = null;


    // 押下終了！
    public TapAction Click = null;

    /// <summary>
    /// One of the CreateButton overloads must run before any pointer event or frame call, because
    /// all of them use ssSprite.
    /// </summary>
    public void CreateButton(int playCount)
    {
        ssSprite = gameObject.SafeGetComponent<SsSprite>();
        normalAnim = ssSprite.Animation;
        ssSprite.Play(normalAnim, playCount);
    }
    public void CreateButton(SsAnimation normalAnimation, int playCount = 0)
    {
        ssSprite = gameObject.SafeGetComponent<SsSprite>();
        normalAnim = normalAnimation;
        ssSprite.Play(normalAnim, playCount);
    }

    #region 移動や拡大とかのアニメを中断させたいから
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (!isTap)
            return;
        SingleTon<SoundControl>.Instance.PlaySE("btn");
        // A press animation replaces the Press callback: when pressAnim is set, Press is never
        // raised.
        if (pressAnim != null)
        {
            ssSprite.Play(pressAnim, 1);
        }
        else if (Press != null)
        {
            Press();
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!isTap)
            return;
        SingleTon<SoundControl>.Instance.PlaySE("btn_hover");
        // 外からイベント入ってるかも
        if (Click != null)
        {
            Click();
        }

        // テーブル再生とかすでにきめられてるとか
        if (disabledAnim != null)
        {
            // isTap stays false until the disabled animation ends, so presses and clicks in
            // between are dropped. The handler then clears itself so later animation ends do not
            // raise TapEnd again.
            isTap = false;
            ssSprite.Play(disabledAnim, 1);
            ssSprite.AnimationFinished = (sprite) =>
            {
                isTap = true;
                if (TapEnd != null)
                {
                    TapEnd();
                }
                ssSprite.AnimationFinished = null;
            };
        }
        else if (TapEnd != null)
        {
            TapEnd();
        }
    }
    #endregion


    /// <summary>
    /// Returns the frame of whatever ssSprite is playing at the moment, which may be the press or
    /// disabled animation rather than the normal one.
    /// </summary>
    public float GetAnimFrame()
    {
        return ssSprite.AnimFrame;
    }

    /// <summary>
    /// tapしたフレームの時に終了させるための用
    /// </summary>
    public void SetFrameAnimationPlay(float frame, int count = 0, SsAnimePlayDirection direction = SsAnimePlayDirection.Forward)
    {
        // Puts the normal animation back whatever is playing now, then starts it from the given
        // frame. The direction is written only when it differs.
        ssSprite.Animation = normalAnim;
        ssSprite.PlayCount = count;
        if (ssSprite.PlayDirection != direction)
        {
            ssSprite.PlayDirection = direction;
        }
        ssSprite.SetFramePlay(frame);
    }
}
