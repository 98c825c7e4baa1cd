/*
 * Adds a fixed set of AudioSource components to the parent Main's GameObject and exposes them
 * through static helpers, so all static fields stay null until initialize has run once. Named
 * channels such as "music1" or "effect3" are resolved by exact string comparison to static fields.
 * One-shot effects go to a pool of twelve sources and take the first idle one. chantChannels
 * reuses effect channels 1 to 4 rather than owning sources, and playCollisionSound chooses a clip
 * list from BattleScene by the current mutator and steps through it with a shared counter.
 */
using System.Collections;
using UnityEngine;

public class AudioManager {
	
	public static AudioSource m_music_channel_1, m_music_channel_2;
	public static AudioSource m_effect_channel_1, m_effect_channel_2, m_effect_channel_3, m_effect_channel_4, m_effect_channel_5, m_effect_channel_6;
	/// <summary>
	/// Holds the same four sources as effect1 to effect4, so a chant played here and a call for
	/// those names act on one and the same source.
	/// </summary>
	public static AudioSource[] chantChannels;

	/// <summary>
	/// Four sources of their own, created in initialize, separate from the named effect channels.
	/// </summary>
	public static AudioSource[] chantChannelsHigh;
	public static AudioSource[] chantChannelsLow;

	/// <summary>
	/// Main whose GameObject receives every AudioSource; kept so initialize can reach it.
	/// </summary>
	private Main p_parent;
	/// <summary>
	/// Pool read by playEffect and playEffectWithPitch; it is static, so each initialize call adds
	/// twelve more sources to it, and entries are cast back from object when read.
	/// </summary>
	private static ArrayList m_effectChannels = new ArrayList();
	
	//////////////////////////////////////////////
	#region construct / initialize
	//////////////////////////////////////////////
	
	public AudioManager(Main _parent) {
		// Only stores the parent; no sources exist until initialize is called.
		p_parent = _parent;
	}
	
	public void initialize() {
		// All sources go on the parent's GameObject and are removed together with it.
		m_music_channel_1 = p_parent.gameObject.AddComponent<AudioSource>();
		m_music_channel_2 = p_parent.gameObject.AddComponent<AudioSource>();

		m_effect_channel_1 = p_parent.gameObject.AddComponent<AudioSource>();
		m_effect_channel_2 = p_parent.gameObject.AddComponent<AudioSource>();
		m_effect_channel_3 = p_parent.gameObject.AddComponent<AudioSource>();
		m_effect_channel_4 = p_parent.gameObject.AddComponent<AudioSource>();	
		m_effect_channel_5 = p_parent.gameObject.AddComponent<AudioSource>();
		m_effect_channel_6 = p_parent.gameObject.AddComponent<AudioSource>();

		// No new sources here: the chant array points at effect channels 1 to 4 created just
		// above.
		chantChannels = new AudioSource[4];
		chantChannels[0] = m_effect_channel_1;
		chantChannels[1] = m_effect_channel_2;
		chantChannels[2] = m_effect_channel_3;
		chantChannels[3] = m_effect_channel_4;

		chantChannelsHigh = new AudioSource[4];
		chantChannelsHigh[0] = p_parent.gameObject.AddComponent<AudioSource>();
		chantChannelsHigh[1] = p_parent.gameObject.AddComponent<AudioSource>();
		chantChannelsHigh[2] = p_parent.gameObject.AddComponent<AudioSource>();
		chantChannelsHigh[3] = p_parent.gameObject.AddComponent<AudioSource>();
		
		chantChannelsLow = new AudioSource[4];
		chantChannelsLow[0] = p_parent.gameObject.AddComponent<AudioSource>();
		chantChannelsLow[1] = p_parent.gameObject.AddComponent<AudioSource>();
		chantChannelsLow[2] = p_parent.gameObject.AddComponent<AudioSource>();
		chantChannelsLow[3] = p_parent.gameObject.AddComponent<AudioSource>();

		// Twelve pool sources, so at most twelve pooled one-shots can sound at once.
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());				
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());		
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());	
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());	
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());			
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());		
		m_effectChannels.Add(p_parent.gameObject.AddComponent<AudioSource>());
		
		// Keeps these sources from starting on their own, so they only sound when a play method
		// calls Play.
		m_music_channel_1.playOnAwake = false;
		m_effect_channel_1.playOnAwake = false;
		m_effect_channel_2.playOnAwake = false;
		m_effect_channel_3.playOnAwake = false;
		m_effect_channel_4.playOnAwake = false;

		chantChannelsHigh[0].playOnAwake = false;
		chantChannelsHigh[1].playOnAwake = false;
		chantChannelsHigh[2].playOnAwake = false;
		chantChannelsHigh[3].playOnAwake = false;

		chantChannelsLow[0].playOnAwake = false;
		chantChannelsLow[1].playOnAwake = false;
		chantChannelsLow[2].playOnAwake = false;
		chantChannelsLow[3].playOnAwake = false;
	}
	
	#endregion

	//////////////////////////////////////////////
	#region basic audio functions
	//////////////////////////////////////////////

	public static void stop(string _channel) {
		AudioSource targetChannel = new AudioSource();
		
		// Names are matched exactly and case-sensitively; "Music1" or "chant1" matches none of
		// these branches.
		if(_channel == "music1") {
			targetChannel = m_music_channel_1;
		} else if(_channel == "music2") {
			targetChannel = m_music_channel_2;			
		} else if(_channel == "effect1") {
			targetChannel = m_effect_channel_1;			
		} else if(_channel == "effect2") {
			targetChannel = m_effect_channel_2;						
		} else if(_channel == "effect3") {
			targetChannel = m_effect_channel_3;			
		} else if(_channel == "effect4") {
			targetChannel = m_effect_channel_4;			
		} else if(_channel == "effect5") {
			targetChannel = m_effect_channel_5;			
		} else if(_channel == "effect6") {
			targetChannel = m_effect_channel_6;			
		}		
		
		// Delegates so the null check and clip clearing live in one place.
		AudioManager.stop(targetChannel);
	}
	
	/// <summary>
	/// Does nothing for a null source; otherwise stops playback and clears the clip so the source
	/// no longer references it.
	/// </summary>
	public static void stop(AudioSource _source) {
		if(_source != null) {
			_source.Stop();
			_source.clip = null;
		}
		
	}
	
	/// <summary>
	/// Same name table as stop, but a paused source keeps its clip and playback position.
	/// </summary>
	public static void pause(string _channel) {
		AudioSource targetChannel = new AudioSource();
		
		if(_channel == "music1") {
			targetChannel = m_music_channel_1;
		} else if(_channel == "music2") {
			targetChannel = m_music_channel_2;			
		} else if(_channel == "effect1") {
			targetChannel = m_effect_channel_1;			
		} else if(_channel == "effect2") {
			targetChannel = m_effect_channel_2;						
		} else if(_channel == "effect3") {
			targetChannel = m_effect_channel_3;			
		} else if(_channel == "effect4") {
			targetChannel = m_effect_channel_4;			
		} else if(_channel == "effect5") {
			targetChannel = m_effect_channel_5;			
		} else if(_channel == "effect6") {
			targetChannel = m_effect_channel_6;			
		}		
		
		if(targetChannel != null) {
			targetChannel.Pause();
		}
	}	
	
	/// <summary>
	/// Volume defaults to 1 (full); the name is resolved as in stop and the work is done by the
	/// AudioSource overload.
	/// </summary>
	public static void play(string _channel, AudioClip _clip, bool _loop, float _volume = 1) {
		AudioSource targetChannel = new AudioSource();
		
		if(_channel == "music1") {
			targetChannel = m_music_channel_1;
		} else if(_channel == "music2") {
			targetChannel = m_music_channel_2;			
		} else if(_channel == "effect1") {
			targetChannel = m_effect_channel_1;			
		} else if(_channel == "effect2") {
			targetChannel = m_effect_channel_2;						
		} else if(_channel == "effect3") {
			targetChannel = m_effect_channel_3;			
		} else if(_channel == "effect4") {
			targetChannel = m_effect_channel_4;			
		} else if(_channel == "effect5") {
			targetChannel = m_effect_channel_5;			
		} else if(_channel == "effect6") {
			targetChannel = m_effect_channel_6;			
		}		
		
		play(targetChannel, _clip, _loop, _volume);		
	}
	
	/// <summary>
	/// Loop and clip are set before Play so the new clip starts from its beginning with the right
	/// loop mode; volume is written right after Play. A null source is ignored.
	/// </summary>
	public static void play(AudioSource _source, AudioClip _clip, bool _loop, float _volume) {
		if(_source != null) {
			_source.loop = _loop;
			_source.clip = _clip;
			_source.Play();
			_source.volume = _volume;	
		} else {
		}
		
	}
	
	/// <summary>
	/// Takes the first pool source whose isPlaying is false, scanning in creation order, so low
	/// indices are reused first; loop is cleared so the one-shot ends on its own.
	/// </summary>
	public static void playEffectWithPitch(AudioClip _clip, float _pitch) {
		AudioSource targetChannel = new AudioSource();
		
		for(int i=0; i < m_effectChannels.Count; i++) {
			if( !(m_effectChannels[i] as AudioSource).isPlaying) {
				targetChannel = m_effectChannels[i] as AudioSource;
				targetChannel.loop = false;
				break;
			}
		}		
		
		if(targetChannel != null) {
			targetChannel.clip = _clip;
			// Pitch stays on the source after playback, and playEffect resets it to 1 so it does
			// not carry into later plain effects; a pitch of 2 plays the clip an octave higher at
			// double speed.
			targetChannel.pitch = _pitch;
			targetChannel.volume = 1;
			targetChannel.Play();
		}
	}
	
	/// <summary>
	/// Same first-idle pool search as playEffectWithPitch; volume defaults to 1.
	/// </summary>
	public static void playEffect(AudioClip _clip, float _volume = 1) {
		AudioSource targetChannel = new AudioSource();
		
		for(int i=0; i < m_effectChannels.Count; i++) {
			if( !(m_effectChannels[i] as AudioSource).isPlaying) {
				targetChannel = m_effectChannels[i] as AudioSource;
				targetChannel.loop = false;
				break;
			}
		}		
		
		if(targetChannel != null) {
			targetChannel.clip = _clip;
			// Resets pitch because the chosen source may last have played through
			// playEffectWithPitch.
			targetChannel.pitch = 1;
			targetChannel.volume = _volume;
			targetChannel.Play();
		}
	}

	/// <summary>
	/// Resolves the name as in stop and changes only the volume; the current clip keeps playing.
	/// </summary>
	public static void setVolume(string _channel, float _volume) {
		AudioSource targetChannel = new AudioSource();
		
		if(_channel == "music1") {
			targetChannel = m_music_channel_1;
		} else if(_channel == "music2") {
			targetChannel = m_music_channel_2;			
		} else if(_channel == "effect1") {
			targetChannel = m_effect_channel_1;			
		} else if(_channel == "effect2") {
			targetChannel = m_effect_channel_2;						
		} else if(_channel == "effect3") {
			targetChannel = m_effect_channel_3;			
		} else if(_channel == "effect4") {
			targetChannel = m_effect_channel_4;			
		} else if(_channel == "effect5") {
			targetChannel = m_effect_channel_5;			
		} else if(_channel == "effect6") {
			targetChannel = m_effect_channel_6;			
		}		
		
		if(targetChannel != null) {
			targetChannel.volume = _volume;
		}
	}
	
	/// <summary>
	/// Overload for callers holding an AudioSource directly, such as the chant arrays; null is
	/// ignored.
	/// </summary>
	public static void setVolume(AudioSource _source, float _volume) {				
		if(_source != null) {
			_source.volume = _volume;	
		}
	}
	
	/// <summary>
	/// Reads isPlaying straight from the matched field, so initialize must have run; an unknown
	/// name returns false.
	/// </summary>
	public static bool isPlaying(string _channel) {
		if(_channel == "music1") {
			return m_music_channel_1.isPlaying;
		} else if(_channel == "music2") {
			return m_music_channel_2.isPlaying;			
		} else if(_channel == "effect1") {
			return m_effect_channel_1.isPlaying;			
		} else if(_channel == "effect2") {
			return m_effect_channel_2.isPlaying;						
		} else if(_channel == "effect3") {
			return m_effect_channel_3.isPlaying;			
		} else if(_channel == "effect4") {
			return m_effect_channel_4.isPlaying;			
		} else if(_channel == "effect5") {
			return m_effect_channel_5.isPlaying;			
		} else if(_channel == "effect6") {
			return m_effect_channel_6.isPlaying;			
		}			
		return false;
	}
	
	#endregion
	
	//////////////////////////////////////////////
	#region collision sound mashup
	//////////////////////////////////////////////
	public static void playCollisionSound(int _category)
	{
		ArrayList clips;
		// Each mutator table is indexed by _category and must hold an ArrayList of AudioClips at
		// that index; any other mutator uses the default table.
		switch (MutatorManager.currentMutator) {
		case GameModeMutator.Santa:
			clips = BattleScene.m_sound_m_collisions_santa [_category] as ArrayList;
			break;
		case GameModeMutator.Penguin:
			clips = BattleScene.m_sound_m_collisions_penguin [_category] as ArrayList;
			break;
		case GameModeMutator.SumoDash:
			clips = BattleScene.m_sound_m_collisions_sumo [_category] as ArrayList;
			break;
		case GameModeMutator.BounceBowl:
			clips = BattleScene.m_sound_m_collisions_football [_category] as ArrayList;
			break;
		default:
			clips = BattleScene.m_sound_m_collisions [_category] as ArrayList;
			break;
		}

		// The counter is shared across categories and mutators and walks 0, 1, 2, 3: at 3 it plays
		// clips[3], rises to 4 and is reset to 0, so each list needs at least four clips.
		playEffect (clips[BattleScene.m_collisionSoundCounter] as AudioClip);
		BattleScene.m_collisionSoundCounter++;
		if (BattleScene.m_collisionSoundCounter > 3)
			BattleScene.m_collisionSoundCounter = 0;
	}
	#endregion
}
