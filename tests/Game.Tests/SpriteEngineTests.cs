using UnityEngine;

// Inside a namespace, so xunit's Assert comes before the game's own (src/Assert.cs).
namespace GameTests;

using Xunit;

// FSpriteEngine and FTweener, driven as the game drives them: entity sprites through FEntityEngine,
// and sprite tweens the way MenuScene and BattleScene add them, with time from the host's frames.
public class SpriteEngineTests
{
	static FSpriteEngine newEngine()
	{
		UnityHost.Reset();
		Camera camera = new GameObject("UI Camera").AddComponent<Camera>();
		// a UI engine as MenuScene creates them: 3d mode, 1024x512 texture
		return new FSpriteEngine("graphics/DirectorUIMaterial", camera, 8, 20, 1024, 512, false, true);
	}

	static void near(Vector3 expected, Vector3 actual)
	{
		Assert.True((expected - actual).magnitude < 0.05f, "expected " + expected + ", got " + actual);
	}

	static void frames(FSpriteEngine engine, int count)
	{
		for (int i = 0; i < count; i++) {
			UnityHost.Frame(0.1f);
			engine.update();
		}
	}

	[Fact]
	public void EntitySpriteQuadFollowsEntityAndHides()
	{
		FSpriteEngine engine = newEngine();
		FEntityEngine entities = new FEntityEngine(10, null, 8);
		int entity = entities.addEntity(EntityType.Effect, new Vector3(100f, 50f, 0f));
		int sprite = entities.createEntitySprite(entity, engine, new Vector3(10f, 0f, 0f), new FFrame(64, 128, 32, 16));
		entities.setEntityVisualScale(entity, 2f);
		entities.update();
		engine.update();

		Assert.Equal("FSpriteEngine", engine.m_gameObject.name);
		Assert.Equal(8, engine.m_gameObject.layer);
		Assert.Same(engine.m_mesh, engine.m_meshFilter.mesh);
		// only the sprite has a quad (its entity's anchor is hidden): centre (100 + 10*2, 50), 64x32
		Assert.Equal(0, engine.m_sprites[sprite].vertDataId);
		Vector3[] v = engine.m_mesh.vertices;
		near(new Vector3(88f, 66f, 0f), v[0]);
		near(new Vector3(152f, 66f, 0f), v[1]);
		near(new Vector3(88f, 34f, 0f), v[2]);
		near(new Vector3(152f, 34f, 0f), v[3]);
		near(Vector3.zero, v[4]);
		Assert.Equal(new int[] { 0, 1, 2, 2, 1, 3 }, engine.m_mesh.triangles[0..6]);
		// the frame's pixel rectangle, y counted from the top of the texture
		Vector2[] uv = engine.m_mesh.uv;
		Assert.Equal(new Vector2(64f / 1024f, 1f - 128f / 512f), uv[0]);
		Assert.Equal(new Vector2(96f / 1024f, 1f - 144f / 512f), uv[3]);

		// the entity turns a quarter and moves: the sprite's offset turns with it
		entities.setEntityRotation(entity, new Vector3(0f, 0f, 90f));
		entities.setEntityPosition(entity, Vector3.zero);
		entities.update();
		engine.update();
		v = engine.m_mesh.vertices;
		near(new Vector3(0f, 20f, 0f), (v[0] + v[3]) * 0.5f);
		near(new Vector3(-16f, -32f, 0f), v[0] - (v[0] + v[3]) * 0.5f);

		engine.setSpriteVisibility(sprite, false, false);
		engine.update();
		Assert.Equal(-1, engine.m_sprites[sprite].vertDataId);
		foreach (Vector3 vertex in engine.m_mesh.vertices)
			Assert.Equal(Vector3.zero, vertex);
	}

	[Fact]
	public void PositionTweenWaitsForDelayThenReachesEnd()
	{
		FSpriteEngine engine = newEngine();
		int logo = engine.addSprite(Vector3.zero, new FFrame(0, 0, 10, 10));
		engine.addTweenToSprite(logo, TweenProperty.position, TweenStyle.in_out_cubic, new Vector3(0f, 300f, 0f), Vector3.zero, 0.4f, 0.3f);

		frames(engine, 2);
		near(new Vector3(0f, 300f, 0f), engine.m_sprites[logo].globalPos);
		frames(engine, 3);
		Assert.True(engine.m_sprites[logo].globalPos.y > 1f && engine.m_sprites[logo].globalPos.y < 299f);
		Assert.Equal(1, engine.aliveTweenCount(logo));
		frames(engine, 3);
		near(Vector3.zero, engine.m_sprites[logo].globalPos);
		Assert.Equal(0, engine.m_sprites[logo].tweenAmount);
		Assert.Equal(0, engine.m_tweener.m_tweensAlive);
	}

	[Fact]
	public void MirroredEndlessWobbleRidesOnPositionTween()
	{
		// BattleScene's flying note: a 3 s move plus a mirrored, endlessly repeated side wobble
		FSpriteEngine engine = newEngine();
		int note = engine.addSprite(Vector3.zero, new FFrame(0, 0, 10, 10));
		engine.addTweenToSprite(note, TweenProperty.position, TweenStyle.linear, Vector3.zero, new Vector3(0f, 300f, 0f), 3f, 0f);
		int wobble = engine.addTweenToSprite(note, TweenProperty.additivePosition, TweenStyle.in_out_quad, Vector3.left * 25f, Vector3.right * 25f, 1f, 0f);
		engine.m_tweener.setTweenMirror(wobble);
		engine.m_tweener.setTweenRepeatTimes(wobble, -1);

		frames(engine, 10);
		near(new Vector3(25f, 100f, 0f), engine.m_sprites[note].globalPos);
		frames(engine, 10);
		near(new Vector3(-25f, 200f, 0f), engine.m_sprites[note].globalPos);
		// the move has ended; the wobble goes on around its end point
		frames(engine, 20);
		near(new Vector3(-25f, 300f, 0f), engine.m_sprites[note].globalPos);
		frames(engine, 10);
		near(new Vector3(25f, 300f, 0f), engine.m_sprites[note].globalPos);
		Assert.Equal(1, engine.aliveTweenCount(note));
	}

	[Fact]
	public void TextLeavesOutACharacterPastTheFontsTable()
	{
		// the game's text font; a curly apostrophe (code 8217) has no place in its 256 glyphs
		UnityHost.Reset();
		FFontEngine font = new FFontEngine("Fonts/Badad", 50, new GameObject("UI Camera").AddComponent<Camera>(), 8, false);
		int plain = font.createString("Youve", Vector3.zero, 1f, FAlign.CENTER, FAlign.CENTER);
		int curly = font.createString("You\u2019ve", Vector3.zero, 1f, FAlign.CENTER, FAlign.CENTER);
		FSprite[] sprites = font.m_spriteEngine.m_sprites;
		Assert.Equal(5, sprites[curly].childAmount);
		near(sprites[sprites[plain].children[4]].globalPos, sprites[sprites[curly].children[4]].globalPos);
	}
}
