using System.Collections.Generic;
using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;

// FTouchManager, Timer and ParticleBurst as the game drives them: touches from the host's input
// through FEntityEngine's touch check, timers and the entity engine on the host's frames.
public class EngineTests
{
	// an entity's logic that notes the touch events FEntityEngine sends it
	class TouchRecorder : BasicLogic
	{
		public List<TouchEventType> events = new List<TouchEventType>();

		public TouchRecorder() : base(null) { }

		public override void handleTouch(TouchEventType _type, bool _started, int _touchId)
		{
			events.Add(_type);
		}
	}

	// one frame as Main runs it: the host's frame, then FTouchManager and the entity engine
	static void frame(FEntityEngine engine)
	{
		UnityHost.Frame();
		FTouchManager.update();
		engine.update();
	}

	[Fact]
	public void TouchCircleReportsTouchesInsideAndNotOutside()
	{
		UnityHost.Reset();
		UnityHost.SetScreenSize(1024, 768);
		// a UI camera: one unit a screen pixel, origin at the screen's centre
		Camera camera = new GameObject("UI Camera").AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 384f;
		camera.transform.position = new Vector3(0f, 0f, -10f);
		FEntityEngine engine = new FEntityEngine(10, camera, 8);
		TouchRecorder button = new TouchRecorder();
		int id = engine.addEntity(EntityType.Button, new Vector3(100f, -50f, 0f));
		engine.initEntityLogic(id, button);
		engine.setEntityTouchCircle(id, 40f, true);

		// the entity is at screen (612, 334): 30 px right and 20 px up is inside
		UnityHost.TouchDown(0, 642f, 354f);
		frame(engine);
		UnityHost.TouchUp(0);
		frame(engine);
		Assert.Equal(new[] { TouchEventType.press, TouchEventType.release }, button.events);

		// 30 px right and 30 px up is 42 px away: outside
		button.events.Clear();
		UnityHost.TouchDown(1, 642f, 364f);
		frame(engine);
		UnityHost.TouchUp(1);
		frame(engine);
		Assert.Empty(button.events);
	}

	[Fact]
	public void TimerFiresOnceAfterItsTimeAndNotWhileGloballyPaused()
	{
		UnityHost.Reset();
		int fired = 0;
		Timer timer = Timer.create();
		timer.setTimer(0.5f, () => fired++, false);
		UnityHost.Frame(0.25f);
		Assert.Equal(0, fired);
		UnityHost.Frame(0.25f);
		Assert.Equal(1, fired);
		Assert.Equal(0f, timer.timeLeft);
		for (int i = 0; i < 4; i++)
			UnityHost.Frame(0.25f);
		Assert.Equal(1, fired);

		// as SmallGuyEffect sets its return timer, and as the Powerups mode pauses the game
		int returned = 0;
		Timer effectTimer = Timer.doThisAndSelfDestruct(0.5f, () => returned++);
		effectTimer.globallyPauseable = true;
		Timer.globalPause();
		for (int i = 0; i < 4; i++)
			UnityHost.Frame(0.25f);
		Assert.Equal(0, returned);
		Timer.globalResume();
		UnityHost.Frame(0.25f);
		Assert.Equal(0, returned);
		UnityHost.Frame(0.25f);
		Assert.Equal(1, returned);
		Assert.True(effectTimer == null);
	}

	[Fact]
	public void ParticleBurstRemovesItsEntityAfterItsLifetime()
	{
		UnityHost.Reset();
		FEntityEngine engine = new FEntityEngine(10, null, 9);
		GameObject prefab = new GameObject("Puff");
		int puff = new ParticleBurst(engine, prefab, new Vector3(1f, 2f, 3f), 0.5f).entityId;
		int glimmer = new ParticleBurst(engine, prefab, Vector3.zero, -1f).entityId;
		GameObject puffObject = engine.m_entities[puff].visualData.gameObject;
		Assert.Equal(new Vector3(1f, 2f, 3f), puffObject.transform.position);

		UnityHost.Frame(0.25f);
		engine.update();
		Assert.True(engine.m_entities[puff].alive);
		UnityHost.Frame(0.25f);
		engine.update();
		Assert.False(engine.m_entities[puff].alive);
		UnityHost.Frame(0.25f);
		Assert.True(puffObject == null);

		// -1 stays
		for (int i = 0; i < 8; i++) {
			UnityHost.Frame(0.25f);
			engine.update();
		}
		Assert.True(engine.m_entities[glimmer].alive);
		Assert.Equal(1, engine.m_aliveCount);
	}
}
