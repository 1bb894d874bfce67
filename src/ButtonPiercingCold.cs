/*
 * Drives the Piercing Cold HUD button. After moveToPosition is first called, it slides toward y =
 * 10 each frame until it is within 0.1. A click sends a command through the local player's Spawner
 * that takes no target, so it does not depend on a selection. Hovering previews
 * piercingColdEnergyCost on the energy bars and fills txt_TT; hideTT undoes both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ButtonPiercingCold : MonoBehaviour {

    private float startTime;
    private bool inPosition;

    public int currentFaction = -1;

    public AudioClip[] soundClicks;

    public AudioSource buttonAudio;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {

        // startTime 0 doubles as the "not started" marker here.
        if (!inPosition && startTime != 0)
        {
            moveToPosition(startTime);
        }
    }

    public void moveToPosition(float startTime)
    {
        this.startTime = startTime;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();

        // The divisor 2 sets a two-second duration for the slide.
        float elapsed = (Time.time - startTime) / 2;

        float newYpos = Mathf.Lerp(rt.position.y, 10, elapsed);
        rt.position = new Vector3(rt.position.x, newYpos, rt.position.z);

        if (Mathf.Abs(rt.position.y - 10) < 0.1f)
        {
            inPosition = true;
        }
    }

    public void playSoundClick(int Index)
    {
        if (buttonAudio == null) { buttonAudio = this.gameObject.GetComponent<AudioSource>(); }
        // soundClicks must hold an entry at Index, or the lookup throws.
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }

    public void piercingCold()
    {
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {
                // Unlike the targeted buttons, this command is sent without a selected unit.
                spawner.CallCmd_PiercingCold();
                playSoundClick(0);
            }
        }
        //-----------------------------------------
    }

    public void showTT(string tt)
    {
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {
                // The preview is stored on the spawner so updateEnergyBars can draw it.
                spawner.currentEnergyCost = spawner.piercingColdEnergyCost;
                spawner.updateEnergyBars();
                Text txt = GameObject.Find("txt_TT").GetComponent<Text>();

                //if showToolTips is not active, show just the cost of the button
                if (PlayerPrefs.GetInt("showToolTips") == 0)
                {
                    // The short form drops the caller's text and shows only the name and cost.
                    tt = "Piercing Cold (" + spawner.piercingColdEnergyCost + " energy)";
                }
                txt.text = tt;

                //replace any occurances of "\n" with the ASCII character for a newline
                txt.text = txt.text.Replace("\\n", "\n");
            }
        }
    }

    public void hideTT()
    {
        Text txt = GameObject.Find("txt_TT").GetComponent<Text>();

        txt.text = "";
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {
                // -1 clears the preview before the bars are redrawn.
                spawner.currentEnergyCost = -1;
                spawner.updateEnergyBars();
            }
        }
    }

}
