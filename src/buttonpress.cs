/*
 * Handles input for the alarm clock by changing RunClock's static alarm fields and playing a sound
 * for each accepted action. alarmclock enters edit mode and shows the edit buttons, and time
 * leaves it and saves the alarm to PlayerPrefs. hour, min, am and pm change the alarm only while
 * editing, and set arms, disarms or silences it.
 */
using UnityEngine;

public class buttonpress : MonoBehaviour {

	public AudioClip startsound;
	public AudioClip shutdownsound;
	public AudioClip inputhoursound;
	public AudioClip inputminsound;
	public AudioClip inputampmsound;
	public AudioClip slackersound;

	public GameObject HourButton;
	public GameObject MinButton;
	public GameObject AMButton;
	public GameObject PMButton;



		// Use this for initialization
		void Start () {
		
		}
	
	/// <summary>
	/// Does nothing if already editing, so the sound cannot replay and the buttons are not shown
	/// twice.
	/// </summary>
	public void alarmclock() {
		if (RunClock.alarmset == false){
		audio.PlayOneShot(shutdownsound, 8f);
		RunClock.alarmset = true;
		HourButton.gameObject.SetActive(true);
		MinButton.gameObject.SetActive(true);
		AMButton.gameObject.SetActive(true);
		PMButton.gameObject.SetActive(true);		
		}
	}

	/// <summary>
	/// Saves on every call, but the start sound and the exit from edit mode happen only when
	/// editing was active.
	/// </summary>
	public void time() {
		HourButton.gameObject.SetActive(false);
		MinButton.gameObject.SetActive(false);
		AMButton.gameObject.SetActive(false);
		PMButton.gameObject.SetActive(false);
		//Saving the alarm settings to memory
		PlayerPrefs.SetString("Alarm is Set", System.Convert.ToString(RunClock.alarmisset));
		PlayerPrefs.SetInt ("Alarm Hour", RunClock.alarmhour);
		PlayerPrefs.SetInt ("Alarm Minutes", RunClock.alarmmins);
		PlayerPrefs.SetString ("Alarm AM", System.Convert.ToString (RunClock.alarmam));
		PlayerPrefs.SetString ("Alarm PM", System.Convert.ToString(RunClock.alarmpm));
		PlayerPrefs.Save();
		if (RunClock.alarmset == true) {
		audio.PlayOneShot(startsound, 8f);
			RunClock.alarmset = false;
		}
	}
		
	public void hour() {

		if (RunClock.alarmset == true) {
						// Cycles 1 to 12: 11 goes to 12, then 12 wraps to 1.
						if (RunClock.alarmhour < 12) {
								RunClock.alarmhour++;
						} else {
								RunClock.alarmhour = 1;
						}
						audio.PlayOneShot (inputhoursound, 8f);
				}
	}

	public void min() {

		if (RunClock.alarmset == true) {
			// Cycles 0 to 59, and 59 wraps to 0.
			if (RunClock.alarmmins < 59) {
				RunClock.alarmmins++;
			} else {
				RunClock.alarmmins = 0;
			}
			audio.PlayOneShot (inputminsound, 8f);
		}
	}	

	public void am() {
		// Ignored if AM is already chosen, so the sound plays only on a change. The two flags are
		// always set as a pair.
		if (RunClock.alarmset == true && RunClock.alarmam == false) {
			audio.PlayOneShot (inputampmsound, 8f);
			RunClock.alarmam = true;
			RunClock.alarmpm = false;
				}
	}

	public void pm() {
		if (RunClock.alarmset == true && RunClock.alarmpm == false) {
			audio.PlayOneShot (inputampmsound, 8f);
			RunClock.alarmam = false;
			RunClock.alarmpm = true;
		}
	}

	public void set() {
		// The branches are checked in order, so only the first matching state applies.
		if (RunClock.alarmisset == false) {		//if alarm isnt on, turn it on
			audio.PlayOneShot (shutdownsound, 8f);
			RunClock.alarmisset = true;
		} else if (RunClock.alarmisset == true && RunClock.alarming == false) {	//if the alarm is on, but no alarm hasnt fired, shut it off
			audio.PlayOneShot (shutdownsound, 8f);
			RunClock.alarmisset = false;
		} else if (RunClock.alarmisset == true && RunClock.alarming == true && RunClock.alarmset == true) {	//if theres an alarm and youre editing, shut the alarm off
			audio.PlayOneShot (shutdownsound, 8f);
			RunClock.alarming = false;
			RunClock.alarmisset = false;
		} else if (RunClock.alarmisset == true && RunClock.alarming == true && RunClock.alarmset == false) {	//if theres an alarm, but you arent looking at the time, dont shut off the alarm
			// The ring stops but the alarm stays armed. A later day gives a new key, so it can
			// fire again.
			audio.PlayOneShot(slackersound, 1f);
			RunClock.alarming = false;
		}
	}
}
