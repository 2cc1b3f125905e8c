/*
 * Tests the clock scripts through a ClockScene: each test gets a fresh scene, catches console
 * output so that sounds can be checked as "sound: <clip>" lines, starts the scripts, presses
 * buttons by name, runs frames with chosen time steps, then checks RunClock's statics, the face
 * sprite's name and which lines show. The scripts' statics outlive a scene, so the constructor and
 * Start reset the ones the tests depend on. Two tests also run the built program as a separate
 * process and read what it prints, to check what a fresh start loads from the saved settings.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// One class, so that the tests, which share the scripts' statics, run one at a time.
public class ClockTests {

	/// <summary>
	/// When the editor is open, Line2 starts with 26 spaces before the hour, so an alarm of 7:05
	/// reads AlarmPad + "07  05".
	/// </summary>
	static readonly string AlarmPad = new string (' ', 26);
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own scene and its own empty
	/// writer.
	/// </summary>
	readonly ClockScene scene = new ClockScene ();
	readonly StringWriter console = new StringWriter ();

	static ClockTests () {
		// Runs before the first test, so every PlayerPrefs read and Save in this process uses this
		// empty temporary file and not the one in the home folder.
		Environment.SetEnvironmentVariable ("PLAYERPREFS_FILE", Path.GetTempFileName ());
	}

	public ClockTests () {
		// A value left by an earlier test would otherwise change how the next test's buttons
		// behave.
		RunClock.alarmset = false;
		Console.SetOut (console);
	}

	// Starts the scene with the alarm at a minute that is not now, and forgets the start sound.
	void Start (bool alarmOn) {
		scene.Start ();
		RunClock.alarmisset = alarmOn;
		// Puts the alarm half an hour away from now, so no frame in the test matches its minute:
		// at 45 past it gives 15.
		RunClock.alarmmins = (DateTime.Now.Minute + 30) % 60;
		Heard ();
	}

	/// <summary>
	/// Returns the non-empty lines printed since the last call and empties the buffer, so each
	/// assertion sees only the sounds of its own steps.
	/// </summary>
	string[] Heard () {
		string[] lines = console.ToString ().Split (Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
		console.GetStringBuilder ().Clear ();
		return lines;
	}

	string Face () {
		return scene.Face.GetComponent<SpriteRenderer> ().sprite.name;
	}

	/// <summary>
	/// The ringing test shows a timed effect coming on the frame after the one that carries the
	/// time, so the zero-length frame lets the half-second's change reach the face.
	/// </summary>
	void Blink () {
		scene.Frame (0.5f);
		scene.Frame (0f);
	}

	static int TwelveHour (DateTime time) {
		// Maps 0 to 12, 12 to 12 and 13 to 1: for hour 0, (0 + 11) % 12 + 1 is 12.
		return (time.Hour + 11) % 12 + 1;
	}

	// Switches the alarm on at now, clear of a minute turning over.
	void AlarmNow () {
		// Waits out second 59 so that the minute read here is still the current one when the next
		// frame runs.
		while (DateTime.Now.Second == 59) {
			Thread.Sleep (100);
		}
		DateTime now = DateTime.Now;
		RunClock.alarmisset = true;
		RunClock.alarmhour = TwelveHour (now);
		RunClock.alarmmins = now.Minute;
		RunClock.alarmpm = now.Hour >= 12;
		RunClock.alarmam = !RunClock.alarmpm;
	}

	// Starts the program as a user would, types the input and returns what it printed.
	static string Run (string prefsFile, string input) {
		ProcessStartInfo start = new ProcessStartInfo ("dotnet", typeof (ClockScene).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment ["PLAYERPREFS_FILE"] = prefsFile;
		using (Process program = Process.Start (start)) {
			// Closing input makes the program's ReadLine return null, so its loop ends once the
			// typed line has been handled.
			program.StandardInput.WriteLine (input);
			program.StandardInput.Close ();
			// Reading all output before waiting keeps the child from blocking on a full output
			// pipe.
			string shown = program.StandardOutput.ReadToEnd ();
			program.WaitForExit ();
			return shown;
		}
	}

	[Fact]
	public void StartSetsUpTheScreenHidesTheButtonsAndLoadsTheAlarm () {
		// These values are only held in memory, and Start reads them back from there.
		PlayerPrefs.SetString ("Alarm is Set", "True");
		PlayerPrefs.SetInt ("Alarm Hour", 7);
		PlayerPrefs.SetInt ("Alarm Minutes", 5);
		PlayerPrefs.SetString ("Alarm AM", "False");
		PlayerPrefs.SetString ("Alarm PM", "True");
		scene.Start ();
		Assert.Equal (new[] { "sound: startsound" }, Heard ());
		Assert.True (Screen.autorotateToLandscapeLeft && Screen.autorotateToLandscapeRight);
		Assert.False (Screen.autorotateToPortrait || Screen.autorotateToPortraitUpsideDown);
		Assert.Equal (SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Assert.False (scene.HourButton.activeSelf || scene.MinButton.activeSelf || scene.AMButton.activeSelf || scene.PMButton.activeSelf);
		Assert.True (RunClock.alarmisset && RunClock.alarmpm && !RunClock.alarmam);
		Assert.Equal (7, RunClock.alarmhour);
		Assert.Equal (5, RunClock.alarmmins);
		// With nothing saved, the alarm is 12:00 AM and off.
		string shown = Run (Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".prefs"), "alarmclock");
		Assert.Contains ("face: ALARMAMNOTSET | line1 off | " + AlarmPad + "12  00 |", shown);
	}

	[Fact]
	public void UpdateShowsTheDateAndTwelveHourTime () {
		Start (false);
		DateTime before = DateTime.Now;
		scene.Frame (0f);
		DateTime after = DateTime.Now;
		string format = "MMM  dd  yyyy   hh  mm";
		// The minute may turn over during the frame, so either side of it is accepted.
		Assert.Contains (scene.Line2.GetComponent<TextMesh> ().text, new[] { before.ToString (format), after.ToString (format) });
		Assert.Contains (scene.Clock.currenthour, new[] { TwelveHour (before), TwelveHour (after) });
		Assert.Contains (scene.Clock.pm, new[] { before.Hour >= 12, after.Hour >= 12 });
		Assert.NotEqual (scene.Clock.am, scene.Clock.pm);
		Assert.True (scene.Line1.activeSelf && scene.Line3.activeSelf);
	}

	[Fact]
	public void LightBlinksEachHalfSecondAndShowsWhetherTheAlarmIsOnOrRinging () {
		Start (false);
		string half = scene.Clock.pm ? "PM" : "AM";
		Blink ();
		Assert.Equal ("LEDSON" + half + "NOTSET", Face ());
		scene.Frame (0.4f);
		Assert.Equal ("LEDSON" + half + "NOTSET", Face ());
		scene.Frame (0.1f);
		Blink ();
		Assert.Equal ("LEDSOFF" + half + "NOTSET", Face ());
		RunClock.alarmisset = true;
		Blink ();
		Assert.Equal ("LEDSON" + half + "SET", Face ());
		Blink ();
		Assert.Equal ("LEDSOFF" + half + "SET", Face ());
		// While the alarm rings, the SET suffix blinks with the light and shows NOTSET in the dark
		// half.
		RunClock.alarming = true;
		Blink ();
		Assert.Equal ("LEDSON" + half + "SET", Face ());
		Blink ();
		Assert.Equal ("LEDSOFF" + half + "NOTSET", Face ());
	}

	[Fact]
	public void AlarmClockOpensTheEditorShowingTheAlarm () {
		Start (true);
		RunClock.alarmhour = 7;
		RunClock.alarmam = false;
		RunClock.alarmpm = true;
		scene.Press ("alarmclock");
		scene.Frame (0f);
		Assert.Equal (new[] { "sound: shutdownsound" }, Heard ());
		Assert.True (scene.HourButton.activeSelf && scene.MinButton.activeSelf && scene.AMButton.activeSelf && scene.PMButton.activeSelf);
		Assert.Equal ("ALARMPMSET", Face ());
		Assert.False (scene.Line1.activeSelf || scene.Line3.activeSelf);
		Assert.Equal (AlarmPad + "07  " + RunClock.alarmmins.ToString ("00"), scene.Line2.GetComponent<TextMesh> ().text);
	}

	[Fact]
	public void EditorSetsHourMinutesAndHalfOfTheDay () {
		Start (false);
		RunClock.alarmhour = 3;
		RunClock.alarmmins = 7;
		RunClock.alarmam = true;
		RunClock.alarmpm = false;
		scene.Press ("alarmclock");
		Heard ();
		scene.Press ("hour");
		scene.Press ("min");
		scene.Press ("pm");
		Assert.Equal (4, RunClock.alarmhour);
		Assert.Equal (8, RunClock.alarmmins);
		Assert.True (RunClock.alarmpm && !RunClock.alarmam);
		scene.Press ("am");
		Assert.True (RunClock.alarmam && !RunClock.alarmpm);
		Assert.Equal (new[] { "sound: inputhoursound", "sound: inputminsound", "sound: inputampmsound", "sound: inputampmsound" }, Heard ());
	}

	[Fact]
	public void SettingButtonsWrapAroundIgnoreRepeatsAndNeedTheEditorOpen () {
		Start (false);
		RunClock.alarmhour = 12;
		RunClock.alarmmins = 59;
		RunClock.alarmam = true;
		RunClock.alarmpm = false;
		// With the editor closed, these presses make no sound and change nothing.
		scene.Press ("hour");
		scene.Press ("min");
		scene.Press ("pm");
		Assert.Empty (Heard ());
		Assert.True (RunClock.alarmhour == 12 && RunClock.alarmmins == 59 && RunClock.alarmam);
		scene.Press ("alarmclock");
		Heard ();
		scene.Press ("hour");
		scene.Press ("min");
		// Pressing am when AM is already chosen makes no sound, and pressing alarmclock again
		// keeps the editor open; the checks below show both.
		scene.Press ("am");
		scene.Press ("alarmclock");
		// The presses wrapped round: hour 12 became 1 and minute 59 became 0.
		Assert.Equal (1, RunClock.alarmhour);
		Assert.Equal (0, RunClock.alarmmins);
		Assert.Equal (new[] { "sound: inputhoursound", "sound: inputminsound" }, Heard ());
		Assert.True (RunClock.alarmset && scene.HourButton.activeSelf);
	}

	[Fact]
	public void SetSwitchesTheAlarmOnAndOffAndTheFaceFollows () {
		Start (false);
		RunClock.alarmam = true;
		RunClock.alarmpm = false;
		scene.Press ("alarmclock");
		Heard ();
		scene.Press ("set");
		scene.Frame (0f);
		Assert.True (RunClock.alarmisset);
		Assert.Equal ("ALARMAMSET", Face ());
		scene.Press ("set");
		scene.Frame (0f);
		Assert.False (RunClock.alarmisset);
		Assert.Equal ("ALARMAMNOTSET", Face ());
		Assert.Equal (new[] { "sound: shutdownsound", "sound: shutdownsound" }, Heard ());
	}

	[Fact]
	public void TimeClosesTheEditorAndKeepsTheAlarmAcrossARestart () {
		Start (false);
		scene.Press ("alarmclock");
		scene.Press ("set");
		scene.Press ("pm");
		RunClock.alarmhour = 9;
		Heard ();
		// Closing the editor saves the alarm to the file that Run passes on, so the new process
		// shows PM, set and 9.
		scene.Press ("time");
		Assert.Equal (new[] { "sound: startsound" }, Heard ());
		Assert.False (RunClock.alarmset || scene.HourButton.activeSelf || scene.MinButton.activeSelf || scene.AMButton.activeSelf || scene.PMButton.activeSelf);
		// With the editor already closed, time makes no sound.
		scene.Press ("time");
		Assert.Empty (Heard ());
		string shown = Run (Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE"), "alarmclock");
		Assert.Contains ("face: ALARMPMSET | line1 off | " + AlarmPad + "09  " + RunClock.alarmmins.ToString ("00") + " |", shown);
	}

	[Fact]
	public void AlarmRingsAtItsTimeAndRepeatsEveryOneAndAHalfSecondsUntilTheEditorOpens () {
		Start (true);
		AlarmNow ();
		scene.Frame (0f);
		Assert.True (RunClock.alarming);
		scene.Frame (1.5f);
		Assert.Empty (Heard ());
		scene.Frame (0f);
		Assert.Equal (new[] { "sound: alarmsound" }, Heard ());
		scene.Press ("alarmclock");
		Heard ();
		// Opening the editor stopped the ringing, so a second interval and a following frame make
		// no sound.
		scene.Frame (1.5f);
		scene.Frame (0f);
		Assert.Empty (Heard ());
	}

	[Fact]
	public void SetStopsTheRingingAndSwitchesTheAlarmOffOnlyFromTheEditor () {
		Start (true);
		AlarmNow ();
		scene.Frame (0f);
		// Outside the editor, set stops the ringing but leaves the alarm on; from the editor it
		// also switches the alarm off.
		scene.Press ("set");
		Assert.Equal (new[] { "sound: slackersound" }, Heard ());
		Assert.True (RunClock.alarmisset && !RunClock.alarming);
		scene.Frame (0f);
		Assert.False (RunClock.alarming);
		RunClock.alarming = true;
		scene.Press ("alarmclock");
		scene.Press ("set");
		Assert.False (RunClock.alarming || RunClock.alarmisset);
	}
}
