// Plain stand-in of the Unity engine's AssetBundle: a bundle holds the assets it was built with
// (the engine reads them from a bundle file; here the host hands them over), and Load finds one
// by name and type, or returns null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly List<Object> assets = new List<Object>();

        public AssetBundle(params Object[] contents)
        {
            assets.AddRange(contents);
        }

        public Object Load(string name, Type type)
        {
            foreach (var asset in assets)
                if (asset != null && asset.name == name && (type == null || type.IsInstanceOfType(asset)))
                    return asset;
            return null;
        }
    }
}
