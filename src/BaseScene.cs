/*
 * Base class for scene scripts: on Awake it fits the main camera to the fixed design viewport, it
 * starts at most one asynchronous scene load, and on destroy it frees unused assets.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class BaseScene : MonoBehaviour
{
  AsyncOperation async;

  protected virtual void Awake()
  {
    if (Camera.main != null)
    {
      Camera.main.rect = ScreenControl.GetViewPortRect(ScreenControl.SCREEN_WIDTH, ScreenControl.SCREEN_HEIGHT);
    }
  }

  protected void TransitionScene(int sceneNum, bool allowSceneActivation = true)
  {
    if (sceneNum > 10)
    {
      sceneNum = SceneList.MAIN;
    }

    if (async == null)
    {
      // A coroutine started by name runs up to its first yield at once, so async is already
      // assigned when the next line overrides the activation flag.
      StartCoroutine("LoadScene", sceneNum);
      async.allowSceneActivation = allowSceneActivation;
    }
  }

  public void AllowSceneActivation()
  {
    if (async != null)
    {
      async.allowSceneActivation = true;
    }
  }

  protected virtual void OnDestroy()
  {
    //オブジェクト経由のメモリ消費を防ぐ
    Resources.UnloadUnusedAssets();
  }

  IEnumerator LoadScene(int sceneNum)
  {
    async = Application.LoadLevelAsync(sceneNum);
    async.allowSceneActivation = false;

    while (!async.isDone)
    {
      yield return null;
    }
    yield return async;
  }
}
