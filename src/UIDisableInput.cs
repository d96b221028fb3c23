/*
 * Turns UI pointer input and navigation off and on with a nesting counter, so that matching
 * Disable and Enable calls can overlap. Only the first Disable really turns input off and only the
 * matching last Enable turns it back on. Pointer modules that were switched off are remembered so
 * exactly those are switched back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class UIDisableInput
{
    /// <summary>
    /// Holds only the modules this class switched off, never ones that were already off.
    /// </summary>
    static List<PointerInputModule> disabled = new List<PointerInputModule>();
    static int disableCount = 0;

    public static bool _enabled = true;
    /// <summary>
    /// Setting the property only calls Enable when the value changes; true is the starting value.
    /// </summary>
    public static bool Enabled { get { return _enabled; } set { if (value != _enabled) Enable(value); _enabled = value; } } //Start enabled

    public static void Disable()
    {
        // Two Disable calls followed by one Enable leave the count at 1, so input stays off.
        if (disableCount++ == 0)
            UpdateState(false);
    }

    public static void Enable(bool enable)
    {
        if (!enable)
        {
            Disable();
            return;
        }

        if (--disableCount == 0)
        {
            UpdateState(true);
            if (disableCount > 0)
                Debug.LogWarning("Warning UIDisableInput.Enable called more than Disable");
        }
    }

    private static void UpdateState(bool enabled)
    {
        // Re-enables the remembered modules first, skipping any that have been destroyed.
        for (int i = 0; i < disabled.Count; i++)
            if (disabled[i])
                disabled[i].enabled = true;
        disabled.Clear();

        EventSystem current = EventSystem.current;
        // Without an active event system nothing else is changed.
        if (current == null)
            return;

        current.sendNavigationEvents = enabled;
        if (!enabled)
        {
            PointerInputModule[] modules = current.GetComponents<PointerInputModule>();
            if (modules != null)
                for (int i = 0; i < modules.Length; i++)
                {
                    PointerInputModule m = modules[i];
                    if (m.enabled)
                    {
                        m.enabled = false;
                        disabled.Add(m);
                    }
                }
            // After switching modules off, Main.main's ResetEventSystem coroutine is started with
            // 0.01.
            Main.main.StartCoroutine(Main.main.ResetEventSystem(0.01f));
        }

    }
}
