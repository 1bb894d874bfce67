/*
 * Drives the Flash Freeze HUD button. It eases upward to y = 10 after moveToPosition is first
 * called, and on click it sends a freeze command for the local player's selected Soldier through
 * that player's Spawner. Hover previews flashFreezeEnergyCost on the spawner's energy bars and
 * fills the shared txt_TT tooltip; hideTT resets the preview to -1 and empties the text.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ButtonFlashFreeze : MonoBehaviour {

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

        // Update keeps the slide going each frame once it has a non-zero startTime, until
        // inPosition is set.
        if (!inPosition && startTime != 0)
        {
            moveToPosition(startTime);
        }
    }

    public void moveToPosition(float startTime)
    {
        this.startTime = startTime;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();

        // t grows from 0 to 1 over two seconds; Lerp clamps anything later to 1.
        float elapsed = (Time.time - startTime) / 2;

        float newYpos = Mathf.Lerp(rt.position.y, 10, elapsed);
        rt.position = new Vector3(rt.position.x, newYpos, rt.position.z);

        // The 0.1 tolerance ends the slide before the eased approach would crawl the last
        // fraction.
        if (Mathf.Abs(rt.position.y - 10) < 0.1f)
        {
            inPosition = true;
        }
    }

    public void playSoundClick(int Index)
    {
        // The AudioSource is fetched lazily on first use when none is assigned in the inspector.
        if (buttonAudio == null) { buttonAudio = this.gameObject.GetComponent<AudioSource>(); }
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }

    public void flashFreeze()
    { 
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {
                if (spawner.currentSelection != null)
                {
                    // The command needs the Soldier's netId, so selections without a Soldier
                    // component are ignored.
                    if (spawner.currentSelection.GetComponent<Soldier>() != null)
                    {
                        spawner.CallCmd_FlashFreeze(spawner.currentSelection.GetComponent<Soldier>().netId);
                        playSoundClick(0);
                    }
                }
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
                spawner.currentEnergyCost = spawner.flashFreezeEnergyCost;
                spawner.updateEnergyBars();
                Text txt = GameObject.Find("txt_TT").GetComponent<Text>();

                //if showToolTips is not active, show just the cost of the button
                if (PlayerPrefs.GetInt("showToolTips") == 0)
                {
                    // With tooltips off, only the name and cost are shown, e.g. "Flash Freeze (25
                    // energy)" for a cost of 25.
                    tt = "Flash Freeze (" + spawner.flashFreezeEnergyCost + " energy)";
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
                spawner.currentEnergyCost = -1;
                spawner.updateEnergyBars();
            }
        }
    }

}
