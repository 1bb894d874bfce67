/*
 * Backs an item button on the HUD. It slides the button up to a fixed screen height, sends the
 * item's index to the local player's Spawner when clicked, and fills or clears the shared txt_TT
 * tooltip text on hover. Every action searches the scene for Spawner objects and acts only on the
 * one whose isLocalPlayer is true, so nothing happens if no spawner is local.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ButtonActivateItem : MonoBehaviour {
    private float startTime;
    private bool inPosition;

    public int currentFaction = -1;

    /// <summary>
    /// Item slot passed to the Spawner's activate command; stays -1 unless it is set in the
    /// inspector.
    /// </summary>
    public int itemIndex = -1;

    /// <summary>
    /// Short text shown in place of the hover text passed to showTT when the showToolTips
    /// preference is 0.
    /// </summary>
    public string tooltip = "";

    public AudioClip[] soundClicks;

    public AudioSource buttonAudio;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {

        // A startTime of 0 means moveToPosition has never been called, so the slide only runs once
        // it has been started, and it stops for good once inPosition is set.
        if (!inPosition && startTime != 0)
        {
            moveToPosition(startTime);
        }
    }

    public void moveToPosition(float startTime)
    {
        this.startTime = startTime;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();

        // Mathf.Lerp clamps t to 0..1, and because it starts from the current y each frame the
        // motion eases in. For example, one second after the start t is 0.5, so a y of 110 moves
        // to 60; from two seconds on t is 1 and y lands exactly on 10.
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
        // Index must lie within soundClicks; every caller here passes 0.
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }

    public void activateItem()
    {
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {
                spawner.CallCmd_ActivateItem(itemIndex);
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
                spawner.currentEnergyCost = spawner.flashFreezeEnergyCost;
                Text txt = GameObject.Find("txt_TT").GetComponent<Text>();

                //if showToolTips is not active, show just the cost of the button
                if (PlayerPrefs.GetInt("showToolTips") == 0)
                {
                    tt = tooltip;
                }
                // The whole txt_TT text is replaced, so showTT and hideTT must pair up per hover.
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
                // -1 marks that no cost is being previewed.
                spawner.currentEnergyCost = -1;
            }
        }
    }

}
