// Stand-in for Unity's touch-to-OnMouse path (UnityEngine): Engine.Tap, the host's tap at a world point. Not Unity.
namespace UnityEngine
{
    public static partial class Engine
    {
        // The pointer comes to the screen point of worldPoint and rests there for two frames, as a mouse moved to a
        // spot or a finger dragging a ghost there does (what follows the pointer, on any frame parity, is there);
        // then a one-frame touch and mouse-button-0 press and release. During that frame's physics step the object
        // under the point gets OnMouseOver, OnMouseDown and OnMouseUp (and the object tapped before it, if another,
        // OnMouseExit). While paused they are sent just before the frame.
        public static void Tap(Vector2 worldPoint)
        {
            Camera cam = Camera.main;
            Vector3 screen = cam != null
                ? cam.WorldToScreenPoint(new Vector3(worldPoint.x, worldPoint.y, 0f))
                : new Vector3(worldPoint.x, worldPoint.y, 0f);
            Input.SetMousePosition(new Vector2(screen.x, screen.y));
            Step();
            Step();
            Input.SimulateTap(new Vector2(screen.x, screen.y));
            PhysicsWorld.QueueTap(worldPoint);
            // While paused no physics step runs, so the mouse messages go out now, with the tap already visible.
            if (Time.timeScale <= 0f) PhysicsWorld.FlushTap();
            Step();
            PhysicsWorld.FlushTap();
        }
    }
}
