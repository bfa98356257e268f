// Stand-in for Unity's events, its standard image effects (post-process renderers that only hold
// what they are set to) and the editor's script-reload callback. See README.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        private Action<T0> _listeners;

        public void AddListener(Action<T0> call) => _listeners += call;
        public void Invoke(T0 arg0) => _listeners?.Invoke(arg0);
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public class DepthOfFieldDeprecated : UnityEngine.MonoBehaviour
    {
        public enum DofBlurriness { Low = 1, High = 2 }

        public DofBlurriness bluriness;
        public float smoothness, maxBlurSpread;
    }

    public class SimpleUberPostProcess : UnityEngine.MonoBehaviour
    {
        public float RenderScale { get; set; } = 1;
    }
}

namespace UnityEditor.Callbacks
{
    /// <summary>Marks a static method that Host.ReloadScripts runs, as the editor does after a script reload.</summary>
    public class DidReloadScripts : Attribute
    {
    }
}
