// Stand-in for the Unity engine (not the engine itself): renderers, animator, particles, audio,
// cameras and player preferences, each keeping the plain state that the scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Material
    {
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        /// <summary>The sprite's size at scale 1, from the prefab.</summary>
        public Vector2 size = new Vector2(1, 1);
        public Material material = new Material();

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.localScale;
                return new Bounds { center = transform.position, size = new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y)) };
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public bool GetBool(string name) { object value; return parameters.TryGetValue(name, out value) && (bool)value; }

        public void SetFloat(string name, float value) { parameters[name] = value; }

        public float GetFloat(string name) { object value; return parameters.TryGetValue(name, out value) ? (float)value : 0; }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission;
    }

    /// <summary>What is played is handed to the host through Engine.Played.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() { Engine.Played.Add("play " + clip.name); }

        public void Stop() { Engine.Played.Add("stop"); }

        public void PlayOneShot(AudioClip clip) { Engine.Played.Add(clip.name); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy)
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    /// <summary>
    /// Saved in a plain file, one "key=type:value" a line, at the path in the PLAYER_PREFS
    /// environment variable, by default playerprefs.txt in the working folder.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYER_PREFS") ?? "playerprefs.txt"; }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) && value.StartsWith("i:") ? int.Parse(value.Substring(2)) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) && value.StartsWith("s:") ? value.Substring(2) : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = "i:" + value; }

        public static void SetString(string key, string value) { Values[key] = "s:" + value; }

        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value));
        }
    }
}
