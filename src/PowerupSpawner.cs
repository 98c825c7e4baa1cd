/*
 * Runs a timed powerup spawn loop for a battle stage. prepareSpawner loads the powerup prefabs
 * once into a static cache, scales four fixed spawn points to the stage radius, and adds the
 * spawner to a new GameObject, whose Awake starts the cycle. The timer then calls spawn
 * repeatedly. Each spawn shuffles the points and drops a random prefab on the first point with no
 * powerup nearby. The static prefab cache and points outlive the instance, so unloadSpawner only
 * removes the GameObject.
 */
using UnityEngine;

public class PowerupSpawner : MonoBehaviour 
{

	/// <summary>
	/// Filled once and kept across spawners. The index order matters, because spawn picks from
	/// index 0 upward.
	/// </summary>
	private static GameObject[] prefabs;
	/// <summary>
	/// Rebuilt on every prepareSpawner call, so it must run before spawn.
	/// </summary>
	private static Vector3[] fixedPointsScaled;

	private static readonly Vector3 fixedPoint1 = new Vector3(-0.95f, 0.55f, 3.05f);
	private static readonly Vector3 fixedPoint2 = new Vector3(2.6f, 0.55f, 1.8f);
	private static readonly Vector3 fixedPoint3 = new Vector3(1.85f, 0.55f, -2.78f);
	private static readonly Vector3 fixedPoint4 = new Vector3(-2.6f, 0.55f, -1.7f);
	

	/// <summary>
	/// Points at the spawner from the latest prepareSpawner call, and is null after unloadSpawner.
	/// </summary>
	public static PowerupSpawner Instance { get; private set; }

	private Timer spawnTimer;

	public static void prepareSpawner()
	{
		GameObject go = new GameObject("PowerupSpawner");
		Instance = go.AddComponent<PowerupSpawner>();

		if ( prefabs == null )
		{
			prefabs = new GameObject[4];
			prefabs[0] = (GameObject)Resources.Load("Powerups/MegaMushroom");
			prefabs[1] = (GameObject)Resources.Load("Powerups/MiniMushroom");
			
			prefabs[3] = (GameObject)Resources.Load("Powerups/Bomb");
			prefabs[2] = (GameObject)Resources.Load("Powerups/Shout");
		}



		// The scale is STAGE_RADIUS divided by 4.5, and it applies to all three axes. For example,
		// a radius of 9 gives a factor of 2, so fixedPoint1 becomes (-1.9, 1.1, 6.1).
		float stageRadiusAdjust = BattleParams.STAGE_RADIUS / 4.5f;
		fixedPointsScaled = new Vector3[] { fixedPoint1 * stageRadiusAdjust, fixedPoint2 * stageRadiusAdjust, fixedPoint3 * stageRadiusAdjust, fixedPoint4 * stageRadiusAdjust };

	}

	public static void unloadSpawner()
	{
		if (Instance != null)
		{
			Destroy(Instance.gameObject);
			Instance = null;
		}
	}

	public static void spawn() 
	{
		// The mask holds only the Powerups layer, so only existing powerups block a spawn point.
		int layerMask = (1 << LayerMask.NameToLayer("Powerups"));

		Vector3[] spawnPoints = MiscTools.shuffleArray(fixedPointsScaled);

		Vector3 spawnPoint = spawnPoints[spawnPoints.Length - 1];

		// The loop walks the shuffled points from the end and spawns at the first point with no
		// powerup collider within radius 1. If every point is occupied, nothing spawns.
		for ( int i = spawnPoints.Length - 1; i > -1; i-- )
		{
			spawnPoint = spawnPoints[i];
			Collider[] colliders = Physics.OverlapSphere(spawnPoint,1.0f, layerMask);
			if ( colliders == null || colliders.Length == 0 )
			{
				// The pick range comes from the Powerups enum count, not from the prefabs array
				// length.
				int powerupCount = System.Enum.GetValues(typeof(Powerups)).Length;

				int timeLeft = BattleScene.m_roundLength - BattleScene.m_currentRoundTime;
				// Nothing spawns when 8 or fewer time units remain. With 9 or 10 left, the highest
				// index is dropped from the range.
				if ( timeLeft <= 8 )
				{
					return;
				}
				else if ( timeLeft <= 10 )
				{
					powerupCount--;
				}

				// Random.Range with int bounds excludes the upper bound. A count of 4 gives
				// indices 0 to 3.
				GameObject prefab = prefabs[UnityEngine.Random.Range(0, powerupCount)];
				Instantiate(prefab, spawnPoint, prefab.transform.rotation);
				return;
			}
		}
	}


	void Awake()
	{
		// Awake runs inside AddComponent, so the cycle starts the moment prepareSpawner creates
		// the spawner.
		spawnTimer = Timer.create();
		spawnTimer.globallyPauseable = true;
		startSpawnCycle();
	}

	/// <summary>
	/// Clears the pending spawn and tears down every live powerup and effect. startSpawnCycle must
	/// be called to resume.
	/// </summary>
	public void stopSpawning()
	{
		spawnTimer.resetClear();
		PowerupItem.destroyAllItems();
		CarriedTransferrable.destroyAllActiveEffects();
		BigGuyEffect.destroyAllActiveEffects();
		SmallGuyEffect.destroyAllActiveEffects();
	}

	public void startSpawnCycle()
	{
		spawnTimer.setTimer(7, spawnNow, false);
	}

	/// <summary>
	/// The timer is cleared and then re-armed, so spawns repeat every 7 units until stopSpawning.
	/// </summary>
	private void spawnNow()
	{
		spawnTimer.resetClear();
		PowerupSpawner.spawn();
		startSpawnCycle();
	}
}
