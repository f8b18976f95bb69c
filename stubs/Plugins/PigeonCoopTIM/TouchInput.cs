// Stand-in for Pigeon Coop's Touch Input Manager TouchInput: layers keep the active/visible state they are set to; a joystick reads zero (not held) unless a caller sets its value.
using System.Collections.Generic;
using UnityEngine;

namespace PigeonCoopToolkit.TIM
{
    public static class TouchInput
    {
        static readonly HashSet<LayerID> s_Active = new HashSet<LayerID>();
        static readonly HashSet<LayerID> s_Visible = new HashSet<LayerID>();
        static readonly Dictionary<KeyValuePair<LayerID, DeviceID>, Vector2> s_Values = new Dictionary<KeyValuePair<LayerID, DeviceID>, Vector2>();

        public static void SetActive(LayerID layer)
        {
            s_Active.Add(layer);
        }

        public static void SetAllInactive()
        {
            s_Active.Clear();
        }

        public static void SetVisible(LayerID layer)
        {
            s_Visible.Add(layer);
        }

        public static void SetAllInvisible()
        {
            s_Visible.Clear();
        }

        // True while the joystick on an active layer is held (pushed off its centre).
        public static bool GetJoystick(LayerID layer, DeviceID device)
        {
            Vector2 value = read(layer, device);
            return value.x != 0f || value.y != 0f;
        }

        // The joystick's position, each axis in -1..1 when normalized; zero on an inactive layer.
        public static Vector2 JoystickValue(LayerID layer, DeviceID device, bool normalized)
        {
            Vector2 value = read(layer, device);
            if (normalized)
                value = new Vector2(Mathf.Clamp(value.x, -1f, 1f), Mathf.Clamp(value.y, -1f, 1f));
            return value;
        }

        // Where the player holds the joystick (zero lets go of it).
        public static void SetJoystickValue(LayerID layer, DeviceID device, Vector2 value)
        {
            s_Values[new KeyValuePair<LayerID, DeviceID>(layer, device)] = value;
        }

        static Vector2 read(LayerID layer, DeviceID device)
        {
            Vector2 value;
            if (s_Active.Contains(layer) && s_Values.TryGetValue(new KeyValuePair<LayerID, DeviceID>(layer, device), out value))
                return value;
            return new Vector2(0f, 0f);
        }
    }
}
