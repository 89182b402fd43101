// Stand-in for the Unity engine (not the engine itself): assets read from the Resources folder
// beside the running assemblies. .txt gives a TextAsset, .png a blank Texture2D of the image's
// size, .wav an AudioClip and .prefab a GameObject template written in plain XML: one element per
// GameObject (name, layer, tag, position, scale), child elements named after component types whose
// attributes set public fields, nested GameObject elements as children.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Load picks one file extension from the requested type, or tries all four for a plain Object,
    /// and caches assets by file path so repeated loads return the same object. For a prefab, Build
    /// creates the whole hierarchy first and then runs deferred links. The links fill object-typed
    /// fields by child name or by loading another prefab.
    /// </summary>
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            name = string.Empty;
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }

        /// <summary>
        /// Apply does nothing here; in Unity it uploads pixel changes to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps) { }

        /// <summary>Lays the textures in a row with padding between them; the name lists theirs.</summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048)
        {
            var rects = new Rect[textures.Length];
            int x = 0;
            for (int i = 0; i < textures.Length; i++)
            {
                // Rects are in pixels in a single row here, whereas Unity's PackTextures returns
                // normalized UV rects within the atlas.
                rects[i] = new Rect(x, 0, textures[i].width, textures[i].height);
                x += textures[i].width + padding;
            }
            width = Math.Max(0, x - padding);
            height = textures.Length == 0 ? 0 : textures.Max(t => t.height);
            pixels = new Color[width * height];
            // Unity does not rename the atlas; this stub joins the packed textures' file names
            // with "+".
            name = string.Join("+", textures.Select(t => t.name.Substring(t.name.LastIndexOf('/') + 1)));
            return rects;
        }

        internal Texture2D Copy()
        {
            return new Texture2D(width, height) { pixels = GetPixels(), name = name };
        }
    }

    /// <summary>An asset's name is the path it was loaded by; a prefab's is its root's.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string extension = systemTypeInstance == typeof(GameObject) ? ".prefab"
                : typeof(Texture).IsAssignableFrom(systemTypeInstance) ? ".png"
                : systemTypeInstance == typeof(TextAsset) ? ".txt"
                : systemTypeInstance == typeof(AudioClip) ? ".wav" : null;
            string root = Path.Combine(AppContext.BaseDirectory, "Resources");
            string file = (extension != null ? new[] { extension } : new[] { ".prefab", ".png", ".txt", ".wav" })
                .Select(e => Path.Combine(root, path + e)).FirstOrDefault(File.Exists);
            if (file == null)
            {
                return null;
            }
            Object asset;
            if (!cache.TryGetValue(file, out asset))
            {
                asset = Read(file);
                if (!(asset is GameObject))
                {
                    asset.name = path;
                }
                cache[file] = asset;
            }
            return asset;
        }

        private static Object Read(string file)
        {
            switch (Path.GetExtension(file))
            {
                case ".txt":
                    return new TextAsset { text = File.ReadAllText(file) };
                case ".png":
                    byte[] header = new byte[24];
                    using (var stream = File.OpenRead(file))
                    {
                        stream.ReadExactly(header, 0, 24);
                    }
                    return new Texture2D(BigEndian(header, 16), BigEndian(header, 20));
                case ".wav":
                    return new AudioClip();
                default:
                    var links = new List<Action>();
                    GameObject template = Build(XElement.Load(file), null, null, links);
                    links.ForEach(link => link());
                    return template;
            }
        }

        private static int BigEndian(byte[] bytes, int at)
        {
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }

        private static GameObject Build(XElement element, GameObject parent, GameObject root, List<Action> links)
        {
            var gameObject = new GameObject((string)element.Attribute("name"), true);
            root = root ?? gameObject;
            gameObject.layer = (int?)element.Attribute("layer") ?? 0;
            gameObject.tag = (string)element.Attribute("tag") ?? gameObject.tag;
            gameObject.transform.parent = parent == null ? null : parent.transform;
            gameObject.transform.localPosition = (Vector3)Parse(typeof(Vector3), (string)element.Attribute("position") ?? "0,0");
            gameObject.transform.localScale = (Vector3)Parse(typeof(Vector3), (string)element.Attribute("scale") ?? "1,1,1");
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName == "GameObject")
                {
                    Build(child, gameObject, root, links);
                    continue;
                }
                Type type = Engine.FindType(child.Name.LocalName);
                if (type == null)
                {
                    throw new InvalidDataException("Unknown component type " + child.Name.LocalName);
                }
                Component component = gameObject.AddComponent(type);
                foreach (XAttribute attribute in child.Attributes())
                {
                    FieldInfo field = type.GetField(attribute.Name.LocalName, BindingFlags.Public | BindingFlags.Instance);
                    if (field == null)
                    {
                        throw new InvalidDataException("No field " + attribute.Name + " in " + type.Name);
                    }
                    if (typeof(Object).IsAssignableFrom(field.FieldType))
                    {
                        links.Add(() => field.SetValue(component, Reference(root, attribute.Value, field.FieldType)));
                    }
                    else
                    {
                        field.SetValue(component, Parse(field.FieldType, attribute.Value));
                    }
                }
            }
            return gameObject;
        }

        /// <summary>A child's name in the same prefab, else another prefab's path.</summary>
        private static Object Reference(GameObject root, string value, Type type)
        {
            GameObject target = root.Hierarchy().FirstOrDefault(o => o.name == value) ?? (GameObject)Load(value, typeof(GameObject));
            return type == typeof(GameObject) ? target : target.GetComponent(type);
        }

        private static object Parse(Type type, string value)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            if (!type.Namespace.StartsWith("UnityEngine"))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            float[] numbers = value.Split(',').Select(n => float.Parse(n.Trim(), CultureInfo.InvariantCulture)).ToArray();
            if (type == typeof(Vector2))
            {
                return new Vector2(numbers[0], numbers[1]);
            }
            if (type == typeof(Vector3))
            {
                return new Vector3(numbers[0], numbers[1], numbers.Length > 2 ? numbers[2] : 0);
            }
            return (LayerMask)numbers.Aggregate(0, (mask, layer) => mask | 1 << (int)layer);
        }
    }
}
