/// <summary>
/// Four power-up kinds numbered 0 to 3, with MegaSize as the default.
/// </summary>
public enum Powerups {
	MegaSize,
	MiniSize,
	Shout,
	Bomb
};
