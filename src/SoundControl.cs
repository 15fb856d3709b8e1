/*
 * Singleton audio manager with one player for sound effects and one for background music. Each
 * player owns a GameObject and AudioSource that are kept across scene loads and created on first
 * need. Effect clips are registered by short key in the constructor, loaded from Sounds/SE on
 * first play, and cached. Each background track is loaded by name from Sounds/BGM and played on a
 * looping source.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundControl : SingleTon<SoundControl>
{
  SoundPlayer se = new SoundPlayer();
  SoundPlayer bgm = new SoundPlayer();

  /// <summary>
  /// Pairs a resource file name with its clip, which is filled in on first use.
  /// </summary>
  class AudioClips
  {
    public string name;
    public AudioClip clip;

    public AudioClips(string fileName)
    {
      name = fileName;
    }
  }

  class SoundPlayer
  {
    public GameObject player;
    public AudioSource source;
    /// <summary>
    /// Keyed by the short names that callers pass to PlaySE.
    /// </summary>
    public Dictionary<string, AudioClips> clips = new Dictionary<string, AudioClips>();

    public float GetVolume()
    {
      return source.volume;
    }

    public void SetVolume(float volueme)
    {
      source.volume = volueme;
    }
  }

  public SoundControl()
  {
    //SE
    se.clips.Add("btn", new AudioClips("01_total_botan"));
    se.clips.Add("btn_hover", new AudioClips("02_rev_botan"));
    se.clips.Add("beep", new AudioClips("03_total_beep"));
    se.clips.Add("start", new AudioClips("04_main_cutin"));
    se.clips.Add("kickS", new AudioClips("05_main_minikick"));
    se.clips.Add("kickL", new AudioClips("06_main_big_kick"));
    se.clips.Add("sitStand", new AudioClips("07_main_sit_standup"));
    se.clips.Add("miss", new AudioClips("08_main_air"));
    se.clips.Add("jubilation", new AudioClips("09_main_jubilation"));
    se.clips.Add("wind", new AudioClips("10_main_wind"));
    se.clips.Add("cutin", new AudioClips("11_main_tecninc"));
    se.clips.Add("phase", new AudioClips("12_Skii_Phase"));
    se.clips.Add("bounds", new AudioClips("13_Skii_bound"));
    se.clips.Add("swaip", new AudioClips("14_Skii_Swaip"));
    se.clips.Add("fall", new AudioClips("15_Skii_PiPiPi"));
    se.clips.Add("finish", new AudioClips("16_main_Finish"));
    se.clips.Add("result", new AudioClips("18_Result_all"));
    se.clips.Add("trickOpen", new AudioClips("19_main_name"));
  }

  public void Start()
  {
    //BGM
    if (bgm.player == null)
    {
      bgm.player = new GameObject("BGMPlayer");
      bgm.source = bgm.player.AddComponent<AudioSource>();
      bgm.player.transform.SetParent(transform);
      // Keeps the player alive when scenes change.
      DontDestroyOnLoad(bgm.player);
    }
    // Set on every call, so background music always loops.
    bgm.source.loop = true;

    //SE
    if (se.player == null)
    {
      se.player = new GameObject("BGMPlayer");
      se.source = se.player.AddComponent<AudioSource>();
      se.player.transform.SetParent(transform);
      DontDestroyOnLoad(se.player);
    }
  }

  public void PlaySE(string name)
  {
    // Unknown keys do nothing.
    if (!se.clips.ContainsKey(name)) { return; }
    // Creates the players if Start has not run yet.
    if (se.player == null) { Start(); }

    // Loads a clip once; later plays reuse it.
    if (se.clips[name].clip == null)
    {
      se.clips[name].clip = Resources.Load<AudioClip>("Sounds/SE/" + se.clips[name].name);
    }
    // PlayOneShot lets several effects overlap on the one source.
    se.source.PlayOneShot(se.clips[name].clip);
  }

  public void PlayBGM(string name, bool isFirst = false)
  {
    if (bgm.player == null)
    {
      bgm.player = new GameObject("BGMPlayer");
      bgm.source = bgm.player.AddComponent<AudioSource>();
      bgm.player.transform.SetParent(transform);
      DontDestroyOnLoad(bgm.player);
    }

    // With isFirst set, a track that is already assigned keeps playing instead of restarting.
    if (isFirst && bgm.source.clip != null && name == bgm.source.clip.name) { return; }

    AudioClip clip = Resources.Load<AudioClip>("Sounds/BGM/" + name);
    bgm.source.clip = clip;
    bgm.source.Play();

    // Lets the previous track's clip be freed after it is replaced.
    Resources.UnloadUnusedAssets();
  }

  public void StopBGM()
  {
    bgm.source.Stop();
  }

  public void PauseBGM()
  {
    bgm.source.Pause();
  }

  public void UnloadBGM()
  {
    bgm.clips.Clear();
    Resources.UnloadUnusedAssets();
  }

  public bool IsBGMPlaying()
  {
    return bgm.source.isPlaying;
  }

  /// <summary>
  /// The volume and playback calls below use bgm.source or se.source directly, so Start or PlayBGM
  /// must have created the players first.
  /// </summary>
  public void SetBGMVolume(float volume)
  {
    bgm.SetVolume(volume);
  }

  public void SetSEVolume(float volume)
  {
    se.SetVolume(volume);
  }

  public float GetBGMVolume()
  {
    return bgm.GetVolume();
  }

  public float GetSEVolume()
  {
    return se.GetVolume();
  }
}
