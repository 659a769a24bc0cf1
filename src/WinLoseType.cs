/// <summary>
/// Why a game was won or lost; the lower-cased names are the reasons the server sends.
/// </summary>
public enum WinLoseType {
	Checkmate, Resign, Unbind, Timeout, Fault, Error
}
