// Stand-in for NGUI's UIToggle: keeps its on/off value, runs its onChange listeners with UIToggle.current set, and keeps one toggle of a group on.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
    // The enabled toggles, searched for the others of a group.
    static readonly List<UIToggle> list = new List<UIToggle>();

    // The toggle whose onChange listeners are running.
    public static UIToggle current;

    // Toggles sharing a group number other than 0 are exclusive: turning one on turns the others off.
    public int group;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    // The older way to listen (UICheckbox's): functionName is sent to eventReceiver with the new value.
    public GameObject eventReceiver;
    public string functionName;

    [SerializeField] bool mIsActive;

    // Before its Start a toggle only takes its value, as a panel loading its state does: no listener runs.
    bool mStarted;

    // Set on a prefab: the toggle turns on at its Start and tells its listeners, as NGUI's does.
    public bool startsActive;

    public bool value
    {
        get { return mIsActive; }
        set { Set(value); }
    }

    // The old name of value.
    public bool isChecked
    {
        get { return value; }
        set { this.value = value; }
    }

    protected void OnEnable()
    {
        list.Add(this);
    }

    protected void OnDisable()
    {
        list.Remove(this);
    }

    protected void Start()
    {
        mStarted = true;
        if (startsActive)
            Set(true);
    }

    // Changes the state; with notify, the onChange listeners run when it really changed.
    public void Set(bool state, bool notify = true)
    {
        if (mIsActive == state) return;
        if (!mStarted)
        {
            mIsActive = state;
            return;
        }

        // Turning one on first turns the others of its group off.
        if (state && group != 0)
        {
            list.RemoveAll(t => t == null); // destroyed without being disabled
            foreach (UIToggle other in list.ToArray())
            {
                if (other != this && other.group == group) other.Set(false, notify);
            }
        }

        mIsActive = state;

        if (notify)
        {
            UIToggle previous = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
                if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                    eventReceiver.SendMessage(functionName, mIsActive, SendMessageOptions.DontRequireReceiver);
            }
            finally
            {
                current = previous;
            }
        }
    }

    // Unity message sent by the UI camera (or a test) on a click: flips the value; a toggle of a group stays on.
    protected void OnClick()
    {
        if (!enabled) return;
        if (group != 0 && mIsActive) return;
        value = !mIsActive;
    }
}
