/*
 * Backs the spawn buttons on the HUD. Each public spawn method finds the local player's Spawner:
 * soldiers are requested through a command carrying spawnPrefabIndex, while forts, snowmen and
 * barriers call methods on the Spawner directly. The button slides to y = 10 once moveToPosition
 * is called, like the other HUD buttons. Its tooltip needs no Spawner: with the showToolTips
 * preference at 0 it keeps only the text before the first literal backslash-n, and hideTT just
 * empties txt_TT.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class ButtonSpawn : MonoBehaviour {

    private float startTime;
    private bool inPosition;

    /// <summary>
    /// Prefab index sent with the soldier spawn command; defaults to 1.
    /// </summary>
    public int spawnPrefabIndex = 1;

    public AudioClip[] soundClicks;

    public AudioSource buttonAudio;

    public int currentFaction = -1;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {

        // Keeps sliding each frame after a non-zero startTime is stored, until in place.
        if (!inPosition && startTime != 0)
        {
            moveToPosition(startTime);
        }
    }

    public void moveToPosition(float startTime)
    {
        this.startTime = startTime;

        RectTransform rt = this.gameObject.GetComponent<RectTransform>();

        // Lerp's factor reaches 1 two seconds after the start, so y then equals 10.
        float elapsed = (Time.time - startTime) / 2;

        float newYpos = Mathf.Lerp(rt.position.y, 10, elapsed);
        rt.position = new Vector3(rt.position.x, newYpos, rt.position.z);

        if (Mathf.Abs(rt.position.y - 10) < 0.1f)
        {
            inPosition = true;
        }
    }

    public void spawnSoldier()
    {
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {
                //!!! works only for client that presses the button !!!
                spawner.CallCmd_SpawnSoldier(spawnPrefabIndex);

                // The sound plays only when a local spawner was found and asked to spawn.
                playSoundClick(0);
            }
        }
        //-----------------------------------------
    }

    public void spawnFort()
    {
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {
                
                // Fort, snowman and barrier spawns go through Spawner methods rather than a
                // command sent from here.
                spawner.spawnFort();
                playSoundClick(0);
            }
        }
        //-----------------------------------------
    }

    public void spawnSnowman()
    {
        Debug.Log("Button spawn: spawn Snowman");
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {

                spawner.spawnSnowman();
                playSoundClick(0);
            }
        }
        //-----------------------------------------
    }

    public void spawnBarrier()
    {
        Debug.Log("Button spawn: spawn Barrier");
        //+++++++++++ Find your Unit(s)++++++++++
        Spawner[] allSpawners = FindObjectsOfType(typeof(Spawner)) as Spawner[];
        foreach (Spawner spawner in allSpawners)
        {
            if (spawner.isLocalPlayer)
            {

                spawner.spawnBarrier();
                playSoundClick(0);
            }
        }
        //-----------------------------------------
    }

    public void disableButton()
    {
        // Only blocks further clicks; the button stays visible and its slide is unaffected.
        gameObject.GetComponent<Button>().interactable = false;
    }

    public void playSoundClick(int Index)
    {
        if (buttonAudio == null) { buttonAudio = this.gameObject.GetComponent<AudioSource>(); }
        buttonAudio.PlayOneShot(soundClicks[Index]);
    }

    public void showTT(string tt)
    {
        Text txt = GameObject.Find("txt_TT").GetComponent<Text>();

        //if showToolTips is not active, chop off the lower tooltip
        if (PlayerPrefs.GetInt("showToolTips") == 0)
        {
            // Searches for the two-character text backslash-n, not a real newline; e.g.
            // "Soldier\nStrong unit" becomes "Soldier". Text without it is kept whole.
            int newlineIndex = tt.IndexOf("\\n");
            if (newlineIndex >= 0)
            {
                tt = tt.Substring(0, newlineIndex);
            }
        }
        txt.text = tt;

        //replace any occurances of "\n" with the ASCII character for a newline
        txt.text = txt.text.Replace("\\n", "\n");
    }

    public void hideTT()
    {
        Text txt = GameObject.Find("txt_TT").GetComponent<Text>();

        // Unlike the ability buttons, no energy preview is set, so only the text is cleared.
        txt.text = "";
    }
}
