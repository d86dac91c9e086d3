// Stand-in for Unity's ParticleSystem (engine not on this machine): keeps its playing state; no particles are simulated, so none collide.
namespace UnityEngine
{
	public struct ParticleCollisionEvent
	{
		public Vector3 intersection;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public bool IsAlive() { return isPlaying; }
		public int GetSafeCollisionEventSize() { return 0; }
		public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] events) { return 0; }
	}
}
