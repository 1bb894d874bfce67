/*
 * Runs the in-game options menu. Start reads the saved Sound, Music and showToolTips preferences
 * from PlayerPrefs and applies them to the audio listener, the music source and the button icons.
 * Each toggle method flips one preference, saves it, and updates the same audio or icon state.
 * ToggleMenu shows or hides the submenu, and only when a SinglePlayerScenario exists does it pause
 * or resume time, reusing the txt_Victory text as a pause label. The network methods set timeScale
 * back to 1 first, so a paused game is not left frozen after surrendering or leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class InGameMenu : MonoBehaviour
{
	/// <summary>
	/// ToggleMenu flips this before acting, so successive calls alternate between opening and
	/// closing.
	/// </summary>
	bool menuOpen = false;
	public Image background;
	public Image menuIndicator;
	public RectTransform SubMenu;

	public Button btn_Surrender;
	public Text btn_SurrenderText;

	public Button btn_Music;
	public Text btn_MusicText;
	public AudioSource musicAudioSource;

	public Button btn_Sound;
	public Text btn_SoundText;

	public Button btn_ToggleTooltips;
	public Text btn_ToggleTooltipsText;
	public Image btn_ToggleTooltipsIcon;

	/// <summary>
	/// A preference that was never saved reads as 0, so on first run sound, music and tooltips all
	/// take their off branch here.
	/// </summary>
	void Start()
	{
		//MUTE MUSIC IF THE PLAYER DOES NOT WANT IT
		if (PlayerPrefs.GetInt("Sound") == 0)
		{
			AudioListener.volume = 0;
			btn_Sound.gameObject.transform.Find("SoundWaves").GetComponent<Image>().enabled = false;
		}
		if (PlayerPrefs.GetInt("Music") == 0)
		{
			if (musicAudioSource != null)
			{
				musicAudioSource.mute = true;
			}
			btn_Music.transform.Find("Music").GetComponent<Image>().color = new Color(255, 0, 0, 1f);
		}

		if (PlayerPrefs.GetInt("showToolTips") == 0)
		{
			btn_ToggleTooltipsIcon.color = new Color(255, 0, 0, 255);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void ToggleMenu()
	{
		menuOpen = !menuOpen;

		//menu is shown
		if (menuOpen)
		{
			//pause the game
			if(FindObjectOfType<SinglePlayerScenario>() != null)
			{
				Time.timeScale = 0;
				GameObject.Find("txt_Victory").GetComponent<Text>().enabled = true;
				GameObject.Find("txt_Victory").GetComponent<Text>().text = "paused";
			}

			//rotate icon
			menuIndicator.rectTransform.Rotate(new Vector3(0, 0, 45));

			// The submenu is hidden by moving it off-screen to x 4000 rather than by deactivating
			// it; opening moves it back to its parent's origin.
			SubMenu.localPosition = Vector3.zero;
			background.GetComponent<Image>().enabled = true;
		}

		//menu is hidden
		else
		{
			//resume the game
			if(FindObjectOfType<SinglePlayerScenario>() != null)
			{
				Time.timeScale = 1;
			}

			//rotate icon
			menuIndicator.rectTransform.Rotate(new Vector3(0, 0, -45));

			SubMenu.localPosition = new Vector3(4000, 0, 0);
			background.GetComponent<Image>().enabled = false;
			// This runs on every close, even without a SinglePlayerScenario, and GameObject.Find
			// only locates active objects, so txt_Victory must stay active.
			GameObject.Find("txt_Victory").GetComponent<Text>().enabled = false;
		}
	}

	public void ShowButtonText(Button btn)
	{
		btn.gameObject.transform.Find("Text");
	}

	public void HideButtonText(Button btn)
	{
		btn.gameObject.transform.Find("Text");
	}

	/// <summary>
	/// Only 0 counts as off; any other stored value is treated as on and is switched to 0.
	/// </summary>
	public void toggleMusic()
	{
		if (PlayerPrefs.GetInt("Music") == 0)
		{
			PlayerPrefs.SetInt("Music", 1);
			if (musicAudioSource != null)
			{
				musicAudioSource.mute = false;
			}
			btn_Music.transform.Find("Music").GetComponent<Image>().color = new Color(0, 0, 0, 1f);
		}
		else
		{
			PlayerPrefs.SetInt("Music", 0);
			if (musicAudioSource != null)
			{
				musicAudioSource.mute = true;
			}
			

			btn_Music.transform.Find("Music").GetComponent<Image>().color = new Color(255, 0, 0, 1f);
		}
	}

	public void toggleSound()
	{
		if (PlayerPrefs.GetInt("Sound") == 0)
		{
			PlayerPrefs.SetInt("Sound", 1);
			AudioListener.volume = 1;
			btn_Sound.gameObject.transform.Find("SoundWaves").GetComponent<Image>().enabled = true;
		}
		else
		{
			PlayerPrefs.SetInt("Sound", 0);
			AudioListener.volume = 0;
			btn_Sound.gameObject.transform.Find("SoundWaves").GetComponent<Image>().enabled = false;
		}
	}

	/// <summary>
	/// Only spawners whose isLocalPlayer is set call CallCmd_Surrender; all others are skipped.
	/// </summary>
	public void networkSurrender()
	{
		Time.timeScale = 1;
		Spawner[] spawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];

		foreach (Spawner spawner in spawners)
		{
			if (spawner.isLocalPlayer)
			{
				spawner.CallCmd_Surrender();
			}
		}
	}

	public void networkMainMenu()
	{
		Time.timeScale = 1;
		// The transport is shut down and initialised again before the Main scene loads.
		NetworkTransport.Shutdown();
		NetworkTransport.Init();
		Application.LoadLevel("Main");
	}

	public void toggleToolTips()
	{
		if (PlayerPrefs.GetInt("showToolTips") == 0)
		{
			PlayerPrefs.SetInt("showToolTips", 1);
			btn_ToggleTooltipsIcon.color = new Color(255, 0, 0, 255);
		}
		else
		{
			PlayerPrefs.SetInt("showToolTips", 0);
			btn_ToggleTooltipsIcon.color = new Color(0, 0, 0, 255);
		}
	}
}
