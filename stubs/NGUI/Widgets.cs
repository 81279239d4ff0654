// Replacement for the NGUI widget library's widgets (UIWidget, UILabel, UISprite, UI2DSprite, UIButton,
// UIFont): they hold the state the scripts set (depth, colour, size, text, sprite names); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int depth;
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    // Sizes the widget to its art. The placeholder art has no size of its own, so the size stays.
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

// A bitmap font asset; the scripts only keep a reference to one.
public class UIFont : MonoBehaviour { }

// Holds the sprite names and colour of each button state. Taps reach the handlers the player wires.
public class UIButton : MonoBehaviour
{
    public string normalSprite, hoverSprite, pressedSprite, disabledSprite;
    public Color defaultColor = Color.white;
}
