// Stand-in for Unity's Resources and TextAsset: Load reads files under the program's Resources folder (a text
// file becomes a TextAsset, an audio placeholder an AudioClip, a skeleton a SkeletonDataAsset) and asks
// Runtime.prefabLoader for prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets by path (without extension) from the Resources folder beside the program.
	/// </summary>
	public static class Resources
	{
		internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] audioExtensions = { ".wav", ".ogg", ".mp3", ".aif", ".aiff" };

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// The same object for the same path each time; null when nothing is found or it is not of that type.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (!cache.TryGetValue(path, out asset) || asset.destroyed)
			{
				asset = Find(path);
				if ((object)asset == null)
					return null;
				cache[path] = asset;
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		static Object Find(string path)
		{
			if (path.StartsWith("SkeletonData/"))
				return SkeletonDataAsset.Load(path);
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			string file = Path.GetFileName(full);
			if (Directory.Exists(dir))
			{
				foreach (string f in Directory.GetFiles(dir, file + ".*"))
				{
					string ext = Path.GetExtension(f).ToLowerInvariant();
					if (Path.GetFileNameWithoutExtension(f) != file || ext == ".meta")
						continue;
					if (Array.IndexOf(audioExtensions, ext) >= 0)
					{
						AudioClip clip = new AudioClip();
						clip.name = file;
						byte[] wav = File.ReadAllBytes(f);
						if (wav.Length >= 44 && Encoding.ASCII.GetString(wav, 0, 4) == "RIFF")
							clip.length = BitConverter.ToInt32(wav, 40) / (float)BitConverter.ToInt32(wav, 28);
						return clip;
					}
					TextAsset text = new TextAsset(File.ReadAllText(f));
					text.name = file;
					return text;
				}
			}
			return Runtime.prefabLoader == null ? null : Runtime.prefabLoader(path);
		}
	}

	/// <summary>
	/// The contents of a text file.
	/// </summary>
	public class TextAsset : Object
	{
		string contents;

		public TextAsset(string text)
		{
			contents = text;
		}

		public string text
		{
			get { return contents; }
		}
	}
}
