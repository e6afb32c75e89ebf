// Stand-in for NGUI's widgets and controls (the plug-in is not on this machine): they keep their state
// (text, value, colour, alpha, size, anchors); nothing is drawn. State sits in serialized fields, so a
// clone keeps it.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    /// <summary>One side's anchor: the target and the offsets that code sets.</summary>
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = (int)System.Math.Floor(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            Set(relative, absolute);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
}

public class UIWidget : UIRect
{
    [SerializeField] private Color _color = Color.white;
    [SerializeField] private int _width = 100;
    [SerializeField] private int _height = 100;

    public Color color { get { return _color; } set { _color = value; } }
    public float alpha { get { return _color.a; } set { _color.a = value; } }
    public int width { get { return _width; } set { _width = value; } }
    public int height { get { return _height; } set { _height = value; } }

    public void SetDimensions(int w, int h)
    {
        _width = w;
        _height = h;
    }
}

public class UILabel : UIWidget
{
    public enum Overflow { ClampContent, ResizeHeight }

    [SerializeField] private string _text = "";
    [SerializeField] private Overflow _overflow;
    [SerializeField] private Font _trueTypeFont;

    public string text { get { return _text; } set { _text = value ?? ""; } }
    public Overflow overflowMethod { get { return _overflow; } set { _overflow = value; } }
    public Font trueTypeFont { get { return _trueTypeFont; } set { _trueTypeFont = value; } }

    /// <summary>The text as drawn; nothing is wrapped or clamped here, so it is the text itself.</summary>
    public string processedText { get { return _text; } }
}

public class UISprite : UIWidget
{
    [SerializeField] private float _fillAmount = 1f;

    public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
    [SerializeField] private Texture _mainTexture;

    public Texture mainTexture { get { return _mainTexture; } set { _mainTexture = value; } }
}

public class UI2DSprite : UIWidget
{
    [SerializeField] private Sprite _sprite2D;

    public Sprite sprite2D { get { return _sprite2D; } set { _sprite2D = value; } }
}

public class UIInput : MonoBehaviour
{
    [SerializeField] private string _value = "";

    public string value { get { return _value; } set { _value = value ?? ""; } }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] private bool _isEnabled = true;

    public bool isEnabled { get { return _isEnabled; } set { _isEnabled = value; } }
}

public class UIToggle : MonoBehaviour
{
    [SerializeField] private bool _value;

    public bool value { get { return _value; } set { _value = value; } }

    public void Set(bool state, bool notify)
    {
        _value = state;
    }
}

public class UIProgressBar : MonoBehaviour
{
    [SerializeField] private float _value = 1f;
    public int numberOfSteps;

    /// <summary>0..1; snapped to the nearest step when there are more than one.</summary>
    public float value
    {
        get
        {
            if (numberOfSteps > 1)
            {
                return (float)System.Math.Round(_value * (numberOfSteps - 1)) / (numberOfSteps - 1);
            }
            return _value;
        }
        set { _value = Mathf.Clamp01(value); }
    }

    public void Set(float value, bool notify)
    {
        this.value = value;
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

/// <summary>The theme switchers point a dummy atlas or font at a replacement; not serialized, so
/// the engine stand-in's scene filler leaves it unset.</summary>
public class UIAtlas : MonoBehaviour
{
    public UIAtlas replacement { get; set; }
}

public class UIFont : MonoBehaviour
{
    public UIFont replacement { get; set; }
}
