// The host's part, in place of Unity: builds the clock's scene, starts both scripts, then runs a
// frame loop that presses the buttons typed on standard input (one name a line) and prints the
// clock face whenever it changes. End of input ends it.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class ClockScene {

	public GameObject Face = new GameObject ("Face");
	public GameObject Line1 = new GameObject ("Line1");
	public GameObject Line2 = new GameObject ("Line2");
	public GameObject Line3 = new GameObject ("Line3");
	public GameObject HourButton = new GameObject ("HourButton");
	public GameObject MinButton = new GameObject ("MinButton");
	public GameObject AMButton = new GameObject ("AMButton");
	public GameObject PMButton = new GameObject ("PMButton");
	public RunClock Clock;
	public buttonpress Buttons;

	public ClockScene () {
		Face.AddComponent<SpriteRenderer> ();
		Face.AddComponent<AudioSource> ();
		Line2.AddComponent<TextMesh> ();
		Clock = Face.AddComponent<RunClock> ();
		Buttons = Face.AddComponent<buttonpress> ();
		// As Unity's inspector would: each object field gets the scene's object of that name, and
		// each clip field a clip named after the field.
		foreach (MonoBehaviour script in new MonoBehaviour[] { Clock, Buttons }) {
			foreach (FieldInfo field in script.GetType ().GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)) {
				if (field.FieldType == typeof (GameObject)) {
					field.SetValue (script, GetType ().GetField (field.Name).GetValue (this));
				}
				if (field.FieldType == typeof (AudioClip)) {
					field.SetValue (script, new AudioClip { name = field.Name });
				}
			}
		}
	}

	// Unity calls the scripts' private Start and Update.
	static void Call (MonoBehaviour script, string method) {
		script.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke (script, null);
	}

	public void Start () {
		Call (Clock, "Start");
		Call (Buttons, "Start");
	}

	public void Frame (float deltaTime) {
		Time.deltaTime = deltaTime;
		Call (Clock, "Update");
	}

	public void Press (string button) {
		MethodInfo method = typeof (buttonpress).GetMethod (button, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
		if (method == null) {
			Console.WriteLine ("no such button: " + button);
		} else {
			method.Invoke (Buttons, null);
		}
	}

	static string Shown (GameObject thing) {
		return thing.activeSelf ? "on" : "off";
	}

	public string Describe () {
		Sprite sprite = Face.GetComponent<SpriteRenderer> ().sprite;
		return "face: " + (sprite == null ? "none" : sprite.name) + " | line1 " + Shown (Line1) + " | " + Line2.GetComponent<TextMesh> ().text
			+ " | line3 " + Shown (Line3) + " | buttons " + Shown (HourButton);
	}

	public static void Main () {
		ClockScene scene = new ClockScene ();
		ConcurrentQueue<string> typed = new ConcurrentQueue<string> ();
		Task reading = Task.Run (() => {
			string line;
			while ((line = Console.ReadLine ()) != null) {
				typed.Enqueue (line.Trim ());
			}
		});
		scene.Start ();
		Stopwatch sinceLastFrame = Stopwatch.StartNew ();
		string shown = null;
		while (!(reading.IsCompleted && typed.IsEmpty)) {
			string button;
			if (typed.TryDequeue (out button) && button != "") {
				scene.Press (button);
			}
			scene.Frame ((float) sinceLastFrame.Elapsed.TotalSeconds);
			sinceLastFrame.Restart ();
			string face = scene.Describe ();
			if (face != shown) {
				shown = face;
				Console.WriteLine (shown);
			}
			Thread.Sleep (16);
		}
	}
}
