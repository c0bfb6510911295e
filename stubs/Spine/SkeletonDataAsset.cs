// Stand-in for spine-unity's SkeletonDataAsset: a skeleton's data, read from a placeholder text file under Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using Spine;
using UnityEngine;

/// <summary>
/// The placeholder file (blank art) has one entry a line, '#' starting a comment:
///   skin NAME (the rest of the line)
///   animation NAME SECONDS
///   event ANIMATION NAME SECONDS [INT [STRING (the rest of the line)]]
/// </summary>
public class SkeletonDataAsset : UnityEngine.Object
{
	public TextAsset skeletonJSON;
	SkeletonData skeletonData;

	/// <summary>
	/// The asset for a Resources path such as "SkeletonData/Hero", which Resources.Load gives: its own
	/// placeholder file (.txt) if there is one, else SkeletonData/Default, so every skeleton name works.
	/// </summary>
	public static SkeletonDataAsset Load(string path)
	{
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
		if (!File.Exists(file))
			file = Path.Combine(AppContext.BaseDirectory, "Resources", "SkeletonData", "Default.txt");
		return new SkeletonDataAsset { name = Path.GetFileName(path), skeletonJSON = new TextAsset(File.ReadAllText(file)) };
	}

	public SkeletonData GetSkeletonData(bool quiet)
	{
		if (skeletonData == null)
			skeletonData = Read(skeletonJSON.text);
		return skeletonData;
	}

	static SkeletonData Read(string text)
	{
		SkeletonData data = new SkeletonData();
		Dictionary<string, List<Spine.Event>> keyed = new Dictionary<string, List<Spine.Event>>();
		foreach (string line in text.Split('\n'))
		{
			string[] cells = line.Trim().Split(new[] { ' ', '\t' }, 6, System.StringSplitOptions.RemoveEmptyEntries);
			if (cells.Length == 0 || cells[0].StartsWith("#"))
				continue;
			if (cells[0] == "skin")
			{
				data.skins.Add(new Skin(line.Trim().Substring(4).Trim()));
			}
			else if (cells[0] == "animation")
			{
				keyed[cells[1]] = new List<Spine.Event>();
				data.animations.Add(new Spine.Animation(cells[1], new List<Timeline>(), float.Parse(cells[2], CultureInfo.InvariantCulture)));
			}
			else if (cells[0] == "event")
			{
				EventData eventData = data.FindEvent(cells[2]);
				if (eventData == null)
				{
					eventData = new EventData(cells[2]);
					data.events.Add(eventData);
				}
				Spine.Event e = new Spine.Event(float.Parse(cells[3], CultureInfo.InvariantCulture), eventData);
				e.Int = cells.Length > 4 ? int.Parse(cells[4]) : 0;
				e.String = cells.Length > 5 ? cells[5] : null;
				keyed[cells[1]].Add(e);
			}
		}
		foreach (Spine.Animation animation in data.animations)
		{
			List<Spine.Event> events = keyed[animation.name];
			if (events.Count == 0)
				continue;
			events.Sort((x, y) => x.Time.CompareTo(y.Time));
			EventTimeline timeline = new EventTimeline(events.Count);
			for (int i = 0; i < events.Count; i++)
				timeline.SetFrame(i, events[i]);
			animation.timelines.Add(timeline);
		}
		return data;
	}
}
