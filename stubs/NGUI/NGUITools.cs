// Replacement for NGUI's NGUITools (SetActive) and UIEventListener (onPress). A press reaches the
// listener as the OnPress(bool) message that NGUI's input sends to the pressed object.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { if (go) go.SetActive(state); }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void BoolDelegate(GameObject go, bool state);

    public BoolDelegate onPress;

    // The listener on the object, added the first time.
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener ? listener : go.AddComponent<UIEventListener>();
    }

    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
}
