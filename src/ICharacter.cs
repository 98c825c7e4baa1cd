/*
 * Declares the contract for a playable figure in a round: alive and human checks, transform
 * access, state and controller, AI tuning, showing and hiding, crown and helmet, animation,
 * singing and dimming, audio clips, points and the last controller type. Callers drive characters
 * only through these members, with CharacterStates, AnimationType, CharacterType and
 * ControllerType supplying the values.
 */
using UnityEngine;

/**
 * Interface Type for phantom of the opera characters.
 */
public interface ICharacter {
    bool isDead();
    bool isHuman();

	/// <summary>
	/// Position and rotation are both Vector3 here, while show takes a Vector3 position with a
	/// float rotation.
	/// </summary>
	Vector3 getPosition();
    void setPosition(Vector3 position);
    Vector3 getRotation();
    void setRotation(Vector3 rotation);

    void shadowVisible(bool visible);
    
	int getImpactCategory ();
   	CharacterStates getState();
   	
   	void setState(CharacterStates state);
   	IController getController();
   	
   	/// <summary>
   	/// Both AI setters take plain ints with no range stated by the interface.
   	/// </summary>
   	void setAIAccuracy(int accuracy);
   	void lockAITarget(int target);
   	
   	int getPlayerId();
   	CharacterType getCharacterType();
   	   	
   	/// <summary>
   	/// show places and reveals the character in one call; hide and isShown pair with it.
   	/// </summary>
   	void show(Vector3 position, float rotation);
   	void hide();
   	void enlight(float l);
   	void reset();

	/// <summary>
	/// setCrown takes a second flag that controls sounds, while setHelmet takes only visibility.
	/// </summary>
	void setCrown(bool visible, bool sounds);
	void setHelmet(bool visible);
	bool getCrown();
	bool getHelmet ();
	
	void perform(AnimationType type); 
	void freeze();
    void unfreeze();
    void fade(float t);
	
	void sing();
	void stopSing(CharacterStates Type);
	
	void dimmflash();
	void dimm();
	
	/// <summary>
	/// setTexture and setChant each take a human flag.
	/// </summary>
	void setTexture(bool human);
	void setChant(bool human);

    /// <summary>
    /// Five getters return Unity AudioClip objects for the chants and signatures.
    /// </summary>
    AudioClip getChant();
    AudioClip getHighChant();
    AudioClip getLowChant();

    AudioClip getCrownSignature();
    AudioClip getEndingSignature();
    
    /// <summary>
    /// Points are plain ints; awardPoints takes a score and setPoints takes a score to set.
    /// </summary>
    int getPoints();
    void awardPoints(int score);
    void setPoints(int score);

	ControllerType getLastControllerType();
	void setLastControllerType(ControllerType _type);

	bool isShown ();
	void stopAnimation();
}
