/*
 * Drives the transport request HUD button. It slides up to y = 10 in about two seconds after
 * moveToPosition is first called, then stays. A click asks the local player's Spawner for a
 * transport and plays the first click sound. Hover sets transportEnergyCost as the pending cost,
 * redraws the energy bars and writes txt_TT; hideTT puts the cost back to -1 and blanks the text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ButtonRequestTransport : MonoBehaviour {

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

        // A non-zero startTime signals the slide has begun; inPosition ends it.
        if (!inPosition && startTime != 0)
        {
            moveToPosition(startTime);
        }
    }

    public void moveToPosition(float startTime)
    {
        this.startTime = startTime;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();

        // t = (now − start) / 2, so three seconds in it is clamped to 1 and y becomes 10.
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
        // Falls back to the AudioSource on this object when none is assigned.
        if (buttonAudio == null) { buttonAudio = this.gameObject.GetComponent<AudioSource>(); }
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }

    public void requestTransport()
    { 
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {

                // No selection is checked; the request applies to the local player as a whole.
                spawner.CallCmd_RequestTransport();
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
                // The pending cost is what updateEnergyBars draws as the preview.
                spawner.currentEnergyCost = spawner.transportEnergyCost;
                spawner.updateEnergyBars();
                Text txt = GameObject.Find("txt_TT").GetComponent<Text>();

                //if showToolTips is not active, show just the cost of the button
                if (PlayerPrefs.GetInt("showToolTips") == 0)
                {
                    // With tooltips off, the caller's text is replaced by a name-and-cost line.
                    tt = "Request Transport (" + spawner.transportEnergyCost + " energy)";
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
                // -1 removes the preview, then the bars are redrawn.
                spawner.currentEnergyCost = -1;
                spawner.updateEnergyBars();
            }
        }
    }

}
