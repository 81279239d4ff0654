// Replacement for NGUI's tweens (EventDelegate, UITweener, TweenPosition, TweenScale, TweenRotation):
// an enabled tween waits its delay, then interpolates linearly over its duration with Time.deltaTime.
// A Once tween that reaches its end disables itself, runs its onFinished callbacks and sends
// callWhenFinished to its own object. The scripts play only Once tweens.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    // Same target and same method.
    public bool Is(Callback other) { return callback == other; }

    public void Execute() { if (callback != null) callback(); }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once }

    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public string callWhenFinished;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float factor;  // 0 at the start value, 1 at the end value
    float waited;  // delay time counted since the last reset

    // Adds a callback for the end of the tween, unless the same one is already in the list.
    public void AddOnFinished(EventDelegate.Callback callback)
    {
        foreach (EventDelegate d in onFinished) if (d.Is(callback)) return;
        onFinished.Add(new EventDelegate(callback));
    }

    // Plays from the current factor toward the end.
    public void PlayForward()
    {
        enabled = true;
    }

    // Goes back to the start value; the delay counts again when it next plays.
    public void ResetToBeginning()
    {
        factor = 0f;
        waited = 0f;
        Sample(0f);
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (waited < delay)
        {
            waited += dt;
            if (waited < delay) return;
            dt = waited - delay;
        }
        factor += duration > 0f ? dt / duration : 1f;
        if (factor < 1f)
        {
            Sample(factor);
            return;
        }
        factor = 1f;
        Sample(1f);
        Finish();
    }

    void Finish()
    {
        enabled = false;
        foreach (EventDelegate d in onFinished.ToArray()) d.Execute();
        if (!string.IsNullOrEmpty(callWhenFinished)) gameObject.SendMessage(callWhenFinished);
    }

    // Sets the tweened value for a factor from 0 (from) to 1 (to).
    protected abstract void Sample(float f);
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Sample(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;  // Euler angles
    protected override void Sample(float f) { transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), f); }
}
