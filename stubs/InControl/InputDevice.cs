// Stand-in for the InControl library's devices: no gamepad unless the host or a test attaches the stand-in pad
// and presses its controls; InputManager.ActiveDevice is then that pad, else a device with every control released.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
	public enum InputControlType
	{
		LeftStickX, LeftStickY, RightStickX, RightStickY,
		DPadUp, DPadDown, DPadLeft, DPadRight,
		Action1, Action2, Action3, Action4,
		LeftBumper, RightBumper, LeftTrigger, RightTrigger,
		Menu
	}

	public class InputControl
	{
		float value;
		int changedFrame = -1;

		public float Value { get { return value; } }
		public bool IsPressed { get { return value != 0f; } }
		public bool WasPressed { get { return IsPressed && changedFrame == Time.frameCount; } }
		public bool HasChanged { get { return changedFrame == Time.frameCount; } }

		// Set between frames: the change is seen during the next frame.
		internal void Set(float v)
		{
			if (v == value) return;
			value = v;
			changedFrame = Time.frameCount + 1;
		}

		public static implicit operator float(InputControl c) { return c.value; }
		public static implicit operator bool(InputControl c) { return c.IsPressed; }
	}

	public class TwoAxisInputControl
	{
		readonly InputControl x, y;

		internal TwoAxisInputControl(InputControl x, InputControl y) { this.x = x; this.y = y; }

		public Vector2 Value { get { return new Vector2(x.Value, y.Value); } }
		public bool HasChanged { get { return x.HasChanged || y.HasChanged; } }
	}

	public class InputDevice
	{
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public InputControl GetControl(InputControlType t)
		{
			InputControl c;
			if (!controls.TryGetValue(t, out c)) controls[t] = c = new InputControl();
			return c;
		}

		public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }
		public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }
		public InputControl RightStickX { get { return GetControl(InputControlType.RightStickX); } }
		public InputControl RightStickY { get { return GetControl(InputControlType.RightStickY); } }
		public InputControl DPadUp { get { return GetControl(InputControlType.DPadUp); } }
		public InputControl DPadDown { get { return GetControl(InputControlType.DPadDown); } }
		public InputControl DPadLeft { get { return GetControl(InputControlType.DPadLeft); } }
		public InputControl DPadRight { get { return GetControl(InputControlType.DPadRight); } }
		public InputControl Action1 { get { return GetControl(InputControlType.Action1); } }
		public InputControl Action2 { get { return GetControl(InputControlType.Action2); } }
		public TwoAxisInputControl DPad
		{
			get
			{
				// Each axis reads one button only, the plus one if it changed this frame, else the
				// minus one, so left or down gives +1 here, not -1 as in InControl.
				return new TwoAxisInputControl(Axis(InputControlType.DPadRight, InputControlType.DPadLeft), Axis(InputControlType.DPadUp, InputControlType.DPadDown));
			}
		}
		public TwoAxisInputControl RightStick { get { return new TwoAxisInputControl(RightStickX, RightStickY); } }
		public bool MenuWasPressed { get { return GetControl(InputControlType.Menu).WasPressed; } }

		InputControl Axis(InputControlType plus, InputControlType minus)
		{
			return GetControl(plus).HasChanged ? GetControl(plus) : GetControl(minus);
		}

		// The pad's side: a control is pushed (1, or a stick's value) or let go (0).
		public void Set(InputControlType t, float value)
		{
			GetControl(t).Set(value);
			if (value != 0f) InputManager.Pressed(t);
		}
	}

	public static class InputManager
	{
		static InputDevice pad;
		static readonly InputDevice none = new InputDevice();
		internal static readonly List<PlayerActionSet> sets = new List<PlayerActionSet>();

		public static InputDevice ActiveDevice { get { return pad ?? none; } }

		// Plugs in the stand-in pad (the host's `pad` command and the tests).
		public static InputDevice AttachPad()
		{
			if (pad == null) pad = new InputDevice();
			return pad;
		}
		public static void DetachPad() { pad = null; }

		internal static void Pressed(InputControlType t)
		{
			foreach (PlayerActionSet set in sets.ToArray()) set.Heard(t);
		}
	}
}
