// Stand-in for Unity's 3D Collider (UnityEngine): a type only, as the game just asks for it by GetComponent. Not Unity.
namespace UnityEngine
{
    public class Collider : Component
    {
    }
}
