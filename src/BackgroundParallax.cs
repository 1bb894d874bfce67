/*
 * Moves each background layer horizontally, frame by frame, against the camera's change in x since
 * the last frame. Each layer eases toward its target rather than jumping to it.
 */
using UnityEngine;

public partial class BackgroundParallax : MonoBehaviour
{
    public Transform[] backgrounds;

    public float parallaxScale;
    public float parallaxReductionFactor;
    public float smoothing;

    private Transform cam;
    private Vector3 previousCamPos;

    void Awake()
    {
        cam = Camera.main.transform;
    }

    void Start()
    {
        previousCamPos = cam.position;
    }

    void Update()
    {
        float parallax = (previousCamPos.x - cam.position.x) * parallaxScale;

        for (int i = 0; i < backgrounds.Length; i++)
        {
            // Each layer's weight is (0.1 - i) times the reduction factor. With scale 1, factor 1
            // and the camera moving +1: parallax is -1, so layer 0's target shifts -0.1 and layer
            // 1's shifts +0.9.
            float backgroundTargetPosX = backgrounds[i].position.x + parallax * ((-i + 0.1f) * parallaxReductionFactor);

            Vector3 backgroundTargetPos = new Vector3(backgroundTargetPosX, backgrounds[i].position.y, backgrounds[i].position.z);

            backgrounds[i].position = Vector3.Lerp(backgrounds[i].position, backgroundTargetPos, smoothing * Time.deltaTime);
        }

        previousCamPos = cam.position;
    }
}
