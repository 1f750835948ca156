/*
 * Keeps one persistent player for music and sound effects across scene loads, built on a single
 * AudioSource. The instance property finds or creates it, and Awake makes the first instance the
 * singleton and destroys later duplicates. Music changes cross-fade: a fade-out coroutine runs,
 * then a fade-in coroutine, with nextClip carrying the clip between them. isMusicOn and isSoundOn
 * gate playback: turning music off stops and clears the clip, and turning sound off makes
 * PlayOneShot do nothing.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour
{
    private static AudioManager _instance = null;
    private AudioSource _audioSource;

    private AudioClip nextClip;

    AudioListener audioListener;

    /// <summary>
    /// Fade rate: each frame the volume covers the fraction Time.deltaTime * speed of its remaining
    /// distance to the target.
    /// </summary>
    public float speed = 5.0f;

    public bool isMusicOn    = true;
    public bool isSoundOn   = true;

    bool checkOnce          = false;

    public bool m_bLoop = false;

    //-------------------------------------------------------------------------
    public static AudioManager instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;

                if (!_instance)
                {
                    GameObject obj = new GameObject("_AudioManager");
                    DontDestroyOnLoad(obj);
                    _instance = obj.GetComponent<AudioManager> ();
                    // AudioSource is added before AudioManager because adding AudioManager runs
                    // its Awake, which reads the AudioSource and assigns _instance.
                    obj.AddComponent<AudioSource>();
                    obj.AddComponent<AudioManager>();
                }
            }
            
            return _instance;
        }
    }

    //-------------------------------------------------------------------------
    public AudioSource audioSource
    {
        get { return _audioSource; }
    }

    //-------------------------------------------------------------------------
    void Awake()
    {
        if (!_instance)
        {
            _instance = this;

            DontDestroyOnLoad(this.gameObject);

            _audioSource = this.GetComponent<AudioSource>();
            audioListener =this.GetComponent<AudioListener>();
            _audioSource.loop = false;
            _audioSource.playOnAwake = false;

            GetAudioCheck();
        }
        else if (_instance != this)
        {
            // A second AudioManager, for example one from a reloaded scene, destroys its whole
            // GameObject so only the first survives.
            Destroy(this.gameObject);
        }
    }

    //-------------------------------------------------------------------------
    void GetAudioCheck()
    {
        if (checkOnce) return;

        checkOnce = true;
        // Both flags are forced on at startup, whatever values the inspector holds.
        isMusicOn = true;
        isSoundOn = true;

        SetMusicPlay(isMusicOn);
        SetSoundPlay(isSoundOn);
    }

    //-------------------------------------------------------------------------
    void OnDestroy()
    {
    }

    //-------------------------------------------------------------------------
    public void ChangeMusicImmediate(AudioClip clip)
    {
        _audioSource.clip = clip;
        _audioSource.Play();
    }

    //-------------------------------------------------------------------------
    public void ChangeMusic(AudioClip clip)
    {
        // Cancels any fade still running so two fades never drive the volume at the same time.
        StopAllCoroutines();

        nextClip = clip;

        // With music off the clip is only stored, not played, so SetMusicPlay(true) can start it
        // later.
        if (!isMusicOn)
        {
            _audioSource.clip = nextClip;
            return;
        }
        
        StartCoroutine(ChangeMusicToNext());
    }

    //-------------------------------------------------------------------------
    public void PlayOneShot(AudioClip clip)
    {
        if (clip == null) return;
        if (!isSoundOn) return;

        _audioSource.PlayOneShot(clip);
    }

    //-------------------------------------------------------------------------
    IEnumerator ChangeMusicToNext()
    {
        // Yielding on each nested coroutine makes the fade-in start only after the fade-out has
        // finished.
        yield return StartCoroutine(FadeOutCurrentClip());
        yield return StartCoroutine(FadeInNextClip());
    }

    //-------------------------------------------------------------------------
    IEnumerator FadeOutCurrentClip()
    {
        if (_audioSource.clip == null)
        {
            _audioSource.volume = 0;
            yield break;
        }

        // Example with speed 5 and a 0.02 s frame: t is 0.1, so the volume goes 1, 0.9, 0.81 and
        // keeps shrinking geometrically. The loop stops below 0.05, and the line after it snaps
        // the volume to zero.
        while (_audioSource.volume > 0.05)
        {
            _audioSource.volume = Mathf.Lerp(_audioSource.volume, 0f, Time.deltaTime * speed);
            yield return null;
        }

        _audioSource.volume = 0;
    }

    //-------------------------------------------------------------------------
    IEnumerator FadeInNextClip()
    {
        // With no next clip the current clip is kept and the volume returns straight to full.
        if (nextClip == null)
        {
            _audioSource.volume = 1;
            yield break;
        }

        // The new clip starts at the zero volume left by the fade-out, rises by the same rule
        // until it passes 0.95, and is then set to exactly 1.
        _audioSource.clip = nextClip;
        _audioSource.Play();

        while (_audioSource.volume < 0.95f)
        {
            _audioSource.volume = Mathf.Lerp(_audioSource.volume, 1f, Time.deltaTime * speed);
            yield return null;
        }

        _audioSource.volume = 1;
    }
    //-------------------------------------------------------------------------
    public void StopMusic()
    {
        _audioSource.Stop();
    }

    public void set_Loop(bool a_bLoop)
    {
        _audioSource.loop = a_bLoop;
        _audioSource.Play();
    }

    //-------------------------------------------------------------------------
    public void SetMusicPlay(bool isPlay)
    {
        isMusicOn = isPlay;

        if (false == isMusicOn)
        {
            _audioSource.Stop();
            // Clearing the clip drops the current music, so turning music back on plays nothing
            // until a new clip is set.
            _audioSource.clip = null;      
        }
        else
        {
            if (false == _audioSource.isPlaying)
                _audioSource.Play();        
        }
    }

    //-------------------------------------------------------------------------
    public void SetSoundPlay(bool isPlay)
    {
        isSoundOn = isPlay;
    }

}
