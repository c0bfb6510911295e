/*
 * Singleton music player, created on first access by instantiating a prefab from Resources.
 * ParseAudio turns on looping and loads the BGM manifest. Play swaps the clip only when the
 * requested track differs from the current one.
 */
using UnityEngine;

public class BGMManager : AudioManager 
{
	private static BGMManager instance;
	
	public static BGMManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject bgmSource = (GameObject)Resources.Load("Prefabs/Audio/BGMManager");
				GameObject spawnedSource = Instantiate(bgmSource);
				instance = spawnedSource.GetComponent<BGMManager>();
			}
			return instance;
		}
	}		
	public void ParseAudio()
	{
		GetComponent<AudioSource>().loop = true;
		ParseAudioList("BGM/BGMList");
	}
	
	public void Play(string title, float baseVolume = 1)
	{
        AudioSource source = GetComponent<AudioSource> ();
		if(audioList.ContainsKey(title) && !string.IsNullOrEmpty(title))
		{
            // Compares the manifest path with "Audio/BGM/" plus the current clip name, so asking
            // for the track already loaded does not restart it.
            if(source.clip == null || (source.clip != null && audioList[title] != "Audio/BGM/" + source.clip.name))
            {
                source.Stop ();
                // Example: base 1, manifest volume 0.5 and MED at 0.7 give 0.35.
                source.volume = baseVolume * volumeList[title] * GetCorrespondingVolume ();
                source.clip = (AudioClip)Resources.Load(audioList[title]);
                source.Play();
                return;
            }
		}
		CustomLogger.LogSoundError("Cannot play " + title);
	}
}
