// Stand-in for the Unity engine and its packages: rendering, audio (no sound device), UI, TextMeshPro, the Input System and scene loading.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object { }

    public class Renderer : Component { public Material material; }

    public class AudioClip : Object { public float length; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        private float playedAt = float.NaN;

        public bool isPlaying => clip != null && (loop ? !float.IsNaN(playedAt) : Engine.realtime < playedAt + clip.length);

        public void Play() => playedAt = Engine.realtime;

        /// <summary>
        /// This does nothing in the stub: no sound plays and isPlaying is unchanged, while Unity
        /// plays the clip once.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { public Color color; }

    public class Slider : Behaviour { public float value; }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour { public string text = ""; }
}

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        public static InputActionAsset actions { get; } = new();
    }

    public class InputActionAsset
    {
        private readonly Dictionary<string, InputAction> byName = new();

        public InputAction this[string actionName] => byName.TryGetValue(actionName, out InputAction a) ? a : byName[actionName] = new InputAction();

        internal void EndFrame()
        {
            foreach (InputAction a in byName.Values) a.pressed = false;
        }
    }

    public class InputAction
    {
        private object value;
        internal bool pressed;

        public T ReadValue<T>() where T : struct => value is T v ? v : default;

        public bool triggered => pressed;

        public bool IsPressed() => pressed;

        // The host's side: hold a value (a stick or the mouse), or press a button for one frame.
        public void Hold(object value) => this.value = value;

        public void Press() => pressed = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.Load(sceneName);
    }
}
