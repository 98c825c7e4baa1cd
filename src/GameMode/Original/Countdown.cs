/*
 * Runs the countdown that precedes an Original-mode round. enter resets the spotlight, restores
 * and aims each active player, crowns the leader, clears the round's highlight and score state and
 * disables controllers. execute waits until no touch controller is still animating, then schedules
 * a single cascade of delayed events: controller highlight at 1 s, score and clock at 2 s, three
 * "count" events at 4, 5 and 6 s, and "start game" at 7 s. Each count and the start carry a fresh
 * spotlight spot. handleEvent reacts to those Level messages, creating the clock buttons on "show
 * clock" and moving the spotlight on each "count". It turns "pause" into a delayed exit or pause.
 * exit removes the listener and whichever clock buttons exist.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameMode
{
	namespace Original
	{
	    public class Countdown : IListenerDispatcher, IState
	    {
	        private ClockButton m_pause1;
	        private ClockButton m_pause2;
	        private int m_countAnchor;
	        private ArrayList m_results;
	
	        public Countdown()
	        {
	        }
	
	        /// <summary>
	        /// Rejection sampling on the floor plane: x and z are drawn from -0.7 to 0.7 and
	        /// redrawn until the point is at least 0.5 from old, since the squared distance must
	        /// reach 0.25. With old at the origin, (0.3, 0, 0.3) gives 0.18 and is rejected, while
	        /// (0.5, 0, 0.1) gives 0.26 and is kept.
	        /// </summary>
	        private Vector3 getSpotLocation(Vector3 old)
	        {
	            Vector3 thePosition;
	            Vector3 thedifference;
	            do
	            {
	                thePosition = new Vector3(UnityEngine.Random.Range(-0.7f, 0.7f), 0, UnityEngine.Random.Range(-0.7f, 0.7f));
	                thedifference = thePosition - old;
	            }while(thedifference.sqrMagnitude < 0.25f);
	            return thePosition;
	        }
	
			public void enter(IStatedObject _parent)
	        {
	            // The spotlight reset depends on whether phantom mode is active.
	            if (BattleScene.isPhantomMode())
	            {
	                BattleScene.m_mainSpotlight.resetPhantom();
	            }
	            else
	            {
	                BattleScene.m_mainSpotlight.resetSpotlightDefault();
	            }
	
	            for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
	            {
	                int index = (int)BattleScene.m_activePlayers[i];
	                // Players that are not shown are reset before they are put into the aiming
	                // animation.
	                if (!BattleScene.m_players[index].isShown())
	                {
	                    BattleScene.resetPlayer(index);
	                }
	                BattleScene.m_players[index].perform(AnimationType.AIMING);
	                new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, BattleScene.m_players[index].getPosition() + Vector3.up * 1.25f, 0.9f);
	                // Only the player whose index matches m_leadingPlayerID gets the crown.
	                if (index == BattleScene.m_leadingPlayerID)
	                {
	                    BattleScene.m_players[index].setCrown(true, false);
	                }
	                if (BattleScene.m_roundNumber == 3)
	                {
	                    BattleScene.checkHelmet(index);
	                }
	            }
	            // -1 matches no player index, so no player is highlighted or has a score note at
	            // the start of the countdown.
	            BattleScene.m_highlightedPlayer = -1;
	            BattleScene.m_scoreNotePlayer = -1;
	            BattleScene.m_currentRoundTime = 0;
				BattleScene.m_mainSpotlight.m_active = true;
	            BattleScene.m_cameraLogic.m_cameraState = CameraState.Countdown;
	
	            EventManager.addEventListener(this, TLEventType.Level);

	            BattleScene.disableControllers();
				// Cleared on each entry so that execute schedules the cascade again for this
				// countdown.
				isCountdownStartedAlready = false;

				ExtraStatistics.signalCommonRoundStart();
	        }
	
			/// <summary>
			/// Returns true as soon as any player's controller is a TouchControllerLogic that is
			/// still animating; null slots and other controller types are skipped.
			/// </summary>
			private bool isControllerStillAnimating()
			{
				for (int i = 0; i < BattleScene.m_players.Length; i++)
				{
					if (BattleScene.m_players[i] != null &&
						BattleScene.m_players[i].getController() as TouchControllerLogic != null &&
						(BattleScene.m_players[i].getController() as TouchControllerLogic).isControllerAnimating())
					{
						return true;
					}
				}
				return false;
			}
	
	        private void sendStartUpEventCascade()
	        {
	            // Added to every delay below, so changing it shifts the whole cascade together.
	            float controllerShowTime = 0;

	            // The int argument of 3 is not read for these messages; only "count" uses its int.
	            EventManager.dispatchDelayedEvent(TLEventType.Level, "highlight controllers", 3, -1, Vector3.zero, 1 + controllerShowTime);
	            EventManager.dispatchDelayedEvent(TLEventType.Level, "show score", 3, -1, Vector3.zero, 2 + controllerShowTime);

	            EventManager.dispatchDelayedEvent(TLEventType.Level, "show clock", 3, -1, Vector3.zero, 2 + controllerShowTime);

	            // Each spot is chosen from the previous one, starting from the origin, so
	            // consecutive spotlight positions are always at least 0.5 apart. The positions are
	            // fixed now and travel in each event's vector.
	            Vector3 thePosition = getSpotLocation(Vector3.zero);
	            EventManager.dispatchDelayedEvent(TLEventType.Level, "count", 3, -1, thePosition, 4 + controllerShowTime);
	            thePosition = getSpotLocation(thePosition);
	            EventManager.dispatchDelayedEvent(TLEventType.Level, "count", 2, -1, thePosition, 5 + controllerShowTime);
	            thePosition = getSpotLocation(thePosition);
	            EventManager.dispatchDelayedEvent(TLEventType.Level, "count", 1, -1, thePosition, 6 + controllerShowTime);
                thePosition = getSpotLocation(thePosition);
				EventManager.dispatchDelayedEvent(TLEventType.State, "start game", -1, -1, thePosition, 7 + controllerShowTime);
                

	            // Human players get the game controller. AI players are shown with the AI game
	            // controller only if their active type is already AI.
	            for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
	            {
	                int index = (int)BattleScene.m_activePlayers[i];
	                TouchControllerLogic controller = BattleScene.m_players[index].getController() as TouchControllerLogic;
	                if (BattleScene.m_players[index].isHuman())
	                {
	                    controller.showController(ControllerType.GAME);
	                }
	                else if (controller.m_activeControllerType == ControllerType.AI)
	                {
	                    controller.showController(ControllerType.AIGAME, false);
	                }
	            }
	            //hide the controllers that don't belong
	            for (int i = 0; i < BattleParams.MAX_PLAYER_COUNT; i++)
	            {
	                // Every slot from 0 up to MAX_PLAYER_COUNT that is not in m_activePlayers has
	                // its controller set to NONE.
	                if (!BattleScene.m_activePlayers.Contains(i))
	                {
	                    TouchControllerLogic controller = BattleScene.m_players[i].getController() as TouchControllerLogic;
	                    controller.showController(ControllerType.NONE);
	                }
	            }
	        }
			/// <summary>
			/// Set once the cascade is scheduled, so execute schedules it only once per entry.
			/// </summary>
			bool isCountdownStartedAlready;

	        public void execute()
	        {
				//check if the controllers are still animating. if they are, return. 
				//if they are all ready, dispatch the events that lead to the start of the game.
				if (isCountdownStartedAlready)
				{
					return;
				}

				// Polled every frame; the cascade waits until all touch controllers have stopped
				// animating.
				if(isControllerStillAnimating())
				{
					return;
				}

				isCountdownStartedAlready = true;
	            sendStartUpEventCascade();
	        }
	
	        public void exit()
	        {
	            EventManager.removeEventListeners(this);
	            // The clock buttons are created by "show clock", which may not have fired before
	            // exit.
	            if (m_pause1 != null)
	            {
	                BattleScene.m_uiEE.removeEntity(m_pause1.entityId);
	                // Nulling lets a repeated exit, or the null checks in the "pause" handler,
	                // skip the already removed buttons.
	                m_pause1 = null;
	            }
	            if (m_pause2 != null)
	            {
	                BattleScene.m_uiEE.removeEntity(m_pause2.entityId);
	                m_pause2 = null;
	            }
	        }
	
	        public void handleEvent(int _eventIndex)
	        {
	            CEvent cEvent = EventManager.m_events[_eventIndex];

	            switch (cEvent.m_message)
	            {
	                case ("show clock"):
	                    {
	                        m_pause1 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
	                        // Debug builds place the clocks below and above the centre, with the
	                        // second turned 180 degrees. Other builds place them left and right,
	                        // turned -90 and 90 degrees.
	                        if (Debug.isDebugBuild)
	                        {
	                            BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(0, -BattleParams.SECONDARY_BUTTON_POSITION, 0));
	                        }
	                        else
	                        {
	                            BattleScene.m_uiEE.setEntityRotation(m_pause1.entityId, new Vector3(0, 0, -90));
	                            BattleScene.m_uiEE.setEntityPosition(m_pause1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
	                        }
	                        // The 0.5 s delay holds the bounce-in until half a second after "show
	                        // clock".
	                        BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0.5f);
	                        m_pause2 = new ClockButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_fontEngine_Stylish, Frames.getFrame(Frames.ButtonRing));
	                        if (Debug.isDebugBuild)
	                        {
	                            BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0, 0, 180));
	                            BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(0, BattleParams.SECONDARY_BUTTON_POSITION, 0));
	                        }
	                        else
	                        {
	                            BattleScene.m_uiEE.setEntityRotation(m_pause2.entityId, new Vector3(0, 0, 90));
	                            BattleScene.m_uiEE.setEntityPosition(m_pause2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
	                        }
	                        BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0.5f);
	                        // Each round has its own start effect: round 1, round 2, and round 3
	                        // or later share the third. A round number below 1 plays none.
	                        AudioManager.stop("music2");
	                        if (BattleScene.m_roundNumber == 1)
	                        {
	                            AudioManager.playEffect(BattleScene.m_sound_actStart1, 1f);
	                        }
	                        else if (BattleScene.m_roundNumber == 2)
	                        {
	                            AudioManager.playEffect(BattleScene.m_sound_actStart2, 1f);
	                        }
	                        else if (BattleScene.m_roundNumber >= 3)
	                        {
	                            AudioManager.playEffect(BattleScene.m_sound_actStart3, 1f);                           
	                        }
	                        break;
	                    }
	                case ("highlight controllers"):
	                    {
	                        for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
	                        {
	                            int index = (int)BattleScene.m_activePlayers[i];
	                            (BattleScene.m_players[index].getController() as TouchControllerLogic).highlight();
	                        }
	                        break;
	                    }
	                case ("show score"):
	                    {
	                        for (int i = 0; i < BattleScene.m_activePlayers.Count; i++)
	                        {
	                            int index = (int)BattleScene.m_activePlayers[i];
	                            (BattleScene.m_players[index].getController() as TouchControllerLogic).showScore();
	                        }
	                        break;
	                    }
	                case ("pause"):
	                    {
	                        // "pause" can arrive before "show clock" has created the buttons, so
	                        // each one is checked for null.
	                        if (m_pause1 != null)
	                        {
	                            BattleScene.m_uiEE.addEntityTween(m_pause1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
	                        }
	                        if (m_pause2 != null)
	                        {
	                            BattleScene.m_uiEE.addEntityTween(m_pause2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
	                        }
	                        // Called before the new delayed event is dispatched, so the exit or
	                        // pause event queued below is not cleared.
	                        EventManager.removeTimedEvents();
	                        if (BattleScene.m_roundNumber == 1) //if player is paused during tutorial we have to use different exit logic
	                        {
	                            BattleScene.lightsOff();
	                            // Both branches wait 1 s, which leaves the shrink tween time to
	                            // finish.
	                            EventManager.dispatchDelayedEvent(TLEventType.State, "exit game", -1, -1, Vector2.zero, 1f);
	                        }
	                        else
	                        {
	                            EventManager.dispatchDelayedEvent(TLEventType.State, "pause game", -1, -1, Vector2.zero, 1f);
	                        }
	                        break;
	                    }
	                case ("count"):
	                    {
	                        // The count comes from the cascade as 3, 2 and then 1; the phantom
	                        // laugh plays only on the first count.
	                        int count = cEvent.m_int;
	                        if (count == 3 && BattleScene.isPhantomMode())
	                        {
	                            BattleScene.playRandomPhantomLongLaugh();
	                        }
	
	                        // The spotlight jumps to the spot precomputed for this count. The
	                        // integer overload of Random.Range excludes its maximum, so the angle
	                        // runs from -180 to 179.
	                        BattleScene.m_mainSpotlight.spawn(cEvent.m_vector3, UnityEngine.Random.Range(-180, 180));
	                        BattleScene.m_mainSpotlight.fade();
	                        AudioManager.playEffect(BattleScene.m_sound_spotlight_flicker, 1f);
	                        break;
	                    }
	                case ("stop outro music"):
	                    {
	                        AudioManager.stop("music1");
	                        break;
	                    }
	            }
	        }       
	    }
	}
}
