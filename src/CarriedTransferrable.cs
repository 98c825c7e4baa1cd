/*
 * Makes an object ride above a character and move to any other character whose collider enters its
 * trigger; after a delay it reports its final carrier and removes itself. A CarryTag component
 * marks the current carrier, and a 0.15 s lock after each handover stops it bouncing straight
 * back. Teardown goes through destroy, reached from the result timer, the carrier's destruction,
 * the static event or OnDestroy.
 */
using System;
using UnityEngine;

public class CarriedTransferrable : MonoBehaviour
{
	private const float GRACE_PERIOD = 0.15f;
	public CharacterLogic carrier { get; private set; }
	private Transform myTransform;
	private bool canBeTransferred = true;
	private CarryTag currentTag;
	private Timer idleTimer;
	private Timer triggerTimer;
	private bool isDestroyedAlready;


	private void Awake()
	{
		myTransform = transform;
		
		idleTimer = Timer.create();
		idleTimer.globallyPauseable = true;
		
		triggerTimer = Timer.create();
		triggerTimer.globallyPauseable = true;

		// Every live instance joins the static event here and leaves it in OnDestroy, so
		// destroyAllActiveEffects tears them all down.
		destroyAllActiveEffectsEvent += destroy;
	}
	
	public static event Action destroyAllActiveEffectsEvent;

	public static void destroyAllActiveEffects()
	{
		if (destroyAllActiveEffectsEvent != null)
		{
			destroyAllActiveEffectsEvent();
		}
	}
	
	private void carrierDestroyed(CharacterLogic _carrier)
	{
		_carrier.beingDestroyedEvent -= carrierDestroyed;
		destroy();
	}
	
	/// <summary>
	/// The callback receives whoever carries the object when the timer fires, which is null if no
	/// character ever took it; the object then destroys itself.
	/// </summary>
	public void setResult(float _delay, Action<CharacterLogic> _delegate)
	{
		Action timerEnded = delegate	
		{
			_delegate(carrier);
			destroy();
		};
		
		triggerTimer.setTimer(_delay, timerEnded, false);
	}
	
	/// <summary>
	/// Can run more than once: each part is nulled after release, and isDestroyedAlready limits
	/// Destroy(gameObject) to one call.
	/// </summary>
	private void destroy()
	{
		if (idleTimer != null)
		{
			idleTimer.destroy();
			idleTimer = null;
		}
		
		if (triggerTimer != null)
		{
			triggerTimer.destroy();
			triggerTimer = null;
		}

		if (currentTag != null)
		{
			Destroy(currentTag);
			currentTag = null;
		}
		
		if (carrier != null)
		{
			carrier.beingDestroyedEvent -= carrierDestroyed;
			carrier = null;
		}

		myTransform = null;
		canBeTransferred = false;

		if (!isDestroyedAlready)
		{
			isDestroyedAlready = true;
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Setting the flag first keeps destroy from calling Destroy on an object Unity is already
	/// destroying.
	/// </summary>
	private void OnDestroy()
	{
		destroyAllActiveEffectsEvent -= destroy;
		isDestroyedAlready = true;
		destroy();
	}

	private void OnTriggerEnter(Collider _collider)
	{
		if (!canBeTransferred)
		{
			return;
		}
		
		setCarrier(_collider.transform);
	}

	public void setCarrier(Transform _newParent)
	{
		if (!canBeTransferred)
		{
			return;
		}
		
		// Only objects with a CharacterLogicComponent can carry it. One that already has a
		// CarryTag, including the current carrier, is refused.
		if (_newParent.GetComponent<CharacterLogicComponent>() == null)
		{
			return;
		}
		
		if(_newParent.GetComponent<CarryTag>() != null)
		{
			return;
		}
		
		// Blocks further handovers for GRACE_PERIOD (0.15 s), so two touching characters do not
		// pass it straight back.
		canBeTransferred = false;
		idleTimer.setTimer(GRACE_PERIOD, delegate 
		{
			canBeTransferred = true;
		}, false);
		

		if (currentTag != null)
		{
			Destroy(currentTag);
		}

		currentTag = _newParent.gameObject.AddComponent<CarryTag>();
		
		var logicComponent = _newParent.gameObject.GetComponent<CharacterLogicComponent>();
		// Moves the destruction subscription from the old carrier to the new one, so only the
		// current carrier's removal destroys the object.
		if (carrier != null)
		{
			carrier.beingDestroyedEvent -= carrierDestroyed;
		}
		carrier = logicComponent.reference;
		carrier.beingDestroyedEvent += carrierDestroyed;
		
		myTransform.parent = _newParent;
		// 20 units up in the carrier's local space.
		myTransform.localPosition = Vector3.up * 20;
	}
}
