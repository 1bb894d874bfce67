/*
 * Drives the medic request HUD button. It eases up to y = 10 once started and, on click, sends a
 * request through the local player's Spawner without needing a selection. Hovering shows
 * medicEnergyCost as a pending cost on the energy bars and writes the tooltip into txt_TT, either
 * the caller's text or a short name-and-cost line; leaving resets both.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ButtonRequestMedic : MonoBehaviour {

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

        // Runs the slide each frame only while it is started and not yet in place.
        if (!inPosition && startTime != 0)
        {
            moveToPosition(startTime);
        }
    }

    public void moveToPosition(float startTime)
    {
        this.startTime = startTime;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();

        // Elapsed seconds over two give the Lerp factor; after two seconds the button sits at y =
        // 10.
        float elapsed = (Time.time - startTime) / 2;

        float newYpos = Mathf.Lerp(rt.position.y, 10, elapsed);
        rt.position = new Vector3(rt.position.x, newYpos, rt.position.z);

        // Once within 0.1 of the target, the flag stops further Update calls to moveToPosition.
        if (Mathf.Abs(rt.position.y - 10) < 0.1f)
        {
            inPosition = true;
        }
    }

    public void playSoundClick(int Index)
    {
        if (buttonAudio == null) { buttonAudio = this.gameObject.GetComponent<AudioSource>(); }
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }

    public void requestMedic()
    { 
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {

                // The click is sent only from the local player's spawner, so each client requests
                // for itself.
                spawner.CallCmd_RequestMedic();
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
                // Preview the medic cost before redrawing the bars.
                spawner.currentEnergyCost = spawner.medicEnergyCost;
                spawner.updateEnergyBars();
                Text txt = GameObject.Find("txt_TT").GetComponent<Text>();

                //if showToolTips is not active, show just the cost of the button
                if (PlayerPrefs.GetInt("showToolTips") == 0)
                {
                    // For example, a cost of 40 shows "Medic! (40 energy)".
                    tt = "Medic! (" + spawner.medicEnergyCost + " energy)";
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
                // Clearing to -1 removes the preview from the bars.
                spawner.currentEnergyCost = -1;
                spawner.updateEnergyBars();
            }
        }
    }

}
