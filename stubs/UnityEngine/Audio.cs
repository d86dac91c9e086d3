// Stand-in for Unity's AudioSource (engine not on this machine): keeps what would play, nothing is heard.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		bool mPaused;
		public float volume = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; mPaused = false; }
		public void Stop() { isPlaying = false; mPaused = false; }
		public void Pause() { if (isPlaying) { isPlaying = false; mPaused = true; } }
		public void UnPause() { if (mPaused) { isPlaying = true; mPaused = false; } }
	}
}
