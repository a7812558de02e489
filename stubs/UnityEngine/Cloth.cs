// Plain stand-in of the Unity engine's Cloth and InteractiveCloth: keeps whether it is enabled;
// no cloth is simulated.
namespace UnityEngine
{
    public class Cloth : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set { enabledFlag = value; }
        }
    }

    public sealed class InteractiveCloth : Cloth
    {
    }
}
