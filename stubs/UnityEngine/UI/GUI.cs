// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin) used from
// OnGUI (Unity is not available here): nothing is rendered; the text of every drawn control is
// appended to GUI.Drawn, which the frame loop clears before each OnGUI pass. A button reports a
// click when GUI.PendingClick names its text.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;

        public GUIStyleState()
        {
        }

        public GUIStyleState(GUIStyleState other)
        {
            textColor = other.textColor;
        }
    }

    public class GUIStyle
    {
        private GUIStyleState m_Normal = new GUIStyleState();

        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }

        public GUIStyleState normal
        {
            get { return m_Normal; }
        }

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fontSize = other.fontSize;
            m_Normal = new GUIStyleState(other.m_Normal);
        }
    }

    public class GUISkin
    {
        private GUIStyle m_Label = new GUIStyle();

        public GUISkin()
        {
            m_Label.normal.textColor = Color.white;
        }

        public GUIStyle label
        {
            get { return m_Label; }
        }
    }

    // Nothing is laid out, so an option carries nothing.
    public sealed class GUILayoutOption
    {
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);

        public static readonly List<string> Drawn = new List<string>();
        public static string PendingClick;

        private static GUISkin s_Skin;

        public static Color color { get; set; } = Color.white;

        public static GUISkin skin
        {
            get
            {
                if (s_Skin == null)
                {
                    s_Skin = new GUISkin();
                }
                return s_Skin;
            }
        }

        internal static void Draw(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                Drawn.Add(text);
            }
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            Draw(text);
        }

        public static bool Button(Rect position, string text)
        {
            Draw(text);
            if (PendingClick != null && PendingClick == text)
            {
                PendingClick = null;
                return true;
            }
            return false;
        }

        // The window's contents are drawn at once; it keeps its place, as nothing drags it here.
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Draw(text);
            func(id);
            return clientRect;
        }

        public static void DragWindow(Rect position)
        {
        }
    }

    public class GUILayout
    {
        public static GUILayoutOption Width(float width)
        {
            return new GUILayoutOption();
        }

        public static GUILayoutOption Height(float height)
        {
            return new GUILayoutOption();
        }

        public static void BeginArea(Rect screenRect)
        {
        }

        public static void EndArea()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void Label(string text, params GUILayoutOption[] options)
        {
            GUI.Draw(text);
        }
    }
}
