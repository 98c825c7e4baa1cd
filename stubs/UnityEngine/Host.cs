// Stand-in for the Unity player's engine loop: UnityHost (static) is the host's side of the stand-in, used by
// the player program (stubs/Player) and by tests.
//   Reset()                 drop every object and state: scene objects, time, input, prefs cache, level.
//   Frame(dt = 1/60)        one frame in Unity's order: Time advances; input for this frame; Start for new
//                           behaviours; FixedUpdate steps of Time.fixedDeltaTime (0.02) of game time, each
//                           followed by the trigger checks (OnTriggerEnter); Update; coroutines; animation and
//                           audio clocks; the Destroy calls made so far; a pending LoadLevel (every root
//                           object not marked DontDestroyOnLoad is destroyed, loadedLevel set, then
//                           LevelLoader(index) builds the new scene).
//   LevelLoader             Action<int>: builds the scene of a level index (Application.LoadLevel).
//   TouchDown(id, x, y), TouchMove(id, x, y), TouchUp(id)
//                           a finger at screen pixels (origin bottom-left); Input reports Began in the next
//                           frame, then Moved/Stationary, then Ended in the frame after TouchUp.
//   KeyPress(KeyCode)       the key is down (GetKeyDown) for the next frame only.
//   Pause(bool)             the app goes to the background (true) or comes back: OnApplicationPause and
//                           OnApplicationFocus to every behaviour.
//   Quit()                  as Application.Quit: OnApplicationQuit to every behaviour, PlayerPrefs saved,
//                           QuitRequested set.
//   QuitRequested           true once Application.Quit (or Quit) was called; the player then ends.
//   SetScreenSize(w, h), PlayerPrefsPath, Platform
//                           host settings (defaults 1024x768, "playerprefs.txt" in the working directory,
//                           Android). The random seed is UnityEngine.Random.seed.
// As in Unity, an exception thrown by a message or a coroutine is printed and the frame goes on; Exceptions
// keeps them (cleared by Reset).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityHost
	{
		internal static List<GameObject> s_objects = new List<GameObject>();
		internal static List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static List<Object> s_destroys = new List<Object>();
		static HashSet<long> s_overlaps = new HashSet<long>();
		internal static int s_pendingLevel = -1;
		static Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

		public static Action<int> LevelLoader;
		public static bool QuitRequested;
		public static List<Exception> Exceptions = new List<Exception>();
		public static string PlayerPrefsPath = "playerprefs.txt";

		public static RuntimePlatform Platform { get { return Application.s_platform; } set { Application.s_platform = value; } }

		public static void SetScreenSize(int width, int height)
		{
			Screen.s_width = width;
			Screen.s_height = height;
		}

		public static void Reset()
		{
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_destroys.Clear();
			s_overlaps.Clear();
			s_pendingLevel = -1;
			QuitRequested = false;
			Exceptions.Clear();
			Time.reset();
			Input.reset();
			PlayerPrefs.s_values = null;
			Application.s_loadedLevel = 0;
			Resources.s_cache.Clear();
			Physics.s_ignoredLayers.Clear();
		}

		public static void TouchDown(int fingerId, float x, float y) { Input.touchDown(fingerId, new Vector2(x, y)); }
		public static void TouchMove(int fingerId, float x, float y) { Input.touchMove(fingerId, new Vector2(x, y)); }
		public static void TouchUp(int fingerId) { Input.touchUp(fingerId); }
		public static void KeyPress(KeyCode key) { Input.s_pendingKeys.Add(key); }

		// As on Android: leaving loses the focus, then pauses; coming back resumes, then gets the focus.
		public static void Pause(bool paused)
		{
			string[] messages = paused ? new string[] { "OnApplicationFocus", "OnApplicationPause" } : new string[] { "OnApplicationPause", "OnApplicationFocus" };
			foreach (string message in messages)
				foreach (MonoBehaviour mb in live(false))
					send(mb, message, message == "OnApplicationPause" ? paused : !paused);
		}

		public static void Quit()
		{
			if (QuitRequested)
				return;
			QuitRequested = true;
			foreach (MonoBehaviour mb in live(false))
				send(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		public static void Frame(float dt = 1f / 60f)
		{
			Time.s_frameCount++;
			Time.s_time += dt;
			Time.s_deltaTime = dt;
			Input.beginFrame();
			startNew();
			while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time + 1e-5f) {
				Time.s_fixedTime += Time.fixedDeltaTime;
				Time.s_inFixedUpdate = true;
				foreach (MonoBehaviour mb in live(true))
					send(mb, "FixedUpdate");
				Physics.checkTriggers(s_overlaps);
				Time.s_inFixedUpdate = false;
			}
			startNew();
			foreach (MonoBehaviour mb in live(true))
				send(mb, "Update");
			foreach (Coroutine co in s_coroutines.ToArray())
				if (!co.m_done && co.m_frame < Time.s_frameCount && Time.s_time >= co.m_resumeTime)
					step(co);
			s_coroutines.RemoveAll(co => co.m_done);
			foreach (GameObject go in s_objects)
				foreach (Component c in go.m_components) {
					if (c is Animation)
						((Animation)c).advance(dt);
					else if (c is AudioSource)
						((AudioSource)c).advance(dt);
				}
			Object[] destroys = s_destroys.ToArray();
			s_destroys.Clear();
			foreach (Object o in destroys)
				destroyNow(o);
			if (s_pendingLevel >= 0) {
				int level = s_pendingLevel;
				s_pendingLevel = -1;
				foreach (GameObject go in s_objects.ToArray())
					if (go.m_transform.m_parent == null && !go.m_dontDestroyOnLoad)
						destroyNow(go);
				Application.s_loadedLevel = level;
				if (LevelLoader != null)
					LevelLoader(level);
			}
		}

		// The behaviours that get messages: alive, and (enabledOnly) enabled and started.
		static List<MonoBehaviour> live(bool enabledOnly)
		{
			s_behaviours.RemoveAll(mb => !mb.isAlive());
			return s_behaviours.FindAll(mb => !enabledOnly || mb.enabled && mb.m_started);
		}

		static void startNew()
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_started && mb.enabled && mb.isAlive()) {
					mb.m_started = true;
					send(mb, "Start");
				}
		}

		internal static void step(Coroutine co)
		{
			if (!co.m_owner.isAlive()) {
				co.m_done = true;
				return;
			}
			try {
				if (!co.m_routine.MoveNext())
					co.m_done = true;
			} catch (Exception e) {
				co.m_done = true;
				report(e);
				return;
			}
			co.m_frame = Time.s_frameCount;
			WaitForSeconds wait = co.m_routine.Current as WaitForSeconds;
			co.m_resumeTime = Time.s_time + (wait != null ? wait.m_seconds : 0f);
		}

		// The method a message calls on a behaviour's class (or a base class), taking at most argCount arguments.
		static MethodInfo method(MonoBehaviour mb, string message, int argCount)
		{
			Type type = mb.GetType();
			string key = type.AssemblyQualifiedName + ":" + message + ":" + argCount;
			MethodInfo m;
			if (!s_methods.TryGetValue(key, out m)) {
				for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == message && mi.GetParameters().Length <= argCount) {
							m = mi;
							break;
						}
				s_methods[key] = m;
			}
			return m;
		}

		// Sends a message to a behaviour if its class has a method of that name.
		internal static void send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = method(mb, message, args.Length);
			if (m == null)
				return;
			try {
				m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				report(e.InnerException);
			}
		}

		static void report(Exception e)
		{
			Exceptions.Add(e);
			Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		internal static void destroyNow(Object obj)
		{
			if (obj.m_destroyed)
				return;
			if (obj is GameObject) {
				GameObject go = (GameObject)obj;
				foreach (Transform child in go.m_transform.m_children.ToArray())
					destroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray())
					if (!(c is Transform))
						destroyNow(c);
				if (go.m_transform.m_parent != null)
					go.m_transform.m_parent.m_children.Remove(go.m_transform);
				go.m_transform.m_destroyed = true;
				go.m_destroyed = true;
				s_objects.Remove(go);
			} else if (obj is Component) {
				Component c = (Component)obj;
				if (c is MonoBehaviour) {
					((MonoBehaviour)c).StopAllCoroutines();
					send((MonoBehaviour)c, "OnDestroy");
				}
				c.m_destroyed = true;
				c.m_gameObject.m_components.Remove(c);
			} else
				obj.m_destroyed = true;
		}

		// A component class by its name: the project's (no namespace) or Unity's (AddComponent(string), prefabs).
		internal static Type findType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(name, false) ?? (a == typeof(Object).Assembly ? a.GetType("UnityEngine." + name, false) : null);
				if (t != null && typeof(Component).IsAssignableFrom(t))
					return t;
			}
			return null;
		}
	}
}
