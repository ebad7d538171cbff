// Stand-in for NGUI (the UI package): widgets, buttons, toggles, event delegates and the UI camera.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> list = new List<UIToggle>();
    /// <summary>Toggles of one non-zero group exclude each other.</summary>
    public int group;
    public bool value;

    void Awake()
    {
        list.RemoveAll(t => t == null);
        list.Add(this);
    }

    public void Set(bool state)
    {
        if (state && group != 0)
            foreach (UIToggle t in list)
                if (t && t.group == group)
                    t.value = false;
        value = state;
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A click: runs onClick while the button is active and enabled.</summary>
    public void OnClick()
    {
        if (gameObject.activeInHierarchy && enabled)
            EventDelegate.Execute(onClick);
    }
}

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;
    readonly MonoBehaviour target;
    readonly string methodName;

    public EventDelegate(Callback call)
    {
        callback = call;
    }

    /// <summary>A handler wired in the scene: a method of the target, found by name, public or not.</summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public void Execute()
    {
        if (callback != null)
            callback();
        else if (target)
            target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, null);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
            d.Execute();
    }
}

public class UICamera : MonoBehaviour
{
    public static Camera currentCamera;

    /// <summary>True when a ray from the UI camera at the mouse hits a UI collider.</summary>
    public static bool isOverUI
    {
        get
        {
            RaycastHit hit;
            return currentCamera && Physics.Raycast(currentCamera.ScreenPointToRay(Input.mousePosition), out hit);
        }
    }
}
