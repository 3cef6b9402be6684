// Stand-in for Unity's built-in components that the scripts use: Renderer, Animator, AudioSource
// and Canvas. They keep their state and draw or play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class Animator : Behaviour
    {
        /// <summary>The triggers set so far, in order.</summary>
        public readonly List<string> triggers = new List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class Canvas : Behaviour
    {
        // Layout is not computed by the stand-in, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases() { }
    }
}
