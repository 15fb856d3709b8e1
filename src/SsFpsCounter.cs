/*
 * Measures frame rate. Update counts frames and, once more than 0.5 seconds of real time have
 * passed, divides the count by the elapsed time and starts counting again. OnGUI shows the last
 * result with two decimals.
 */
using UnityEngine;

public class SsFpsCounter : MonoBehaviour
{
    private float updateInterval = 0.5f;

    private double lastInterval;
    private int frames = 0;
    private float fps;

    public void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    public void OnGUI()
    {
        GUILayout.Label(fps.ToString("f2"));
    }

    public void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if(timeNow > lastInterval + updateInterval)
        {
            fps = (float)frames / (float)(timeNow - lastInterval);
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
