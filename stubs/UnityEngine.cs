// A plain stand-in for the Unity engine, which is the clock's host and is not rebuilt here: only the
// UnityEngine members that src/*.cs call (and AddComponent, for the host in example/), so the scripts
// build and run outside Unity. Sounds are written to the console in place of a speaker.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {

	public class Object {
		public string name;
	}

	public class Component : Object {
		public GameObject gameObject;

		// The Unity 4 shortcut to the AudioSource on the same object.
		public AudioSource audio {
			get { return GetComponent<AudioSource> (); }
		}

		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component {
	}

	public class GameObject : Object {
		private List<Component> components = new List<Component> ();
		public bool activeSelf = true;

		public GameObject (string name) {
			this.name = name;
		}

		public GameObject gameObject {
			get { return this; }
		}

		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T GetComponent<T> () where T : Component {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public void PlayOneShot (AudioClip clip, float volumeScale) {
			Console.WriteLine ("sound: " + clip.name);
		}
	}

	public class Sprite : Object {
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class TextMesh : Component {
		public string text;
	}

	public static class Resources {
		// Finds Resources/<path>.png beside the program; null when there is none, as in Unity.
		public static T Load<T> (string path) where T : Object, new() {
			if (!File.Exists (Path.Combine (AppContext.BaseDirectory, "Resources", path + ".png"))) {
				return null;
			}
			return new T { name = path };
		}
	}

	// Keeps the pairs in memory; reads the file at first use and writes it on Save. The file is the one
	// named by PLAYERPREFS_FILE, else .alarmclock-playerprefs in the user's home folder.
	public static class PlayerPrefs {
		private static Dictionary<string, string> pairs;

		private static string FilePath {
			get {
				return Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE")
					?? Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.UserProfile), ".alarmclock-playerprefs");
			}
		}

		private static Dictionary<string, string> Pairs {
			get {
				if (pairs == null) {
					pairs = new Dictionary<string, string> ();
					if (File.Exists (FilePath)) {
						foreach (string line in File.ReadAllLines (FilePath)) {
							string[] pair = line.Split ('\t');
							pairs [pair [0]] = pair [1];
						}
					}
				}
				return pairs;
			}
		}

		public static string GetString (string key, string defaultValue) {
			string value;
			return Pairs.TryGetValue (key, out value) ? value : defaultValue;
		}

		public static int GetInt (string key, int defaultValue) {
			string value;
			return Pairs.TryGetValue (key, out value) ? int.Parse (value) : defaultValue;
		}

		public static void SetString (string key, string value) {
			Pairs [key] = value;
		}

		public static void SetInt (string key, int value) {
			Pairs [key] = value.ToString ();
		}

		public static void Save () {
			File.WriteAllLines (FilePath, Pairs.Select (pair => pair.Key + "\t" + pair.Value));
		}
	}

	public enum ScreenOrientation {
		AutoRotation
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		public static bool autorotateToPortrait;
		public static bool autorotateToPortraitUpsideDown;
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;
		public static ScreenOrientation orientation;
		public static int sleepTimeout;
	}

	// Set by the host before each frame.
	public static class Time {
		public static float deltaTime;
	}
}
