/*
 * A pickup that applies one Powerups effect to the character whose collider enters its trigger,
 * then destroys itself. Two static events link all live items. destroyAllItemsEvent lets
 * destroyAllItems clear them at once. itemSpawned lets earlier items react to a new one. Each item
 * raises itemSpawned before subscribing, so it never reacts to its own spawn.
 */
using UnityEngine;

public class PowerupItem : MonoBehaviour
{
    public Powerups effectWhenTriggered;
    /// <summary>
    /// Shared by all items and loaded once, on the first Awake that finds it empty.
    /// </summary>
    private static AudioClip bombSound;

    public static event System.Action destroyAllItemsEvent;
    public static event System.Action<Powerups> itemSpawned;

    public static void destroyAllItems()
    {
        if (destroyAllItemsEvent != null)
        {
            destroyAllItemsEvent();
        }
    }

    private void Awake()
    {
        if (bombSound == null)
        {
            bombSound = (AudioClip)Resources.Load("Sounds/powerup_bomb");
        }

        if (itemSpawned != null)
        {
            itemSpawned(effectWhenTriggered); // event to replace other items of same kind, if there are any
        }

        destroyAllItemsEvent += destroy;
        itemSpawned += checkForDuplicate; // every item listens for items spawned after it
    }

    private void OnDestroy()
    {
        destroyAllItemsEvent -= destroy;
        itemSpawned -= checkForDuplicate;
    }

    /// <summary>
    /// Only Shout is de-duplicated. When a second Shout spawns, the older one is replaced at its
    /// own position by a random Mega, Mini or Bomb pickup, and the new Shout stays. The
    /// replacement's Awake then announces its own type.
    /// </summary>
    private void checkForDuplicate(Powerups _spawnedType)
    {
        if(effectWhenTriggered == _spawnedType && effectWhenTriggered == Powerups.Shout)
        {
            string[] _otherTypes = new string[] { "Powerups/MegaMushroom", "Powerups/MiniMushroom", "Powerups/Bomb" };
            // Shuffling and taking the first entry picks one of the three prefabs at random.
            _otherTypes = MiscTools.shuffleArray<string>(_otherTypes);
            GameObject _otherTypePrefab = (GameObject)Resources.Load(_otherTypes[0]);
            Instantiate(_otherTypePrefab, transform.position, _otherTypePrefab.transform.rotation);
            Destroy(gameObject);
        }
    }

    public void destroy()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter(Collider _collider)
    {
        CharacterLogicComponent _character = _collider.GetComponent<CharacterLogicComponent>();
        CharacterLogic _logic = _character.reference;

        switch(effectWhenTriggered)
        {
            case Powerups.MegaSize:
                // Any running effect of the same kind is cleaned up first, so a second pickup
                // starts a new effect instead of adding a second component.
                BigGuyEffect _existbig = _logic.p_gameObject.GetComponent<BigGuyEffect>();
                if (_existbig != null)
                {
                    _existbig.cleanupSelf();
                }
                BigGuyEffect _big = _logic.p_gameObject.AddComponent<BigGuyEffect>();
                _big.startEffectOnPlayer(_logic);
                break;
            case Powerups.MiniSize:
                SmallGuyEffect _existsmall = _logic.p_gameObject.GetComponent<SmallGuyEffect>();
                if (_existsmall != null)
                {
                    _existsmall.cleanupSelf();
                }
                SmallGuyEffect _small = _logic.p_gameObject.AddComponent<SmallGuyEffect>();
                _small.startEffectOnPlayer(_logic);
                break;
            case Powerups.Bomb:
                CarryTag _tag = _collider.transform.GetComponentInChildren<CarryTag>();
                // A character already carrying something keeps the item in place, because this
                // return skips the Destroy at the end.
                if (_tag != null)
                {
                    return;
                }
                GameObject _transferrablePrefab = (GameObject)Resources.Load("Levels/Opera/CarriedBomb", typeof(GameObject));
                // The bomb is created two units above the character and then attached to it by
                // setCarrier.
                GameObject _transferrableObject = (GameObject)GameObject.Instantiate(_transferrablePrefab, _collider.transform.position + Vector3.up*2f, _transferrablePrefab.transform.rotation);
                CarriedTransferrable _cTransferrable = _transferrableObject.GetComponent<CarriedTransferrable>();
                // The callback gets the carrier chosen by CarriedTransferrable, plays the bomb
                // sound at volume 1.5 and kills that character at once.
                System.Action<CharacterLogic> _action = delegate(CharacterLogic _taggedCarrier)
                {
                    AudioManager.playEffect(bombSound, 1.5f);
                    _taggedCarrier.dieInstantly();
                };
                _cTransferrable.setResult(7f, _action);
                _cTransferrable.setCarrier(_collider.transform);
                AnimateableScale _aScale = _transferrableObject.GetComponentInChildren<AnimateableScale>();
                _aScale.origLocalScale = _aScale.transform.localScale; // somehow animateablecontroller tries to tween an original scale zero
                break;
            case Powerups.Shout:
                // The main spotlight is made uncatchable, and bounce events are sent for the
                // spotlight and for this player's character by player id.
                BattleScene.m_mainSpotlight.catchable = false;
                EventManager.dispatchEvent(TLEventType.Spotlight, "bounce spotlight");
                EventManager.dispatchEvent(TLEventType.Entity, "bounce character", _logic.m_playerId);
                break;
        }

        // Reached by every effect except the carrier early return, so each pickup is used once.
        Destroy(gameObject);
    }
}
