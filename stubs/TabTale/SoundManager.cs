// Stand-in for the maker's shared framework sound manager (framework not on this machine; nothing is heard).
using System;
using System.Collections.Generic;
using System.Linq;

namespace TabTale
{
	public enum SoundLayer { Main, Music }

	// Keeps what plays on each layer and which layers are muted. A looping sound plays until its layer is stopped;
	// with no clip lengths here, a one-shot counts as playing until the next one-shot or a stop on its layer.
	// Muting silences a layer but does not stop what plays on it.
	public class SoundManager
	{
		readonly Dictionary<SoundLayer, List<string>> _loops = new Dictionary<SoundLayer, List<string>>();
		readonly Dictionary<SoundLayer, List<string>> _shots = new Dictionary<SoundLayer, List<string>>();
		readonly HashSet<SoundLayer> _muted = new HashSet<SoundLayer>();

		static List<string> Of(Dictionary<SoundLayer, List<string>> d, SoundLayer layer)
		{
			List<string> l;
			if (!d.TryGetValue(layer, out l)) d[layer] = l = new List<string>();
			return l;
		}

		// Plays one sound picked from the list (a game sound names the clips it may play).
		public void PlaySound(List<string> sounds, SoundLayer layer = SoundLayer.Main, bool loop = false)
		{
			if (sounds == null || sounds.Count == 0) return;
			string sound = sounds[UnityEngine.Random.Range(0, sounds.Count)];
			if (loop)
			{
				Of(_loops, layer).Add(sound);
				return;
			}
			List<string> shots = Of(_shots, layer);
			shots.Clear();
			shots.Add(sound);
		}

		public void StopSoundLayer(SoundLayer layer)
		{
			Of(_loops, layer).Clear();
			Of(_shots, layer).Clear();
		}

		public bool IsLayerMuted(SoundLayer layer)
		{
			return _muted.Contains(layer);
		}

		public void MuteAllLayers()
		{
			foreach (SoundLayer l in Enum.GetValues(typeof(SoundLayer))) _muted.Add(l);
		}

		public void UnMuteAllLayers()
		{
			_muted.Clear();
		}

		// Read-back: the sounds playing on a layer, looping ones first.
		public List<string> GetPlaying(SoundLayer layer)
		{
			return Of(_loops, layer).Concat(Of(_shots, layer)).ToList();
		}
	}
}
