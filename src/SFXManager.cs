/*
 * Singleton sound-effect player, created on first access from a prefab in Resources. After
 * ParseAudio loads the SFX manifest, the Play overloads look up a title and scale its volume. The
 * result is base × manifest volume × level multiplier. Unknown or empty titles are logged instead
 * of played.
 */
using UnityEngine;

public class SFXManager : AudioManager 
{
	private static SFXManager instance;
	
	public static SFXManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject sfxSource = (GameObject)Resources.Load("Prefabs/Audio/SFXManager");
				GameObject spawnedSource = Instantiate(sfxSource);
				instance = spawnedSource.GetComponent<SFXManager>();
			}
			return instance;
		}
	}		
	
	public void ParseAudio()
	{
		ParseAudioList("SFX/SFXList");
	}

	public void Play(string title, float baseVolume = 1)
	{
		if(audioList.ContainsKey(title) && !string.IsNullOrEmpty(title))
		{
			float volume = baseVolume * volumeList[title] * GetCorrespondingVolume ();
			// PlayOneShot lets several effects overlap on this one source without cutting each
			// other off.
			GetComponent<AudioSource>().PlayOneShot((AudioClip)Resources.Load(audioList[title]), volume);
		}
		else
		{
			CustomLogger.LogSoundError("Cannot play " + title);
		}
	}

    public void Play(GameObject source, string title, float baseVolume = 1)
    {
        if(audioList.ContainsKey(title) && !string.IsNullOrEmpty(title))
        {
            float volume = baseVolume * volumeList[title] * GetCorrespondingVolume ();
            // PlayClipAtPoint creates a temporary source at the object's world position, so the
            // sound comes from there.
            AudioSource.PlayClipAtPoint((AudioClip)Resources.Load(audioList[title]), source.transform.position, volume);
        }
        else
        {
            CustomLogger.LogSoundError("Cannot play " + title);
        }
    }

    public float GetClipTime(string title)
    {
        // Unlike Play, this does no key check, so an unknown title throws KeyNotFoundException.
        AudioClip clip = (AudioClip)Resources.Load(audioList[title]);
        return clip.length;
    }
}
