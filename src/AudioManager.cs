/*
 * Base class for the music and sound managers. It parses an XML manifest into a key-to-path map
 * and a key-to-volume map, and it maps the VolumeLevel setting to a multiplier. Subclasses call
 * ParseAudioList before playing anything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

[RequireComponent (typeof(AudioSource))]
public class AudioManager : MonoBehaviour 
{
	protected Dictionary<string, string> audioList;
	protected Dictionary<string, float> volumeList;
	protected VolumeLevel volume;

	private void Awake()
	{
		volume = VolumeLevel.MED;
	}

	public VolumeLevel Volume
	{
		get
		{
			return volume;
		}

		// The setter pushes the new level to every AudioSource on the object, so sources that are
		// already playing change at once.
		set
		{
			volume = value;
            foreach (AudioSource x in GetComponents<AudioSource>())
            {
                x.volume = GetCorrespondingVolume();
            }
		}
	}

	public float GetCorrespondingVolume()
	{
		// The -1 is returned only when volume holds a value outside the four cases.
		float retValue = -1;
		switch(volume)
		{
		case VolumeLevel.OFF:
			retValue = 0;
			break;
		
		case VolumeLevel.LOW:
			retValue = Constants.VOLUME_LOW;
			break;
		
		case VolumeLevel.MED:
			retValue = Constants.VOLUME_MED;
			break;
		
		case VolumeLevel.HIGH:
			retValue = Constants.VOLUME_HIGH;
			break;
		}
		return retValue;
	}

	public void ParseAudioList(string filename)
	{
		audioList = new Dictionary<string, string>();
		volumeList = new Dictionary<string, float>();
		
		TextAsset audioManifest = (TextAsset)Resources.Load("Audio/" + filename);
		
		XmlDocument dom = new XmlDocument();
		dom.LoadXml(audioManifest.text);
		
		XmlNodeList audioNodes = dom.SelectNodes("//AudioAsset");
		
		foreach(XmlNode node in audioNodes)
		{
			// Builds the path as "dir/file", so dir "Audio/BGM" and file "Theme" give
			// "Audio/BGM/Theme" for Resources.Load; a repeated key makes Dictionary.Add throw.
			audioList.Add(node.Attributes["key"].Value, node.Attributes["dir"].Value + "/" + node.Attributes["file"].Value);
            if(node.Attributes["volume"] != null)
            {
                // Parsing with the invariant culture reads "0.5" the same on every device locale;
                // a node without a volume attribute gets multiplier 1.
                volumeList.Add(node.Attributes["key"].Value, float.Parse(node.Attributes["volume"].Value, CultureInfo.InvariantCulture));
            }
            else
            {
                volumeList.Add(node.Attributes["key"].Value, 1);
            }
		}
	}
}
