using UnityEngine;
using UnityEngine.UI;

public class HUDFPS : MonoBehaviour
{
    public float updateInterval = 0.5f;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval

    public Text fpsText;

    void Start()
    {
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Adds the instant FPS of each frame, scaled by timeScale, so the shown value is the mean
        // of per-frame rates, not frames divided by time.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);

            fpsText.text = format;

            // Below 10 shows red, 10 up to 30 yellow, 30 and above green.
            if (fps < 10)
                fpsText.color = Color.red;
            else
                if (fps < 30)
                fpsText.color = Color.yellow;
            else
                fpsText.color = Color.green;
            // Resets the interval rather than carrying over overshoot, so each window can run
            // slightly longer than updateInterval.
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
        }
    }
}
