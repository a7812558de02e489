// Plain stand-in of the Unity engine's AssetBundle: a bundle has no contents here, so Load finds
// nothing and returns null.
using System;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        public Object Load(string name, Type type)
        {
            return null;
        }
    }
}
