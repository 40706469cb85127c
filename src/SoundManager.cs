/*
 * Plays sound effects and music and remembers which is on: clips are indexed by name into
 * SoundEntry objects with per-sound cooldowns, one source loops background music, and a second
 * source plays timed, fading previews. The music and SFX switches are kept in ObscuredPrefs as 0
 * or 1 and are read again on every play call, so a toggle takes effect at once. Most entry points
 * are static and reach the single instance through self or findSelf, so Initialize has to build
 * the dictionary before Play can find any clip.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : PersistentManager<SoundManager> {

    #region Unity Variables
    public AudioClip[] clips;
    public AudioClip[] musicClips;
    public AudioSource musicSource;
    public AudioSource musicPreviewSource;

    public float baseMusicVolume = 0.3f;
    #endregion

    #region Non Inspector Variables
    /// <summary>
    /// Keyed by AudioClip name and filled by RecreateSoundsDict.
    /// </summary>
    private Dictionary<string, SoundEntry> sounds = new Dictionary<string, SoundEntry>();
    /// <summary>
    /// Handle of the running preview, kept so that starting a new preview or stopping one can
    /// cancel the old fade.
    /// </summary>
    private Coroutine musicPreviewer;
    #endregion

    public static void SetGlobalVolume(float volume) {
        AudioListener.volume = volume;
    }

    /// <summary>
    /// Random.Range with int bounds excludes the maximum, hence maxIndex+1; with 1 and 4 the id is
    /// one of "_ver_01" to "_ver_04". When checkCooldown is set, a single variation on cooldown
    /// skips the whole call, and every id in the range must be in the dictionary or the indexer
    /// throws.
    /// </summary>
    public static void PlayRandomSoundVariation(string soundID,int minIndex,int maxIndex,bool checkCooldown = false,float volume = 1f) {
        int randIndex = Random.Range(minIndex,maxIndex+1);
        if(checkCooldown) {
            for(int i = minIndex;i <= maxIndex;i++) {
                string newSoundId = soundID + "_ver_" + i.ToString("00");
                if(SoundManager.findSelf.sounds[newSoundId].isOnCooldown) {
                    return;
                }
            }
        }
        
        // minimumCooldown is passed as true, so only the cooldown flag is set rather than the
        // clip-length cooldown.
        SoundManager.Play(soundID + "_ver_" + randIndex.ToString("00"),volume,true,true);
    }

    public override void Initialize() {
        base.Initialize();
        RecreateSoundsDict();
        
        StartRandomMusic();
        musicSource.volume = baseMusicVolume;
        musicPreviewSource.volume = baseMusicVolume;
    }

    public void StartRandomMusic() {
        if(SoundManager.GetMusicState() == 0) {
            return;
        }
        musicSource.enabled = true;
        MusicItem music = GameManager.findSelf.GetRandomSelectedMusicItem();
        
        // The clip is replaced only when it changes, so calling this while the same track plays
        // does not restart it.
        if(musicSource.clip != music.clip) {
            print("StartRandomMusic: clip different, setting new " + music.clip);
            musicSource.clip = music.clip;
            musicSource.loop = true;
            musicSource.Play();
        }

        if(!musicSource.isPlaying) {
            print("StartRandomMusic: music source is not playing, setting play." + music.clip);
            musicSource.Play();
        }
    }

    void RecreateSoundsDict() {
        foreach(AudioClip clip in clips) {
            // The first clip with a given name wins; later duplicates and names already present
            // are skipped.
            if(!sounds.ContainsKey(clip.name)) {
                sounds.Add(clip.name,new SoundEntry(clip));
            }
        }
    }

    /// <summary>
    /// Unknown names and sounds still on cooldown are ignored. The clip plays at the main camera
    /// position. Without minimumCooldown, SetCooldownToDuration is used instead of only setting the
    /// flag.
    /// </summary>
    public static void Play(string soundName, float volume = 0.5f,bool setCooldown = true, bool minimumCooldown = false) {
        if(SoundManager.GetSFXState() == 0) {
            return;
        }
        if(SoundManager.findSelf == false) {
            return;
        }
        if(SoundManager.self.sounds.ContainsKey(soundName) && SoundManager.self.sounds[soundName].isOnCooldown == false) {
            AudioSource.PlayClipAtPoint(SoundManager.self.sounds[soundName].clip,Camera.main.transform.position, volume);
            if(setCooldown) {
                if(minimumCooldown) {
                    SoundManager.self.sounds[soundName].isOnCooldown = true;
                }
                else {
                    SoundManager.self.sounds[soundName].SetCooldownToDuration();
                }
            }
        }
    }

    /// <summary>
    /// Honours an active cooldown but never sets one. A temporary GameObject holds the source and
    /// is destroyed once the clip length has passed.
    /// </summary>
    public static void PlayOneShoot(string soundName,float volume = 0.5f) {
        if(SoundManager.GetSFXState() == 0) {
            return;
        }
        if(SoundManager.findSelf == false) {
            return;
        }
        if(SoundManager.self.sounds.ContainsKey(soundName) && SoundManager.self.sounds[soundName].isOnCooldown == false) {
            GameObject go = new GameObject();
            AudioSource source = go.AddComponent<AudioSource>();
            source.PlayOneShot(SoundManager.self.sounds[soundName].clip,volume);
            Destroy(go,SoundManager.self.sounds[soundName].clip.length);
        }
    }

    /// <summary>
    /// Returns the new enabled value (0 or 1)
    /// </summary>
    public static int ToggleMusic() {
        int state = SoundManager.GetMusicState();
        int newVal = state == 1 ? 0 : 1;
        ObscuredPrefs.SetInt(PrefsPath.musicEnabled,newVal);
        // Disabling the source is what silences the music; turning music on again picks a track
        // through StartRandomMusic.
        SoundManager.self.musicSource.enabled = newVal == 1;
        if(newVal == 1) {
            SoundManager.self.StartRandomMusic();
        }
        return newVal;
    }

    /// <summary>
    /// Returns the new enabled value (0 or 1)
    /// </summary>
    public static int ToggleSFX() {
        int state = SoundManager.GetSFXState();
        int newVal = state == 1? 0 : 1;
        // Only stored here; Play and PlayOneShoot read the value again on each call.
        ObscuredPrefs.SetInt(PrefsPath.sfxEnabled,newVal);
        return newVal;
    }

    public static int GetSFXState() {
        // A missing key is written as 1, so both sounds and music default to on.
        if(!ObscuredPrefs.HasKey(PrefsPath.sfxEnabled)) {
            ObscuredPrefs.SetInt(PrefsPath.sfxEnabled,1);
        }
        return ObscuredPrefs.GetInt(PrefsPath.sfxEnabled);
    }

    public static int GetMusicState() {
        if(!ObscuredPrefs.HasKey(PrefsPath.musicEnabled)) {
            ObscuredPrefs.SetInt(PrefsPath.musicEnabled,1);
        }
        return ObscuredPrefs.GetInt(PrefsPath.musicEnabled);
    }

    /// <summary>
    /// Plays the current music clip.
    /// </summary>
    public static void PlayMusic() {
        if(SoundManager.GetMusicState() == 0) {
            return;
        }
        SoundManager.self.musicSource.enabled = true;
        SoundManager.self.musicSource.Play();
    }

    public static void StopMusic() {
        print("STOP MUSIC");
        // Disables the source rather than calling Stop; PlayMusic enables it and plays again.
        SoundManager.self.musicSource.enabled = false;
    }

    /// <summary>
    /// Plays at base volume for duration seconds, then fades linearly over fadeTime. With the base
    /// of 0.3 and a fade of 1 second, the volume is 0.15 half a second into the fade. The source is
    /// left playing at volume zero.
    /// </summary>
    IEnumerator MusicPreview(MusicItem item, float duration, float fadeTime = 1f) {
        // The volume is reset here because an earlier preview may have been cancelled mid-fade.
        musicPreviewSource.volume = baseMusicVolume;
        musicPreviewSource.clip = item.clip;
        musicPreviewSource.Play();
        yield return new WaitForSeconds(duration);

        float time = 0;

        while(time < fadeTime) {
            time = Mathf.MoveTowards(time,duration,Time.deltaTime);
            musicPreviewSource.volume = Mathf.Lerp(baseMusicVolume,0,time / fadeTime);
            yield return null;
        }
    }

    public static void PlayMusicPreview(MusicItem item,bool forcePlay = false) {
        SoundManager.StopMusic();
        // The same clip is not restarted unless forcePlay is set; a running preview is cancelled
        // first so that two fades never act on the source.
        if(item.clip != SoundManager.self.musicPreviewSource.clip || forcePlay) {
            if(SoundManager.self.musicPreviewer != null) {
                SoundManager.self.StopCoroutine(SoundManager.self.musicPreviewer);
            }
            // Every preview lasts 10 seconds followed by a 1 second fade.
            SoundManager.self.musicPreviewer = SoundManager.self.StartCoroutine(SoundManager.self.MusicPreview(item,10f,1f));
        }
    }

    public static void StopMusicPreview() {
        if(SoundManager.self.musicPreviewer != null) {
            SoundManager.self.StopCoroutine(SoundManager.self.musicPreviewer);
        }
        SoundManager.self.musicPreviewSource.Stop();
    }

    public static void SetCurrentMusicClip(AudioClip clip) {
        // Sets the clip without playing it; StartRandomMusic compares against this clip.
        SoundManager.self.musicSource.clip = clip;
    }

    #region Unity Functions
    private void OnEnable() {
        if(SoundManager.GetMusicState() == 1) {
            musicSource.enabled = true;
            // Fixed at 0.3 here instead of reading baseMusicVolume.
            musicSource.volume = 0.3f;
        }
        else {
            musicSource.enabled = false;
        }
    }
    #endregion
}
