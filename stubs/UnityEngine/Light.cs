// Plain stand-in of the Unity engine's Light: a behaviour that keeps its enabled flag; nothing is lit.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }
}
