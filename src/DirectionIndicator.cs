/*
 * Sets the Animator's Map integer from the map field on start, and switches the child sprite
 * between the Midbackground and Default sorting layers when asked.
 */
using UnityEngine;

public class DirectionIndicator : MonoBehaviour {
    public int map;
    public int faction;

    void Start() {
        GetComponent<Animator>().enabled = true;
        gameObject.GetComponent<Animator>().SetInteger("Map", map);
    }

    void Update() {

    }

    void FixedUpdate() {
    }

    public void moveToBack() {
        GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Midbackground";
    }

    public void moveToFront() {
        GetComponentInChildren<SpriteRenderer>().sortingLayerName = "Default";
    }

}
