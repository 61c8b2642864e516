// Stand-in for the EMTransition screen transition component. Play runs threshold along the
// animation curve over one second of game time: by default from 1 to 0 (the screen opens);
// FlipAnimationCurve turns the curve round, so the next Play runs it from 0 to 1 (the screen
// covers), which is what every caller waits for (threshold >= 0.99).
using UnityEngine;

public class EMTransition : MonoBehaviour
{
    public float threshold;

    bool flipped;
    bool playing;
    float time;

    public void FlipAnimationCurve()
    {
        flipped = !flipped;
    }

    public void Play()
    {
        playing = true;
        time = 0f;
        threshold = flipped ? 0f : 1f;
    }

    void Update()
    {
        if (!playing)
        {
            return;
        }
        time += Time.deltaTime;
        float t = time >= 1f ? 1f : time;
        threshold = flipped ? t : 1f - t;
        if (time >= 1f)
        {
            playing = false;
        }
    }
}
