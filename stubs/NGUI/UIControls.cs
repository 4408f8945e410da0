// Stand-in for NGUI's controls and layout helpers the game names: UIProgressBar, UISlider, UIPopupList, UIGrid,
// UIScrollView, UICenterOnChild, UIDragDropItem and Localization. They keep what the game sets; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public partial class UIProgressBar : MonoBehaviour
{
    [SerializeField] protected float mValue = 1f;

    /// <summary>0..1.</summary>
    public float value { get => mValue; set => mValue = Mathf.Clamp01(value); }
}

public partial class UISlider : UIProgressBar { }

public partial class UIPopupList : MonoBehaviour
{
    /// <summary>The list whose onChange is running.</summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mSelectedItem;

    /// <summary>The chosen item; a new choice runs onChange.</summary>
    public string selection
    {
        get => mSelectedItem;
        set
        {
            if (mSelectedItem == value) return;
            mSelectedItem = value;
            UIPopupList before = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = before;
        }
    }
}

/// <summary>Lays its active children out in a row (or a column) of fixed cells.</summary>
public partial class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public void Reposition()
    {
        int n = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * n, 0f, 0f) : new Vector3(0f, -cellHeight * n, 0f);
            n++;
        }
    }
}

/// <summary>A scrolled area; nothing scrolls here, so resetting leaves it where it is.</summary>
public partial class UIScrollView : MonoBehaviour
{
    public void ResetPosition() { }
}

public partial class UICenterOnChild : MonoBehaviour { }

/// <summary>An item the player can drag onto a surface. No drag starts here (UICamera reads no pointer).</summary>
public partial class UIDragDropItem : MonoBehaviour
{
    /// <summary>Called when the item is dropped on the surface (null: dropped on nothing).</summary>
    protected virtual void OnDragDropRelease(GameObject surface) { }
}

/// <summary>The language table holder: its languages and the one in use.</summary>
public partial class Localization : MonoBehaviour
{
    static Localization mInstance;
    public static Localization instance => mInstance;

    public TextAsset[] languages;
    [SerializeField] string mLanguage;

    public string currentLanguage { get => mLanguage; set => mLanguage = value; }

    void Awake() { if (mInstance == null) mInstance = this; }
    void OnDestroy() { if (mInstance == this) mInstance = null; }
}
