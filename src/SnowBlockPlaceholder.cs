using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Has no behaviour of its own and only marks the object it is attached to.
/// </summary>
public class SnowBlockPlaceholder : MonoBehaviour {

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

}
