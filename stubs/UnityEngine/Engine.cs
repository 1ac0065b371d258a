// Stand-in for the rest of the Unity engine the scripts call: Resources (reads the build output's
// Resources folder), assets, AudioSource and Animator (nothing is heard or animated), CanvasGroup,
// Collider2D (no physics: contacts are delivered with SendMessage), Debug, Screen and two attributes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.U2D;

namespace UnityEngine
{
    public static class Resources
    {
        // path plus .json or .txt gives a TextAsset, .wav an AudioClip, .spriteatlas a SpriteAtlas and
        // .prefab a blank GameObject; no file gives null, as in Unity.
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string ext in new[] { ".json", ".txt" })
            {
                if (File.Exists(file + ext))
                {
                    return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ext) };
                }
            }
            if (File.Exists(file + ".wav"))
            {
                return new AudioClip { name = Path.GetFileName(path) };
            }
            if (File.Exists(file + ".spriteatlas"))
            {
                return new SpriteAtlas { name = Path.GetFileName(path) };
            }
            if (File.Exists(file + ".prefab"))
            {
                GameObject prefab = new GameObject(Path.GetFileName(path));
                // An asset is not in the scene.
                EngineLoop.objects.Remove(prefab);
                return prefab;
            }
            return null;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length => 0f;
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
    }

    public class Collider2D : Behaviour
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Screen
    {
        public static int width => 720;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name)
        {
            return new Sprite { name = name };
        }
    }
}
