// Stand-in for Unity's Canvas (UnityEngine): a behaviour the UI sits under; it draws nothing. Not Unity.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
