/// <summary>
/// Four player colours numbered 0 to 3, so Red is the default value.
/// </summary>
public enum PlayerColor {
	Red,
	Blue,
	Orange,
	Green
};
