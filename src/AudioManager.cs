/*
 * Plays sound effects by loading clips from the Resources Audio folder and playing them through a
 * growing pool of AudioInstance objects. Play and PlayLooping each take a free instance from
 * GetAudioSource, reset its AudioSource settings and start it. The instance stays marked occupied
 * until StopAudioInstance fades it out and frees it; no other method in this class frees one.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AudioInstance : MonoBehaviour
{
    public AudioSource audioSource;
    /// <summary>
    /// Set from the moment GetAudioSource hands the instance out; the pool search skips the
    /// instance while this is set.
    /// </summary>
    public bool isOcuppied;
}

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    public static AudioManager Instance;

    private List<AudioInstance> audiosInstanstiate;
    
    /// <summary>
    /// Names passed to Play, each appended to "Audio/": DIE loads the clip at Resources/Audio/Die.
    /// </summary>
    public const string CANNON_SHOOT = "CannonShoot";
    public const string DIE = "Die";
    public const string MORTERO_SHOOT = "MorteroShoot";
    public const string REPAIR = "Repair";
    public const string WRONG = "Wrong";
    public const string BULLET_IMPACT = "BulletImpact";
    public const string SAPO_PERRO = "DogFrog";
    
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    public AudioInstance Play(string path) {
        
        AudioClip clip = Resources.Load<AudioClip>("Audio/" + path);
        
        AudioInstance newAudio = GetAudioSource();
        // Every setting is reset because a reused instance keeps what its previous sound left,
        // including volume 0 after a StopAudioInstance fade.
        newAudio.audioSource.playOnAwake = false;
        newAudio.audioSource.loop = false;
        newAudio.audioSource.clip = clip;
        newAudio.audioSource.volume = 1;
        newAudio.audioSource.Play();


        return newAudio;
    }

    public AudioInstance PlayLooping(string path) {
        
        AudioClip clip = Resources.Load<AudioClip>("Audio/" + path);
        
        AudioInstance newAudio = GetAudioSource();
        newAudio.audioSource.playOnAwake = false;
        // A looping sound never finishes, so the caller must keep this instance and pass it to
        // StopAudioInstance.
        newAudio.audioSource.loop = true;
        newAudio.audioSource.clip = clip;
        newAudio.audioSource.volume = 1;
        newAudio.audioSource.Play();
        
        return newAudio;
    }

    public AudioInstance GetAudioSource()
    {
        if (audiosInstanstiate == null)
        {
            audiosInstanstiate = new List<AudioInstance>();
        }

        AudioInstance otro = null;

        // The first free instance is used; when all are occupied, one more is created, so the pool
        // grows to the most sounds ever held at once.
        for (int i = 0; i < audiosInstanstiate.Count; i++)
        {
            if (!audiosInstanstiate[i].isOcuppied)
            {
                otro = audiosInstanstiate[i];
                break;
            }
        }

        if (otro == null)
        {
            var go = new GameObject();
            otro = go.AddComponent<AudioInstance>();
            otro.audioSource = go.AddComponent<AudioSource>();
            audiosInstanstiate.Add(otro);
        }

        otro.isOcuppied = true;
        return otro;
    }

    public void StopAudioInstance(AudioInstance audio) {
        // The flag is cleared only after the 0.2s fade and Stop, so a fading source is not handed
        // out again.
        audio.audioSource.DOFade(0, 0.2f).OnComplete(() => {
            audio.audioSource.Stop();
            audio.isOcuppied = false;
        });
    }

}
