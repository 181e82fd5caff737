namespace SelbeRio.Events {
	/// <summary>
	/// One value per mouse event; the other spellings that callers use are aliases of these.
	/// </summary>
	public enum MouseEventType : int {
		CLICK,
		DOWN,
		RELEASED,
		DOUBLE_CLICK,
		ENTER,
		EXIT,

		Click = CLICK,
		Clicked = CLICK,
		MOUSE_CLICK = CLICK,
		LEFT_CLICK = CLICK,
		MOUSE_DOWN = DOWN,
		MouseDown = DOWN,
		MOUSE_RELEASED = RELEASED
	}
}
