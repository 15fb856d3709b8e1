// Stand-in for the SpriteStudio player plug-in: SsSprite plays an SsAnimation frame by frame,
// SsAssetDatabase hands out animations by name (blank placeholders: the art is not here), and the
// key-frame types the project's interpolation code is written against.
using System.Collections.Generic;
using UnityEngine;

public enum SsAnimePlayDirection
{
    Forward,
    Reverse,
}

public enum SsInterpolationType
{
    None,
    Linear,
    Hermite,
    Bezier,
}

public enum SsKeyAttr
{
}

public enum SsKeyValueType
{
    Param,
    User,
    Sound,
}

public enum SsKeyCastType
{
}

public interface SsKeyFrameInterface
{
    int Time { get; set; }
    SsKeyValueType ValueType { get; set; }
    SsCurveParams Curve { get; set; }
    bool EqualsValue(SsKeyFrameInterface rhs);
    object ObjectValue { get; set; }
}

// A key value that blends itself between two keys.
public interface SsInterpolatable
{
    SsInterpolatable GetInterpolated(SsCurveParams curve, float time, SsInterpolatable start, SsInterpolatable end, int startTime, int endTime);
}

public class SsAnimation : ScriptableObject
{
    public int FPS = 30;
    public int EndFrame = 60;
    public int PartCount = 2;
}

// One drawn part of a sprite, with its material.
public class SsPart
{
    private readonly Material original;
    private Material current;

    public SsPart(Material material)
    {
        original = material;
        current = material;
    }

    public Material GetMaterial() { return current; }

    public Material IndividualizeMaterial(bool changeToIt)
    {
        var copy = new Material(current) { name = current.name + "(Clone)" };
        if (changeToIt) current = copy;
        return copy;
    }

    public void ChangeMaterial(Material material) { current = material; }

    public void RevertChangedMaterial() { current = original; }
}

public class SsAssetDatabase : MonoBehaviour
{
    private readonly Dictionary<string, SsAnimation> animes = new Dictionary<string, SsAnimation>();

    public SsAnimation GetAnime(string name)
    {
        if (!animes.TryGetValue(name, out SsAnimation anime))
        {
            anime = new SsAnimation { name = name };
            animes[name] = anime;
        }
        return anime;
    }
}

public class SsSprite : MonoBehaviour
{
    public delegate void AnimationCallback(SsSprite sprite);

    private SsAnimation animation;
    private SsAnimePlayDirection direction = SsAnimePlayDirection.Forward;
    private bool playing;
    private bool finished;
    private int playedCount;
    private SsPart[] parts;

    public float AnimFrame;
    public float StartFrame;
    public float EndFrame;
    public float Speed = 1f;
    public int PlayCount = 1;
    public bool PlayAtStart = true;
    public bool DestroyAtEnd;
    public bool hFlip;
    public AnimationCallback AnimationFinished;

    // Setting an animation resets the frame range to its own and stops it until played; the
    // current frame stays (within the new range), so scripts that want the first frame set it.
    public SsAnimation Animation
    {
        get { return animation; }
        set
        {
            animation = value;
            playing = false;
            parts = null;
            StartFrame = 0f;
            EndFrame = value == null ? 0f : value.EndFrame;
            if (AnimFrame > EndFrame) AnimFrame = EndFrame;
        }
    }

    public SsAnimePlayDirection PlayDirection
    {
        get { return direction; }
        set { direction = value; }
    }

    void Start()
    {
        if (PlayAtStart && animation != null) PlayFirst();
    }

    void Update()
    {
        if (!playing || animation == null) return;
        float step = animation.FPS * Speed * Time.deltaTime;
        bool forward = direction == SsAnimePlayDirection.Forward;
        AnimFrame += forward ? step : -step;
        if (forward ? AnimFrame < EndFrame : AnimFrame > StartFrame) return;
        playedCount++;
        if (PlayCount == 0 || playedCount < PlayCount)
        {
            float length = EndFrame - StartFrame;
            AnimFrame = forward ? StartFrame + (AnimFrame - EndFrame) : EndFrame - (StartFrame - AnimFrame);
            if (length <= 0f) AnimFrame = forward ? StartFrame : EndFrame;
            return;
        }
        AnimFrame = forward ? EndFrame : StartFrame;
        playing = false;
        finished = true;
    }

    // The end is reported after the frame's Updates, so scripts still see a finished play on its
    // last frame before a finish handler plays something else.
    void LateUpdate()
    {
        if (!finished) return;
        finished = false;
        if (AnimationFinished != null) AnimationFinished(this);
        if (DestroyAtEnd) Destroy(gameObject);
    }

    // Resumes from the current frame, or from the start when it already stands at the end.
    public void Play()
    {
        if (IsLastFrame()) AnimFrame = FirstFrame();
        playedCount = 0;
        playing = true;
    }

    public void Play(SsAnimation anim, int count = 1, float startFrame = 0f, float speed = 1f)
    {
        if (anim != null) Animation = anim;
        PlayCount = count;
        Speed = speed;
        AnimFrame = startFrame;
        playedCount = 0;
        playing = true;
    }

    public void PlayFirst()
    {
        AnimFrame = FirstFrame();
        playedCount = 0;
        playing = true;
    }

    public void ShowPlay()
    {
        gameObject.SetActive(true);
        Play();
    }

    public void Pause() { playing = false; }

    public void Stop()
    {
        playing = false;
        AnimFrame = FirstFrame();
    }

    public void Reset()
    {
        playedCount = 0;
        AnimFrame = FirstFrame();
    }

    public void SetFramePlay(float frame)
    {
        AnimFrame = frame;
        playedCount = 0;
        playing = true;
    }

    // Sets the animation and its play count; it plays now only when asked.
    public void SettingAnimation(SsAnimation anim, int count = 1, bool play = false, bool reverse = false)
    {
        direction = reverse ? SsAnimePlayDirection.Reverse : SsAnimePlayDirection.Forward;
        Animation = anim;
        PlayCount = count;
        playing = false;
        if (play) PlayFirst();
    }

    public void SetPlayDirection(SsAnimePlayDirection dir, bool fromFirstFrame)
    {
        direction = dir;
        if (fromFirstFrame) AnimFrame = FirstFrame();
    }

    public bool IsPlaying() { return playing; }

    public bool IsLastFrame()
    {
        return direction == SsAnimePlayDirection.Forward ? AnimFrame >= EndFrame : AnimFrame <= StartFrame;
    }

    public SsPart[] GetParts()
    {
        if (parts == null)
        {
            int count = animation == null ? 0 : animation.PartCount;
            parts = new SsPart[count];
            for (int i = 0; i < count; i++) parts[i] = new SsPart(new Material("part_mat"));
        }
        return parts;
    }

    private float FirstFrame() { return direction == SsAnimePlayDirection.Forward ? StartFrame : EndFrame; }

    internal override string Describe()
    {
        if (animation == null) return null;
        return "anim " + animation.name + " frame " + ((int)AnimFrame) + "/" + ((int)EndFrame) + (playing ? " playing" : string.Empty) + (hFlip ? " flipped" : string.Empty);
    }
}
