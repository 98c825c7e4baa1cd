/*
 * Sends a "LadySpawnTimer" Level event every 12 to 16 seconds of game time while a round is on and
 * neither the lady nor her object is alive.
 */
using System;
using UnityEngine;

public class LadyTimer : BasicLogic
{
    private const float minimumLadySpawnTime = 12.0f;
    private const float maximumLadySpawnTime = 16.0f;
    float ladySpawnTime;

    public LadyTimer(IScene _scene, FEntityEngine _entityEngine) : base(_scene)
	{
        entityEngine = _entityEngine;
        entityId = entityEngine.addEntity(EntityType.LevelEntity, Vector3.zero, false);
        entityEngine.initEntityLogic(entityId, this);
    }

    public override void update()
    {
        if (!BattleScene.isRoundOn() || BattleScene.fatLadyGameState.isLadyAlive() || BattleScene.fatLadyGameState.isLadyObjectAlive())
        {
            return;
        }
        
        // ladySpawnTime starts at 0, so unless resetTimer runs first the event fires on the first
        // eligible update; each firing schedules the next one.
        if (BattleScene.m_gameTime >= ladySpawnTime)
        {
            resetTimer();

            EventManager.dispatchEvent(TLEventType.Level, "LadySpawnTimer");
        }
    }

    public void resetTimer()
    {
        ladySpawnTime = BattleScene.m_gameTime + UnityEngine.Random.Range(minimumLadySpawnTime, maximumLadySpawnTime);
    }
}
