/*
 * Runs the end of a round. On entry it raises the round number, ranks the players, builds the play
 * cluster and starts the crowd audio. execute then makes one player vanish per step, walking the
 * results list from its highest index down to zero. After the last step it dispatches "create
 * buttons", which shows the cluster and builds the two quit buttons. handleEvent accepts the first
 * quit or play choice and moves to the next state through a delayed State event; exit removes the
 * buttons and the cluster.
 */
using System.Collections;
using UnityEngine;

namespace GameMode
{
	namespace LastMan
	{
	    /// <summary>
	    /// Round results: the players vanish one by one every 0.5 s, then quit buttons and the
	    /// continue cluster appear.
	    /// </summary>
	    public class RoundEnd : IListenerDispatcher, IState
	    {
	        /// <summary>
	        /// Game time at entry; the whole vanish schedule is counted from it.
	        /// </summary>
	        private float m_stateEntered;
	
	        private FullScreenSensor m_fullScreenSensor;
	        private BasicButton m_quit1;
	        private BasicButton m_quit2;
	        private int m_touchToResumeSprite;
	        public PlayButtonCluster m_playButtonCluster;
	        private int m_countAnchor;
	        /// <summary>
	        /// Ranked player indices from calculateResults; each entry is cast to int and used as
	        /// an index into m_players.
	        /// </summary>
	        private ArrayList m_results;
	
	        /// <summary>
	        /// Set by the first quit or play choice; it also blocks a late "create buttons" event.
	        /// </summary>
	        private bool m_exiting = false;
	        /// <summary>
	        /// Game time of the next vanish; it moves 0.5 s later after each one.
	        /// </summary>
	        private float m_nextBow;
	        /// <summary>
	        /// Index of the next result to vanish, counting down; once it drops below zero, execute
	        /// stops.
	        /// </summary>
	        private int m_bowCount;
	        /// <summary>
	        /// Switches between 0 and 1 to pick which disappear sound plays.
	        /// </summary>
	        private int m_disappearLoop = 0;
	
	        public void enter(IStatedObject _parent)
	        {
	            // Recorded first, because the schedule for m_nextBow below is based on it.
	            m_stateEntered = BattleScene.m_gameTime;
	            BattleScene.m_mainSpotlight.m_active = false;
	
	            EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");
	
	            // Registration must come before the delayed "stop outro music" dispatch below,
	            // since this same state handles that Level event.
	            EventManager.addEventListener(this, TLEventType.Level);
	
	            // The round number is raised before the cluster is built, so a value of 2 here
	            // means the first round just ended.
	            BattleScene.m_roundNumber++;
	
	            m_results = BattleScene.calculateResults();
	
	            // Round 2 picks the round-2 layout and any other value picks the round-3 layout.
	            // The cluster is revealed with show() in the "create buttons" handler.
	            m_playButtonCluster = new PlayButtonCluster(null, BattleScene.m_uiEE, BattleScene.p_uiSE, BattleScene.m_roundNumber == 2 ? PlayButtonClusterType.BattleModeRound2 : PlayButtonClusterType.BattleModeRound3, BattleScene.m_roundNumber);
	            BattleScene.m_cameraLogic.m_cameraState = CameraState.RoundEnd;
	
	            // With 4 active players m_bowCount starts at 3, so four players vanish, from
	            // result index 3 down to 0.
	            m_bowCount = BattleScene.m_activePlayers.Count - 1; //loser doesn't count.
	            // The start is shifted earlier by 0.5 s per bow so the last vanish lands near the
	            // same time. With 4 players: 3 + 1.5 - 1.5 = 3 s after entry, then 3.5, 4, 4.5.
	            m_nextBow = m_stateEntered + 3 + 1.5f - m_bowCount * 0.5f;
	
	            // Controls are off for the rest of this state; the players are only set to stand
	            // and then vanish.
	            BattleScene.disableControllers();
	            // Empty slots and players already hidden get no standing animation.
	            for (int i = 0; i < BattleScene.m_players.Length; i++)
	            {
	                if (BattleScene.m_players[i] != null && BattleScene.m_players[i].isShown())
	                {
	                    BattleScene.m_players[i].perform(AnimationType.STANDING);
	                }
	            }
	            BattleScene.m_mainSpotlight.hide();
	            EventManager.dispatchEvent(TLEventType.Item, "hide item");
	            EventManager.dispatchEvent(TLEventType.Item, "flicker item");
	            BattleScene.playSound();
	            // The audience murmur runs on the "music2" channel, separate from "music1", which
	            // the outro stop affects.
	            AudioManager.play("music2", BattleScene.m_sound_audienceMurmur, true, 1f);
	            // When twist slot 1 is false, music1 is stopped after
	            // OUTRO_SHORT_WITHOUT_AUDIENCE_TIME.
	            if (!BattleScene.m_activeTwists[1])
	            {
	                EventManager.dispatchDelayedEvent(TLEventType.Level, "stop outro music", 0, 0, Vector3.zero, BattleParams.OUTRO_SHORT_WITHOUT_AUDIENCE_TIME);
	            }
	            BattleScene.stopChants();
	            // Cleared on each entry, so a choice made in an earlier visit does not block this
	            // round's buttons.
	            m_exiting = false;
	            BattleScene.m_mainSpotlight.disablePhantomModes();
	        }
	
	        public void execute()
	        {
	            // Runs once per bow until the count drops below zero; after that execute does
	            // nothing.
	            if (BattleScene.m_gameTime > m_nextBow && m_bowCount >= 0)
	            {
	
	                // If the results list is shorter than the index, nobody vanishes, but the step
	                // still counts down, plays a sound and pulses the rays.
	                if (m_bowCount < 4)
	                {
	                    if (m_results.Count > m_bowCount)
	                    {
	                        // For example, with results [2, 0, 3, 1] and m_bowCount 3, player 1
	                        // vanishes first and player 2 vanishes last.
	                        int puffID = (int)m_results[m_bowCount];
	                        ICharacter puffee = BattleScene.m_players[puffID];
	                        if (puffee != null)
	                        {
	                            new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, puffee.getPosition() + Vector3.up * 1.25f, 0.9f);
	                            puffee.hide();
	                            // The crown is cleared only in this branch; the slot-4 branch
	                            // below just hides the player.
	                            puffee.setCrown(false, false);
	                        }
	                    }
	                }
	                else
	                {
	                    // Counts of 4 or more use player slot 4 directly instead of the results
	                    // list.
	                    ICharacter puffee = BattleScene.m_players[4];
	                    if (puffee != null)
	                    {
	                        new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, puffee.getPosition() + Vector3.up * 1.25f, 0.9f);
	                        puffee.hide();
	                    }
	                }
	                // The count is decreased before the check below, so the buttons are requested
	                // in the same call that handles index 0.
	                m_bowCount--;
	                if (!BattleParams.LOW_END)
	                {
	                    BattleScene.m_rays.pulse(1, BattleParams.AUDIENCE_BRIGHTNESS);
	                }
	                // Alternates between two disappear sounds on successive bows.
	                if (m_disappearLoop == 0)
	                {
	                    AudioManager.playEffect(BattleScene.m_sound_tenor_disappear1, 1f);
	                    m_disappearLoop++;
	                }
	                else
	                {
	                    AudioManager.playEffect(BattleScene.m_sound_tenor_disappear2, 1f);
	                    m_disappearLoop = 0;
	                }
	                // The next step is measured from the planned time, not from the current time,
	                // so a late frame does not push the later steps back.
	                m_nextBow += 0.5f;
	                if (m_bowCount < 0)
	                {
	                    // The buttons are created by an event only after the last player vanishes,
	                    // so m_quit1 and m_quit2 do not exist until "create buttons" has run.
	                    EventManager.dispatchEvent(TLEventType.Level, "create buttons", -1, 0.5f);
	                }
	            }
	        }
	
	        public void exit()
	        {
	            // Relies on "create buttons" having run; m_quit1 and m_quit2 are unset before
	            // that.
	            AndroidBackButton.pressedEvent -= m_quit1.tapped;
	            // Stopping listening here keeps delayed Level events, such as "stop outro music",
	            // from reaching this state after it has been left.
	            EventManager.removeEventListeners(this);
	            BattleScene.m_uiEE.removeEntity(m_quit1.entityId);
	            BattleScene.m_uiEE.removeEntity(m_quit2.entityId);
	            BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);
	        }
	
	        public void handleEvent(int _eventIndex)
	        {
	            CEvent cEvent = EventManager.m_events[_eventIndex];
	            // Quit and play share m_exiting, so only the first choice takes effect.
	            if (cEvent.m_message == "quit" && !m_exiting)
	            {
	                // Set before anything else, so repeated quit or play events, and a pending
	                // "create buttons", are ignored.
	                m_exiting = true;
	                // The back button is unhooked so it cannot send another quit while the exit is
	                // delayed.
	                AndroidBackButton.pressedEvent -= m_quit1.tapped;
	                BattleScene.m_uiEE.removeEntityTweens(m_quit1.entityId);
	                BattleScene.m_uiEE.removeEntityTweens(m_quit2.entityId);
	                // The buttons shrink from 1.1 to zero over 0.1 s after a 0.3 s delay.
	                BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
	                BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0.3f);
	
	                BattleScene.lightsOff();
	                if (m_playButtonCluster.m_isVisible)
	                {
	                    m_playButtonCluster.hide();
	                }
	                // The state change waits 0.5 s, which gives the shrink tweens time to finish.
	                EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1, Vector3.zero, 0.5f);
	                BattleScene.hideControllers();
	            }
	            else if (cEvent.m_message == "play" && !m_exiting)
	            {
	                m_exiting = true;
	                // Play also unhooks the back button, because it is still bound to m_quit1 and
	                // could otherwise start a quit during the delay.
	                AndroidBackButton.pressedEvent -= m_quit1.tapped;
					AudioManager.playEffect(BattleScene.m_sound_gui1, 1f);
	                BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
	                BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_quad, Vector3.one * 1.1f, Vector3.zero, 0.1f, 0f);
	
	                EventManager.dispatchDelayedEvent(TLEventType.State, "continue game", -1, -1, Vector3.zero, 0.5f);
	            }
	            else if (cEvent.m_message == "create buttons" && !m_exiting)
	            {
	                // This runs only after the last vanish, so the round-end statistics signal
	                // comes after all players are hidden.
	                ExtraStatistics.signalCommonRoundEnd();
	                m_playButtonCluster.show();
	                m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
	                BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(0, -BattleParams.SECONDARY_BUTTON_POSITION, 0));
	                BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);
	
	                m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "quit");
	                BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0, 0, 180));
	                BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(0, BattleParams.SECONDARY_BUTTON_POSITION, 0));
	                BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, 0.5f, 0f);
	                // Hooking the back button to m_quit1 makes a back press act like tapping quit;
	                // every exit path unhooks it again.
	                AndroidBackButton.pressedEvent += m_quit1.tapped;
	            }
	            else if (cEvent.m_message == "stop outro music")
	            {
	                // Handles the delayed dispatch from enter, which is sent only when twist slot
	                // 1 is false.
	                AudioManager.stop("music1");
	            }
	        }
	    }
	}
}
