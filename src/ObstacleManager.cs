/*
 * Spawns and removes the four stage obstacles through one hidden MonoBehaviour instance that holds
 * the live ObstacleLogic list. initialize must run first, since spawnAll and destroyAll do nothing
 * without the instance. enableObstacles hooks spawnAll to round start and destroyAll to round end
 * and game exit. disableObstacles unhooks them and destroys the current obstacles. The static
 * areObstaclesEnabled flag makes repeated enable or disable calls do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleManager : MonoBehaviour
{
    private const int OBSTACLE_AMOUNT = 4;
    private List<ObstacleLogic> obstacles;
    /// <summary>
    /// Static, so the enabled state is shared across the class and is separate from whether the
    /// instance exists.
    /// </summary>
    private static bool areObstaclesEnabled;

    public ObstacleManager()
    {
        // Runs when AddComponent creates the instance, with room for the four obstacles that
        // create adds.
        obstacles = new List<ObstacleLogic>(OBSTACLE_AMOUNT);
    }

    /////////////////////////////////////////////////////////////////////////
    // STATIC PUBLIC INTERFACE
    /////////////////////////////////////////////////////////////////////////

    private static ObstacleManager instance = null;

    public static void initialize()
    {
        if (instance != null)
        {
            return;
        }

        GameObject _selfGameObject = new GameObject();
        _selfGameObject.name = "ObstacleManager";
        instance = _selfGameObject.AddComponent<ObstacleManager>();
    }

    public static void enableObstacles()
    {
        if (areObstaclesEnabled)
        {
            return;
        }

        areObstaclesEnabled = true;
        // Each handler is removed before it is added, so it is never attached twice.
        ExtraStatistics.roundStartEvent -= spawnAll;
        ExtraStatistics.roundEndEvent -= destroyAll;
        CommonObserver.exitGameEvent -= destroyAll;
        ExtraStatistics.roundStartEvent += spawnAll;
        ExtraStatistics.roundEndEvent += destroyAll;
        CommonObserver.exitGameEvent += destroyAll;
    }

    public static void disableObstacles()
    {
        if (!areObstaclesEnabled)
        {
            return;
        }

        areObstaclesEnabled = false;
        ExtraStatistics.roundStartEvent -= spawnAll;
        ExtraStatistics.roundEndEvent -= destroyAll;
        CommonObserver.exitGameEvent -= destroyAll;
        destroyAll();
    }

    public static void destroyAll()
    {
        if (instance == null)
        {
            return;
        }
        instance.destroyAllInstanced();
    }

    /// <summary>
    /// Checks the flag as well, so a round-start call after disabling spawns nothing.
    /// </summary>
    public static void spawnAll()
    {
        if (!areObstaclesEnabled)
        {
            return;
        }

        if (instance == null)
        {
            return;
        }
        instance.create();
    }

    /////////////////////////////////////////////////////////////////////////
    // INSTANCED PUBLIC INTERFACE
    /////////////////////////////////////////////////////////////////////////

    public void create()
    {
        GameObject _prefab = (GameObject)Resources.Load("Objects/TackleDummy");

        Vector3 _position;
        ObstacleLogic _logic;
        // leave a little space to the right player's position that spawns beforehand
        float _stageRadius = BattleParams.STAGE_RADIUS;
        // The four spots are the same point turned in 90° steps around the centre. With a stage
        // radius of 5 they are (4.75, -0.5), (-4.75, 0.5), (0.5, 4.75) and (-0.5, -4.75) in x and
        // z.
        float _x = _stageRadius - 0.25f;
        float _z = 0.5f;

        _position = new Vector3(_x, 0.5f, -_z);
        _logic = ObstacleLogic.create(BattleScene.Instance, BattleScene.m_gameEE, _prefab, _position);
        obstacles.Add(_logic);

        _position = new Vector3(-_x, 0.5f, _z);
        _logic = ObstacleLogic.create(BattleScene.Instance, BattleScene.m_gameEE, _prefab, _position);
        obstacles.Add(_logic);

        _position = new Vector3(_z, 0.5f, _x);
        _logic = ObstacleLogic.create(BattleScene.Instance, BattleScene.m_gameEE, _prefab, _position);
        obstacles.Add(_logic);

        _position = new Vector3(-_z, 0.5f, -_x);
        _logic = ObstacleLogic.create(BattleScene.Instance, BattleScene.m_gameEE, _prefab, _position);
        obstacles.Add(_logic);

        _prefab = null;
    }

    public void destroyAllInstanced()
    {
        if (obstacles == null || obstacles.Count < 1)
        {
            return;
        }

        // Each obstacle removes its own entity and model; Clear then empties the list so the next
        // create starts fresh.
        for (int i = obstacles.Count - 1; i > -1; i--)
        {
            ObstacleLogic _obstacle = obstacles[i];
            _obstacle.destroy();
        }
        obstacles.Clear();
    }
}
