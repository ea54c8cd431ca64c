// Stand-in for the NGUI interface kit: widgets with size, depth and colour, buttons, grids, tables,
// popup lists, tweens and property bindings. Nothing is drawn; the host's `show` reads the widgets.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    private readonly Callback callback;
    public EventDelegate(Callback callback) { this.callback = callback; }
    public void Execute() { callback(); }
    public static void Execute(List<EventDelegate> list) { foreach (EventDelegate d in list.ToList()) d.Execute(); }
}

public class UIWidget : MonoBehaviour
{
    [SerializeField] private int mWidth = 100, mHeight = 100, mDepth;
    [SerializeField] private Color mColor = Color.white;
    public float aspectRatio = 1;
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Color color { get { return mColor; } set { mColor = value; } }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    public Flip flip;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour
{
    public float height = 100, width = float.PositiveInfinity;
    /// <summary>When set, widgets below this panel show only inside its area, centred on it.</summary>
    public bool clipping;
}

public class UIButton : MonoBehaviour
{
    [SerializeField] private bool mEnabled = true;
    [SerializeField] private string mNormal;
    public string hoverSprite, pressedSprite, disabledSprite;
    public Color disabledColor = Color.white;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A disabled collider disables the button too.</summary>
    public bool isEnabled
    {
        get { var c = GetComponent<Collider>(); return mEnabled && (c == null || c.enabled); }
        set { mEnabled = value; }
    }

    public string normalSprite
    {
        get { return mNormal; }
        set { mNormal = value; var s = GetComponent<UISprite>(); if (s != null) s.spriteName = value; }
    }

    public Color defaultColor
    {
        get { var w = GetComponent<UIWidget>(); return w == null ? Color.white : w.color; }
        set { var w = GetComponent<UIWidget>(); if (w != null) w.color = value; }
    }

    public void ResetDefaultColor() { defaultColor = Color.white; }

    /// <summary>A click counts only on an enabled button of an active object.</summary>
    public bool Click()
    {
        if (!isEnabled || !enabled || !gameObject.activeInHierarchy) return false;
        EventDelegate.Execute(onClick);
        return true;
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 100;
    /// <summary>With sorted set the children are listed by name.</summary>
    public bool sorted;

    /// <summary>A new list of the children, as NGUI builds it on every call.</summary>
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        foreach (Transform child in transform) list.Add(child);
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.gameObject.name, b.gameObject.name));
        return list;
    }

    /// <summary>Lays the children out in one row, cellWidth apart.</summary>
    public virtual void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++) list[i].localPosition = new Vector3(i * cellWidth, 0, 0);
    }
}

public class UITable : UIGrid
{
    public int columns = 5;

    /// <summary>Lays the children out row by row, each cell the size of its widget.</summary>
    public override void Reposition()
    {
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            var w = list[i].GetComponent<UIWidget>();
            list[i].localPosition = new Vector3(i % columns * w.width, -(i / columns) * w.height, 0);
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    private string mValue;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public string value { get { return mValue; } set { mValue = value; EventDelegate.Execute(onChange); } }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
}

/// <summary>Plays from `from` to `to` over duration, then fires onFinished.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 0.3f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float elapsed;
    private bool playing;

    protected abstract void Apply(float factor);

    public void ResetToBeginning() { elapsed = 0; Apply(0); }
    public void PlayForward() { playing = true; enabled = true; }

    private void Update()
    {
        if (!playing) return;
        elapsed += Time.deltaTime;
        Apply(Math.Min(1, elapsed / duration));
        if (elapsed < duration) return;
        playing = false;
        EventDelegate.Execute(onFinished);
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float f) { transform.localRotation = Quaternion.Euler(from + (to - from) * f); }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Apply(float f) { transform.localPosition = from + (to - from) * f; }
}

/// <summary>Copies a property of a component (such as SlotsGameController.BetText) into this object's label every frame.</summary>
public class PropertyBinding : MonoBehaviour
{
    public Component source;
    public string property;

    private System.Reflection.PropertyInfo info;

    private void Update()
    {
        info = info ?? source.GetType().GetProperty(property);
        GetComponent<UILabel>().text = Convert.ToString(info.GetValue(source));
    }
}
