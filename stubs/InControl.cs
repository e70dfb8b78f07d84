// Small replacement for the InControl package, written for this project from its callers: the host
// sets each control's value; sticks are plain floats.
using System.Collections.Generic;

namespace InControl
{
    public class InputControl
    {
        public float Value;
        private bool wasDown;

        public bool IsPressed => Value > 0.5f;
        public bool WasPressed => IsPressed && !wasDown;
        public bool WasReleased => !IsPressed && wasDown;

        public static implicit operator bool(InputControl control) => control.IsPressed;

        internal void EndFrame() => wasDown = IsPressed;
    }

    public class InputDevice
    {
        public float LeftStickX;
        public float LeftStickY;
        public float RightStickX;
        public float RightStickY;
        public readonly InputControl Action1 = new InputControl();
        public readonly InputControl Action2 = new InputControl();
        public readonly InputControl LeftTrigger = new InputControl();
        public readonly InputControl RightTrigger = new InputControl();
        public readonly InputControl LeftBumper = new InputControl();

        internal void EndFrame()
        {
            foreach (InputControl control in new[] { Action1, Action2, LeftTrigger, RightTrigger, LeftBumper })
            {
                control.EndFrame();
            }
        }
    }

    public static class InputManager
    {
        /// <summary>
        /// This stub's Devices is a plain list filled by the host; in InControl it is read-only and
        /// filled by the package itself.
        /// </summary>
        public static readonly List<InputDevice> Devices = new List<InputDevice>();
    }
}
