// Plain stand-in of the Unity engine's Resources: loads assets from the files of a folder the host
// names (a resource path is a file path under it without the extension, matched ignoring case as
// the engine does): text and data files as TextAsset, PNG as a decoded Texture2D. Loaded assets are
// kept until unloaded, so repeated loads return the same object. Missing art comes back as a blank
// placeholder (texture, font, audio clip, animation clip); a missing data file or prefab is null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>The folder resource paths are relative to; the host sets it.</summary>
        public static string Folder { get; set; }

        static readonly string[] TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv", ".html", ".htm" };
        static readonly string[] PngExtensions = { ".png" };
        static readonly string[] JpegExtensions = { ".jpg", ".jpeg" };
        static readonly string[] PrefabExtensions = { ".prefab" };

        /// <summary>
        /// An untyped Load of a missing file is null, except under these first folders: the untyped
        /// callers of src/ ask for audio clips by "Audio/..." and for animation clips by
        /// "Animations/...", and get a placeholder of that kind there.
        /// </summary>
        static readonly Dictionary<string, Type> UntypedFolderKinds = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "Audio", typeof(AudioClip) },
            { "Animations", typeof(AnimationClip) },
        };

        // Loaded assets by key ("file:" + file path, or the placeholder's type and path). Unused
        // assets released by UnloadUnusedAssets stay reachable while something still holds them.
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, WeakReference<Object>> released = new Dictionary<string, WeakReference<Object>>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            var files = FindFiles(path);
            if (files.Count > 0)
            {
                foreach (var file in files)
                {
                    var asset = LoadFile(file);
                    if (type.IsInstanceOfType(asset))
                        return asset;
                }
                // The file is of another kind than the one asked for.
                return null;
            }
            if (type == typeof(Object))
            {
                int slash = path.IndexOf('/');
                Type kind;
                if (slash < 0 || !UntypedFolderKinds.TryGetValue(path.Substring(0, slash), out kind))
                    return null;
                type = kind;
            }
            return Placeholder(path, type);
        }

        /// <summary>Every asset in the folder path (and its subfolders) or in the file path, ordered by file path.</summary>
        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            path = Normalize(path);
            var files = new List<string>();
            var dir = FindDirectory(path);
            if (dir != null)
            {
                foreach (var file in Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories))
                    if (Kind(file) != null)
                        files.Add(file);
                files.Sort(StringComparer.OrdinalIgnoreCase);
            }
            foreach (var file in FindFiles(path))
                if (!files.Contains(file))
                    files.Add(file);
            var result = new List<Object>();
            foreach (var file in files)
            {
                var asset = LoadFile(file);
                if (type.IsInstanceOfType(asset))
                    result.Add(asset);
            }
            return result.ToArray();
        }

        /// <summary>Forgets the asset: the next Load of its path gives a new object.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
            if (ReferenceEquals(assetToUnload, null))
                return;
            foreach (var pair in new List<KeyValuePair<string, Object>>(loaded))
                if (ReferenceEquals(pair.Value, assetToUnload))
                    loaded.Remove(pair.Key);
            foreach (var pair in new List<KeyValuePair<string, WeakReference<Object>>>(released))
            {
                Object asset;
                if (!pair.Value.TryGetTarget(out asset) || ReferenceEquals(asset, assetToUnload))
                    released.Remove(pair.Key);
            }
        }

        /// <summary>
        /// Lets go of every loaded asset that nothing else holds (the garbage collector frees it);
        /// an asset still in use is the one a later Load returns, as in the engine.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
            foreach (var pair in loaded)
                released[pair.Key] = new WeakReference<Object>(pair.Value);
            loaded.Clear();
        }

        internal static void ClearCache()
        {
            loaded.Clear();
            released.Clear();
        }

        /// <summary>
        /// A prefab is a ".prefab" text file (the stand-in's own form; the engine's are binary):
        /// each line names a script or component class of the prefab's one object, optionally
        /// followed by field=value pairs setting its fields or properties (an asset's value is its
        /// resource path: "Animation clip=Walk" adds the clip Walk; an AnimationCurve is its keys,
        /// "time:value:inTangent:outTangent" joined by ','); '#' starts a comment. The
        /// prefab is an asset outside the scene, awake only in its copies (Instantiate).
        /// </summary>
        static GameObject LoadPrefab(string name, string[] lines)
        {
            var prefab = new GameObject(name, true);
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                var type = Runtime.FindType(parts[0]);
                if (type == null || !typeof(Component).IsAssignableFrom(type))
                {
                    Debug.LogError("Prefab " + name + ": no component class named " + parts[0]);
                    continue;
                }
                var component = prefab.GetComponent(type) ?? prefab.AddComponent(type);
                for (int i = 1; i < parts.Length; i++)
                {
                    int eq = parts[i].IndexOf('=');
                    var field = eq > 0 ? type.GetField(parts[i].Substring(0, eq)) : null;
                    var property = eq > 0 && field == null ? type.GetProperty(parts[i].Substring(0, eq)) : null;
                    if (field == null && (property == null || !property.CanWrite))
                    {
                        Debug.LogError("Prefab " + name + ": no field " + parts[i] + " on " + parts[0]);
                        continue;
                    }
                    var text = parts[i].Substring(eq + 1);
                    var memberType = field != null ? field.FieldType : property.PropertyType;
                    // An asset (a clip, a texture, ...) is named by its resource path.
                    var value = typeof(Object).IsAssignableFrom(memberType) ? Load(text, memberType)
                        : memberType.IsEnum ? Enum.Parse(memberType, text) : memberType == typeof(AnimationCurve) ? Curve(text) : Convert.ChangeType(text, memberType, System.Globalization.CultureInfo.InvariantCulture);
                    if (field != null)
                        field.SetValue(component, value);
                    else
                        property.SetValue(component, value);
                }
            }
            return prefab;
        }

        /// <summary>An AnimationCurve written as its keys, "time:value:inTangent:outTangent" joined by ','.</summary>
        static AnimationCurve Curve(string text)
        {
            var keys = new List<Keyframe>();
            foreach (var key in text.Split(','))
            {
                var n = Array.ConvertAll(key.Split(':'), v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture));
                keys.Add(new Keyframe(n[0], n[1], n[2], n[3]));
            }
            return new AnimationCurve(keys.ToArray());
        }

        static string Normalize(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }

        static Object Cached(string key)
        {
            Object asset;
            if (loaded.TryGetValue(key, out asset) && !asset.destroyed)
                return asset;
            WeakReference<Object> weak;
            if (released.TryGetValue(key, out weak) && weak.TryGetTarget(out asset) && !asset.destroyed)
            {
                released.Remove(key);
                loaded[key] = asset;
                return asset;
            }
            return null;
        }

        static void Keep(string key, Object asset)
        {
            released.Remove(key);
            loaded[key] = asset;
        }

        static string[] Kind(string file)
        {
            var ext = Path.GetExtension(file);
            foreach (var kind in new[] { TextExtensions, PngExtensions, JpegExtensions, PrefabExtensions })
                foreach (var e in kind)
                    if (string.Equals(e, ext, StringComparison.OrdinalIgnoreCase))
                        return kind;
            return null;
        }

        static Object LoadFile(string file)
        {
            var key = "file:" + file;
            var asset = Cached(key);
            if (asset != null)
                return asset;
            var name = Path.GetFileNameWithoutExtension(file);
            var kind = Kind(file);
            if (kind == TextExtensions)
            {
                asset = new TextAsset(name, File.ReadAllBytes(file));
            }
            else if (kind == PrefabExtensions)
            {
                asset = LoadPrefab(name, File.ReadAllLines(file));
            }
            else
            {
                // A JPEG (no decoder here) or a PNG that does not decode is a blank texture.
                var texture = BlankTexture(name);
                if (kind == PngExtensions)
                    texture.LoadImage(File.ReadAllBytes(file));
                asset = texture;
            }
            Keep(key, asset);
            return asset;
        }

        static Object Placeholder(string path, Type type)
        {
            var key = type.FullName + ":" + path.ToLowerInvariant();
            var asset = Cached(key);
            if (asset != null)
                return asset;
            var name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Texture2D) || type == typeof(Texture))
                asset = BlankTexture(name);
            else if (type == typeof(Font))
                asset = new Font(name);
            else if (type == typeof(AudioClip))
                asset = new AudioClip(name, AudioClip.PlaceholderLength);
            else if (type == typeof(AnimationClip))
                asset = new AnimationClip(name, AnimationClip.PlaceholderLength);
            else
                return null;
            Keep(key, asset);
            return asset;
        }

        /// <summary>A transparent 4x4 texture.</summary>
        static Texture2D BlankTexture(string name)
        {
            var texture = new Texture2D(4, 4);
            texture.SetPixels(new Color[16]);
            texture.name = name;
            return texture;
        }

        /// <summary>The folder at path under Folder, each part matched ignoring case; null if there is none.</summary>
        static string FindDirectory(string path)
        {
            if (string.IsNullOrEmpty(Folder) || !Directory.Exists(Folder))
                return null;
            var dir = Folder;
            if (path.Length == 0)
                return dir;
            foreach (var part in path.Split('/'))
            {
                var exact = Path.Combine(dir, part);
                if (Directory.Exists(exact))
                {
                    dir = exact;
                    continue;
                }
                string match = null;
                foreach (var sub in Directory.EnumerateDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(sub), part, StringComparison.OrdinalIgnoreCase))
                    {
                        match = sub;
                        break;
                    }
                }
                if (match == null)
                    return null;
                dir = match;
            }
            return dir;
        }

        /// <summary>The asset files of path (name matched ignoring case), text files first, then PNG, then JPEG.</summary>
        static List<string> FindFiles(string path)
        {
            var files = new List<string>();
            int slash = path.LastIndexOf('/');
            var dir = FindDirectory(slash < 0 ? string.Empty : path.Substring(0, slash));
            var name = path.Substring(slash + 1);
            if (dir == null || name.Length == 0)
                return files;
            var candidates = new List<string>(Directory.EnumerateFiles(dir));
            candidates.Sort(StringComparer.Ordinal);
            foreach (var kind in new[] { TextExtensions, PngExtensions, JpegExtensions, PrefabExtensions })
                foreach (var ext in kind)
                    foreach (var file in candidates)
                        if (string.Equals(Path.GetFileName(file), name + ext, StringComparison.OrdinalIgnoreCase))
                            files.Add(file);
            return files;
        }
    }
}
