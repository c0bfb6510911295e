// Stand-in for Unity's Application, RuntimePlatform and SystemInfo: the save folder, the platform (a Linux
// player), Unity 4 style LoadLevel (done by Runtime at the end of the frame) and Quit.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Where the game may write, what it runs on, and scene switching.
	/// </summary>
	public static class Application
	{
		static string dataPath;

		/// PERSISTENT_DATA_PATH if set, else a folder under the user's local application data; created if missing.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
						?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IncRpg");
				}
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set
			{
				dataPath = value;
				PlayerPrefs.values = null;
			}
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static string loadedLevelName { get; internal set; } = "";

		/// The old scene is destroyed and the new one built at the end of the current frame.
		public static void LoadLevel(string name)
		{
			Runtime.pendingLevel = name;
		}

		public static void Quit()
		{
			Runtime.quitRequested = true;
		}
	}

	/// <summary>
	/// The platforms Unity names.
	/// </summary>
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	/// <summary>
	/// Facts about the device.
	/// </summary>
	public static class SystemInfo
	{
		/// A stable id of this machine and user.
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}
}
