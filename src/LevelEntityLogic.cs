/*
 * Wraps a scenery object as a level entity whose brightness is animated as a gray color. Each
 * public effect starts an FTweener tween and stores its index in m_tween. Update then writes that
 * tween's value into all three color channels each frame. Entities start black on layer 9.
 */
using UnityEngine;

public class LevelEntityLogic : BasicLogic
{
 	public Color m_color;
 	private GameObject p_gameObject;

 	private FTweener m_tweener;
    private int m_tween;

 	public LevelEntityLogic(IScene _scene, FEntityEngine _entityEngine,
                            GameObject _gameObject, Vector3 _position) 
							: base (_scene) 
	{
        entityEngine = _entityEngine;
 		m_color = new Color(1, 1, 1, 1);
 		m_tweener = new FTweener(3);
 		initialize(_gameObject, _position);
    }

	private void initialize(GameObject _gameObject, Vector3 _position)
	{		
		// -1 means no tween yet, so update leaves the color alone.
		m_tween = -1;

        m_entityId = entityEngine.addEntity(EntityType.LevelEntity, _position, false);
		entityEngine.createEntityGameObject(m_entityId, _gameObject, 1.0f);
		entityEngine.initEntityLogic(m_entityId, this);

		p_gameObject = entityEngine.m_entities[m_entityId].visualData.gameObject;
        p_gameObject.layer = 9;
		
		entityEngine.setGameObjectColor(m_entityId, p_gameObject, Color.black);
	}
 	
    public void instaDimm()
    {
        forcedRemoveTweens();

        // Sets black at once, with no tween, after clearing every running tween.
        entityEngine.m_entities[entityId].visualData.color = new Color(0, 0, 0, 1);
    }

    private void forcedRemoveTweens()
    {
        if (m_tweener != null) m_tweener.removeAllTweens();
        if (entityId != -1) entityEngine.removeEntityTweens(entityId);
    }

    public void dimm()
	{
 		// Tween arguments are style, start, end, duration and delay, as pulseWithDuration shows.
 		// The start value is read from the red channel because every color written here is gray.
 		// This dims to 0.5 over one second.
 		m_tween = m_tweener.addTween(TweenStyle.in_out_quad,
                                     entityEngine.m_entities[entityId].visualData.color.r,
                                     0.5f, 1.0f,
                                     0.0f);
    }

    public void dimmflash()
	{
        m_tween = m_tweener.addTween(TweenStyle.in_out_quad,
                                     entityEngine.m_entities[entityId].visualData.color.r,
                                     0.25f, 1.0f, 0.0f);
        m_tweener.setTweenMirror(m_tween);
    }
 	
    public void hide(float _delay)
	{
        // Fades to black over half a second after _delay seconds; the renderer stays enabled.
        m_tween = m_tweener.addTween(TweenStyle.in_out_quad,
                                     entityEngine.m_entities[entityId].visualData.color.r,
                                     0.0f, 0.5f, _delay);
    }

    public void hideVisuals()
    {
        p_gameObject.renderer.enabled = false;
    }

    public void showVisuals()
    {
        p_gameObject.renderer.enabled = true;
    }

    public void enlight()
	{
        enlight(1.0f);
    }
	
    public void enlight(float duration)
	{
        enlight(duration, 1.0f);
    }

    public void fadeInLight()
    {
        forcedRemoveTweens();

        // Always starts from black, whatever the current color, and reaches full brightness in 2
        // seconds.
        m_tween = m_tweener.addTween(TweenStyle.in_out_quad, .0f, 1.0f, 2.0f, 0.0f);
    }

    public void enlight(float duration, float brightness)
	{
        // The previous tween is not removed; only the index now held in m_tween drives the color.
        m_tween = m_tweener.addTween(TweenStyle.in_out_quad, 
		                             entityEngine.m_entities[entityId].visualData.color.r, 
		                             brightness, duration, 0.0f);
    }

    public void pulse(float initialBrightness)
    {
        pulse(initialBrightness, 0.0f);
    }

    public void pulse(float initialBrightness, float endBrightness)
    {
        // Removing the previous tween first keeps repeated pulses from piling up in the tweener.
        m_tweener.removeTween(m_tween);

        m_tween = m_tweener.addTween(TweenStyle.in_quad, initialBrightness, endBrightness, 0.5f, 0.0f);
    }

    public void pulseWithDuration(float initialBrightness, float endBrightness, float duration)
    {
        m_tweener.removeTween(m_tween);

        m_tween = m_tweener.addTween(TweenStyle.in_quad, initialBrightness, endBrightness, duration, 0.0f);
    }

    public override void update()
    {
        m_tweener.update();

        // Only the x component of the tween value is used, for r, g and b with full alpha; for
        // example, 0.5 gives mid gray.
        if (m_tweener.m_tweensAlive > 0 && m_tween != -1)
        {

            float alpha = m_tweener.getTweenValue(m_tween).x;
            entityEngine.setEntityColor(entityId, new Color(alpha, alpha, alpha, 1), true);
        }
    }
}
