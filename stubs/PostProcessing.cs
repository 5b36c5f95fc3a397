// Stand-in for Unity's Post Processing package (UnityEngine.Rendering.PostProcessing).
// Not the renderer: volumes and effect settings keep their values so the scripts can read them back.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public class ParameterOverride<T>
    {
        public T value;
        public bool overrideState;
        public void Override(T x) { overrideState = true; value = x; }
    }
    public class BoolParameter : ParameterOverride<bool> { }
    public class FloatParameter : ParameterOverride<float> { }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter();
    }
    public class Vignette : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter();
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public bool isGlobal;
        public float priority, weight = 1;
        public readonly List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
    }

    public sealed class PostProcessManager
    {
        public static readonly PostProcessManager instance = new PostProcessManager();
        /// <summary>Makes a global volume object holding the given effects, as the package does.</summary>
        public PostProcessVolume QuickVolume(int layer, float priority, params PostProcessEffectSettings[] settings)
        {
            var go = new GameObject("Quick Volume") { layer = layer };
            var volume = go.AddComponent<PostProcessVolume>();
            volume.isGlobal = true;
            volume.priority = priority;
            // The effects go into a plain list on the volume; the package's QuickVolume instead
            // adds them to a new profile that the volume owns.
            volume.settings.AddRange(settings);
            return volume;
        }
    }

    public static class RuntimeUtilities
    {
        public static void DestroyVolume(PostProcessVolume volume, bool destroyProfile, bool destroyGameObject = false)
        {
            if (volume == null) return;
            if (destroyProfile) foreach (var s in volume.settings) Object.Destroy(s);
            if (destroyGameObject) Object.Destroy(volume.gameObject); else Object.Destroy(volume);
        }
    }
}
