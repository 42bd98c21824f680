// Stand-in for the members of GameObject and AudioSource that the boot calls beyond the core:
// GameObject.active (Unity's obsolete switch) and AudioSource.PlayDelayed.
namespace UnityEngine
{
    public sealed partial class GameObject
    {
        [System.Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get => activeInHierarchy;
            set => SetActive(value);
        }
    }

    public sealed partial class AudioSource
    {
        /// <summary>The delay of the last PlayDelayed, in seconds (the stand-in's record; playback starts at once).</summary>
        public float playDelay { get; private set; }

        public void PlayDelayed(float delay)
        {
            playDelay = delay;
            Play();
        }
    }
}
