// Stand-in for the InControl gamepad library: one gamepad (InputManager.ActiveDevice) whose
// sticks and buttons the host sets, e.g. ActiveDevice.Action1.SetPressed(true), Direction.Set(0, 1).
using UnityEngine;

namespace InControl
{
	public class InputControl
	{
		bool pressed;
		int frame = -2;

		public bool IsPressed { get { return pressed; } }

		// True in the frame the press is first looked at.
		public bool WasPressed { get { if (pressed && frame == -1) frame = Time.frameCount; return pressed && frame == Time.frameCount; } }

		public void SetPressed(bool held) { if (held && !pressed) frame = -1; pressed = held; }
	}

	public class TwoAxisInputControl
	{
		public float X, Y;
		public Vector2 Vector { get { return new Vector2(X, Y); } }
		public void Set(float x, float y) { X = x; Y = y; }
		public static implicit operator Vector2(TwoAxisInputControl c) { return c.Vector; }
	}

	public class InputDevice
	{
		public readonly TwoAxisInputControl Direction = new(), RightStick = new();
		public readonly InputControl Action1 = new(), Action2 = new(), Action3 = new(), Action4 = new(), LeftStickButton = new(),
			RightStickButton = new(), LeftTrigger = new(), RightTrigger = new(), LeftBumper = new(), RightBumper = new(), Menu = new();
		public bool MenuWasPressed { get { return Menu.WasPressed; } }
	}

	public static class InputManager
	{
		// The host may put a fresh device here to forget all gamepad state.
		public static InputDevice ActiveDevice = new InputDevice();
	}
}
