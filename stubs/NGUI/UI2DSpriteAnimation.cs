// Replacement for NGUI's UI2DSpriteAnimation: while playing it shows its frames one after another on the
// UI2DSprite of its own object, 0.071 s a frame, once (no looping); after the last frame isPlaying is false.
using UnityEngine;

public class UI2DSpriteAnimation : MonoBehaviour
{
    const float FrameSeconds = 0.071f;

    public Sprite[] frames;

    int index;        // the frame shown
    float elapsed;    // time spent on it
    bool playing, ended;

    public bool isPlaying { get { return playing; } }

    // Plays on from the frame shown; an animation that ran to its end starts again.
    public void Play()
    {
        if (frames == null || frames.Length == 0) return;
        if (ended || index >= frames.Length) { index = 0; elapsed = 0f; ended = false; Show(); }
        playing = true;
    }

    public void Pause() { playing = false; }

    // Shows the first frame; a playing animation goes on playing from there.
    public void ResetToBeginning()
    {
        index = 0;
        elapsed = 0f;
        ended = false;
        Show();
    }

    void Update()
    {
        if (!playing || frames == null || frames.Length == 0) return;
        elapsed += Time.deltaTime;
        while (elapsed >= FrameSeconds - 1e-5f)
        {
            elapsed -= FrameSeconds;
            if (index + 1 >= frames.Length) { playing = false; ended = true; elapsed = 0f; return; }
            index++;
            Show();
        }
    }

    void Show()
    {
        if (frames == null || frames.Length == 0) return;
        if (index >= frames.Length) index = 0;
        UI2DSprite target = GetComponent<UI2DSprite>();
        if (target) target.sprite2D = frames[index];
    }
}
