// Stand-in for NGUI's UIRoot, UIPanel and UIAnchor, and the screen stand-in.
//
// Host entry point: UIRoot.ScreenText() is the screen stand-in (nothing is drawn). It lists, for every enabled
// UIRoot in the order they registered, the enabled UILabels ("text") and UISprites ([sprite name]) on active
// objects below it, in hierarchy order, indented two spaces per level below the root.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class UIRoot : MonoBehaviour
{
    /// <summary>Every enabled UIRoot.</summary>
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualHeight = 720;

    void OnEnable() => list.Add(this);
    void OnDisable() => list.Remove(this);

    public static string ScreenText()
    {
        StringBuilder sb = new StringBuilder();
        foreach (UIRoot root in list.ToArray()) if (root != null) Append(sb, root.transform, 0);
        return sb.ToString();
    }

    static void Append(StringBuilder sb, Transform t, int depth)
    {
        if (!t.gameObject.activeInHierarchy) return;
        foreach (UIWidget w in t.GetComponents<UIWidget>())
        {
            string line = w.enabled ? w.ScreenLine() : null;
            if (line != null) sb.Append(' ', depth * 2).Append(line).Append('\n');
        }
        for (int i = 0; i < t.childCount; i++) Append(sb, t.GetChild(i), depth + 1);
    }
}

public partial class UIPanel : UIRect
{
    [SerializeField] int mDepth;

    /// <summary>Draw and click order among panels; kept only.</summary>
    public int depth { get => mDepth; set => mDepth = value; }

    /// <summary>NGUI rebuilds the draw calls; nothing is drawn here.</summary>
    public void SetDirty() { }
}

/// <summary>Keeps the object at an offset relative to the screen side; only the offset is kept, nothing is laid out.</summary>
public partial class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset = Vector2.zero;
}
