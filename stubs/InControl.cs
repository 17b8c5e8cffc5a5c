// Stand-in for the gamepad plug-in: the host presses a control, and it reads as pressed for the
// next frame only.
namespace InControl
{
	public class InputControl
	{
		int pressedFrame = -1;
		public bool WasPressed { get { return pressedFrame == HostLoop.frame; } }
		public void Press() { pressedFrame = HostLoop.frame + 1; }
	}

	public class InputDevice
	{
		public InputControl AnyButton { get; } = new InputControl();
		public InputControl LeftStick { get; } = new InputControl();
		public InputControl RightStick { get; } = new InputControl();
		public InputControl DPad { get; } = new InputControl();
	}

	public static class InputManager
	{
		public static InputDevice ActiveDevice { get; } = new InputDevice();
	}
}
