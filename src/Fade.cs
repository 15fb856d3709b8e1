/*
 * Fades a sprite overlay in to cover the view and back out, driven frame by frame from Update.
 * StartFadeIn and StartFadeOut set a state that Update advances until alpha reaches its limit,
 * then returns to idle and invokes the matching callback. SettingUpdate sizes and places the
 * overlay before a given camera.
 */
using UnityEngine;

// 暗転用クラス
public class Fade : MonoBehaviour {
    // Fade model
    public delegate void FadeInFinishedCallback();
    public delegate void FadeOutFinishedCallback();

    // inner use
    enum State { fadeIn, fadeOut, idle }
    private SpriteRenderer myRender;
    private State state;

    // inspector value
    public float speed = 1.0f;

    public FadeInFinishedCallback fadeInFinishedCallback;
    public FadeOutFinishedCallback fadeOutFinishedCallback;

    /// <summary>
    /// Starts hidden and idle; Unity skips Update on inactive objects, so nothing animates until
    /// StartFadeIn activates it.
    /// </summary>
    void Awake() {
        myRender = gameObject.GetComponent<SpriteRenderer>();
        gameObject.SetActive( false );
        state = State.idle;
    }

    void Update() {
        switch( state ) {
            case State.idle:
                break;
            case State.fadeIn:
                // Alpha changes by speed per second: at speed 1 a full fade takes about one
                // second, at 2 about half a second.
                myRender.AddAlpha( Time.deltaTime * speed );
                if( myRender.color.a >= 1.0f ) {
                    // Resetting to opaque white discards any overshoot above 1.
                    myRender.color = Color.white;
                    state = State.idle;
                    if( fadeInFinishedCallback != null ) {
                        fadeInFinishedCallback();
                    }
                }
                break;
            case State.fadeOut:
                myRender.AddAlpha( -Time.deltaTime * speed );
                if( myRender.color.a <= 0.0f ) {
                    myRender.AddAlpha( -1f );
                    state = State.idle;
                    if( fadeOutFinishedCallback != null ) {
                        fadeOutFinishedCallback();
                    }
                    gameObject.SetActive( false );
                }
                break;
            default:
                break;
        }
    }

    public void StartFadeIn() {
        state = State.fadeIn;
        myRender.AddAlpha( -1f );
        gameObject.SetActive(true);
    }

    public void StartFadeOut() {
        // This does not activate the object, so it animates only if the overlay is still active
        // from an earlier fade-in.
        state = State.fadeOut;
        myRender.AddAlpha( 1 );
    }

    public bool IsIdle() {
        return state == State.idle;
    }

    public float GetAlpha() {
        return myRender.color.a;
    }

    //フィットしてくれるやつ
    public void SettingUpdate(Camera targetCamera) {
        Vector3 worldScreenSize = targetCamera.GetWorldScreenSize();

        transform.localScale = myRender.FitSprite(worldScreenSize);
        transform.position = targetCamera.transform.position;
        // After matching the camera's position, this moves one unit along the overlay's own
        // forward axis.
        transform.Translate( Vector3.forward * 1.0f );
        gameObject.layer = targetCamera.gameObject.layer;
    }
}
