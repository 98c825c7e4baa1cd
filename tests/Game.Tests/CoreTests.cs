/*
 * Records what EventManager delivers and what StateMachine calls into one recording Listener, then
 * checks the recordings. Delayed events are driven by stepping the host's frames, and the state
 * machine test checks that changes, reverts and null states call exit and enter in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameTests;

using Xunit;

// The game's own event and state plumbing, which every scene and mode runs through.
public class CoreTests
{
	/// <summary>
	/// Plays listener, state and owner at once; each call appends a line to heard, and enter keeps
	/// the parent it is given.
	/// </summary>
	class Listener : IListenerDispatcher, IState, IStatedObject
	{
		public List<string> heard = new List<string>();
		public IStatedObject parent;
		public void handleEvent(int _index) { heard.Add(EventManager.m_events[_index].m_message + ":" + EventManager.m_events[_index].m_int); }
		public void enter(IStatedObject _parent) { heard.Add("enter"); parent = _parent; }
		public void execute() { heard.Add("execute"); }
		public void exit() { heard.Add("exit"); }
	}

	/// <summary>
	/// Steps about 60 host frames per second, running EventManager.update after each, so delayed
	/// events fire by frame count.
	/// </summary>
	static void frames(float _seconds)
	{
		for (float t = 0; t < _seconds; t += 1f / 60)
		{
			UnityHost.Frame();
			EventManager.update();
		}
	}

	[Fact]
	public void ADelayedEventReachesTheListenersOfItsTypeAfterItsDelayOnly()
	{
		if (Fresh.elsewhere()) return;
		UnityHost.Reset();
		Listener scene = new Listener(), other = new Listener(), removed = new Listener();
		EventManager.addEventListener(scene, TLEventType.Scene);
		EventManager.addEventListener(other, TLEventType.Level);
		EventManager.addEventListener(removed, TLEventType.Scene);
		EventManager.removeEventListeners(removed);

		EventManager.dispatchDelayedEvent(TLEventType.Scene, "later", 7, 0.5f);
		EventManager.dispatchDelayedEvent(TLEventType.Scene, "cancelled", 0.2f);
		// After this only "later" still arrives, as the asserts below check.
		EventManager.removeTimedEvents(TLEventType.Scene, 0);
		EventManager.dispatchEvent(TLEventType.Scene, "now");
		Assert.Equal(new[] { "now:-1" }, scene.heard);

		// 0.45 s and then 0.1 s more bracket the 0.5 s delay.
		frames(0.45f);
		Assert.Equal(new[] { "now:-1" }, scene.heard);
		frames(0.1f);
		Assert.Equal(new[] { "now:-1", "later:7" }, scene.heard);
		frames(1f);
		Assert.Equal(2, scene.heard.Count);
		// other listens to Level events, and removed was taken out before any dispatch.
		Assert.Empty(other.heard);
		Assert.Empty(removed.heard);
	}

	[Fact]
	public void TheStateMachineExitsTheOldStateBeforeEnteringTheNewAndReverts()
	{
		Listener owner = new Listener(), a = new Listener(), b = new Listener();
		StateMachine machine = new StateMachine(owner);
		machine.changeState(a);
		machine.update();
		machine.changeState(b);
		Assert.Equal(new[] { "enter", "execute", "exit" }, a.heard);
		Assert.Same(owner, b.parent);
		Assert.Same(a, machine.getPreviousState());
		// Reverting swaps current and previous: a is entered again, b exits.
		machine.revertToPreviousState();
		Assert.Same(a, machine.getCurrentState());
		Assert.Same(b, machine.getPreviousState());
		Assert.Equal(new[] { "enter", "exit" }, b.heard);
		// A null state exits a and leaves no current state.
		machine.changeState(null);
		Assert.Null(machine.getCurrentState());
		Assert.Equal("exit", a.heard[a.heard.Count - 1]);
		// The global state gets its own enter and exit calls, as b's record shows.
		machine.changeGlobalState(b);
		machine.changeGlobalState(null);
		Assert.Null(machine.getGlobalState());
		Assert.Equal(new[] { "enter", "exit", "enter", "exit" }, b.heard);
	}
}
