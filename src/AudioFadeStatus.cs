/// <summary>
/// Three fade states; NoFade is 0 and therefore the default for new fields.
/// </summary>
public enum AudioFadeStatus {
	NoFade,
	FadeOut,
	FadeIn
}
