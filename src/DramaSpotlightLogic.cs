/*
 * Spotlight whose light object and cone are tinted by player id when it is built. show, hide and
 * dimm switch the renderers of both objects together, so the light and its cone always appear or
 * vanish as a pair.
 */
using UnityEngine;

public class DramaSpotlightLogic : SpotlightLogic {

    int m_playerId;

	public DramaSpotlightLogic (IScene _scene, FEntityEngine _entityEngine, int _target, int _playerId) : base(_scene, _entityEngine)
	{
        m_target = _target;
        m_playerId = _playerId;

        // Two colour channels drop to 0.9 while the rest stay at 1. Player 0 gets (1, 0.9, 0.9), a
        // faint red tint. Player 1 gets blue, 2 gets yellow and 3 gets green. Any other id leaves
        // both objects at the colour the base spotlight gave them.
        float brightness = 0.9f;
        if (m_playerId == 0) {
            entityEngine.setGameObjectColor (entityId, p_gameObject, new Color(1,brightness,brightness,1));
            entityEngine.setGameObjectColor(entityId, m_cone, new Color(1,brightness,brightness,1));
        } else if (m_playerId == 1) {
            entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(brightness,brightness,1,1));
            entityEngine.setGameObjectColor(entityId, m_cone, new Color(brightness,brightness,1,1));
        } else if (m_playerId == 2) {
            entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(1,1,brightness,1));
            entityEngine.setGameObjectColor(entityId, m_cone, new Color(1,1,brightness,1));
        } else if (m_playerId == 3) {
            entityEngine.setGameObjectColor(entityId, p_gameObject, new Color(brightness,1,brightness,1));
            entityEngine.setGameObjectColor(entityId, m_cone, new Color(brightness,1,brightness,1));
        }
	}

    public override void show () {
        p_gameObject.renderer.enabled = true;
        m_cone.renderer.enabled = true;
    }

    public override void hide () {
        p_gameObject.renderer.enabled = false;
        m_cone.renderer.enabled = false;
    }

    /// <summary>
    /// Dimming here does exactly what show does: it enables both renderers and changes no colour.
    /// </summary>
    public override void dimm () {
        p_gameObject.renderer.enabled = true;
        m_cone.renderer.enabled = true;
    }

    /// <summary>
    /// Only the cone is destroyed by this override; p_gameObject is not touched here.
    /// </summary>
    public override void destroy () {
        Object.Destroy(m_cone);
    }

    /// <summary>
    /// The body is empty, so collisions reported for this spotlight have no effect.
    /// </summary>
    public override void handleCollision (FCollision _collision, int separator) {
        
    }
}
