/// <summary>
/// Small enums for input kind, eight directions plus None, play phases and game-over causes. Each
/// starts at zero.
/// </summary>
public enum ControlType {
	
	Touch,
	KeyboardMouse,
	Gamepad
}

public enum Direction {
	
	None,
	
	Up,
	Down,
	Left,
	Right,
	
	UpperLeft,
	BottomLeft,
	UpperRight,
	BottomRight
}


public enum PlayState {
	
	None,
	
	In,
	Bounce,
	Out
}


public enum GameOverReason {
	
	None,
	HitHead,
	BelowLevel, 
	TimeUp
}
