// Stand-in for the Unity engine, not the engine itself: the UI texts and image, TextMesh Pro's text
// and the Input System's gamepads and action callbacks. Texts keep their strings; no device is read:
// the host plugs the gamepads in and hands the players their input.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; }
    }

    public class Image : Behaviour
    {
        public float fillAmount { get; set; } = 1f;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text { get; set; }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
    }

    public class Gamepad : InputDevice
    {
        internal static readonly List<Gamepad> plugged = new List<Gamepad>();

        /// <summary>
        /// The gamepads plugged in now.
        /// </summary>
        public static IReadOnlyList<Gamepad> all => plugged;
    }

    public static class InputSystem
    {
        public static TDevice AddDevice<TDevice>() where TDevice : InputDevice, new()
        {
            var device = new TDevice();
            if (device is Gamepad gamepad)
                Gamepad.plugged.Add(gamepad);
            return device;
        }

        public static void RemoveDevice(InputDevice device)
        {
            Gamepad.plugged.Remove(device as Gamepad);
        }
    }

    public enum InputActionPhase
    {
        Started,
        Performed,
        Canceled
    }

    public class InputAction
    {
        /// <summary>
        /// What the player input hands a script's On... method: the phase of the action and its value.
        /// </summary>
        public struct CallbackContext
        {
            private readonly object value;

            public CallbackContext(InputActionPhase phase, object value)
            {
                this.phase = phase;
                this.value = value;
            }

            public InputActionPhase phase { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool canceled => phase == InputActionPhase.Canceled;

            public TValue ReadValue<TValue>() where TValue : struct
            {
                return value is TValue v ? v : default;
            }
        }
    }
}
