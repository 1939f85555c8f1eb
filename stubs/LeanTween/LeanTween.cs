// Stand-in for LeanTween (Dented Pixel's tweening library; the package is not available here):
// the tweens src starts (value, move along an LTBezierPath, moveLocal/X/Y, alpha, scale,
// rotateAroundLocal) with delay, clamp loops, on-complete and destroy-on-complete. They run over
// frames, driven by the Update of a hidden "~LeanTween" object made on first use, on
// Time.deltaTime, with linear easing (LeanTween's default). A tween whose GameObject is destroyed
// stops; cancel(GameObject) drops a GameObject's tweens without calling their on-complete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeanTween : MonoBehaviour
{
    private static LeanTween s_instance;
    /// <summary>
    /// Grows without limit in this stub. LeanTween instead has a fixed number of tween slots (400
    /// unless init is given more) and logs an error when they run out.
    /// </summary>
    private static readonly List<LTDescr> s_tweens = new List<LTDescr>();

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        LTDescr tween = push(gameObject, TweenAction.VALUE, new Vector3(to, 0f, 0f), time);
        tween.from = new Vector3(from, 0f, 0f);
        tween.onUpdateFloat = callOnUpdate;
        return tween;
    }

    public static LTDescr move(GameObject gameObject, LTBezierPath to, float time)
    {
        LTDescr tween = push(gameObject, TweenAction.MOVE_CURVED, Vector3.zero, time);
        tween.path = to;
        return tween;
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return push(gameObject, TweenAction.MOVE_LOCAL, to, time);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        return push(gameObject, TweenAction.MOVE_LOCAL_X, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        return push(gameObject, TweenAction.MOVE_LOCAL_Y, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr alpha(GameObject gameObject, float to, float time)
    {
        return push(gameObject, TweenAction.ALPHA, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return push(rectTrans.gameObject, TweenAction.ALPHA, new Vector3(to, 0f, 0f), time);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return push(gameObject, TweenAction.SCALE, to, time);
    }

    public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
    {
        LTDescr tween = push(gameObject, TweenAction.ROTATE_AROUND_LOCAL, new Vector3(add, 0f, 0f), time);
        tween.axis = axis;
        return tween;
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr tween in s_tweens)
        {
            if (tween.gameObject == gameObject)
            {
                tween.removed = true;
            }
        }
        s_tweens.RemoveAll(t => t.removed);
    }

    private static LTDescr push(GameObject gameObject, TweenAction type, Vector3 to, float time)
    {
        init();
        LTDescr tween = new LTDescr(gameObject, type, to, time);
        s_tweens.Add(tween);
        return tween;
    }

    private static void init()
    {
        if (s_instance == null)
        {
            GameObject runner = new GameObject("~LeanTween");
            DontDestroyOnLoad(runner);
            s_instance = runner.AddComponent<LeanTween>();
        }
    }

    private void Update()
    {
        if (s_instance != this)
        {
            return;
        }
        // Callbacks may start or cancel tweens, so a snapshot is walked and removals collected.
        foreach (LTDescr tween in s_tweens.ToArray())
        {
            if (!tween.removed && tween.step(Time.deltaTime))
            {
                tween.removed = true;
                s_tweens.Remove(tween);
                tween.complete();
            }
        }
        s_tweens.RemoveAll(t => t.removed);
    }
}

internal enum TweenAction
{
    VALUE,
    MOVE_CURVED,
    MOVE_LOCAL,
    MOVE_LOCAL_X,
    MOVE_LOCAL_Y,
    ALPHA,
    SCALE,
    ROTATE_AROUND_LOCAL
}

public class LTDescr
{
    internal GameObject gameObject;
    internal TweenAction type;
    internal Vector3 from;
    internal Vector3 to;
    internal Vector3 axis;
    internal Quaternion origRotation;
    internal LTBezierPath path;
    internal float time;
    internal float passed;
    internal float delay;
    internal bool started;
    internal bool removed;
    internal int loopCount;
    internal bool destroyOnComplete;
    internal Action<float> onUpdateFloat;
    internal Action onComplete;
    internal Action<object> onCompleteObject;
    internal object onCompleteParam;

    internal LTDescr(GameObject gameObject, TweenAction type, Vector3 to, float time)
    {
        this.gameObject = gameObject;
        this.type = type;
        this.to = to;
        this.time = time;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    // Restarts from the start value at the end of each pass, forever.
    public LTDescr setLoopClamp()
    {
        loopCount = -1;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnComplete(Action<object> onComplete)
    {
        onCompleteObject = onComplete;
        return this;
    }

    public LTDescr setOnCompleteParam(object onCompleteParam)
    {
        this.onCompleteParam = onCompleteParam;
        return this;
    }

    public LTDescr setDestroyOnComplete(bool doesDestroy)
    {
        destroyOnComplete = doesDestroy;
        return this;
    }

    // Advances the tween by dt; true once it has finished (and must be completed).
    internal bool step(float dt)
    {
        if (gameObject == null)
        {
            removed = true;
            return false;
        }
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return false;
            }
            dt = -delay;
            delay = 0f;
        }
        if (!started)
        {
            started = true;
            begin();
        }
        passed += dt;
        float ratio = time > 0f ? Math.Min(passed / time, 1f) : 1f;
        apply(ratio);
        if (ratio < 1f)
        {
            return false;
        }
        if (loopCount != 0)
        {
            if (loopCount > 0)
            {
                loopCount--;
            }
            passed = time > 0f ? passed % time : 0f;
            return false;
        }
        return true;
    }

    internal void complete()
    {
        if (destroyOnComplete && gameObject != null)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        if (onComplete != null)
        {
            onComplete();
        }
        if (onCompleteObject != null)
        {
            onCompleteObject(onCompleteParam);
        }
    }

    // Reads the start value when the tween actually starts (after its delay), as LeanTween does.
    private void begin()
    {
        Transform trans = gameObject.transform;
        switch (type)
        {
            case TweenAction.MOVE_LOCAL:
                from = trans.localPosition;
                break;
            case TweenAction.MOVE_LOCAL_X:
                from = new Vector3(trans.localPosition.x, 0f, 0f);
                break;
            case TweenAction.MOVE_LOCAL_Y:
                from = new Vector3(trans.localPosition.y, 0f, 0f);
                break;
            case TweenAction.SCALE:
                from = trans.localScale;
                break;
            case TweenAction.ALPHA:
                from = new Vector3(readAlpha(), 0f, 0f);
                break;
            case TweenAction.ROTATE_AROUND_LOCAL:
                origRotation = trans.localRotation;
                from = Vector3.zero;
                break;
        }
    }

    private void apply(float ratio)
    {
        Transform trans = gameObject.transform;
        Vector3 value = from + (to - from) * ratio;
        switch (type)
        {
            case TweenAction.VALUE:
                if (onUpdateFloat != null)
                {
                    onUpdateFloat(value.x);
                }
                break;
            case TweenAction.MOVE_CURVED:
                trans.position = path.point(ratio);
                break;
            case TweenAction.MOVE_LOCAL:
                trans.localPosition = value;
                break;
            case TweenAction.SCALE:
                trans.localScale = value;
                break;
            case TweenAction.MOVE_LOCAL_X:
                Vector3 px = trans.localPosition;
                trans.localPosition = new Vector3(value.x, px.y, px.z);
                break;
            case TweenAction.MOVE_LOCAL_Y:
                Vector3 py = trans.localPosition;
                trans.localPosition = new Vector3(py.x, value.x, py.z);
                break;
            case TweenAction.ALPHA:
                writeAlpha(value.x);
                break;
            case TweenAction.ROTATE_AROUND_LOCAL:
                trans.localRotation = origRotation * Quaternion.AngleAxis(value.x, axis);
                break;
        }
    }

    // Alpha covers the UI graphics, sprite colors and renderers' materials of the object and its
    // children.
    private float readAlpha()
    {
        Graphic graphic = gameObject.GetComponentInChildren<Graphic>(true);
        if (graphic != null)
        {
            return graphic.color.a;
        }
        Renderer renderer = gameObject.GetComponentInChildren<Renderer>(true);
        SpriteRenderer sprite = renderer as SpriteRenderer;
        if (sprite != null)
        {
            return sprite.color.a;
        }
        if (renderer != null && renderer.material != null)
        {
            return renderer.material.color.a;
        }
        return 1f;
    }

    private void writeAlpha(float alpha)
    {
        foreach (Graphic graphic in gameObject.GetComponentsInChildren<Graphic>(true))
        {
            Color c = graphic.color;
            c.a = alpha;
            graphic.color = c;
        }
        foreach (Renderer renderer in gameObject.GetComponentsInChildren<Renderer>(true))
        {
            SpriteRenderer sprite = renderer as SpriteRenderer;
            if (sprite != null)
            {
                Color sc = sprite.color;
                sc.a = alpha;
                sprite.color = sc;
                continue;
            }
            Material material = renderer.material;
            if (material != null)
            {
                Color c = material.color;
                c.a = alpha;
                material.color = c;
            }
        }
    }
}

// Points come in groups of four in LeanTween's order: start, end control, start control, end.
public class LTBezierPath
{
    private const int Segments = 20;

    public float length;

    private Vector3[][] m_curves;
    private float[][] m_arcLengths;
    private float[] m_lengthRatio;

    public LTBezierPath(Vector3[] pts)
    {
        setPoints(pts);
    }

    public void setPoints(Vector3[] pts)
    {
        if (pts == null || pts.Length < 4 || pts.Length % 4 != 0)
        {
            Debug.LogError("LeanTween - When passing values for a vector path, they must be in sets of four: start, end control, start control, end");
        }
        int count = pts == null ? 0 : pts.Length / 4;
        m_curves = new Vector3[count][];
        m_arcLengths = new float[count][];
        m_lengthRatio = new float[count];
        length = 0f;
        for (int k = 0; k < count; k++)
        {
            int i = k * 4;
            m_curves[k] = new Vector3[] { pts[i], pts[i + 2], pts[i + 1], pts[i + 3] };
            float[] arc = new float[Segments + 1];
            Vector3 previous = pts[i];
            for (int s = 1; s <= Segments; s++)
            {
                Vector3 p = bezier(m_curves[k], s / (float)Segments);
                arc[s] = arc[s - 1] + (p - previous).magnitude;
                previous = p;
            }
            m_arcLengths[k] = arc;
            length += arc[Segments];
        }
        for (int k = 0; k < count; k++)
        {
            m_lengthRatio[k] = length > 0f ? m_arcLengths[k][Segments] / length : 1f / count;
        }
    }

    // The place at ratio (0..1) of the whole path's length.
    public Vector3 point(float ratio)
    {
        if (m_curves.Length == 0)
        {
            return Vector3.zero;
        }
        float added = 0f;
        for (int k = 0; k < m_curves.Length; k++)
        {
            added += m_lengthRatio[k];
            if (added >= ratio || k == m_curves.Length - 1)
            {
                float local = m_lengthRatio[k] > 0f ? (ratio - (added - m_lengthRatio[k])) / m_lengthRatio[k] : 1f;
                return bezier(m_curves[k], mapToCurve(m_arcLengths[k], Math.Max(0f, Math.Min(1f, local))));
            }
        }
        return m_curves[m_curves.Length - 1][3];
    }

    // Maps a share of the curve's length to its Bezier parameter, so the path is walked at an even
    // speed.
    private static float mapToCurve(float[] arc, float u)
    {
        float total = arc[Segments];
        if (total <= 0f)
        {
            return u;
        }
        float target = u * total;
        int s = 1;
        while (s < Segments && arc[s] < target)
        {
            s++;
        }
        float span = arc[s] - arc[s - 1];
        float within = span > 0f ? (target - arc[s - 1]) / span : 0f;
        return (s - 1 + within) / Segments;
    }

    private static Vector3 bezier(Vector3[] c, float t)
    {
        float u = 1f - t;
        return c[0] * (u * u * u) + c[1] * (3f * u * u * t) + c[2] * (3f * u * t * t) + c[3] * (t * t * t);
    }
}
