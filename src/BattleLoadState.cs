/*
 * Loads the battle's prefabs, textures and audio clips from Unity Resources folders into static
 * fields of BattleScene, then hands control to the scene by calling its initialize method. All the
 * work happens in enter: it picks a full or reduced asset set from the BattleParams LOW_END and
 * LOW_END_SOUND flags, then runs three helpers that load assets used in either configuration.
 * Because the targets are static, the loaded references belong to BattleScene as a whole, and this
 * state object only borrows the parent long enough to start it. Loading finishes before initialize
 * runs, and execute and exit do nothing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A state whose only work is done once in enter; it keeps a single reference to the scene it was
/// entered for.
/// </summary>
public class BattleLoadState : IState
{
	// The battle scene object
	private BattleScene m_parent;
	
	/*****************************************************
		Constructor
	*/
	public BattleLoadState ()
	{

	}

	/*****************************************************
		This method is to be called when entering the 
		state. It loads the battle assets and then
		initializes the parent battle scene
	*/
	public void enter (IStatedObject _parent)
	{
		// The parent must be a BattleScene: the as cast gives null for any other type rather than
		// throwing, and that null only surfaces at the initialize call at the end of enter, after
		// all loading has already run.
		m_parent = _parent as BattleScene;

		// Different models and textures - saves memory on mobile devices
		if( !BattleParams.LOW_END )
		{
			// Each Resources.Load returns null rather than throwing when no asset exists at the
			// path, and the as cast also yields null if the asset is of another type. A missing or
			// renamed asset therefore shows up later as a null field, not here. Paths are relative
			// to a Resources folder and carry no file extension.
			BattleScene.m_playerCharacterPrefab	= Resources.Load( "Objects/BashCharacter/Tenor-animated" ) as GameObject;
			BattleScene.m_raysPrefab			= Resources.Load( "Levels/Opera/Audience" ) as GameObject;
			BattleScene.m_hurtEffectPrefab		= Resources.Load( "Effects/Particles/Hurt" ) as GameObject;
			BattleScene.hurtBigEffectPrefab		= Resources.Load( "Effects/Particles/HurtBig" ) as GameObject;
			BattleScene.m_glimmerEffectPrefab	= Resources.Load( "Effects/Particles/Glimmer" ) as GameObject;
			BattleScene.m_superEffectPrefab		= Resources.Load( "Effects/Particles/FlashbangEffect" ) as GameObject;
			BattleScene.glassCrackPrefab		= Resources.Load( "Effects/GlassCrack" ) as GameObject;
			
			// Opera textures
			BattleScene.m_auditorium_full		= Resources.Load( "Levels/Opera/Textures/auditorium_full" ) as Texture2D;
			BattleScene.m_auditorium_empty		= Resources.Load( "Levels/Opera/Textures/auditorium_empty" ) as Texture2D;
			BattleScene.m_auditorium_full_phantom= Resources.Load( "Levels/Opera/Textures/auditorium_full_phantom" ) as Texture2D;
			BattleScene.m_auditorium_empty_phantom=Resources.Load( "Levels/Opera/Textures/auditorium_empty_phantom" ) as Texture2D;
			BattleScene.m_stage_original_dark	= Resources.Load( "Levels/Opera/Textures/stage_original_dark" ) as Texture2D;
			BattleScene.m_stage_original_light	= Resources.Load( "Levels/Opera/Textures/stage_original_light" ) as Texture2D;
			BattleScene.m_stage_phantom_dark	= Resources.Load( "Levels/Opera/Textures/stage_phantom_dark" ) as Texture2D;
			BattleScene.m_stage_phantom_light	= Resources.Load( "Levels/Opera/Textures/stage_phantom_light" ) as Texture2D;
			BattleScene.m_stage_fatlady_dark	= Resources.Load( "Levels/Opera/Textures/stage_fatlady_dark" ) as Texture2D;
			BattleScene.m_stage_fatlady_light	= Resources.Load( "Levels/Opera/Textures/stage_fatlady_light" ) as Texture2D;
			
			// Stage textures come in dark and light pairs, one pair per stage look; the icy pair
			// is read from files named penguin.
			BattleScene.stage_royalrumble_dark		= Resources.Load( "Levels/Opera/Textures/stage_RoyalRumble_dark" ) as Texture2D;
			BattleScene.stage_royalrumble_light		= Resources.Load( "Levels/Opera/Textures/stage_RoyalRumble_light" ) as Texture2D;
			BattleScene.stage_powerups_dark			= Resources.Load( "Levels/Opera/Textures/stage_powerups_dark" ) as Texture2D;
			BattleScene.stage_powerups_light		= Resources.Load( "Levels/Opera/Textures/stage_powerups_light" ) as Texture2D;
			BattleScene.stage_lastmanstanding_dark	= Resources.Load( "Levels/Opera/Textures/stage_lastmanstanding_dark" ) as Texture2D;
			BattleScene.stage_lastmanstanding_light	= Resources.Load( "Levels/Opera/Textures/stage_lastmanstanding_light" ) as Texture2D;
			BattleScene.stage_icy_dark				= Resources.Load( "Levels/Opera/Textures/stage_penguin_dark" ) as Texture2D;
			BattleScene.stage_icy_light				= Resources.Load( "Levels/Opera/Textures/stage_penguin_light" ) as Texture2D;
		}
		else
		{
			// Low-end path: only the player prefab and two stage textures are loaded. The
			// audience, effect, glass crack and auditorium fields are not assigned in this branch,
			// so they keep whatever value they held before, which is null for a static reference
			// field that was never set.
			BattleScene.m_playerCharacterPrefab	= Resources.Load( "Objects/BashCharacter/Tenor-animated-lowend" ) as GameObject;
			
			// Each texture is loaded once into a local and then shared, rather than loaded once
			// per stage field.
			Texture2D original_dark  = Resources.Load( "Levels/Opera/Textures/stage_original_dark-low" ) as Texture2D;
			Texture2D original_light = Resources.Load( "Levels/Opera/Textures/stage_original_light-low" ) as Texture2D;
			
			// All fourteen stage fields end up pointing at just these two objects, so
			// stage_icy_dark and m_stage_phantom_dark, for example, are the same Texture2D as
			// m_stage_original_dark, and every stage look draws with the original stage textures.
			BattleScene.m_stage_original_dark				= original_dark;
			BattleScene.m_stage_original_light				= original_light;
			BattleScene.m_stage_phantom_dark				= original_dark;
			BattleScene.m_stage_phantom_light				= original_light;
			BattleScene.m_stage_fatlady_dark				= original_dark;
			BattleScene.m_stage_fatlady_light				= original_light;
			BattleScene.stage_royalrumble_dark				= original_dark;
			BattleScene.stage_royalrumble_light				= original_light;
			BattleScene.stage_powerups_dark					= original_dark;
			BattleScene.stage_powerups_light				= original_light;
			BattleScene.stage_lastmanstanding_dark			= original_dark;
			BattleScene.stage_lastmanstanding_light			= original_light;
			BattleScene.stage_icy_dark						= original_dark;
			BattleScene.stage_icy_light						= original_light;
		}
		
		// Both branches assign the player prefab, so this runs on either tier; it needs the prefab
		// to have loaded and to carry an Animation component, or it throws here. The change is
		// made on the loaded prefab asset, so copies instantiated from it later inherit the
		// setting, and their animation advances with the normal frame update instead of physics
		// steps.
		BattleScene.m_playerCharacterPrefab.animation.animatePhysics = false;
		
		
		// Sounds
		if( !BattleParams.LOW_END_SOUND)
		{
			// When LOW_END_SOUND is set, none of these music, lady and glass clips, nor the two
			// powerup sounds below, are loaded; their fields keep earlier values. The clips loaded
			// by loadCommonAudio are present either way.
			BattleScene.m_sound_title_music					= Resources.Load( "Sounds/titlemusic" ) as AudioClip;
			BattleScene.m_sound_music1						= Resources.Load( "Sounds/music1" ) as AudioClip;
			BattleScene.m_sound_audienceMurmur				= Resources.Load( "Sounds/audience_murmur" ) as AudioClip;
			BattleScene.m_sound_orchestraTuning				= Resources.Load( "Sounds/orchestra_tuning" ) as AudioClip;
			BattleScene.m_sound_music4						= Resources.Load( "Sounds/music4" ) as AudioClip;
			BattleScene.m_sound_music3						= Resources.Load( "Sounds/music3" ) as AudioClip;
			BattleScene.music_WilhelmTell					= Resources.Load( "Sounds/music_WilhelmTell" ) as AudioClip;
			BattleScene.music_LastManStanding					= Resources.Load( "Sounds/music5_largo_al_factotum" ) as AudioClip;
			BattleScene.lady_pushed1						= Resources.Load( "Sounds/lady_pushed1" ) as AudioClip;
			BattleScene.lady_falling1							= Resources.Load( "Sounds/lady_out1" ) as AudioClip;
			BattleScene.lady_entry_smash					= Resources.Load( "Sounds/lady_touchdown" ) as AudioClip;
			BattleScene.glass_crack							= Resources.Load( "Sounds/glass_crack2" ) as AudioClip;
			
			// These two fields belong to BigGuyEffect and SmallGuyEffect rather than BattleScene,
			// so the sound flag also decides whether those two static fields are filled.
			BigGuyEffect.soundGrow							= Resources.Load( "Sounds/powerup_grow" ) as AudioClip;
			SmallGuyEffect.soundShrink						= Resources.Load( "Sounds/powerup_shrink" ) as AudioClip;
		}
		
		
		// The three helpers run on both tiers and after the branches above. Each writes its own
		// set of BattleScene fields, none of which the branches touch, so their order among
		// themselves does not change the outcome.
		loadCommonPrefabs();
		loadCommonTextures();
		loadCommonAudio();

		// Called last, so the scene's setup runs only after every load above has completed; moving
		// it earlier would let initialize read fields still unset on a first entry.
		m_parent.initialize();
	}//enter
	
	/*****************************************************
		Helper: Loads a number of assets common to several
		game modes into memory
	*/
	private void loadCommonPrefabs()
	{
		// Loaded on both tiers; unlike the player character prefab, none of these has a low-end
		// variant.
		BattleScene.m_fatladyCharacterPrefab	= Resources.Load( "Objects/BashCharacter/FatLady-animated" ) as GameObject;
		BattleScene.m_fatladyBalconyPrefab		= Resources.Load( "Levels/Opera/BalconyProp" ) as GameObject;
		
		// Player Models
		BattleScene.m_helmet_equip				= Resources.Load( "Objects/BashCharacter/helmet" ) as GameObject;
		
		BattleScene.m_spotlightPrefab			= Resources.Load( "Levels/Opera/Spotlight" ) as GameObject;
		BattleScene.m_spotlightConePrefab		= Resources.Load( "Levels/Opera/SpotlightCone" ) as GameObject;
		
		// The main load
		BattleScene.m_stagePrefab				= Resources.Load( "Levels/Opera/Stage" ) as GameObject;
		BattleScene.m_moonPrefab				= Resources.Load( "Levels/Opera/Sun" ) as GameObject;
		BattleScene.m_starPrefab				= Resources.Load( "Levels/Opera/Star" ) as GameObject;
		// This call passes a type, so Resources.Load looks only for a GameObject at this path,
		// whereas the other calls take whatever asset is found there and rely on the cast.
		BattleScene.m_phantomPrefab				= Resources.Load( "Levels/Opera/phantom", typeof( GameObject ) ) as GameObject;

		// Unlike the hurt, glimmer and flash effects, which the low-end branch leaves unset, these
		// two puff effects are loaded on both tiers.
		BattleScene.m_puffEffectPrefab			= Resources.Load( "Effects/Particles/Puff" ) as GameObject;
		BattleScene.m_smallPuffEffectPrefab		= Resources.Load( "Effects/Particles/SmallPuff" ) as GameObject;
	}//loadCommonPrefabs
	
	/*****************************************************
		Helper: Loads a number of assets common to several
		game modes into memory
	*/
	private void loadCommonTextures()
	{
		//**** PLAYERTEXTURE ****//
		BattleScene.m_blue							= Resources.Load( "Objects/BashCharacter/Textures/tenor_diffuse_blue" ) as Texture2D;
		// Together with blue, the tenor gets four diffuse colours: blue, orange, green and red.
		BattleScene.m_orange						= Resources.Load( "Objects/BashCharacter/Textures/tenor_diffuse_orange" ) as Texture2D;
		BattleScene.m_green							= Resources.Load( "Objects/BashCharacter/Textures/tenor_diffuse_green" ) as Texture2D;
		BattleScene.m_red							= Resources.Load( "Objects/BashCharacter/Textures/tenor_diffuse_red" ) as Texture2D;
		
		// The robot brass model uses the same four colours, giving eight colour textures in all.
		BattleScene.m_blue_robot_brass				= Resources.Load( "Objects/BashCharacter/Textures/robot_brass_diffuse_blue" ) as Texture2D;
		BattleScene.m_orange_robot_brass			= Resources.Load( "Objects/BashCharacter/Textures/robot_brass_diffuse_orange" ) as Texture2D;
		BattleScene.m_green_robot_brass				= Resources.Load( "Objects/BashCharacter/Textures/robot_brass_diffuse_green" ) as Texture2D;
		BattleScene.m_red_robot_brass				= Resources.Load( "Objects/BashCharacter/Textures/robot_brass_diffuse_red" ) as Texture2D;
		
	}//loadCommonTextures
	
	/*****************************************************
		Helper: Loads a number of assets common to several
		game modes into memory
	*/
	private void loadCommonAudio()
	{
		// Fills three kinds of target: single clip fields and fixed-size clip arrays, which are
		// replaced on each call, and shared lists, which are appended to.
		BattleScene.lady_sing_stage1		= Resources.Load( "Sounds/lady_sing_stage1" ) as AudioClip;
		BattleScene.lady_entry_falling		= Resources.Load( "Sounds/lady_dropin6" ) as AudioClip;
		
		BattleScene.m_sound_intro				= Resources.Load( "Sounds/intro" ) as AudioClip;
		BattleScene.m_sound_music1_outro_long	= Resources.Load( "Sounds/music1_outro_long" ) as AudioClip;
		BattleScene.m_sound_music1_outro_short	= Resources.Load( "Sounds/music1_outro_short" ) as AudioClip;
		// The music3 and music4 outros reuse the music1 clip objects, so all six outro fields
		// refer to just two AudioClips, and anything done to one of them is seen through the
		// others.
		BattleScene.m_sound_music3_outro_long	= BattleScene.m_sound_music1_outro_long;
		BattleScene.m_sound_music3_outro_short	= BattleScene.m_sound_music1_outro_short;
		BattleScene.m_sound_music4_outro_long	= BattleScene.m_sound_music1_outro_long;
		BattleScene.m_sound_music4_outro_short	= BattleScene.m_sound_music1_outro_short;
		BattleScene.m_sound_outroCount1			= Resources.Load( "Sounds/outro_count1" ) as AudioClip;
		BattleScene.m_sound_outroCount2			= Resources.Load( "Sounds/outro_count2" ) as AudioClip;
		BattleScene.m_sound_outroCount3			= Resources.Load( "Sounds/outro_count3" ) as AudioClip;
		BattleScene.m_sound_playerJoin1			= Resources.Load( "Sounds/player_join1" ) as AudioClip;
		BattleScene.m_sound_playerJoin2			= Resources.Load( "Sounds/player_join2" ) as AudioClip;
		BattleScene.m_sound_playerLeave			= Resources.Load( "Sounds/player_leave" ) as AudioClip;

		BattleScene.m_sound_wilhelmScream		= Resources.Load( "Sounds/WilhelmScream" ) as AudioClip;

		BattleScene.m_sound_tenor_disappear1	= Resources.Load( "Sounds/tenor_disappear1" ) as AudioClip;
		BattleScene.m_sound_tenor_disappear2	= Resources.Load( "Sounds/tenor_disappear2" ) as AudioClip;

		// Each chant set is a new four-slot array indexed 0 to 3, with slot n holding chant n+1. A
		// fresh array replaces any array from an earlier entry rather than adding to it. The
		// plain, high, low and robot brass sets share this layout, so an index in 0 to 3 is valid
		// on any of them.
		BattleScene.m_sound_music1_chants		= new AudioClip[4];
		BattleScene.m_sound_music1_chants[0]	= Resources.Load( "Sounds/music1_chant1" ) as AudioClip;
		BattleScene.m_sound_music1_chants[1]	= Resources.Load( "Sounds/music1_chant2" ) as AudioClip;
		BattleScene.m_sound_music1_chants[2]	= Resources.Load( "Sounds/music1_chant3" ) as AudioClip;
		BattleScene.m_sound_music1_chants[3]	= Resources.Load( "Sounds/music1_chant4" ) as AudioClip;
		
		BattleScene.m_sound_music1_chants_high		= new AudioClip[4];
		BattleScene.m_sound_music1_chants_high[0]	= Resources.Load( "Sounds/music1_chant1_high" ) as AudioClip;
		BattleScene.m_sound_music1_chants_high[1]	= Resources.Load( "Sounds/music1_chant2_high" ) as AudioClip;
		BattleScene.m_sound_music1_chants_high[2]	= Resources.Load( "Sounds/music1_chant3_high" ) as AudioClip;
		BattleScene.m_sound_music1_chants_high[3]	= Resources.Load( "Sounds/music1_chant4_high" ) as AudioClip;
		
		BattleScene.m_sound_music1_chants_low		= new AudioClip[4];
		BattleScene.m_sound_music1_chants_low[0]	= Resources.Load( "Sounds/music1_chant1_low" ) as AudioClip;
		BattleScene.m_sound_music1_chants_low[1]	= Resources.Load( "Sounds/music1_chant2_low" ) as AudioClip;
		BattleScene.m_sound_music1_chants_low[2]	= Resources.Load( "Sounds/music1_chant3_low" ) as AudioClip;
		BattleScene.m_sound_music1_chants_low[3]	= Resources.Load( "Sounds/music1_chant4_low" ) as AudioClip;
		
		BattleScene.m_sound_music1_chants_robot_brass		= new AudioClip[4];
		BattleScene.m_sound_music1_chants_robot_brass[0]	= Resources.Load( "Sounds/music1_chant1_robot_brass" ) as AudioClip;
		BattleScene.m_sound_music1_chants_robot_brass[1]	= Resources.Load( "Sounds/music1_chant2_robot_brass" ) as AudioClip;
		BattleScene.m_sound_music1_chants_robot_brass[2]	= Resources.Load( "Sounds/music1_chant3_robot_brass" ) as AudioClip;
		BattleScene.m_sound_music1_chants_robot_brass[3]	= Resources.Load( "Sounds/music1_chant4_robot_brass" ) as AudioClip;
		
		BattleScene.m_sound_music1_chants_robot_brass_high		= new AudioClip[4];
		BattleScene.m_sound_music1_chants_robot_brass_high[0]	= Resources.Load( "Sounds/music1_chant1_robot_brass_high" ) as AudioClip;
		BattleScene.m_sound_music1_chants_robot_brass_high[1]	= Resources.Load( "Sounds/music1_chant2_robot_brass_high" ) as AudioClip;
		BattleScene.m_sound_music1_chants_robot_brass_high[2]	= Resources.Load( "Sounds/music1_chant3_robot_brass_high" ) as AudioClip;
		BattleScene.m_sound_music1_chants_robot_brass_high[3]	= Resources.Load( "Sounds/music1_chant4_robot_brass_high" ) as AudioClip;
		
		BattleScene.m_sound_music1_chants_robot_brass_low		= new AudioClip[4];
		BattleScene.m_sound_music1_chants_robot_brass_low[0]	= Resources.Load( "Sounds/music1_chant1_robot_brass_low" ) as AudioClip;
		BattleScene.m_sound_music1_chants_robot_brass_low[1]	= Resources.Load( "Sounds/music1_chant2_robot_brass_low" ) as AudioClip;
		BattleScene.m_sound_music1_chants_robot_brass_low[2]	= Resources.Load( "Sounds/music1_chant3_robot_brass_low" ) as AudioClip;
		BattleScene.m_sound_music1_chants_robot_brass_low[3]	= Resources.Load( "Sounds/music1_chant4_robot_brass_low" ) as AudioClip;
		
		// Music3 has only a plain and a robot brass chant set, with no high or low variants, still
		// four slots each.
		BattleScene.m_sound_music3_chants		= new AudioClip[4];
		BattleScene.m_sound_music3_chants[0]	= Resources.Load( "Sounds/music3_chant1" ) as AudioClip;
		BattleScene.m_sound_music3_chants[1]	= Resources.Load( "Sounds/music3_chant2" ) as AudioClip;
		BattleScene.m_sound_music3_chants[2]	= Resources.Load( "Sounds/music3_chant3" ) as AudioClip;
		BattleScene.m_sound_music3_chants[3]	= Resources.Load( "Sounds/music3_chant4" ) as AudioClip;
		
		BattleScene.m_sound_music3_chants_robot_brass		= new AudioClip[4];
		BattleScene.m_sound_music3_chants_robot_brass[0]	= Resources.Load( "Sounds/music3_chant1_robot_brass" ) as AudioClip;
		BattleScene.m_sound_music3_chants_robot_brass[1]	= Resources.Load( "Sounds/music3_chant2_robot_brass" ) as AudioClip;
		BattleScene.m_sound_music3_chants_robot_brass[2]	= Resources.Load( "Sounds/music3_chant3_robot_brass" ) as AudioClip;
		BattleScene.m_sound_music3_chants_robot_brass[3]	= Resources.Load( "Sounds/music3_chant4_robot_brass" ) as AudioClip;
		
		BattleScene.m_sound_phantom_laugh_short1	= Resources.Load( "Sounds/phantom_laugh_short1" ) as AudioClip;
		BattleScene.m_sound_phantom_laugh_short2	= Resources.Load( "Sounds/phantom_laugh_short2" ) as AudioClip;
		BattleScene.m_sound_phantom_laugh_short3	= Resources.Load( "Sounds/phantom_laugh_short3" ) as AudioClip;
		BattleScene.m_sound_laugh1					= Resources.Load( "Sounds/phantom_laugh1" ) as AudioClip;
		BattleScene.m_sound_laugh2					= Resources.Load( "Sounds/phantom_laugh2" ) as AudioClip;
		BattleScene.m_sound_laugh3					= Resources.Load( "Sounds/phantom_laugh3" ) as AudioClip;
		BattleScene.m_sound_laugh4					= Resources.Load( "Sounds/phantom_laugh4" ) as AudioClip;
		
		// This set has three slots, 0 to 2, one fewer than the other clip arrays, so a four-slot
		// index range does not fit it.
		BattleScene.m_sound_ahem				= new AudioClip[3];
		BattleScene.m_sound_ahem[0]				= Resources.Load( "Sounds/ahem1" ) as AudioClip;
		BattleScene.m_sound_ahem[1]				= Resources.Load( "Sounds/ahem2" ) as AudioClip;
		BattleScene.m_sound_ahem[2]				= Resources.Load( "Sounds/ahem3" ) as AudioClip;
		
		// The spotlight, crown and ending signatures each come as a pair of four-slot arrays, one
		// plain and one for the robot brass model, filled in matching order so slot n pairs with
		// slot n in its counterpart.
		BattleScene.m_sound_spot_signature		= new AudioClip[4];
		BattleScene.m_sound_spot_signature[0]	= Resources.Load( "Sounds/spotlight_signature1" ) as AudioClip;
		BattleScene.m_sound_spot_signature[1]	= Resources.Load( "Sounds/spotlight_signature2" ) as AudioClip;
		BattleScene.m_sound_spot_signature[2]	= Resources.Load( "Sounds/spotlight_signature3" ) as AudioClip;
		BattleScene.m_sound_spot_signature[3]	= Resources.Load( "Sounds/spotlight_signature4" ) as AudioClip;
		
		BattleScene.m_sound_spot_signature_robot_brass		= new AudioClip[4];
		BattleScene.m_sound_spot_signature_robot_brass[0]	= Resources.Load( "Sounds/spotlight_signature1_brass" ) as AudioClip;
		BattleScene.m_sound_spot_signature_robot_brass[1]	= Resources.Load( "Sounds/spotlight_signature2_brass" ) as AudioClip;
		BattleScene.m_sound_spot_signature_robot_brass[2]	= Resources.Load( "Sounds/spotlight_signature3_brass" ) as AudioClip;
		BattleScene.m_sound_spot_signature_robot_brass[3]	= Resources.Load( "Sounds/spotlight_signature4_brass" ) as AudioClip;
		
		BattleScene.m_sound_actStart1			= Resources.Load( "Sounds/act_start1" ) as AudioClip;
		BattleScene.m_sound_actStart2			= Resources.Load( "Sounds/act_start2" ) as AudioClip;
		BattleScene.m_sound_actStart3			= Resources.Load( "Sounds/act_start3" ) as AudioClip;
		BattleScene.m_sound_gui1					= Resources.Load( "Sounds/gui1" ) as AudioClip;
		BattleScene.m_sound_gui2					= Resources.Load( "Sounds/gui2" ) as AudioClip;
		// Crown signatures use the same four-slot plain and robot brass pairing as the spotlight
		// ones above.
		BattleScene.m_sound_crown_signature		= new AudioClip[4];
		BattleScene.m_sound_crown_signature[0]	= Resources.Load( "Sounds/crown_signature1" ) as AudioClip;
		BattleScene.m_sound_crown_signature[1]	= Resources.Load( "Sounds/crown_signature2" ) as AudioClip;
		BattleScene.m_sound_crown_signature[2]	= Resources.Load( "Sounds/crown_signature3" ) as AudioClip;
		BattleScene.m_sound_crown_signature[3]	= Resources.Load( "Sounds/crown_signature4" ) as AudioClip;
		
		BattleScene.m_sound_crown_signature_robot_brass			= new AudioClip[4];
		BattleScene.m_sound_crown_signature_robot_brass[0]	= Resources.Load( "Sounds/crown_signature1_robot_brass" ) as AudioClip;
		BattleScene.m_sound_crown_signature_robot_brass[1]	= Resources.Load( "Sounds/crown_signature2_robot_brass" ) as AudioClip;
		BattleScene.m_sound_crown_signature_robot_brass[2]	= Resources.Load( "Sounds/crown_signature3_robot_brass" ) as AudioClip;
		BattleScene.m_sound_crown_signature_robot_brass[3]	= Resources.Load( "Sounds/crown_signature4_robot_brass" ) as AudioClip;
		
		// Ending signatures follow the same pairing; each slot n again holds clip n+1.
		BattleScene.m_sound_ending_signature	= new AudioClip[4];
		BattleScene.m_sound_ending_signature[0]	= Resources.Load( "Sounds/ending_signature1" ) as AudioClip;
		BattleScene.m_sound_ending_signature[1]	= Resources.Load( "Sounds/ending_signature2" ) as AudioClip;
		BattleScene.m_sound_ending_signature[2]	= Resources.Load( "Sounds/ending_signature3" ) as AudioClip;
		BattleScene.m_sound_ending_signature[3]	= Resources.Load( "Sounds/ending_signature4" ) as AudioClip;	
		
		BattleScene.m_sound_ending_signature_robot_brass		= new AudioClip[4];
		BattleScene.m_sound_ending_signature_robot_brass[0]	= Resources.Load( "Sounds/ending_signature1_robot_brass" ) as AudioClip;
		BattleScene.m_sound_ending_signature_robot_brass[1]	= Resources.Load( "Sounds/ending_signature2_robot_brass" ) as AudioClip;
		BattleScene.m_sound_ending_signature_robot_brass[2]	= Resources.Load( "Sounds/ending_signature3_robot_brass" ) as AudioClip;
		BattleScene.m_sound_ending_signature_robot_brass[3]	= Resources.Load( "Sounds/ending_signature4_robot_brass" ) as AudioClip;
		
		BattleScene.m_sound_spotlight_on				= Resources.Load( "Sounds/spotlight_on" ) as AudioClip;
		BattleScene.m_sound_spotlight_flicker			= Resources.Load( "Sounds/spotlight_flicker" ) as AudioClip;
		BattleScene.m_sound_tenor_puff					= Resources.Load( "Sounds/tenor_puff" ) as AudioClip;
		// Three timer-end variants are loaded side by side: default, santa and sumo.
		BattleScene.m_sound_timer_end_default			= Resources.Load( "Sounds/timer_end" ) as AudioClip;
		BattleScene.m_sound_timer_end_santa				= Resources.Load( "Sounds/timer_end_santa" ) as AudioClip;
		BattleScene.m_sound_timer_end_sumo				= Resources.Load( "Sounds/timer_end_sumo" ) as AudioClip;
		// The active timer-end field starts as the default clip; the santa and sumo clips are only
		// loaded here, and this method never points the active field at them.
		BattleScene.m_sound_timer_end					= BattleScene.m_sound_timer_end_default;
		BattleScene.m_sound_timer_alarm					= Resources.Load( "Sounds/timer_alarm_10s" ) as AudioClip;
		BattleScene.m_sound_timer_alarm2				= Resources.Load( "Sounds/timer_alarm_20s" ) as AudioClip;
		BattleScene.m_sound_timer_count					= Resources.Load( "Sounds/timer_count" ) as AudioClip;
		
		// The audience
		BattleScene.m_sound_m_audiences.Add( Resources.Load( "Sounds/audience_pushed_off_stage1" ) as AudioClip );
		// Add appends to a list that must already exist, since this method never creates or clears
		// it. Each further entry into this state therefore adds five more clips, the two
		// pushed-off clips followed by the three fall-off clips.
		BattleScene.m_sound_m_audiences.Add( Resources.Load( "Sounds/audience_pushed_off_stage2" ) as AudioClip );
		BattleScene.m_sound_m_audiences.Add( Resources.Load( "Sounds/audience_fall_off_stage1" ) as AudioClip );
		BattleScene.m_sound_m_audiences.Add( Resources.Load( "Sounds/audience_fall_off_stage2" ) as AudioClip );
		BattleScene.m_sound_m_audiences.Add( Resources.Load( "Sounds/audience_fall_off_stage3" ) as AudioClip );
		
		// The collisions
		ArrayList m_tempArrayList1	= new ArrayList();
		// Collision sounds are grouped: five lists of four variants each, numbered 1 to 5, with a
		// to d as the variants within a group.
		m_tempArrayList1.Add( Resources.Load( "Sounds/collision1a" ) as AudioClip );
		m_tempArrayList1.Add( Resources.Load( "Sounds/collision1b" ) as AudioClip );
		m_tempArrayList1.Add( Resources.Load( "Sounds/collision1c" ) as AudioClip );
		m_tempArrayList1.Add( Resources.Load( "Sounds/collision1d" ) as AudioClip );
		
		ArrayList m_tempArrayList2	= new ArrayList();
		m_tempArrayList2.Add( Resources.Load( "Sounds/collision2a" ) as AudioClip );
		m_tempArrayList2.Add( Resources.Load( "Sounds/collision2b" ) as AudioClip );
		m_tempArrayList2.Add( Resources.Load( "Sounds/collision2c" ) as AudioClip );
		m_tempArrayList2.Add( Resources.Load( "Sounds/collision2d" ) as AudioClip );
		
		ArrayList m_tempArrayList3	= new ArrayList();
		m_tempArrayList3.Add( Resources.Load( "Sounds/collision3a" ) as AudioClip );
		m_tempArrayList3.Add( Resources.Load( "Sounds/collision3b" ) as AudioClip );
		m_tempArrayList3.Add( Resources.Load( "Sounds/collision3c" ) as AudioClip );
		m_tempArrayList3.Add( Resources.Load( "Sounds/collision3d" ) as AudioClip );
		
		ArrayList m_tempArrayList4	= new ArrayList();
		m_tempArrayList4.Add( Resources.Load( "Sounds/collision4a" ) as AudioClip );
		m_tempArrayList4.Add( Resources.Load( "Sounds/collision4b" ) as AudioClip );
		m_tempArrayList4.Add( Resources.Load( "Sounds/collision4c" ) as AudioClip );
		m_tempArrayList4.Add( Resources.Load( "Sounds/collision4d" ) as AudioClip );
		
		ArrayList m_tempArrayList5	= new ArrayList();
		m_tempArrayList5.Add( Resources.Load( "Sounds/collision5a" ) as AudioClip );
		m_tempArrayList5.Add( Resources.Load( "Sounds/collision5b" ) as AudioClip );
		m_tempArrayList5.Add( Resources.Load( "Sounds/collision5c" ) as AudioClip );
		m_tempArrayList5.Add( Resources.Load( "Sounds/collision5d" ) as AudioClip );
		
		// Outer list position 0 holds group 1 through position 4 holding group 5, so index i
		// selects group i+1. Like the audience list, these outer lists are appended to and never
		// cleared here.
		BattleScene.m_sound_m_collisions.Add( m_tempArrayList1 );
		BattleScene.m_sound_m_collisions.Add( m_tempArrayList2 );
		BattleScene.m_sound_m_collisions.Add( m_tempArrayList3 );
		BattleScene.m_sound_m_collisions.Add( m_tempArrayList4 );
		BattleScene.m_sound_m_collisions.Add( m_tempArrayList5 );
		
		
		
		// Santa replacements exist only for groups 3 and 5; the other santa groups reuse the
		// default lists.
		ArrayList m_tempArrayList3_santa	= new ArrayList();
		m_tempArrayList3_santa.Add( Resources.Load( "Sounds/collision3a_santa" ) as AudioClip );
		m_tempArrayList3_santa.Add( Resources.Load( "Sounds/collision3b_santa" ) as AudioClip );
		m_tempArrayList3_santa.Add( Resources.Load( "Sounds/collision3c_santa" ) as AudioClip );
		m_tempArrayList3_santa.Add( Resources.Load( "Sounds/collision3d_santa" ) as AudioClip );
		
		ArrayList m_tempArrayList5_santa	= new ArrayList();
		m_tempArrayList5_santa.Add( Resources.Load( "Sounds/collision5a_santa" ) as AudioClip );
		m_tempArrayList5_santa.Add( Resources.Load( "Sounds/collision5b_santa" ) as AudioClip );
		m_tempArrayList5_santa.Add( Resources.Load( "Sounds/collision5c_santa" ) as AudioClip );
		m_tempArrayList5_santa.Add( Resources.Load( "Sounds/collision5d_santa" ) as AudioClip );
		
		// Positions 0, 1 and 3 hold the very same ArrayList objects as the default set, while
		// positions 2 and 4 hold the santa lists. For example, index 2 picks collision3a_santa to
		// collision3d_santa, but index 0 picks collision1a to collision1d, just as in the default
		// set.
		BattleScene.m_sound_m_collisions_santa.Add( m_tempArrayList1 );
		BattleScene.m_sound_m_collisions_santa.Add( m_tempArrayList2 );
		BattleScene.m_sound_m_collisions_santa.Add( m_tempArrayList3_santa );
		BattleScene.m_sound_m_collisions_santa.Add( m_tempArrayList4 );
		BattleScene.m_sound_m_collisions_santa.Add( m_tempArrayList5_santa );
		
		
		
		// Penguin replaces only group 5.
		ArrayList m_tempArrayList5_penguin	= new ArrayList();
		m_tempArrayList5_penguin.Add( Resources.Load( "Sounds/collision5a_penguin" ) as AudioClip );
		m_tempArrayList5_penguin.Add( Resources.Load( "Sounds/collision5b_penguin" ) as AudioClip );
		m_tempArrayList5_penguin.Add( Resources.Load( "Sounds/collision5c_penguin" ) as AudioClip );
		m_tempArrayList5_penguin.Add( Resources.Load( "Sounds/collision5d_penguin" ) as AudioClip );
		
		// Only position 4 differs from the default set; positions 0 to 3 share the default list
		// objects, so a change to one of those inner lists would show in every set that holds it.
		BattleScene.m_sound_m_collisions_penguin.Add( m_tempArrayList1 );
		BattleScene.m_sound_m_collisions_penguin.Add( m_tempArrayList2 );
		BattleScene.m_sound_m_collisions_penguin.Add( m_tempArrayList3 );
		BattleScene.m_sound_m_collisions_penguin.Add( m_tempArrayList4 );
		BattleScene.m_sound_m_collisions_penguin.Add( m_tempArrayList5_penguin );
		
		
		
		
		// Sumo, like santa, replaces groups 3 and 5.
		ArrayList m_tempArrayList3_sumo	= new ArrayList();
		m_tempArrayList3_sumo.Add( Resources.Load( "Sounds/collision3a_sumo" ) as AudioClip );
		m_tempArrayList3_sumo.Add( Resources.Load( "Sounds/collision3b_sumo" ) as AudioClip );
		m_tempArrayList3_sumo.Add( Resources.Load( "Sounds/collision3c_sumo" ) as AudioClip );
		m_tempArrayList3_sumo.Add( Resources.Load( "Sounds/collision3d_sumo" ) as AudioClip );
		
		ArrayList m_tempArrayList5_sumo	= new ArrayList();
		m_tempArrayList5_sumo.Add( Resources.Load( "Sounds/collision5a_sumo" ) as AudioClip );
		m_tempArrayList5_sumo.Add( Resources.Load( "Sounds/collision5b_sumo" ) as AudioClip );
		m_tempArrayList5_sumo.Add( Resources.Load( "Sounds/collision5c_sumo" ) as AudioClip );
		m_tempArrayList5_sumo.Add( Resources.Load( "Sounds/collision5d_sumo" ) as AudioClip );
		
		// Positions 2 and 4 hold the sumo lists; 0, 1 and 3 reuse the default lists.
		BattleScene.m_sound_m_collisions_sumo.Add( m_tempArrayList1 );
		BattleScene.m_sound_m_collisions_sumo.Add( m_tempArrayList2 );
		BattleScene.m_sound_m_collisions_sumo.Add( m_tempArrayList3_sumo );
		BattleScene.m_sound_m_collisions_sumo.Add( m_tempArrayList4 );
		BattleScene.m_sound_m_collisions_sumo.Add( m_tempArrayList5_sumo );
		
		// Football has no replacements: it holds the same five list objects as the default set, in
		// the same order, so index i gives the same clips in both.
		BattleScene.m_sound_m_collisions_football.Add( m_tempArrayList1 );
		BattleScene.m_sound_m_collisions_football.Add( m_tempArrayList2 );
		BattleScene.m_sound_m_collisions_football.Add( m_tempArrayList3 );
		BattleScene.m_sound_m_collisions_football.Add( m_tempArrayList4 );
		BattleScene.m_sound_m_collisions_football.Add( m_tempArrayList5 );
	}//loadCommonAudio

	/*****************************************************
		Called every frame that we are in this state
	*/
	public void execute ()
	{
	}//execute ()
	
	/*****************************************************
		This method is to be called when the state is left
	*/
	public void exit ()
	{
	}//exit ()
}//BattleLoadState
