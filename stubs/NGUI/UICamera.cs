// Stand-in for NGUI's UICamera and UIButton. The UICamera is passive: it reads no touches or mouse (UseTouch is
// always false, so the game's own aiming sees every touch); the host delivers clicks.
//
// Host entry point: UICamera.Click("Type.Method", n) presses the n-th (default: first) button wired to that handler and
// returns whether it was delivered. It counts below the enabled UIRoots, in hierarchy order, the active objects that have
//   - an enabled UIButton with isEnabled whose onClick calls Method on a script of class Type, or
//   - (Method "OnClick") an enabled script of class Type with an OnClick() method, and no disabled UIButton,
// and sends it OnPress(true), OnPress(false) and OnClick() as NGUI does for a tap (UIButton.OnClick runs onClick).
// Nothing is delivered while a UICamera's eventReceiverMask is 0.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public partial class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    /// <summary>A touch or the mouse: position and whether a release counts as a click.</summary>
    public partial class MouseOrTouch
    {
        public Vector2 pos;
        public ClickNotification clickNotification = ClickNotification.Always;
    }

    /// <summary>Every enabled UICamera.</summary>
    public static List<UICamera> list = new List<UICamera>();
    static readonly Dictionary<int, MouseOrTouch> touches = new Dictionary<int, MouseOrTouch>();

    /// <summary>The UI camera (the first enabled one).</summary>
    public static UICamera current;
    /// <summary>The touch being handled; -1 is the left mouse button.</summary>
    public static int currentTouchID = -1;
    public static MouseOrTouch currentTouch;
    public static RaycastHit lastHit;

    /// <summary>Layers whose objects receive events; 0 blocks every event.</summary>
    public LayerMask eventReceiverMask = -1;

    /// <summary>The camera the UI is drawn with.</summary>
    public static Camera mainCamera => current != null ? current.GetComponent<Camera>() : null;

    void OnEnable() { list.Add(this); if (current == null) current = this; }
    void OnDisable() { list.Remove(this); if (current == this) current = list.Count > 0 ? list[0] : null; }

    public static MouseOrTouch GetTouch(int id)
    {
        if (!touches.TryGetValue(id, out MouseOrTouch t)) touches[id] = t = new MouseOrTouch();
        return t;
    }

    /// <summary>Whether NGUI holds that finger (pressed on a widget). No touch reaches a widget here.</summary>
    public static bool UseTouch(int fingerId) => false;

    public static bool Click(string handler, int nth = 1)
    {
        int dot = handler.LastIndexOf('.');
        if (dot <= 0) return false;
        string type = handler.Substring(0, dot), method = handler.Substring(dot + 1);
        foreach (UICamera cam in list) if (cam.eventReceiverMask.value == 0) return false;
        foreach (UIRoot root in UIRoot.list.ToArray())
        {
            if (root == null) continue;
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!Receives(mb, type, method) || --nth > 0) continue;
                GameObject go = mb.gameObject;
                currentTouchID = -1;
                currentTouch = GetTouch(-1);
                currentTouch.clickNotification = ClickNotification.Always;
                go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
                if (currentTouch.clickNotification != ClickNotification.None) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                return true;
            }
        }
        return false;
    }

    static bool Receives(MonoBehaviour mb, string type, string method)
    {
        if (mb == null || !mb.enabled || !mb.gameObject.activeInHierarchy) return false;
        if (mb is UIButton b) return b.isEnabled && b.onClick.Exists(d => d.Calls(type, method));
        if (method != "OnClick" || mb.GetType().Name != type || mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return false;
        UIButton button = mb.GetComponent<UIButton>();
        return button == null || (button.enabled && button.isEnabled);
    }
}

public partial class UIButton : MonoBehaviour
{
    /// <summary>The button being clicked while onClick runs.</summary>
    public static UIButton current;

    [SerializeField] bool mIsEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>False: the button takes no clicks (the game greys its sprite itself).</summary>
    public bool isEnabled { get => mIsEnabled; set => mIsEnabled = value; }

    void OnClick()
    {
        if (current != null || !enabled || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}
