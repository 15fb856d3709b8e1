/*
 * Shows the logo for 1.5 seconds, then calls AllowSceneActivation once so the title scene,
 * registered through TransitionScene in Start, can take over.
 */
using UnityEngine;
using UnityEngine.UI;

public class Logo : BaseScene 
{
	private readonly float SHOW_LOGO_TIME = 1.5f;

	private float time;
	private bool allowTransition;

	protected override void Awake ()
	{
		base.Awake ();

		GameObject parent = GameObject.Find ("Canvas");
		AspectRatioFitter aspectRatioFitter = parent.GetComponent<AspectRatioFitter> ();
		aspectRatioFitter.aspectRatio = ScreenControl.GetAspectRatio (ScreenControl.SCREEN_WIDTH,ScreenControl.SCREEN_HEIGHT);

		// With a time scale of 0, deltaTime would stay 0 and the logo timer would never run out.
		Time.timeScale = 1.0f;

		time = 0;
		allowTransition = false;
	}

	void Start () 
	{
		TransitionScene (SceneList.TITLE,false);
	}

	void Update () 
	{
		time += Time.deltaTime;
		if(time > SHOW_LOGO_TIME && !allowTransition)
		{
			AllowSceneActivation();
			allowTransition = true;
		}
	}
}
