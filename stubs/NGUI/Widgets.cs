// Stand-in for the NGUI widget kit: widgets keep their state (text, sprite name, alpha, fill,
// size) so that it can be read back; tables lay out their children. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    /// <summary>No art exists, so the size stays as it is.</summary>
    public void MakePixelPerfect() { }

    public void UpdateAnchors() { }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public Flip flip = Flip.Nothing;
    public float fillAmount = 1f;
}

public class UISprite : UIBasicSprite
{
    public string spriteName = "";
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector4 baseClipRegion = new Vector4(0f, 0f, 640f, 900f);

    public void SetRect(float x, float y, float width, float height)
    {
        baseClipRegion = new Vector4(x, y, width, height);
    }
}

public class UIScrollView : MonoBehaviour
{
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    /// <summary>The laid out height of the tables inside the view.</summary>
    public Bounds bounds
    {
        get
        {
            float height = FindObjectsOfType<UITable>(false).Where(t => IsInside(t.transform)).Sum(t => t.yOffset);
            return new Bounds { size = new Vector3(640f, height) };
        }
    }

    private bool IsInside(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            if (t == transform) return true;
        }
        return false;
    }

    /// <summary>Nothing is drawn, so the scroll position is not kept.</summary>
    public void ResetPosition() { }

    public void ENDPosition() { }
}

/// <summary>Lays out its active children top-down in name order (numeric names by value); a
/// child's height is its widget's, else 100.</summary>
public class UITable : MonoBehaviour
{
    public float yOffset;

    public void Reposition()
    {
        var children = Enumerable.Range(0, transform.childCount).Select(transform.GetChild)
            .Where(c => c.gameObject.activeSelf).ToList();
        children.Sort((a, b) => int.TryParse(a.name, out int x) && int.TryParse(b.name, out int y)
            ? x.CompareTo(y) : string.CompareOrdinal(a.name, b.name));
        float y0 = 0f;
        foreach (Transform child in children)
        {
            child.localPosition = new Vector3(child.localPosition.x, -y0);
            UIWidget widget = child.GetComponent<UIWidget>();
            y0 += widget != null ? widget.height : 100f;
        }
        yOffset = y0;
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellHeight = 100f;

    public void Reposition()
    {
        float y = 0f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) continue;
            child.localPosition = new Vector3(0f, y);
            y -= cellHeight;
        }
    }
}

public class UIButton : MonoBehaviour
{
    /// <summary>The button whose onClick handlers are running.</summary>
    public static UIButton current;

    public bool isEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class UIInput : MonoBehaviour
{
    private string text = "";

    public string defaultText = "";
    public UILabel label;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>Setting the value shows it on the label.</summary>
    public string value
    {
        get { return text; }
        set
        {
            text = value;
            if (label != null) label.text = value;
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static void Add(List<EventDelegate> list, Callback callback) { list.Add(new EventDelegate(callback)); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.callback();
    }

    public override string ToString()
    {
        return callback.Method.DeclaringType.Name + "." + callback.Method.Name;
    }
}

public static class NGUITools
{
    public static float soundVolume = 1f;
}
