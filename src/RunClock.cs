/*
 * Runs a 12-hour digital clock with one alarm, and shares its alarm state through static fields
 * that buttonpress changes. Start locks the screen to landscape, keeps the device awake, hides the
 * alarm edit buttons and loads the saved alarm from PlayerPrefs. Every frame, Update turns the
 * system hour into a 12-hour value with AM/PM flags. It fires the alarm on a match and repeats the
 * alarm sound while it rings. It also sets the text lines and background sprite for either edit
 * mode or normal mode. In normal mode it blinks an LED sprite. When alarmset is true, the alarm is
 * being edited: nothing fires, the ring is muted and the display shows the alarm time.
 */
using UnityEngine;

public class RunClock : MonoBehaviour {

	public GameObject Line1;
	public GameObject Line2;
	public GameObject Line3;

	public GameObject HourButton;
	public GameObject MinButton;
	public GameObject AMButton;
	public GameObject PMButton;

	public AudioClip startsound;
	public AudioClip shutdownsound;
	public AudioClip inputminsound;
	public AudioClip inputhoursound;
	public AudioClip inputampmsound;
	public AudioClip alarmsound;

	/// <summary>
	/// Both timers add up Time.deltaTime. elapsedTime drives the 0.5 s LED blink and elapsedAlarm
	/// drives the 1.5 s alarm repeat.
	/// </summary>
	private float elapsedTime;
	private float elapsedAlarm;
	/// <summary>
	/// Blink phase: true means the last sprite shown was an LEDSON one, so the next tick picks the
	/// LEDSOFF sprite.
	/// </summary>
	public bool ledon;

	/// <summary>
	/// Set from the system clock each frame, and exactly one of them is true after the hour checks
	/// in Update.
	/// </summary>
	public bool am;
	public bool pm;

	/// <summary>
	/// alarmset is edit mode, alarming means ringing, alarmisset means armed. The buttonpress
	/// handlers keep alarmhour in 1-12 and alarmmins in 0-59.
	/// </summary>
	public static bool alarmset;
	public static bool alarming;
	public static bool alarmisset; 
	public static bool alarmam;
	public static bool alarmpm; 
	public static int alarmhour;
	public static int alarmmins;
	public int currenthour;
	public int currentmins;
	/// <summary>
	/// lastalarm holds the date-and-minute key of the last alarm fired; currentalarm is the key
	/// built this frame.
	/// </summary>
	public string lastalarm;
	public string currentalarm;
	
	
	// Use this for initialization (game begins)
	void Start () {
		// Only the two landscape orientations may auto-rotate.
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// Hidden until buttonpress.alarmclock shows them for editing.
		HourButton.gameObject.SetActive(false);
		MinButton.gameObject.SetActive(false);
		AMButton.gameObject.SetActive(false);
		PMButton.gameObject.SetActive(false);		

		audio.PlayOneShot (startsound, 8f);
		elapsedTime = 0f;
		elapsedAlarm = 0f;
		alarming = false;

		//setup PlayerPref strings for alarm and an off switch
		//if they do not exist, lets define some defaults for the system
		alarmisset = System.Convert.ToBoolean(PlayerPrefs.GetString ("Alarm is Set", "false"));
		// If a key is missing, the defaults give a disarmed alarm at 12:00 AM. The bool strings
		// match what buttonpress.time writes with Convert.ToString.
		alarmhour = PlayerPrefs.GetInt ("Alarm Hour", 12);
		alarmmins = PlayerPrefs.GetInt ("Alarm Minutes", 0);
		alarmam = System.Convert.ToBoolean (PlayerPrefs.GetString ("Alarm AM", "true"));
		alarmpm = System.Convert.ToBoolean(PlayerPrefs.GetString ("Alarm PM", "false"));
	}

	
	// Update is called once per frame
	void Update () {

		//While the alarm is going off and not being edited, repeat the alarm sound
		if (alarming) {
			// The ring is muted in edit mode, but alarming stays true, so the sound comes back
			// once editing ends.
			if (!alarmset) {
				if (elapsedAlarm >= 1.5) {
					elapsedAlarm = 0f;
					audio.PlayOneShot (alarmsound, 1f);
				} else {
					elapsedAlarm += Time.deltaTime;
				}
			}
		}

		
		//Translating the time from 24hr clock to 12hr clock
		//if anything other than 0-12, take 12 away from the 24hr clock
		//if 0-12, let it run
		if (System.DateTime.Now.Hour > 12 & System.DateTime.Now.Hour <24) {
			currenthour = System.DateTime.Now.Hour - 12;
			am = false;
			pm = true;
		} 
		if (System.DateTime.Now.Hour > 0 & System.DateTime.Now.Hour <12) {
			currenthour = System.DateTime.Now.Hour;
			am = true;
			pm = false;
		}

		if (System.DateTime.Now.Hour == 12){
			currenthour = 12;
			am = false;
			pm = true;
		}

		if (System.DateTime.Now.Hour == 0){
			currenthour = 12;
			am = true;
			pm = false;
		} 

		currentmins = System.DateTime.Now.Minute;

		//if this is the alarm time fire the alarm
		if (!alarmset && alarmisset && alarmhour == currenthour && alarmmins == currentmins && alarmam == am && alarmpm == pm) {
			// The key joins month, day, year, 24-hour hour and minute. Because it is compared with
			// lastalarm, the alarm fires once per matching minute. If it is silenced at 7:30:20,
			// the key at 7:30:40 is the same, so it does not fire again.
			currentalarm = (System.Convert.ToString(System.DateTime.Now.Month) + System.Convert.ToString(System.DateTime.Now.Day) + System.Convert.ToString(System.DateTime.Now.Year) + System.Convert.ToString(System.DateTime.Now.Hour) + System.Convert.ToString(System.DateTime.Now.Minute));
			if (currentalarm != lastalarm){
				alarming = true;
				lastalarm = (System.Convert.ToString(System.DateTime.Now.Month) + System.Convert.ToString(System.DateTime.Now.Day) + System.Convert.ToString(System.DateTime.Now.Year) + System.Convert.ToString(System.DateTime.Now.Hour) + System.Convert.ToString(System.DateTime.Now.Minute));
			}

		}
	
				//If the alarm is set, it changest the backgroundsprite per am or pm and the alarm on or not
		if (alarmset == true) {
			// Picks one of four edit-mode backgrounds from the AM/PM half and whether the alarm is
			// armed.
			if (alarmam == true & alarmisset == false) {
				GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("ALARMAMNOTSET");
			}
			if (alarmpm == true & alarmisset == false) {
				GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("ALARMPMNOTSET");
			}
			if (alarmam == true & alarmisset == true) {
				GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("ALARMAMSET");
			}
			if (alarmpm == true & alarmisset == true) {
				GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("ALARMPMSET");
			}
			//Turns off the visibility of some pieces while the alarm is being set
			Line1.gameObject.SetActive (false);
			// "0#" pads to two digits, so an alarm at 7:05 shows as "07  05".
			Line2.GetComponent<TextMesh>().text = "                          " + alarmhour.ToString("0#") + "  " + alarmmins.ToString("0#"); 
			Line3.gameObject.SetActive (false);
			
		} else {
						Line1.gameObject.SetActive (true);
						// Normal mode shows the date and the 12-hour time with hh and mm.
						Line2.GetComponent<TextMesh>().text = System.DateTime.Now.ToString ("MMM  dd  yyyy   hh  mm"); 
						Line3.gameObject.SetActive (true);
				}


		//when not in alarm mode, blink the LED indicator for am or pm so they go off and on
		if (!alarmset) {
			// The timer resets to zero instead of subtracting 0.5, so each blink lasts at least
			// half a second.
			if (elapsedTime >= 0.5) {
				elapsedTime = 0f;
				if (ledon == true && pm == true && alarmisset == false) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSOFFPMNOTSET");
					ledon = false;		
				} else if (ledon == false && pm == true && alarmisset == false) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSONPMNOTSET");
					ledon = true;
				} else if (ledon == true && am == true && alarmisset == false) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSOFFAMNOTSET");
					ledon = false;		
				} else if (ledon == false && am == true && alarmisset == false) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSONAMNOTSET");
					ledon = true;
				} else if (ledon == true && pm == true && alarmisset == true && alarming == false) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSOFFPMSET");
					ledon = false;		
				} else if (ledon == false && pm == true && alarmisset == true && alarming == false) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSONPMSET");
					ledon = true;
				} else if (ledon == true && am == true && alarmisset == true && alarming == false) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSOFFAMSET");
					ledon = false;		
				} else if (ledon == false && am == true && alarmisset == true && alarming == false) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSONAMSET");
					ledon = true;
				} else if (ledon == true && pm == true && alarmisset == true && alarming == true) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSOFFPMNOTSET");
					ledon = false;		
				} else if (ledon == false && pm == true && alarmisset == true && alarming == true) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSONPMSET");
					ledon = true;
				} else if (ledon == true && am == true && alarmisset == true && alarming == true) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSOFFAMNOTSET");
					ledon = false;		
				} else if (ledon == false && am == true && alarmisset == true && alarming == true) {
					GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> ("LEDSONAMSET");
					ledon = true;
				}
			} else {
				elapsedTime += Time.deltaTime;
			}
		}
	}
}
