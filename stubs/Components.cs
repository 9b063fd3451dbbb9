// Stand-in for Unity 4's plain components and services: Camera, Light, AudioSource, Renderer,
// ParticleSystem (state only: nothing renders or sounds), PlayerPrefs kept in a text file,
// Resources over the empty placeholder files, QualitySettings, RenderSettings and Social (prints
// what is reported or shown).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float farClipPlane = 1000f;

        public static Camera main
        {
            get { return Engine.Active<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); }
        }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
            Vector3 local = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1);
            // Unity starts this ray on the camera's near plane. This stub starts it at the
            // camera's position, with the direction built from the whole screen's aspect.
            return new Ray(transform.position, transform.rotation * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3((d.x / (d.z * TanHalf * Aspect) + 1) / 2 * Screen.width, (d.y / (d.z * TanHalf) + 1) / 2 * Screen.height, d.z);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake;
        public float volume = 1f, pitch = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop. In Unity, a clip that does not loop stops playing at
        /// its end.
        /// </summary>
        public void Play() { if (clip) isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        /// <summary>
        /// Unity's material gives this renderer its own copy of the shared material. Here it
        /// returns sharedMaterial itself, creating one when it is null, so changes reach every user
        /// of it.
        /// </summary>
        public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate, startLifetime, gravityModifier;
    }

    public static class QualitySettings
    {
        public static int level;
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class RenderSettings
    {
        public static Material skybox;
    }

    public static class Resources
    {
        static readonly string[] kinds = { ".png", ".mat", ".wav" };

        /// <summary>A blank asset named by the path where src/Resources holds its placeholder, else null.</summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in kinds)
            {
                if (!File.Exists(file + ext)) continue;
                if (ext == ".png") return new Texture { name = path };
                if (ext == ".mat") return new Material { name = path };
                return new AudioClip { name = path };
            }
            return null;
        }
    }

    /// <summary>Kept in one text file (a line a key: key, tab, value), read at first use and written by Save.</summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
                    }
                return values;
            }
        }

        static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

        /// <summary>
        /// A stored value that is not an integer throws here, where Unity's GetInt returns the
        /// default.
        /// </summary>
        public static int GetInt(string key, int defaultValue) { string v = Get(key); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static void Save()
        {
            File.WriteAllLines(path, Values.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "\t" + p.Value.Replace("\n", "\\n")));
        }
    }

    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social: score " + score + " reported to " + board);
            if (callback != null) callback(true);
        }
        public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard shown"); }
        public static void ShowAchievementsUI() { Debug.Log("Social: achievements shown"); }
    }
}
