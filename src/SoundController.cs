using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class SoundController : PersistentSingleton<SoundController>
{
    public List<AudioSource> audioSourcePool; // pool của các audiosource
    public AudioSource bgSource; // audiosource của background music
    public List<AudioClip> sounds; // list các sound effect
    public List<AudioClip> musics; // list các nhạc nền
    public List<RandomList> randomList; // list các random sound effect
    public AudioClip defaultClip;  // default clip sẽ play trong trường hợp bị không phát được nhãn
    public float volume = 1.0f; // thay đổi volume cho sound effect
    public float volumeBG = 1.0f; // thay đổi volume cho music
    public float fadeTime = 3.0f; // thời gian fade 
    private float volumeBeforeMute = 1.0f; // sound effect volume given back by UnMuted

    /// <summary>
    /// Indexes into randomList of the pet's voices.
    /// </summary>
    public static class Galnotor { public const int Idle = 0, No = 1, Wey = 2, Discust = 3, Tat = 4, Ah = 5, Wak = 6, Hith = 7; }

    #region Sound effect
    private AudioSource GetSourceFromPool()
    {
        foreach (var source in audioSourcePool)
        {
            if (source.isPlaying == false)
            {
                return source;
            }
        }
        
        // When every source is busy, the first one is reused and whatever it was playing is cut
        // off. An empty pool throws here.
        Debug.LogWarning("Audio Source Pool passed limit of " + audioSourcePool.Count + ", stealing sound from first source");
        return audioSourcePool[0];
    }

    public void PlayMusic(string name)
    {
        PlayMusicHelper(name);
    }

    public void PlayMusic(string name, float delayTime)
    {
        StartCoroutine(WaitToPlay(name, delayTime));
    }

    IEnumerator WaitToPlay(string name, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        PlayMusicHelper(name);
    }

    private void PlayMusicHelper(string name)
    {
        if (bgSource.isPlaying)
        {
            bgSource.Stop();
        }

        bgSource.clip = GetMusicByName(name);
        bgSource.volume = volumeBG;
        bgSource.loop = true;
        bgSource.Play();
    }

    public void PlaySound(string name)
    {
        // xin một source lấy từ pool
        var source = GetSourceFromPool();
        source.clip = GetSoundByName(name);
        source.volume = volume;
        source.loop = false;

        source.Play();
    }

    public void PlaySound(string name, float delayTime)
    {
        StartCoroutine(PlaySoundDelay(name, delayTime));
    }

    IEnumerator PlaySoundDelay(string name, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        PlaySound(name);  
    }

    // chơi sound loop số lượng nhất định
    public IEnumerator PlayLoopSound(string name, int count)
    {
        var source = GetSourceFromPool();
        source.clip = GetSoundByName(name);
        source.volume = volume;

        int i = 0;
        while (i < count)
        {
            source.Play();
            // Each pass waits one clip length, so the total time is the clip length times the
            // count: a 0.5 s clip with count 3 runs about 1.5 s. A count of zero or less plays
            // nothing. The caller has to run this with StartCoroutine.
            yield return new WaitForSeconds(source.clip.length);
            source.Stop();
            i++;
        }
    }

    public void StopLoopSound(string name)
    {
    }

    public void PlayRandomSound(int randomListId)
    {
        // The integer Random.Range excludes its upper bound, so clipIndex always indexes a valid clip. An
        // empty randomSounds list fails when it is indexed.
        var clipIndex = Random.Range(0, randomList[randomListId].randomSounds.Count);
        var source = GetSourceFromPool();

        source.clip = randomList[randomListId].randomSounds[clipIndex];
        source.volume = volume;
        source.loop = false;

        source.Play();
    }
    #endregion

    #region fade
    public IEnumerator FadeOutMusic(float time)
    {
        FadeMusic(false);
        yield return new WaitForSeconds(time);
    }

    public IEnumerator MuteMusic(float time)
    {
        MuteMusic(false);
        yield return new WaitForSeconds(time);
    }
    
    public void MuteMusic(bool isFadeIn)
    {
        if (bgSource.isPlaying)
        {
            if (isFadeIn)
            {
                bgSource.DOFade(1.0f, 2.0f);
            }
            else
            {
                bgSource.DOFade(0.0f, 1.0f);
            }
        }
    }

    /// <summary>
    /// Music stays lowered for the given number of seconds, plus the 1 s fade, before fading back.
    /// Both fades are skipped if bgSource is not playing.
    /// </summary>
    public IEnumerator FadeOutInMusic(float time)
    {
        FadeMusic(false);
        yield return new WaitForSeconds(time);
        FadeMusic(true);
    }

    public void FadeMusic(bool isFadeIn)
    {
        if (bgSource.isPlaying)
        {
            if (isFadeIn)
            {
                bgSource.DOFade(1.0f, 1.0f);
            }
            else
            {
                // This fades down to 0.2 rather than to silence, so the music stays faintly
                // audible until FadeMusic(true) brings it back to 1.0.
                bgSource.DOFade(0.2f, 1.0f);
            }
        }
    }
    #endregion

    public void StopAllSound()
    {
        foreach (var source in audioSourcePool)
        {
            if (source.isPlaying == true)
            {
                source.Stop();
            }
        }
    }

    public void Muted()
    {
        if (bgSource.isPlaying)
        {
            bgSource.Stop();
        }
        volumeBeforeMute = volume;
        volume = 0;
    }

    public void UnMuted()
    {
        volume = volumeBeforeMute;
        bgSource.Play();
    }


    #region find object
    public AudioClip GetMusicByName(string name)
    {
        return FindAudioInListByName(name, this.musics);
    }

    public AudioClip GetSoundByName(string name)
    {
        return FindAudioInListByName(name, this.sounds);
    }

    private AudioClip FindAudioInListByName(string name, List<AudioClip> theList)
    {
        foreach (var clip in theList)
        {
            if (clip.name == name)
            {
                return clip;
            }
        }
        // The first clip with a matching name wins. When no name matches, defaultClip plays
        // instead of nothing.
        return defaultClip;
    }
    #endregion
    [System.Serializable]
    public class RandomList
    {
        public List<AudioClip> randomSounds;
    }
}
