/// <summary>
/// Fifteen entity kinds stored in FEntity.type; Level is 0, so a default FEntity reports type
/// Level.
/// </summary>
public enum EntityType {
	Level,
	PlayerCharacter,
	Enemy,
	Effect,
	LevelEntity,
    PlayerController, 
    MainSpotlight,
    DramaSpotlight,
    PowerUpSpotlight,
	Button,
	CheckButton,
    RadioButton,
	Sensor,
	Text,
    Item
};
