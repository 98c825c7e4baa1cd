/*
 * Runs the fat lady's entrance. startLadyEntrance creates a flat shadow on the ground, and update
 * grows and shrinks it along a sine curve. Update also calls the lady's spawn after
 * SPAWN_FALL_DURATION and removes the shadow after SHADOW_EXISTENCE_DURATION, and cancelSpawning
 * stops both. The entity id doubles as the "shadow exists" flag, with -1 meaning none.
 */
using UnityEngine;

public class LadyFallLogic : BasicLogic
{
    public bool isGoingToSpawn { get; private set; }

    private float spawnLadyTime;
    private float destroyFallShadowTime;

    public const float SHADOW_SCALE = 4.0f;
    public const float SPAWN_FALL_DURATION = 1.8f;
    public const float SPAWN_FALL_ANIMATION_DURATION = 1.4f;
    public const float SHADOW_EXISTENCE_DURATION = 3.1999998f;
    public const float SHADOW_HEIGHT = 0.2f;
    public const float SHADOW_GROW_SPEED = 0.03f;

    private FatLadyLogic ladyLogic;

    public LadyFallLogic(IScene _scene, FEntityEngine _entityEngine, FatLadyLogic _ladyLogic) : base(_scene)
	{
        p_scene = _scene;
        entityEngine = _entityEngine;
        ladyLogic = _ladyLogic;
        m_entityId = -1;
        isGoingToSpawn = false;
    }

    public void startLadyEntrance()
    {
        // Returns early while a lady or her object is alive, so a second entrance can't start over
        // a running one.
        if (BattleScene.fatLadyGameState.isLadyAlive() || BattleScene.fatLadyGameState.isLadyObjectAlive())
        {
            return;
        }

        BattleScene.fatLadyGameState.disableLadySpawning();

        isGoingToSpawn = true;
        spawnLadyTime = BattleScene.m_gameTime + LadyFallLogic.SPAWN_FALL_DURATION;
        destroyFallShadowTime = BattleScene.m_gameTime + LadyFallLogic.SHADOW_EXISTENCE_DURATION;
        createFallShadow();

        if (!BattleParams.LOW_END)
        {
            AudioManager.playEffect(BattleScene.lady_entry_falling, 1.0f);
        }
    }

    private void createFallShadow()
    {
        m_entityId = entityEngine.addEntity(EntityType.LevelEntity, Vector3.zero, false);

        int eid = entityEngine.createEntitySprite(m_entityId, BattleScene.p_gameSE, new Vector3(0, LadyFallLogic.SHADOW_HEIGHT, 0), Frames.getFrame(Frames.CharacterShadow));
        // Rotated 90 degrees about x so the sprite lies flat on the ground.
        BattleScene.p_gameSE.setSpriteRotation(eid, new Vector3(90, 0, 0));
        BattleScene.p_gameSE.setSpriteScale(eid, LadyFallLogic.SHADOW_SCALE);
        // Starts at zero scale; scaleFallShadow grows it from there.
        BattleScene.m_gameEE.setEntityVisualScale(m_entityId, 0);
        BattleScene.m_gameEE.initEntityLogic(m_entityId, this);
    }

    private void scaleFallShadow()
    {
        // Scale is sin(pi * remaining / 3.2): 0 at the start, a peak of 1 (size 4) after 1.6
        // seconds, about 0.98 when the lady spawns at 1.8 seconds, and back to 0 at removal.
        float scale = Mathf.Sin(Mathf.PI * ((destroyFallShadowTime - BattleScene.m_gameTime) / LadyFallLogic.SHADOW_EXISTENCE_DURATION));
        BattleScene.m_gameEE.setEntityVisualScale(m_entityId, LadyFallLogic.SHADOW_SCALE * scale);
    }

    private void spawnLady()
    {
        isGoingToSpawn = false;

        ladyLogic.spawn();
    }

    private void removeFallShadow()
    {
        if (m_entityId == -1)
        {
            return;
        }

        entityEngine.removeEntity(m_entityId);
        m_entityId = -1;
    }

    public void cancelSpawning()
    {
        isGoingToSpawn = false;
        removeFallShadow();
    }

    public override void update()
    {
        // Before the spawn the shadow scales until spawn time; afterwards it keeps shrinking until
        // its removal time, and update does nothing once the id is -1.
        if (isGoingToSpawn && entityId != -1)
        {
            scaleFallShadow();
            if (BattleScene.m_gameTime >= spawnLadyTime)
            {
                spawnLady();
            }
        }
        else if (!isGoingToSpawn && entityId != -1)
        {
            scaleFallShadow();
            if (BattleScene.m_gameTime >= destroyFallShadowTime)
            {
                removeFallShadow();
            }
        }
    }
}
