/*
 * Drives a sideways-scrolling 2D camera. At startup it switches off collisions between a set of
 * physics layer pairs and wires the "Left" and "Right" objects' pointer down and up events to the
 * scroll flags. Each frame Update continues any move started by movetoXPosition and looks for the
 * local player's Spawner until it finds one. It then moves the camera while a scroll flag is set,
 * clamped to minX..maxX, and applies two-finger pinch zoom unless that Spawner is placing. The
 * scroll flags and the animatingToPosition fields are the state shared by the event callbacks,
 * Update and movetoXPosition.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;

public class CameraControl : MonoBehaviour
{
	/// <summary>
	/// World x bounds that scrolling clamps the camera to; the sum of their absolute values also
	/// caps orthographic pinch zoom.
	/// </summary>
	public int minX;
	public int maxX;
	public int currentMinX;
	public int currentMaxX;
	/// <summary>
	/// While true, Update calls movetoXPosition each frame with the stored target and start time,
	/// until the camera is within 0.1 units of the target.
	/// </summary>
	private bool animatingToPosition;
	private float animatingToPositionX;
	private float animatingToPositionStartTime;
	private Spawner currentSpawner;
	public Camera currentCamera;
	public Transform _transform { get { return transform; } }
	public bool ScrollLeft;
	public bool ScrollRight;
	public int scrollSpeed = 1;
	public int scrollArea = 20;
	public bool inputEnabled = true;
	public float perspectiveZoomSpeed = .5f;        // The rate of change of the field of view in perspective mode.
	public float orthoZoomSpeed = .2f;        // The rate of change of the orthographic size in orthographic mode.
	/// <summary>
	/// Update clamps Camera.main's orthographic size into orthographicSizeMin..orthographicSizeMax
	/// at the start of every input-enabled frame.
	/// </summary>
	public int orthographicSizeMin = 9;
	public int orthographicSizeMax = 16;

	/// <summary>
	/// The scroll methods only set or clear a flag; Update does the moving for as long as the flag
	/// stays set.
	/// </summary>
	public void StartScrollLeft()
	{
		ScrollLeft = true;
	}

	public void StopScrollLeft()
	{
		ScrollLeft = false;
	}

	public void StartScrollRight()
	{
		ScrollRight = true;
	}

	public void StopScrollRight()
	{
		ScrollRight = false;
	}

	void Start()
	{
		// Barrier layers let same-faction soldiers through, and the Block layers ignore the other
		// faction's soldiers and both factions' snowballs.
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction0Barriers"), LayerMask.NameToLayer ("Faction0Soldiers"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction1Barriers"), LayerMask.NameToLayer ("Faction1Soldiers"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction0Barriers"), LayerMask.NameToLayer ("Faction0Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction1Barriers"), LayerMask.NameToLayer ("Faction1Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction0Barriers"), LayerMask.NameToLayer ("Faction0Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction1Barriers"), LayerMask.NameToLayer ("Faction1Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer ("Faction0Soldiers"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer ("Faction1Soldiers"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer ("Faction0Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer ("Faction1Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer ("Faction0Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer ("Faction1Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer ("Faction0Snowballs"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer ("Faction1Snowballs"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer ("Faction0Snowballs"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer ("Faction1Snowballs"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer ("Faction0Snowballs_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction1ButNotSnowballs"), LayerMask.NameToLayer ("Faction1Snowballs_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer ("Faction0Snowballs_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("BlockFaction0ButNotSnowballs"), LayerMask.NameToLayer ("Faction1Snowballs_Tran"), true);
		// Soldiers of one faction, across plain, _Level2 and _Tran layers, pass through each
		// other. Ground_Tran ignores snowballs and the plain soldier layers, and Forts ignore
		// GroundCheck.
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction0Soldiers"), LayerMask.NameToLayer ("Faction0Soldiers"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction1Soldiers"), LayerMask.NameToLayer ("Faction1Soldiers"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction0Soldiers"), LayerMask.NameToLayer ("Faction0Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction1Soldiers"), LayerMask.NameToLayer ("Faction1Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction0Soldiers_Level2"), LayerMask.NameToLayer ("Faction0Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction1Soldiers_Level2"), LayerMask.NameToLayer ("Faction1Soldiers_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction0Soldiers"), LayerMask.NameToLayer ("Faction0Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction1Soldiers"), LayerMask.NameToLayer ("Faction1Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction0Soldiers_Tran"), LayerMask.NameToLayer ("Faction0Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction1Soldiers_Tran"), LayerMask.NameToLayer ("Faction1Soldiers_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Ground_Tran"), LayerMask.NameToLayer ("Faction0Snowballs"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Ground_Tran"), LayerMask.NameToLayer ("Faction1Snowballs"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Ground_Tran"), LayerMask.NameToLayer ("Faction0Snowballs_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Ground_Tran"), LayerMask.NameToLayer ("Faction1Snowballs_Level2"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction0Soldiers"), LayerMask.NameToLayer ("Ground_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Faction1Soldiers"), LayerMask.NameToLayer ("Ground_Tran"), true);
		Physics2D.IgnoreLayerCollision (LayerMask.NameToLayer ("Forts"), LayerMask.NameToLayer ("GroundCheck"), true);

		// Zoom and aspect use this GameObject's Camera, while the size clamps in Update read
		// Camera.main.
		currentCamera = gameObject.GetComponent<Camera> ();
		GameObject left = GameObject.Find("Left");
		if (left != null) {
			var ltoucheventpress = new EventTrigger.Entry();
			ltoucheventpress.eventID = EventTriggerType.PointerDown;
			ltoucheventpress.callback.AddListener((eventdata) => {StartScrollLeft();});

			var ltoucheventrelease = new EventTrigger.Entry();
			ltoucheventrelease.eventID = EventTriggerType.PointerUp;
			ltoucheventrelease.callback.AddListener((eventdata) => {StopScrollLeft();});

			// Any entries already on the EventTrigger are removed first, so press and release are
			// its only handlers. Holding the pointer keeps the flag set and releasing clears it.
			left.GetComponent<EventTrigger>().triggers.Clear();
			left.GetComponent<EventTrigger>().triggers.Add(ltoucheventpress);
			left.GetComponent<EventTrigger>().triggers.Add(ltoucheventrelease);
		}

		GameObject right = GameObject.Find("Right");
		if (right != null) {
			var rtoucheventpress = new EventTrigger.Entry();
			rtoucheventpress.eventID = EventTriggerType.PointerDown;
			rtoucheventpress.callback.AddListener((eventdata) => {StartScrollRight();});

			var rtoucheventrelease = new EventTrigger.Entry();
			rtoucheventrelease.eventID = EventTriggerType.PointerUp;
			rtoucheventrelease.callback.AddListener((eventdata) => {StopScrollRight();});

			right.GetComponent<EventTrigger>().triggers.Clear();
			right.GetComponent<EventTrigger>().triggers.Add(rtoucheventpress);
			right.GetComponent<EventTrigger>().triggers.Add(rtoucheventrelease);
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// Continues a move set up earlier, using its original start time so the lerp fraction
		// keeps growing.
		if (animatingToPosition) {
			movetoXPosition (animatingToPositionX, animatingToPositionStartTime);
		}
		
		// The search runs every frame until a Spawner with isLocalPlayer is found. If several
		// qualify, the last one in the returned array is kept.
		if (currentSpawner == null)
		{
			object[] spawners = GameObject.FindObjectsOfType (typeof(Spawner));
			foreach (Spawner spawner in spawners)
			{
				if (spawner.isLocalPlayer)
				{
					currentSpawner = spawner;
				}
			}
		}
		
		if (inputEnabled)
		{
			if (ScrollLeft) {
				// Moves 40 units per second scaled by frame time, about 0.67 units at 60 fps, then
				// clamps x into [minX, maxX].
				transform.Translate (Vector3.right * - (40 * Time.deltaTime));
				if (transform.position.x <= minX) {
					transform.position = new Vector3 (minX, transform.position.y, transform.position.z);
				}
				if (transform.position.x >= maxX) {
					transform.position = new Vector3 (maxX, transform.position.y, transform.position.z);
				}
			}
			// The same clamps as the left branch, so holding both buttons cancels out within
			// [minX, maxX].
			if (ScrollRight) {
				transform.Translate (Vector3.right * (40 * Time.deltaTime));
				if (transform.position.x <= minX) {
					transform.position = new Vector3 (minX,transform.position.y,transform.position.z);				
				}
				if (transform.position.x >= maxX) {
					
					transform.position = new Vector3 (maxX,transform.position.y,transform.position.z);				
				}
			}

			Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, orthographicSizeMin, orthographicSizeMax);

			// Full view height is twice the orthographic size and width is height times aspect;
			// size 10 at aspect 1.6 gives 20 by 32 units.
			float vertExtent = currentCamera.orthographicSize    * 2f;
			float horzExtent = vertExtent * currentCamera.aspect;
			
			// Pinch zoom is skipped while the local Spawner is placing, so those touches are left
			// to placement.
			if ( ( currentSpawner == null) || ((currentSpawner != null) && (!currentSpawner.placing) ) )
			{
				if(Input.touchSupported && Input.touchCount > 0)
				{
					// Store both touches.
					if ( ( Input.GetTouch(0).phase == TouchPhase.Moved) && (Input.touchCount == 2))
					{
						Touch touchZero = Input.GetTouch(0);
						Touch touchOne = Input.GetTouch(1);
						
						// Find the position in the previous frame of each touch.
						Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
						Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
						
						// Find the magnitude of the vector (the distance) between the touches in each frame.
						float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
						float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
						
						// Find the difference in the distances between each frame.
						float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
						
						if (currentCamera.orthographic)
						{
							// Zooming in always applies. Zooming out applies only if the new size
							// times aspect stays below 90% of |minX| + |maxX|. With bounds -20 and
							// 20 the limit is 36, so size 12 at aspect 1.5 growing by 4 gives 24
							// and is accepted.
							if ( (deltaMagnitudeDiff < 0) || ((deltaMagnitudeDiff > 0) && ((( currentCamera.orthographicSize + deltaMagnitudeDiff * orthoZoomSpeed) * currentCamera.aspect ) < ( Mathf.Abs(minX) + Mathf.Abs(maxX)) * .9f)) )
							{
								currentCamera.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
							}
							currentCamera.orthographicSize = Mathf.Max(currentCamera.orthographicSize, .1f);
							// The upper bound here is 80% of |minX| + |maxX|, 32 for bounds of -20
							// and 20, rather than orthographicSizeMax. The clamp at the top of the
							// input block applies orthographicSizeMax to Camera.main on the next
							// frame.
							currentCamera.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, orthographicSizeMin, ( Mathf.Abs(minX) + Mathf.Abs(maxX)) * .8f);
						}
						else
						{
							// In perspective mode the field of view follows the same pinch
							// direction and is held between 9 and 15 degrees.
							currentCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
							currentCamera.fieldOfView = Mathf.Clamp(currentCamera.fieldOfView, 9, 15);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts or continues a horizontal move toward x. The target and start time are stored so
	/// Update repeats the call each frame. Update passes no duration, so from then on every frame
	/// takes the duration-0 branch.
	/// </summary>
	public void movetoXPosition(float x, float startTime, float duration = 0.0f)
	{
		animatingToPositionX = x;
		animatingToPosition = true;
		animatingToPositionStartTime = startTime;
		
		// Within 0.1 units the move counts as finished and all animation state is reset, which
		// stops Update's repeat calls.
		if (Mathf.Abs (gameObject.transform.position.x - x) < .1) {
			animatingToPosition = false;
			animatingToPositionStartTime = 0;
			animatingToPositionX = 0;
		} else if (duration == 0) {
			// Each call lerps from the current position by (Time.time - startTime) / 2, so the
			// step fraction grows over time. At 0.5 s it covers 25% of the remaining gap, and at 2
			// s Lerp's clamp to 1 snaps the camera onto x.
			gameObject.transform.position = Vector3.Lerp (gameObject.transform.position, new Vector3 (animatingToPositionX, gameObject.transform.position.y, gameObject.transform.position.z), (Time.time - animatingToPositionStartTime) / 2);
		} else {
			// With a duration, SmoothStep(0, 1, duration) gives a fixed fraction of the remaining
			// gap for this call only; durations of 1 or more move the camera straight to x.
			gameObject.transform.position = Vector3.Lerp (gameObject.transform.position, new Vector3 (animatingToPositionX, gameObject.transform.position.y, gameObject.transform.position.z), Mathf.SmoothStep (0, 1, duration));
		}
	}
}
