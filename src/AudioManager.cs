/*
 * Plays named music and sound clips through a fixed pool of ten reusable AudioSources, finding
 * each clip first among inspector clips and otherwise loading it from asset bundles whose use
 * order is tracked so the oldest can be unloaded. Fades, delays, pitch ramps and repeating clock
 * sounds are queued as pooled AudioEvent records that Update advances each frame while not paused.
 * Each play call checks the player's music or sound setting, fetches the clip, claims a source
 * through GetAudioSource and resets it. It then either plays at once or leaves a DelayIn event
 * that calls the same play method again later.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : SingletonDontDestoryUnity<AudioManager>
{
	/// <summary>
	/// Size of the source pool; InitSources creates this many, and GetAudioSource's fallback index
	/// 9 is the last of them.
	/// </summary>
	private const int Max_AudioSources = 10;
	/// <summary>
	/// Eviction threshold for bundle assets in history; eviction only runs once more than this many
	/// are held, so the list can reach 11.
	/// </summary>
	private const int Max_AudioClips = 10;

    /// <summary>
    /// Names passed to the play methods; GetClips matches them against inspector clip names, then
    /// asset names.
    /// </summary>
    public static string Menu_Music = "animalMenu";

    public static string UI_Success = "UI_success";

    public static string UI_Fail = "UI_fail";

    public static string Anim_Shoot = "player_fs_catwalk_3";

    public static string Animal_Bite = "Animal_bite";

    public static string Melee_Use = "Melee_use";

    public static string Animal_Attack = "Animal_attack";

    public static string UI_Time_Up = "UI_timeup";

    public static string Animal_Scope_Open = "Sight_use";

    public static string UI_Weapon_IR = "UI_weapon_IR";

    public static string Animal_Attack_Button = "Animal_attack_button";

    public static string Player_Drink = "Player_drink";

    
    public static string strRocketExplodeGun1HitSound = "Rocket_blast";

    public static string strRocketLaunchGunSound = "Rocket_shot_loop";

    public static string Bgm_Drive_Hunt = "bgm_drivehunt";
    
    public static string Bgm_Animal_Run1 = "bgm_animal_run1";

    public static string Bgm_Animal_Run2 = "bgm_animal_run2";

    public static string Bgm_Get_High = "bgm_gethigh";

    public static string UI_Weapon_Equip = "UI_weapon_equip";

    public static string UI_Weapon_Select = "UI_weapon_select";

    public static string UI_Weapon_Upgrade = "UI_weapon_upgrade";

    public static string UI_Weapon_Purchase = "UI_weapon_purchase";
	
    public static string Bullet_Time = "bullet_time";

    public static string Bullet_Fly = "bullet_fly";

    public static string Bullet_Hit = "Bullet_hit";

    public static string UI_Level_Up = "UI_levelup";

    public static string UI_Pack_Open = "UI_pack_dpen";

    /// <summary>
    /// Clips assigned in the inspector; InitClips indexes them by clip name, and they take
    /// precedence over bundle assets of the same name.
    /// </summary>
    public AudioClip[] AudioSourceArray;
	
	/// <summary>
	/// Set by Pause and cleared by Resume; while set, Update leaves every event untouched, so fades
	/// and delays freeze.
	/// </summary>
	bool isPause = false;
	
	/// <summary>
	/// Bundle assets in order of use, oldest first; AddClipsLoad moves a reused asset to the end
	/// and unloads from the front.
	/// </summary>
	List<AssetBase> history = new List<AssetBase>();
	
	/// <summary>
	/// Pooled sources, created once in InitSources; their indexes match playSourceStates.
	/// </summary>
	List<AudioSource> audioSources = new List<AudioSource>();
	Dictionary<string, AudioClip> AudioClips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Events Update advances each frame; they go back to eventPool when they finish or are
    /// cancelled.
    /// </summary>
    private List<AudioEvent> activeEvents = new List<AudioEvent>();
    private List<AudioEvent> eventPool = new List<AudioEvent>();
	
	/// <summary>
	/// Per-source flag set by Pause for looping sources that were playing, so Resume knows which to
	/// restart.
	/// </summary>
	List<bool> playSourceStates = new List<bool>();

	protected override void Awake ()
	{
		base.Awake();
		// Only the instance the singleton keeps builds sources and clips; any other returns early.
		if(Instance != this)
		{
			return;
		}
		InitSources();
		InitClips();
	}
	
	void InitSources()
	{
		for(int i = 0;i < Max_AudioSources; i++)
		{
			// Each source gets its own root GameObject; DontSaveInEditor keeps these runtime
			// objects out of saved scenes.
			GameObject go = new GameObject();
			go.name = "Audios_" + i;
			
			AudioSource audio = go.AddComponent<AudioSource>();
			go.hideFlags = HideFlags.DontSaveInEditor;
			audio.playOnAwake = false;
			audioSources.Add(audio);
			// Keeps playSourceStates the same length as audioSources so Pause and Resume can share
			// indexes.
			playSourceStates.Add(false);
		}
	}
	
	protected override void OnDestroy ()
	{
		for(int i = 0;i < audioSources.Count; i++)
		{
			// Sources live on separate GameObjects, so they are destroyed explicitly here.
			GameObject.DestroyImmediate(audioSources[i].gameObject);
		}
		base.OnDestroy();
	}
	
	void InitClips()
	{
		// Requires AudioSourceArray to be assigned; when two clips share a name, the first one
		// wins.
		for(int i = 0; i < AudioSourceArray.Length; i++)
		{
			string key = AudioSourceArray[i].name;
			if(!AudioClips.ContainsKey(key))
			{
				AudioClips.Add(key, AudioSourceArray[i]);
			}
		}
	}

    public void PreLoadAudio(List<string> bundleNames)
    {
    }

    /// <summary>
    /// Removes every fade and pitch event for the source, so a reused source is not silenced or
    /// changed by events left over from its earlier clip. Delay and clock events replay by name
    /// and stay.
    /// </summary>
    public void DeleteFadeOut(AudioSource audioSource)
    {
        for (int i = 0; i < activeEvents.Count; i++)
        {
            AudioEventType type = activeEvents[i].eventType;
            if ((type == AudioEventType.FadeOut || type == AudioEventType.FadeIn || type == AudioEventType.PitchOut) && audioSource == activeEvents[i].audioSource)
            {
                this.RecyleAudioEvent(activeEvents[i]);
                activeEvents.RemoveAt(i);
                i--;
            }
        }
    }
	
	public AudioSource GetAudioSource()
	{
		AudioSource source = null;
		int maxIndex = audioSources.Count;
		
		// Takes the first source that is not playing; a source configured but left unplayed by a
		// delayed call counts as free.
		for(int i = 0; i < maxIndex; i++)
		{
			if(!audioSources[i].isPlaying)
			{
				source = audioSources[i];
				break;
			}
		}
		
		// With all ten busy, the last source is cut off and reused, so a caller always receives a
		// source.
		if(source == null)
		{
			Debug.LogWarning("Audios Has Max");
			source = audioSources[9];
			source.Stop();
		}
        // Clears fade and pitch events still aimed at the source before the caller sets it up
        // anew.
        this.DeleteFadeOut(source);
		return source;
	}
	
	public void AddClipsLoad(AssetBase assetBase)
	{
		// Example: with history [A, B, C], adding B gives [A, C, B] and unloads nothing; adding a
		// new D only unloads A if the count already exceeds 10.
		int index = history.IndexOf(assetBase);
		//检测当前声音是否已经还在列表中了
		if(index != -1)
		{
			//移除 然后重载
			history.RemoveAt(index);
		}
		else
		{
			//检测history内容 是否已满 进行移除
			if(history.Count > Max_AudioClips)
			{
				AssetBase asset = history[0];
				// The oldest asset is unloaded and dropped before the new one is appended.
				asset.UnLoad(true);
				history.RemoveAt(0);
			}
		}
		
		history.Add(assetBase);
	}
	
	/// <summary>
	/// Looks in the inspector clips first, then in the asset manager, loading the bundle on first
	/// use and recording each use; an empty name or unknown asset gives null.
	/// </summary>
	public AudioClip GetClips(string name)
	{
		AudioClip clip = null;
		
		if(string.IsNullOrEmpty(name))
		{
			return null;
		}
		
		// Bundle clips are not added to AudioClips, so each request goes through the asset manager
		// again and refreshes the asset's place in history.
		if(!AudioClips.TryGetValue(name, out clip))
		{
			AssetBase assetBase = SingletonDontDestoryUnity<AssetManager>.Instance.GetAsset(name);
			if(assetBase == null)
			{
				Debug.LogWarning("Audios Has NO" + name);
				return null;
			}
			
			// Loads the bundle only when not loaded yet, then pulls the clip by the same name.
			if(!assetBase.IsLoaded)
			{
				assetBase.Load();
			}
			AddClipsLoad(assetBase);
			clip = assetBase.LoadAsset(name) as AudioClip;
		}

		return clip;
	}
	
	public void PlayMusic(string name)
	{
		PlayMusic(name, false, 0, 0 , 0);
	}
	
	//play sound with a tail play same audio
	public void PlayMusic(string name,bool trailing)
	{
		PlayMusic(name,trailing,0, 0 , 0);
	}
	
	//play sound with a tail play same audio and fadeIn
	public void PlayMusic(string name, bool trailing, float fadeInTime)
	{
		PlayMusic(name, trailing, fadeInTime, 0 , 0);
	}
	
	//play sound with a tail play same audio fadeIn and fadeOutTime
	public void PlayMusic(string name, bool trailing, float fadeInTime, float fadeOutTime)
	{
		PlayMusic(name, trailing, fadeInTime, fadeOutTime, 0);
	}
	
	//play sound with a tail play same audio fadeIn and fadeOutTime
	//delay : playAudio after a while
	public void PlayMusic(string name, bool trailing, float fadeInTime, float fadeOutTime, float delay)
	{
		// The music setting is read at call time; calls made while it is off are dropped, not
		// queued.
		if(!PlayerDataManager.ReadMusic())
		{
			return;
		}
		if(!string.IsNullOrEmpty(name))
		{
			AudioClip clip = GetClips(name);
			if(clip == null)
			{
				return;
			}
			// The source is claimed and configured even on the delayed path, but it is not played
			// there, so it stays free for later calls.
			AudioSource source = GetAudioSource();
			
			source.clip = clip;
			source.volume = 1;
			source.pitch = 1;
			
			source.loop = trailing;
			
			// With a delay, only the name and options are stored; pitchMin and pitchMax carry the
			// fade-in and fade-out times, and Update calls this method again with delay 0 when the
			// countdown ends.
			if(delay > 0)
			{
				AudioEvent e = GetAudioEvent();
				e.delay = delay;
				e.timeRunning = delay;
				e.audioSourceName = name;
				e.pitchMin = fadeInTime;
				e.pitchMax = fadeOutTime;
				e.isMusic = true;
				e.loop = trailing;
				e.eventType = AudioEventType.DelayIn;
				activeEvents.Add(e);
				return;
			}
			else
			{
				if(fadeInTime > 0)
				{
					// Starts silent; the FadeIn event raises volume linearly, e.g. fadeInTime 2
					// gives 0.25 after half a second.
					source.volume = 0;
					AudioEvent e = GetAudioEvent();
					e.delay = 0;
					e.fadeTime = fadeInTime;
					e.timeRunning = 0;
					e.eventType = AudioEventType.FadeIn;
					e.audioSource = source;
					e.isMusic = true;
					e.loop = trailing;
					activeEvents.Add(e);
				}
				// Both fades can be queued on one source; each frame Update writes the volume from
				// each event in list order.
				if(fadeOutTime > 0)
				{
					float audioLength = clip.length;
					// The fade-out starts when this much time is left; for a 10 s clip and
					// fadeOutTime 3, the event runs the clip's 10 seconds, and Update leaves the
					// volume for 7, then ramps it from 1 down to 0 over the last 3 before stopping.
					fadeOutTime = Mathf.Clamp(fadeOutTime, 0, audioLength);
					AudioEvent e = GetAudioEvent();
					e.delay = 0;
					e.fadeTime = fadeOutTime;
					e.timeRunning = audioLength;
					e.eventType = AudioEventType.FadeOut;
					e.audioSource = source;
					e.isMusic = true;
					// The FadeOut handler ignores loop and stops the source after one clip length
					// even when trailing is set.
					e.loop = trailing;
					activeEvents.Add(e);
				}
			}
			
			// Plays immediately; any fade events adjust the volume from the next Update.
			source.Play();
		}
	}
	
	public void PlaySound(string name)
	{
		PlaySound(name, false, 0, 0 , 0);
	}

    
	public void PlaySound(string name, float pitchValue)
	{
		PlaySound(name, false, 0, 0 , pitchValue);
	}
    public void PlaySound(string name, float pitchValue, float  volume)
    {
        PlaySound(name, false, pitchValue, volume, 0);
    }

    /// <summary>
    /// Plays through PlayOneShot with volume as the scale and registers no events, so no fade or
    /// pitch ramp applies.
    /// </summary>
    public void PlaySoundOneShot(string name,float pitch, float  volume)
    {
        if(!PlayerDataManager.ReadSound())
		{
			return;
		}

		AudioClip clip = GetClips(name);
		if(clip == null)
		{
			return;
		}
		AudioSource source = GetAudioSource();
		
		source.clip = clip;

        source.loop = false;

        source.pitch = pitch;

        source.PlayOneShot(clip, volume);

    }
	
    /// <summary>
    /// Ramps the source's pitch from pitchmin to pitchmax over time seconds; with time 0 or less
    /// the clip plays at pitchmin.
    /// </summary>
    public void PlaySoundAdjustPitch(string name,float pitchmin,float pitchmax,float time)
    {
        if (!PlayerDataManager.ReadSound())
        {
            return;
        }

        AudioClip clip = GetClips(name);
        if (clip == null)
        {
            return;
        }
        AudioSource source = GetAudioSource();

        source.clip = clip;
        source.volume = 1;       
        source.loop = false;
        // Pitch starts at pitchmin and stays there when time is not positive.
        source.pitch = pitchmin;

        // Example: pitchmin 1, pitchmax 2, time 4 gives pitch 1.25 after one second and 2 at four
        // seconds, when the event is removed.
        if (time > 0)
        {
            AudioEvent e = GetAudioEvent();
            e.fadeTime = time;
            e.timeRunning = 0;
            e.audioSourceName = name;
            e.pitchMin = pitchmin;
            e.pitchMax = pitchmax;
            e.isMusic = false;           
            e.audioSource = source;
            e.eventType = AudioEventType.PitchOut;
            activeEvents.Add(e);
         }
        

        source.Play();
    }

	/// <summary>
	/// Same flow as the five-argument PlayMusic, but gated by the sound setting and marking events
	/// as not music, which decides which method a delayed replay calls.
	/// </summary>
	public void PlaySound(string name, bool trailing, float fadeInTime, float fadeOutTime, float delay)
	{
		if(!PlayerDataManager.ReadSound())
		{
             return;
		}

		AudioClip clip = GetClips(name);
		if(clip == null)
		{
			return;
		}
		AudioSource source = GetAudioSource();
		
		source.clip = clip;
		source.volume = 1;
		source.pitch = 1;
		
		source.loop = trailing;
		
		if(delay > 0)
		{
			AudioEvent e = GetAudioEvent();
			e.delay = delay;
			e.timeRunning = delay;
			e.audioSourceName = name;
			e.pitchMin = fadeInTime;
			e.pitchMax = fadeOutTime;
			e.isMusic = false;
			e.loop = trailing;
			e.eventType = AudioEventType.DelayIn;
			activeEvents.Add(e);
			return;
		}
		else
		{
			if(fadeInTime > 0)
			{
				source.volume = 0;
				AudioEvent e = GetAudioEvent();
				e.delay = 0;
				e.fadeTime = fadeInTime;
				e.timeRunning = 0;
				e.eventType = AudioEventType.FadeIn;
				e.audioSource = source;
				e.isMusic = false;
				e.loop = trailing;
				activeEvents.Add(e);
			}
			if(fadeOutTime > 0)
			{
				float audioLength = clip.length;
				// Clamped so the fade never exceeds the clip; fadeOutTime 15 on a 10 s clip fades
				// from the first frame.
				fadeOutTime = Mathf.Clamp(fadeOutTime, 0, audioLength);
				AudioEvent e = GetAudioEvent();
				e.delay = 0;
				e.fadeTime = fadeOutTime;
				e.timeRunning = audioLength;
				e.eventType = AudioEventType.FadeOut;
				e.audioSource = source;
				e.isMusic = false;
				e.loop = trailing;

                activeEvents.Add(e);
            }
		}
		
		
		source.Play();
	}
	
	
	
	/// <summary>
	/// Reuses the oldest pooled event when available; recycled events keep their old field values,
	/// so each caller sets every field its event type's handler reads.
	/// </summary>
	public AudioEvent GetAudioEvent()
	{
		AudioEvent e = null;

        if (eventPool.Count > 0)
        {
            e = eventPool[0];
            eventPool.RemoveAt(0);
        }
        else
        {
            e = new AudioEvent();
        }
		
		return e;
	}
	
	/// <summary>
	/// Only returns the event to the pool; callers must also remove it from activeEvents.
	/// </summary>
	public void RecyleAudioEvent(AudioEvent audioEvent)
	{
        eventPool.Add(audioEvent);
	}

    /// <summary>
    /// Queues a repeating event without checking the clip; the first play comes after time seconds,
    /// each play calls PlayMusic with pitchmin and pitchmax as fade-in and fade-out times, and the
    /// countdown restarts at speed plus or minus up to 2.5 seconds.
    /// </summary>
    public void PlayMusicClock(string name,float pitchmin,float pitchmax,float time,float speed)
    {
        if (!PlayerDataManager.ReadMusic())
        {
            return;
        }

        AudioEvent e = GetAudioEvent();
        e.fadeTime = speed;
        e.timeRunning = time;
        e.pitchMin = pitchmin;
        e.pitchMax = pitchmax;
        // Clock events are cleared only by StopAll; DeleteFadeOut and CanCelDelay leave them.
        e.eventType = AudioEventType.Clock;
        e.audioSourceName = name;
        e.isMusic = true;
        e.loop = false;
        activeEvents.Add(e);
    }
	
	public void Pause()
	{
		isPause = true;
		
		for(int i = 0; i < audioSources.Count; i++)
		{
			// Only looping sources are flagged, so Resume restarts music and loops while paused
			// one-shot sounds are not resumed.
			if(audioSources[i].isPlaying)
			{
				if(audioSources[i].loop)
				playSourceStates[i] = true;
			}
			audioSources[i].Pause();
		}
	}
	
	public void PauseSound()
	{
		
	}
	
	public void PauseMusic()
	{
		
	}
	
	public void Resume()
	{
		isPause = false;
		
		//resume play audio 
		for(int i = 0; i < playSourceStates.Count; i++)
		{
			if(playSourceStates[i])
			{
				// Clears each flag after replaying so a second Resume does nothing.
				audioSources[i].Play();
				playSourceStates[i] = false;
			}
		}
	}
	
	public void StopAll()
	{
		for(int i = 0; i < audioSources.Count; i++)
		{
			audioSources[i].Stop();
		}

        // Recycles every event, including delays and clocks, so nothing replays after the stop.
        for (int i = 0; i < activeEvents.Count; i++)
        {
            AudioEvent e = activeEvents[i];
            RecyleAudioEvent(e);
        }
        activeEvents.Clear();
    }
	
	public void StopAll(float time)
	{
        // Pending events are dropped first so no delay or clock starts new audio during the fade.
        for (int i = 0; i < activeEvents.Count; i++)
        {
            AudioEvent e = activeEvents[i];
            RecyleAudioEvent(e);

        }
        activeEvents.Clear();
        for (int i = 0; i < audioSources.Count; i++)
		{
			if(audioSources[i].isPlaying)
			{
				AudioEvent e = GetAudioEvent();
				e.delay = 0;
				e.fadeTime = time;
				// timeRunning equals fadeTime, so each fade starts at full volume whatever the
				// current level; time 2 gives 0.5 after one second, then Stop.
				e.timeRunning = time;
				e.eventType = AudioEventType.FadeOut;
				e.audioSource = audioSources[i];
                activeEvents.Add(e);
			}
		}
	}
	
	public void Stop(string filterName)
	{
		for(int i = 0; i < audioSources.Count; i++)
		{
			// Matches by clip name and stops only the first playing match; other sources with the
			// same clip keep playing.
			if(audioSources[i].isPlaying && audioSources[i].clip.name == filterName)
			{
				audioSources[i].Stop();
				break;
			}
		}
	}
	
	public void Stop(string filterName,float time)
	{
		// A zero or negative time stops at once rather than queuing a fade.
		if(time <= 0)
		{
			Stop(filterName);
			return;
		}
		
		for(int i = 0; i < audioSources.Count; i++)
		{
			if(audioSources[i].isPlaying && audioSources[i].clip.name == filterName)
			{
				AudioEvent e = GetAudioEvent();
				e.audioSourceName = filterName;
				e.delay = 0;
				e.fadeTime = time;
				e.timeRunning = time;
				e.eventType = AudioEventType.FadeOut;
				e.audioSource = audioSources[i];
                activeEvents.Add(e);
				break;
			}
		}
	}
	
	public void CanCelDelay()
	{
		int i = 0;
		// The index only advances when nothing was removed, so consecutive DelayIn events are all
		// caught.
		while(i < activeEvents.Count)
		{
			AudioEvent e = activeEvents[i];
			if(e.eventType == AudioEventType.DelayIn)
			{
                activeEvents.RemoveAt(i);
				RecyleAudioEvent(e);
			}
			else
			{
				i++;
			}
		}
	}

    public void Update()
    {
        // Events freeze while paused; with an empty list the frame does nothing.
        if (activeEvents.Count > 0 && !isPause)
        {
            for (int i = 0; i < activeEvents.Count; i++)
            {
                switch (activeEvents[i].eventType)
                {
                    case AudioEventType.FadeOut:
                        // Volume follows the remaining time over the fade time, clamped to 0–1,
                        // once no more than the fade time remains.
                        if (activeEvents[i].timeRunning <= activeEvents[i].fadeTime)
                            activeEvents[i].audioSource.volume = Mathf.Clamp01(activeEvents[i].timeRunning / activeEvents[i].fadeTime);
                        // Counts down from the start time; the source is stopped and the event
                        // recycled once it reaches zero.
                        activeEvents[i].timeRunning -= Time.deltaTime;
                        if (activeEvents[i].timeRunning <= 0)
                        {
                            activeEvents[i].audioSource.Stop();
                            AudioEvent e1 = activeEvents[i];
                            activeEvents.RemoveAt(i);
                            RecyleAudioEvent(e1);
                        }
                        break;
                    case AudioEventType.FadeIn:
                        // timeRunning counts up from 0, so volume rises linearly to 1 at fadeTime.
                        activeEvents[i].audioSource.volume = Mathf.Clamp01(activeEvents[i].timeRunning / activeEvents[i].fadeTime);
                        activeEvents[i].timeRunning += Time.deltaTime;
                        if (activeEvents[i].timeRunning >= activeEvents[i].fadeTime)
                        {
                            AudioEvent e2 = activeEvents[i];
                            activeEvents.RemoveAt(i);
                            RecyleAudioEvent(e2);
                        }
                        break;

                    case AudioEventType.DelayIn:
                        activeEvents[i].timeRunning -= Time.deltaTime;
                        if (activeEvents[i].timeRunning <= 0)
                        {
                            AudioEvent e3 = activeEvents[i];
                            // Removed before replaying, so the replay's own new events are
                            // appended without this one.
                            activeEvents.RemoveAt(i);
                            RecyleAudioEvent(e3);

                            if (e3.isMusic)
                            {
                                this.PlayMusic(e3.audioSourceName, e3.loop, e3.pitchMin, e3.pitchMax, 0);
                            }
                            else
                            {
                                this.PlaySound(e3.audioSourceName, e3.loop, e3.pitchMin, e3.pitchMax, 0);
                            }
                        }
                        break;
                    case AudioEventType.Clock:
                        activeEvents[i].timeRunning -= Time.deltaTime;
                        if (activeEvents[i].timeRunning <= 0)
                        {
                            AudioEvent e4 = activeEvents[i];
                            // The event stays in the list and reschedules itself; with speed 10
                            // the next play comes after 7.5 to 12.5 seconds.
                            activeEvents[i].timeRunning = activeEvents[i].fadeTime + Random.Range(-2.5f,2.5f);

                            if (e4.isMusic)
                            {
                                this.PlayMusic(e4.audioSourceName, e4.loop, e4.pitchMin, e4.pitchMax, 0);
                            }
                            else
                            {
                                this.PlaySound(e4.audioSourceName, e4.loop, e4.pitchMin, e4.pitchMax, 0);
                            }
                        }
                        break;
                    case AudioEventType.PitchOut:
                        activeEvents[i].timeRunning += Time.deltaTime;
                        float rat = activeEvents[i].timeRunning / activeEvents[i].fadeTime;
                        AudioEvent e5 = activeEvents[i];
                        // Once the ratio reaches 1 it is clamped, so the final pitch is exactly
                        // pitchMax before the event is dropped.
                        if (rat >= 1)
                        {
                            rat = 1;
                            activeEvents.RemoveAt(i);
                            RecyleAudioEvent(e5);
                        }
                        e5.audioSource.pitch = Mathf.Lerp(e5.pitchMin, e5.pitchMax, rat);
                        break;
                }
                

            }
        }
    }
	
	/// <summary>
	/// Pooled record shared by all event types; what each field means depends on eventType.
	/// </summary>
	public class AudioEvent
	{
        public float delay;

        public string audioSourceName; //Using the name of the audio

        /// <summary>
        /// Source that the FadeOut, FadeIn and PitchOut handlers act on; DelayIn and Clock go by
        /// name instead.
        /// </summary>
        public AudioSource audioSource;

        /// <summary>
        /// For DelayIn and Clock, pitchMin and pitchMax hold the fade-in and fade-out times passed
        /// on to the replay.
        /// </summary>
        public float pitchMin;

        /// <summary>
        /// Counts up for FadeIn and PitchOut, down toward zero for FadeOut, DelayIn and Clock.
        /// </summary>
        public float timeRunning;

        public float pitchMax;

        /// <summary>
        /// For Clock it is the base repeat period; for PitchOut, the ramp length.
        /// </summary>
        public float fadeTime; //audio FadeInOut Time

        public AudioEventType eventType;

        public bool isMusic;//Music or Sound

        public bool loop; //Loop or not

        public float pitch = 1f;


    }

    public enum AudioEventType
    {
        FadeOut, //Turn off the audio
        FadeIn, //Turn on the audio
        /// <summary>
        /// Plays a named clip once after a countdown.
        /// </summary>
        DelayIn,
        DelayOut,
        /// <summary>
        /// Plays a named clip repeatedly at a randomized interval.
        /// </summary>
        Clock,
        /// <summary>
        /// Ramps pitch from pitchMin to pitchMax.
        /// </summary>
        PitchOut
    }

}
