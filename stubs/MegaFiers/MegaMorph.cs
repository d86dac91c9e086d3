// Stand-in for the MegaFiers plug-in's MegaMorph component (not on this machine): keeps each channel's percent so a morph can be read back.
using System.Collections.Generic;

public class MegaMorph : UnityEngine.MonoBehaviour
{
	Dictionary<int, float> mPercents = new Dictionary<int, float>();

	public void SetPercent(int channel, float percent)
	{
		mPercents[channel] = percent;
	}

	public float GetPercent(int channel)
	{
		float v;
		return mPercents.TryGetValue(channel, out v) ? v : 0f;
	}
}
