using UnityEngine;

/// <summary>
/// Contract for a placeable item: show with or without a position, hide, flicker, and a timer,
/// rotation and position with getters for id and type.
/// </summary>
public interface IItem {
	
	void show(Vector3 position, float rotation);
	void show();
	void hide();
	
	void flickStart();
	
	void setTimer(float _timer);
	void setRotation(float _rotation);
	void setPosition(Vector3 _position);

	int getId();
	int getType();
	float getTimer();
	Vector3 getPosition();
}
