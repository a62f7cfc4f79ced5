// Stand-in for NGUI (third-party Unity asset): widgets. They keep what is set (colour, alpha, size, text,
// sprite name, fill amount); nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    private Color _color = Color.white;
    private int _width = 100;
    private int _height = 100;
    private int _depth;

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public float alpha
    {
        get { return _color.a; }
        set { _color.a = value; }
    }

    public int width
    {
        get { return _width; }
        set { _width = value; }
    }

    public int height
    {
        get { return _height; }
        set { _height = value; }
    }

    public int depth
    {
        get { return _depth; }
        set { _depth = value; }
    }

    public Vector2 localSize
    {
        get { return new Vector2(_width, _height); }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    // Places the widget (centre pivot) so that its rectangle starts at (x, y) in the parent's space.
    public void SetRect(float x, float y, float width, float height)
    {
        _width = Mathf.RoundToInt(width);
        _height = Mathf.RoundToInt(height);
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(x + width * 0.5f, y + height * 0.5f, position.z);
    }
}

public class UILabel : UIWidget
{
    private string _text = "";

    public string text
    {
        get { return _text; }
        set { _text = value; }
    }
}

public class UISprite : UIWidget
{
    private float _fillAmount = 1f;

    public string spriteName { get; set; }

    public float fillAmount
    {
        get { return _fillAmount; }
        set { _fillAmount = Mathf.Clamp01(value); }
    }

    // The atlas holds no pixel data here, so the sprite keeps its size.
    public void MakePixelPerfect()
    {
    }
}

public class UITexture : UIWidget
{
}
