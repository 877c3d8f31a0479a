/// <summary>
/// Enumerates game kinds, with None at -1 so UphillRush starts at 0.
/// </summary>
public enum CrossGameType {
	None=-1, UphillRush, USA, Original, ThrillRush, MyDolphinShow, TrollFaceQuest
}
