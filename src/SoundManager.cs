/*
 * Plays named sounds configured in the inspector, from a singleton that survives scene loads.
 * Every public Play call goes into one private PlaySound, which applies SFX mute, a repeat limit,
 * clip choice, looping and fade-in, then records which AudioSource played the name. Stop, Pause,
 * IsPlaying and volume changes work through that record. Update advances its own clock and steps
 * fades each frame. Final volume is the sound's fade volume × the type's mute factor × its slider
 * multiplier, and mute state is stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class SoundManager : MonoBehaviour
{

	[System.Serializable]
	public class Sound
	{
		public string name;
		public AudioSource source;
		public AudioClip clip;
		public AudioClip[] clips;
		public float volume;
		public float maxRepeatRate;
		public float escalateTimeout;
		public float fadeInTime;
		public float fadeOutTime;

		public float loopDuration; // Inf
		public bool loopForever;
		public bool fadeOutOnEndLoop;
		
		public SoundType type;
		
		[HideInInspector]
		public float lastPlayedTime;
		[HideInInspector]
		public int lastIndexPlayed;
		[HideInInspector]
		public float remainingLoopTime;
		[HideInInspector]
		public float fadeSpeed; // +- fade in/out, other - paused

		/// <summary>
		/// True for both BGM and Ambience.
		/// </summary>
		public bool isBGM { get{ return type != SoundManager.SoundType.SFX; } }
	}
	
	public enum SoundType
	{
		SFX,
		BGM,
		Ambience,
		/// <summary>
		/// Only counts the types, to size soundSettings.
		/// </summary>
		MAX_TYPES
	}
	
	public static SoundManager Instance;

	public List<Sound> sounds;
	/// <summary>
	/// Used in round-robin order, so once every source is busy the oldest one is reused.
	/// </summary>
	public List<AudioSource> sourcesPool; // Overlaps in case all are busy

	public UnityEvent OnStart;
	
	private Dictionary<string, Sound> soundsLookup;
	private Dictionary<string, Coroutine> intervalPlays = new Dictionary<string, Coroutine>();
	private Dictionary<string, AudioSource> sourcesLookup;
	private int sourcesPoolIndex;
	private SoundSetting[] soundSettings;
	private float timeSinceAwake;
	
	private class SoundSetting
	{
		public string MUTE_SETTING;
		public SoundType Type;
		public float MuteVolume;
		public float VolumeMultiplier;
		
		public SoundSetting(SoundType type)
		{
			Type = type;
			// For example, BGM gives the key "BGM_MUTE_SETTING".
			MUTE_SETTING = type.ToString() + "_MUTE_SETTING";
			// Read once here; after that, ToggleMuteSetting keeps MuteVolume in step with the
			// pref.
			MuteVolume = Muted ? 0f : 1f;
			VolumeMultiplier = 1f;
		}
		
		public bool Muted
		{
			get {
				// A missing key counts as unmuted.
				return PlayerPrefs.HasKey(MUTE_SETTING) && PlayerPrefs.GetInt(MUTE_SETTING) == 1;
			}
		}
	}
	
	public bool SFXMuted
	{
		get {
			return GetSoundSetting(SoundType.SFX).Muted;
		}
	}
	
	public bool BGMMuted
	{
		get {
			return GetSoundSetting(SoundType.BGM).Muted;
		}
	}
	
	public bool AmbienceMuted
	{
		get {
			return GetSoundSetting(SoundType.Ambience).Muted;
		}
	}

    //============================================================

    void Awake()
    {
        Instance = this;

        soundsLookup = new Dictionary<string, Sound>();
        sourcesLookup = new Dictionary<string, AudioSource>();

        DontDestroyOnLoad(this);
    }

    void OnDestroy ()
	{
		Instance = null;
	}

    void Start()
    {
        foreach (Sound s in sounds)
        {
            // Add throws on a repeated name, so sound names must be unique.
            soundsLookup.Add(s.name, s);
        }

		// soundSettings only exists from here on, so mute getters and PlaySound need Start to have
		// run. OnStart fires after, so its listeners can already play.
		InitSoundSettings();
		OnStart.Invoke();
    }

	private void InitSoundSettings()
	{
		int totalTypes = (int)SoundType.MAX_TYPES;
		soundSettings = new SoundSetting[totalTypes];
		
        // Set settings
		for (int i = 0; i < totalTypes; ++i)
		{
			soundSettings[i] = new SoundSetting((SoundType)i);
		}
	}

    void Update ()
	{
		// Time.deltaTime is scaled, so repeat and escalation timing stop while timeScale is 0.
		timeSinceAwake += Time.deltaTime;
		UpdateFading();
	}

    public void Play(string soundName)
    {
        PlaySound(soundName, 0f, false);
    }

    public void PlayDelayed(string soundName, float delay)
    {
        PlaySound(soundName, delay, false);
    }
	
	public void PlayEscalate(string soundName)
	{
		PlaySound(soundName, 0f, true);
	}

	public void PlayEscalateDelayed(string soundName, float delay)
	{
		PlaySound(soundName, delay, true);
	}

	public void PlaySound(string soundName, float delay, bool escalate)
	{
		// An unknown name throws KeyNotFoundException. A null sound.source falls back to the pool.
		Sound sound = soundsLookup[soundName];
		PlaySound(sound, sound.source, delay, escalate);
	}
	
	public void PlaySound(string soundName, AudioSource source, float delay, bool escalate)
	{
		Sound sound = soundsLookup[soundName];
		PlaySound(sound, source, delay, escalate);
	}
	
	public void DelayPlay1Second(string soundName)
	{
		PlayDelayed(soundName, 1f);
	}
	
	public void DelayPlay2Second(string soundName)
	{
		PlayDelayed(soundName, 2f);
	}
	
	public void DelayPlay3Second(string soundName)
	{
		PlayDelayed(soundName, 3f);
	}
	
	public void DelayPlay4Second(string soundName)
	{
		PlayDelayed(soundName, 4f);
	}
	
	public void DelayPlay5Second(string soundName)
	{
		PlayDelayed(soundName, 5f);
	}

	private AudioSource GetAudioSourceFromPool()
	{
		// Wraps to the first source; an empty pool would throw.
		if (sourcesPoolIndex >= sourcesPool.Count)
		{
			sourcesPoolIndex = 0;
		}
		
		AudioSource source = sourcesPool[sourcesPoolIndex];
		++sourcesPoolIndex;
		
		return source;
	}

	private void PlaySound(Sound sound, AudioSource source, float delay, bool escalate)
	{
		// Mute
		if (SFXMuted && sound.type == SoundType.SFX)
		{
			return;
		}

		// Fallback, overlaps if all busy
		if (source == null)
		{
			source = GetAudioSourceFromPool();
		}

		float curTime = timeSinceAwake + delay;
		
		// Repeat prevention
		if (curTime - sound.lastPlayedTime < sound.maxRepeatRate)
		{
			return;
		}

		SetAudioClipToSource(sound, source, escalate);

		// Loops when loopForever is set or loopDuration is positive.
		source.loop = sound.loopForever || sound.loopDuration > 0;
		
		// Looping, dont take this sound into fresh play
		if (source.loop)
		{
			// We need this start from delayed time, not immidiately
			sound.remainingLoopTime = sound.loopDuration;
			
			// A loop that is playing and not fading out is left running. One that is fading out is
			// restarted below.
			if (source.isPlaying && sound.fadeSpeed >= 0f)
			{
				return;
			}
			
			// Finite loop, end loop routine
			if (!sound.loopForever)
			{
				StartCoroutine(EndLoopRoutine(sound));
			}
		}
		
		// Fading
		if (sound.fadeInTime > 0f)
		{
			sound.volume = 0f;
			sound.fadeSpeed = sound.fadeInTime;
		}
		else
		{
			sound.fadeSpeed = 0f;
			sound.volume = 1f;
		}
		
		// Play now or delayed
		if (delay > 0f)
		{
			source.PlayDelayed(delay);
		}
		else
		{
			source.Play();
		}
		
		// Timer
		sound.lastPlayedTime = timeSinceAwake + delay;
		
		// Make lookup for future events (stop, pause)
		sourcesLookup[sound.name] = source;
		
		UpdateVolume(sound);
	}
	
	// Loop with fade
	private IEnumerator EndLoopRoutine(SoundManager.Sound sound)
	{
		// Counts loopDuration down once per frame, then sets a negative fadeSpeed so UpdateFading
		// fades the sound out and stops it. With fadeOutTime 0 the fadeSpeed stays 0 and the
		// source keeps looping.
		while (sound.remainingLoopTime > 0f)
		{
			yield return new WaitForEndOfFrame();
			sound.remainingLoopTime -= Time.deltaTime;
		}
		
		// Start fading out, then fade fully ends
		sound.fadeSpeed = -sound.fadeOutTime;

	}
	
	private void SetAudioClipToSource(SoundManager.Sound sound, AudioSource source, bool escalate)
	{
		// Assign clip
		if (sound.clips == null || sound.clips.Length == 0)
		{
			if (sound.clip != null)
			{
				source.clip = sound.clip;
				return;
			}
		}
		
		if (escalate)
		{
			// Escalation climbs and then holds on the last clip. With 3 clips and last index 1,
			// the next is 2 and then stays 2. A gap longer than escalateTimeout starts again at 0.
			int newIndex = sound.lastIndexPlayed + 1;
			
			if (newIndex >= sound.clips.Length)
			{
				newIndex = sound.clips.Length - 1;
			}
			
			// Reset escalation
			if (timeSinceAwake - sound.lastPlayedTime > sound.escalateTimeout)
			{
				newIndex = 0;
			}
			
			sound.lastIndexPlayed = newIndex;
			source.clip = sound.clips[newIndex];
		}
		else if (sound.clips != null && sound.clips.Length > 0)
		{
			// The integer overload excludes its maximum, so any index is valid.
			int newIndex = UnityEngine.Random.Range(0, sound.clips.Length);
			sound.lastIndexPlayed = newIndex;
			source.clip = sound.clips[newIndex];
		}
	}
	
	public void Pause(string soundName)
	{
		if (!sourcesLookup.ContainsKey(soundName))
		{
			return;
		}

		// Only pauses the source; fade state is left as it is.
		sourcesLookup[soundName].Pause();
	}
	
	public void Stop(string soundName)
	{
		if (!sourcesLookup.ContainsKey(soundName))
		{
			return;
		}
		
		Sound sound = soundsLookup[soundName];
		
		// With a fade-out time the sound fades and UpdateFading stops it at zero. Otherwise it
		// stops at once.
		if (sound.fadeOutTime > 0f)
		{
			sound.fadeSpeed = -sound.fadeOutTime;
        }
		else
		{
			sourcesLookup[soundName].Stop();
		}
	}
	
	public bool IsPlaying(string soundName)
	{
		return sourcesLookup.ContainsKey(soundName) && sourcesLookup[soundName].isPlaying;
	}
	
	public void ToggleSFXMute()
	{
		ToggleMuteSetting(SoundType.SFX);
	}

	public void ToggleBGMMute()
	{
		ToggleMuteSetting(SoundType.BGM);
	}
	
	public void ToggleAmbienceMute()
	{
		ToggleMuteSetting(SoundType.Ambience);
	}
	
	private void ToggleMuteSetting(SoundType type)
	{
		SoundSetting setting = GetSoundSetting(type);
		// Reads the stored pref, so the toggle flips whatever was last saved.
		bool mute = !setting.Muted;
		
		// Sign for in-game speedup NSC mute checker
		PlayerPrefs.SetInt(setting.MUTE_SETTING, mute ? 1 : 0);
		
		// Volume
		setting.MuteVolume = mute ? 0f : 1f;
		UpdateVolume(setting.Type);
	}

	// Music slider volume bind
	public void SetBGMVolumeMultiplier(float multiplier)
	{
		SetVolumeMultiplier(SoundType.BGM, multiplier);
	}
	
	// SFX slider volume bind
	public void SetSFXVolumeMultiplier(float multiplier)
	{
		SetVolumeMultiplier(SoundType.SFX, multiplier);
	}

	public void SetAmbienceVolumeMultiplier(float multiplier)
	{
		SetVolumeMultiplier(SoundType.Ambience, multiplier);
	}

	private void SetVolumeMultiplier(SoundType type, float multiplier)
	{
		SoundSetting setting = GetSoundSetting(type);
		// Clamped to the range 0 to 1, then applied to every sound of that type.
		setting.VolumeMultiplier = Mathf.Clamp01(multiplier);
		UpdateVolume(setting.Type);
	}

	private void UpdateFading()
	{
		foreach (Sound sound in sounds)
		{
			if (sound.fadeSpeed == 0f)
			{
				continue;
			}

			// A non-zero fadeSpeed is only set after PlaySound has recorded the source, so this
			// lookup finds it.
			AudioSource source = sourcesLookup[sound.name];
			// For example, fadeOutTime 2 and deltaTime 0.02 give −0.01 per frame, so it reaches
			// zero in about 100 frames.
			float fadeSpeed = Time.deltaTime * (1f / sound.fadeSpeed);
			
			if (sound.volume < 1f && fadeSpeed > 0f)
			{
				sound.volume += fadeSpeed;
				
				if (sound.volume >= 1f)
				{
					sound.fadeSpeed = 0f;
				}
			}
			else if (sound.volume > 0f && fadeSpeed < 0f)
			{
				sound.volume += fadeSpeed;
				
				if (sound.volume <= 0f)
				{
					// After fading out, the source stops and volume goes back to 1 for the next
					// play.
					sound.fadeSpeed = 0f;
					source.Stop();
					sound.volume = 1f;
				}
			}

            UpdateVolume(sound);
		}
	}

	private void UpdateVolume(SoundType type)
	{
		SoundSetting setting = GetSoundSetting(type);
		foreach (Sound sound in sounds)
		{
			if (sound.type == type)
			{
				UpdateVolume(sound, setting);
			}
		}
	}
    
    

	private void UpdateVolume(Sound sound)
	{
		SoundSetting setting = GetSoundSetting(sound.type);
		UpdateVolume(sound, setting);
	}
	
	private void UpdateVolume(Sound sound, SoundSetting soundSetting)
	{
		if (!sourcesLookup.ContainsKey(sound.name))
		{
			return;
		}

		AudioSource source = sourcesLookup[sound.name];
		// For example, 0.5 fade × 1 unmuted × 0.8 slider gives 0.4; muted gives 0.
		source.volume = sound.volume * soundSetting.MuteVolume * soundSetting.VolumeMultiplier;
        
	}
	
	private SoundSetting GetSoundSetting(SoundType type)
	{
		return soundSettings[(int)type];
	}

	public void StartIntervalPlay(string name, float minInterval, float maxInterval)
	{
		Coroutine routine = StartCoroutine(IntervalPlayRoutine(name, minInterval, maxInterval));
		// Add throws if this name is already running, and StopIntervalPlay throws if it is not, so
		// the two calls must be paired.
		intervalPlays.Add(name, routine);
	}

	public void StopIntervalPlay(string name)
	{
		StopCoroutine(intervalPlays[name]);
		intervalPlays.Remove(name);
	}
	
	public bool IsIntervalPlay(string name)
	{
		return intervalPlays.ContainsKey(name);
	}

	private IEnumerator IntervalPlayRoutine(string soundName, float minInterval, float maxInterval)
	{
		while (true)
		{
			// The float overload can return maxInterval itself, and the first play also waits one
			// interval.
			yield return new WaitForSeconds(Random.Range(minInterval, maxInterval));
			Play(soundName);
		}
	}

	// This may cost performance

	public void AddClickSoundsToAllButtons(Transform obj)
	{
		// Includes inactive children. Each call adds another listener, so calling it twice on the
		// same tree plays the click twice.
		var buttons = obj.GetComponentsInChildren<Button>(true);
		foreach (var button in buttons)
		{
			button.onClick.AddListener(() => Play("click"));
		}

		var toggles = obj.GetComponentsInChildren<Toggle>(true);
		foreach (var toggle in toggles)
		{
			toggle.onValueChanged.AddListener(value => Play("click"));
		}
	}
}
