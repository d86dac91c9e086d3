// Stand-in for Unity's ParticleSystem (engine not on this machine): keeps its playing state; no particles are simulated, but while it plays its spray goes straight along its forward and collides with the first collider there.
using System;

namespace UnityEngine
{
	public struct ParticleCollisionEvent
	{
		public Vector3 intersection;
	}

	public class ParticleSystem : Component
	{
		static readonly ParticleCollisionEvent[] sNone = new ParticleCollisionEvent[0];
		ParticleCollisionEvent[] mCollisions = sNone;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public bool IsAlive() { return isPlaying; }
		public int GetSafeCollisionEventSize() { return mCollisions.Length; }
		public int GetCollisionEvents(GameObject go, ParticleCollisionEvent[] events)
		{
			int n = Math.Min(mCollisions.Length, events.Length);
			Array.Copy(mCollisions, events, n);
			return n;
		}

		// Each frame of play: where the spray meets a collider, the system's object gets OnParticleCollision with the collider's object.
		void Update()
		{
			RaycastHit hit;
			mCollisions = sNone;
			if (!isPlaying || !Physics.Raycast(new Ray(transform.position, transform.rotation * Vector3.forward), out hit)) return;
			mCollisions = new ParticleCollisionEvent[] { new ParticleCollisionEvent { intersection = hit.point } };
			foreach (Component c in gameObject.GetComponents<Component>()) EngineHost.Send(c, "OnParticleCollision", hit.collider.gameObject);
		}
	}
}
