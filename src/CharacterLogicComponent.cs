/*
 * Gives a Unity GameObject a component that holds a CharacterLogic reference.
 */
using UnityEngine;

public class CharacterLogicComponent : MonoBehaviour {
    public CharacterLogic reference;
}
