// Stand-in for Unity 4's immediate-mode GUI (GUI, GUIStyle, GUISkin), GUIText and GUITexture, and
// the Texture, Material and Shader assets: each GUI call records a control that the host can read,
// and Button, Toggle and HorizontalSlider answer the mouse as Unity's do.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public Vector2 contentOffset;
        public float fixedWidth, fixedHeight;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState active = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" };
        public GUIStyle horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
    }

    public class Texture : Object { }

    public class Shader : Object
    {
        public static readonly Dictionary<string, float> globals = new Dictionary<string, float>();
        /// <summary>
        /// Any name gives a new shader here; Unity's Shader.Find returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
    }

    public class Material : Object
    {
        public Shader shader;
        /// <summary>
        /// This is a field of its own, not tied to SetColor. In Unity, material.color is the _Color
        /// property, so both reach the same value.
        /// </summary>
        public Color color = Color.white;
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string property, Texture texture) { textures[property] = texture; }
        public Texture GetTexture(string property) { Texture t; return textures.TryGetValue(property, out t) ? t : null; }
        public void SetColor(string property, Color value) { colors[property] = value; }
        public void SetFloat(string property, float value) { floats[property] = value; }
    }

    /// <summary>One control that a frame's OnGUI drew, in screen pixels counted from the top.</summary>
    public class GUIControl
    {
        public string kind, text, style;
        public Rect rect;
        public override string ToString() { return kind + " \"" + text + "\" [" + style + "] " + rect; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        static Vector2 offset;
        static bool clickUsed;
        static string pressed;
        public static readonly List<GUIControl> drawn = new List<GUIControl>();
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;

        internal static void BeginFrame()
        {
            drawn.Clear();
            offset = Vector2.zero;
            clickUsed = false;
            if (Input.GetMouseButtonDown(0)) pressed = null;
            skin = new GUISkin();
            color = Color.white;
        }

        static Rect Record(string kind, Rect rect, string text, string style)
        {
            Rect screen = new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height);
            drawn.Add(new GUIControl { kind = kind, rect = screen, text = text ?? "", style = style ?? "" });
            return screen;
        }

        /// <summary>As Unity's hot control: a click counts on the control that the press went down on.</summary>
        static bool Clicked(Rect screen, string identity)
        {
            bool inside = screen.Contains(MouseGui);
            if (Input.GetMouseButtonDown(0) && inside) pressed = identity;
            if (clickUsed || !Input.GetMouseButtonUp(0) || !inside || pressed != identity) return false;
            clickUsed = true;
            return true;
        }

        static Vector2 MouseGui { get { return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); } }

        public static void DrawTexture(Rect rect, Texture image) { Record("DrawTexture", rect, image ? image.name : "", ""); }
        public static void Label(Rect rect, string text, GUIStyle style) { Record("Label", rect, text, style.name); }

        public static bool Button(Rect rect, string text, GUIStyle style)
        {
            return Clicked(Record("Button", rect, text, style.name), "Button" + text + style.name + drawn.Count);
        }

        public static bool Toggle(Rect rect, bool value, string text, GUIStyle style)
        {
            Rect screen = Record(value ? "Toggle(on)" : "Toggle", rect, text, style.name);
            return Clicked(screen, "Toggle" + text + style.name + drawn.Count) ? !value : value;
        }

        public static float HorizontalSlider(Rect rect, float value, float leftValue, float rightValue)
        {
            Rect screen = Record("HorizontalSlider", rect, value.ToString("0.00"), skin.horizontalSlider.name);
            // The value changes only when a click is released on the slider, jumping to that
            // point. Unity's slider follows the mouse while it is dragged.
            if (Clicked(screen, "Slider" + drawn.Count))
                value = leftValue + Mathf.Clamp01((MouseGui.x - screen.x) / screen.width) * (rightValue - leftValue);
            return value;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            Record("Window", clientRect, text, style.name);
            Vector2 saved = offset;
            offset = new Vector2(offset.x + clientRect.x, offset.y + clientRect.y);
            try { func(id); }
            finally { offset = saved; }
            return clientRect;
        }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public int fontSize;
        public Color color = Color.white;
    }

    /// <summary>Its screen rect is its position in the viewport (0..1) plus pixelInset, y from the bottom.</summary>
    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        public Rect screenRect
        {
            get
            {
                Vector3 p = transform.position;
                // Size comes from pixelInset alone. Unity also adds the transform's scale as a
                // fraction of the screen.
                return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
            }
        }

        public bool HitTest(Vector3 screenPosition) { return enabled && screenRect.Contains(screenPosition); }
    }
}
