// Stand-in for the Unity engine (not the engine itself): the immediate-mode GUI. Each draw is
// recorded as a text line in Engine.GuiLines; a button is pressed in the frame when the host's
// click lies in its rect, the first such button in call order taking the click.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background;
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public float fixedWidth;

        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public class GUIContent
    {
        public string text;
        public string tooltip;

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
    }

    public enum EventType { Repaint }

    /// <summary>The GUI event being handled: the stand-in runs OnGUI once a frame, as its repaint pass.</summary>
    public class Event
    {
        public EventType type = EventType.Repaint;

        public static Event current { get { return new Event(); } }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        private static Vector2 origin;

        public static Color backgroundColor = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
            Record("Texture", position, ReferenceEquals(image, null) ? "(none)" : image.name);
        }

        public static void Label(Rect position, string text)
        {
            Label(position, text, GUIStyle.none);
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Record("Label", position, Quote(text, style));
        }

        public static bool Button(Rect position, Texture image)
        {
            return Pressed("Button", position, image.name);
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            return Pressed("Button", position, Quote(text, style));
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            Record("Window", clientRect, Quote(content.text, style));
            Vector2 outer = origin;
            origin = new Vector2(outer.x + clientRect.x, outer.y + clientRect.y);
            func(id);
            origin = outer;
            return clientRect;
        }

        private static string Quote(string text, GUIStyle style)
        {
            string line = "\"" + text + "\"";
            if (style.normal.background != null)
            {
                line += " on " + style.normal.background.name;
            }
            if (style.normal.textColor.r == Color.gray.r && style.normal.textColor.g == Color.gray.g)
            {
                line += " (grey)";
            }
            return line;
        }

        private static bool Pressed(string kind, Rect position, string text)
        {
            Rect onScreen = Record(kind, position, text);
            if (Engine.click.HasValue && onScreen.Contains(Engine.click.Value) && !Engine.clickTaken)
            {
                Engine.clickTaken = true;
                return true;
            }
            return false;
        }

        private static Rect Record(string kind, Rect position, string text)
        {
            var onScreen = new Rect(position.x + origin.x, position.y + origin.y, position.width, position.height);
            Engine.GuiLines.Add(kind + " [" + onScreen + "] " + text);
            return onScreen;
        }
    }
}
