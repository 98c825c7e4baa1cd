/*
 * Runs the end-of-game reveal. enter() ranks the players with BattleScene.calculateResults(),
 * stands everyone still and records the entry time that the whole outro timeline counts from. Each
 * frame, execute() plays up to three count sounds, and just after each count a bow hides players
 * from the bottom of m_results upward until m_results[0] is spotlit and the camera is pinned on
 * them. That last bow queues "create buttons" for this state's own Level listener, which builds
 * two home buttons and the winner-tinted play cluster. Their "play" or "end" message then tweens
 * everything out and sends a delayed State event for InGame.
 */
using System.Collections;
using UnityEngine;

namespace GameMode.Original
{
    public class GameEnd : IListenerDispatcher, IState
    {
        /// <summary>
        /// Seconds after m_stateEntered. Each bow trails its count by 0.637, 0.639 and 0.316 s, so
        /// a player drops just after each count.
        /// </summary>
        const float FIRST_CLASH = 6.372f;
        const float SECOND_CLASH = 7.674f;
        const float THIRD_CLASH = 9.325f;

        const float FIRST_BOW = 7.009f;
        const float SECOND_BOW = 8.313f;
        const float THIRD_BOW = 9.641f;

        private float m_stateEntered;
        private BasicButton m_quit1 = null;
        private BasicButton m_quit2 = null;
        private BasicButton everyPlayButton = null;
        private int m_countAnchor;
        public PlayButtonCluster m_playButtonCluster;
        /// <summary>
        /// Player slot indices boxed as ints and read by rank: index 0 is treated as the winner,
        /// and higher indices are hidden first.
        /// </summary>
        private ArrayList m_results;
        private bool m_exiting;

        /// <summary>
        /// Bows count down to 0 and counts (clashes) count up to 3; their starting values decide
        /// where on the shared timeline a game joins.
        /// </summary>
        private int m_bowCount;
        private int m_clashCount;

        public GameEnd()
        {

        }


        public void enter(IStatedObject _parent)
        {
            m_stateEntered = BattleScene.m_gameTime;
            BattleScene.m_mainSpotlight.m_active = false;
            EventManager.dispatchEvent(TLEventType.Spotlight, "enlighten room");

            // Needed for the "create buttons" and "stop outro music" messages this state queues
            // for itself, as well as for the "play" and "end" choices.
            EventManager.addEventListener(this, TLEventType.Level);
            m_results = BattleScene.calculateResults();
            LocalAchievements.updateAchievementTrackersAtGameEnd(m_results);

            m_playButtonCluster = new PlayButtonCluster(null, BattleScene.m_uiEE, BattleScene.p_uiSE, PlayButtonClusterType.BattleModeGameEnd,BattleScene.m_roundNumber);

            BattleScene.m_cameraLogic.m_cameraState = CameraState.GameEnd;

            // Four players give 3 bows and 0 clashes, which is the full timeline from FIRST_CLASH;
            // three players give 2 and 1, starting at the second count.
            m_bowCount = BattleScene.m_activePlayers.Count - 1;
            m_clashCount = 4 - BattleScene.m_activePlayers.Count;

            // The formula fails for small games: two players would get 2 clashes and 1 bow, and
            // one player would get 3 clashes and 0 bows, which skips the bow block entirely so no
            // winner or buttons would appear. Both cases start at the second count instead; two
            // players get two bows, and one player gets just the final one.
            if (BattleScene.m_activePlayers.Count == 2)
            {
                m_clashCount = 1;
                m_bowCount = 2;
            }
            else if (BattleScene.m_activePlayers.Count == 1)
            {
                m_clashCount = 1;
                m_bowCount = 1; 
            }

            BattleScene.disableControllers();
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

            BattleScene.playSound(false, true);
            AudioManager.play("music2", BattleScene.m_sound_audienceMurmur, true, 1f);

            // With twist slot 1 active no stop is queued and "music1" is left to exit(); otherwise
            // the delayed "stop outro music" stops it.
            if (BattleScene.m_activeTwists[1])
            {

            }
            else
            {
                EventManager.dispatchDelayedEvent(TLEventType.Level, "stop outro music", 0, 0, Vector3.zero, BattleParams.OUTRO_LONG_WITHOUT_AUDIENCE_TIME);
            }

            BattleScene.stopChants();

            m_exiting = false;
            BattleScene.m_mainSpotlight.disablePhantomModes();
        }

        /// <summary>
        /// Maps the number of counts already played to the next count's absolute time; the 0 past
        /// the third is never requested because execute checks m_clashCount &lt; 3 first.
        /// </summary>
        private float getNextClashTime()
        {
            if (m_clashCount == 0)
            {
                return m_stateEntered + FIRST_CLASH;
            }
            else if (m_clashCount == 1)
            {
                return m_stateEntered + SECOND_CLASH;
            }
            else if (m_clashCount == 2)
            {
                return m_stateEntered + THIRD_CLASH;
            }

            return 0;
        }

        /// <summary>
        /// Keyed on bows still remaining, so 3 left means FIRST_BOW; execute tests m_bowCount &gt;
        /// 0 before asking, so the trailing 0 is never requested there.
        /// </summary>
        private float getNextBowTime()
        {
            if (m_bowCount == 3)
            {
                return m_stateEntered + FIRST_BOW;
            }
            else if (m_bowCount == 2)
            {
                return m_stateEntered + SECOND_BOW;
            }
            else if (m_bowCount == 1)
            {
                return m_stateEntered + THIRD_BOW;
            }

            return 0;
        }

        public void execute()
        {
            if (m_clashCount < 3 && BattleScene.m_gameTime > getNextClashTime())
            {
                if (m_clashCount == 0)
                {
                    AudioManager.playEffect(BattleScene.m_sound_outroCount1, 1f);
                }
                else if (m_clashCount == 1)
                {
                    AudioManager.playEffect(BattleScene.m_sound_outroCount2, 1);
                }
                else if (m_clashCount == 2)
                {
                    AudioManager.playEffect(BattleScene.m_sound_outroCount3, 1);
                }

                m_clashCount++;
            }

            // Each bow hides one ranked player, then looks one rank up. With four players the bows
            // hide m_results[3], [2] and [1], the last one dropping the count to 0 and revealing
            // [0]. Three players start at [2].
            if (m_bowCount > 0 && BattleScene.m_gameTime > getNextBowTime())
            {
                ICharacter eliminatedPlayer = null;

                // With two players the loser sits at results index 1 while m_bowCount is 2, so the
                // general indexing below would be off by one; with one player nobody is removed.
                if (BattleScene.m_activePlayers.Count <= 2)
                {
                    if (m_bowCount == 2)
                    {
                        eliminatedPlayer = BattleScene.m_players[(int)m_results[1]];

                        if (eliminatedPlayer != null)
                        {
                            new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, eliminatedPlayer.getPosition() + Vector3.up * 1.25f, .9f);

                            eliminatedPlayer.setHelmet(false);
                            eliminatedPlayer.hide();
                        }
                    }
                }
                else if (m_bowCount != 0)
                {
                    eliminatedPlayer = BattleScene.m_players[(int)m_results[m_bowCount]];

                    if (eliminatedPlayer != null)
                    {
                        new ParticleBurst(BattleScene.m_gameEE, BattleScene.m_puffEffectPrefab, eliminatedPlayer.getPosition() + Vector3.up * 1.25f, .9f);

                        eliminatedPlayer.setHelmet(false);
                        eliminatedPlayer.hide();
                    }
                }

                m_bowCount--;

                // Only acted on once the count reaches 0, when this is the winner; the rays still
                // pulse on every bow.
                ICharacter winnerPlayer = BattleScene.m_players[(int)m_results[m_bowCount]];

                if (!BattleParams.LOW_END)
                {
                    BattleScene.m_rays.pulse(1, BattleParams.AUDIENCE_BRIGHTNESS);
                }

                // Final bow: spotlight the winner's slot, play the aria and their ending
                // signature, and pin the camera target 5 units above them, which also ends the
                // per-frame calculation below.
                if (m_bowCount == 0)
                {
                    if (winnerPlayer != null)
                    {
                        BattleScene.spawnSpotlight(winnerPlayer.getPosition(), (int)m_results[m_bowCount]);
                        winnerPlayer.perform(AnimationType.ARIA);

                        BattleScene.m_cameraLogic.isSettingCameraTargetExternally = true;

                        Vector3 winnerHead = winnerPlayer.getPosition();
                        BattleScene.m_cameraLogic.m_cameraTargetPosition = winnerHead + 5 * Vector3.up;

                        AudioManager.playEffect(winnerPlayer.getEndingSignature(), 1f);
                    }

                    // Sits outside the null check, so the buttons appear even without a winner
                    // character.
                    EventManager.dispatchDelayedEvent(TLEventType.Level, "create buttons", -1, .5f, Vector3.zero, 4f);
                }
            }

            if (m_bowCount > 0)
            {
                BattleScene.m_cameraLogic.calculateCameraPosition();
            }


        }

        public void exit()
        {
            AndroidBackButton.pressedEvent -= m_quit1.tapped;
            EventManager.removeEventListeners(this);

            BasicButton.destroyButton(ref m_quit1);
            BasicButton.destroyButton(ref m_quit2);
            BasicButton.destroyButton(ref everyPlayButton);

            BattleScene.m_uiEE.removeEntity(m_playButtonCluster.entityId);

            // Also covers the twist case, where no "stop outro music" was queued.
            AudioManager.stop("music1");

            BattleScene.hidePlayerHats();
        }

        public void handleEvent(int eventIndex)
        {
            CEvent eEvent = EventManager.m_events[eventIndex];

            // Play again: the parent gets "exit game", which InGame turns into a "to setup" scene
            // change. The "end" branch below differs only in sending "exit game to menu" and
            // hiding the controllers.
            if (eEvent.m_message == "play" && !m_exiting)
            {
                m_exiting = true;
                // Detached before the tween-out so the back button cannot send a second choice.
                AndroidBackButton.pressedEvent -= m_quit1.tapped;

                BasicButton.tweenOutButton(ref m_quit1);
                BasicButton.tweenOutButton(ref m_quit2);
                BasicButton.tweenOutButton(ref everyPlayButton);
                BattleScene.lightsOff();

                if (m_playButtonCluster.m_isVisible)
                {
                    m_playButtonCluster.hide();
                }

                EventManager.dispatchDelayedEvent(TLEventType.State, "exit game", -1, -1f, Vector3.zero, .5f);
            }

            if (eEvent.m_message == "end" && !m_exiting)
            {
                m_exiting = true;
                AndroidBackButton.pressedEvent -= m_quit1.tapped;

                BasicButton.tweenOutButton(ref m_quit1);
                BasicButton.tweenOutButton(ref m_quit2);
                BasicButton.tweenOutButton(ref everyPlayButton);
                BattleScene.lightsOff();

                if (m_playButtonCluster.m_isVisible)
                {
                    m_playButtonCluster.hide();
                }

                EventManager.dispatchDelayedEvent(TLEventType.State, "exit game to menu", -1, -1f, Vector3.zero, .5f);
                BattleScene.hideControllers();
            }

            // Skipped if a choice was already made. The two home buttons mirror each other,
            // rotated -90 and 90 degrees at opposite horizontal offsets, and both bounce in from
            // scale zero.
            if (eEvent.m_message == "create buttons" && !m_exiting)
            {
                m_quit1 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "end");
                BattleScene.m_uiEE.setEntityRotation(m_quit1.entityId, new Vector3(0, 0, -90));
                BattleScene.m_uiEE.setEntityPosition(m_quit1.entityId, new Vector3(-BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
                BattleScene.m_uiEE.addEntityTween(m_quit1.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, .5f, 0);

                m_quit2 = new BasicButton(null, BattleScene.m_uiEE, BattleScene.p_uiSE, Frames.getFrame(Frames.UIHomeButton), "end");
                BattleScene.m_uiEE.setEntityRotation(m_quit2.entityId, new Vector3(0, 0, 90));
                BattleScene.m_uiEE.setEntityPosition(m_quit2.entityId, new Vector3(BattleParams.SECONDARY_BUTTON_POSITION, 0, 0));
                BattleScene.m_uiEE.addEntityTween(m_quit2.entityId, TweenProperty.scale, TweenStyle.out_bounce, Vector3.zero, Vector3.one, .5f, 0);

                m_playButtonCluster.show();

                // Tints by the winner's slot 0 to 3; any other value leaves the colour white.
                Color color = Color.white;

                if ((int)m_results[0] == 0)// red
                {
                    color = new Color(.50f, 0, 0, 1);
                }
                else if ((int)m_results[0] == 1) // blue
                {
                    color = new Color(0, .40f, 1, 1);
                }
                else if ((int)m_results[0] == 2) // orange
                {
                    color = new Color(1, .35f, 0, 1);
                }
                else if ((int)m_results[0] == 3)// green
                {
                    color = new Color(.25f, .40f, .10f, 1);
                }

                AnalyticsManager.playerWins((int)m_results[0]);

                BattleScene.p_splashSE.setSpriteColor(m_playButtonCluster.background, color, false);

                // Releases the pinned winner target and switches the camera to its zoomed-winner
                // state.
                BattleScene.m_cameraLogic.isSettingCameraTargetExternally = false;
                BattleScene.m_cameraLogic.m_cameraState = CameraState.ZoomedIntoWinner;

                // From here on the back button taps the first home button, which sends "end".
                AndroidBackButton.pressedEvent += m_quit1.tapped;
            }

            // Not gated by m_exiting, so the scheduled stop still applies after a choice has been
            // made.
            if (eEvent.m_message == "stop outro music")
            {
                AudioManager.stop("music1");
            }
        }
    }
}
