// Stand-in for UnityEngine.SpriteRenderer and ParticleSystem, as far as an effect wrapper holds them:
// a particle system only keeps whether it plays.
namespace UnityEngine
{
    public partial class SpriteRenderer : Renderer { }

    public sealed partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
