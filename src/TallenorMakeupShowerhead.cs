/*
 * Forwards play and stop requests to the attached ParticleSystem. When its particles hit another
 * object, the hit points are condensed into one axis-aligned Bounds that is passed to
 * OnShowerCollision. The collision buffer is kept between calls and only grows, to the size the
 * particle system reports as safe.
 */
using UnityEngine;
using System;

public class TallenorMakeupShowerhead : MonoBehaviour 
{
	private void				Start() 
	{
	}
		
	// --------------------------------------------------------------------------------
	// Public interfaces
	// --------------------------------------------------------------------------------
	public bool			ShowerIsRunning			{ get { return GetComponent<ParticleSystem>().IsAlive(); } }

	public void 		ShowerStart()
	{
		GetComponent<ParticleSystem>().Play();
	}

	/// <summary>
	/// Stop ends emission, but particles already emitted keep living, so ShowerIsRunning can stay
	/// true for a while afterwards.
	/// </summary>
	public void 		ShowerEnd()
	{
		GetComponent<ParticleSystem>().Stop();
	}
		
	// --------------------------------------------------------------------------------
	// Event methods
	// --------------------------------------------------------------------------------
	private void		OnParticleCollision(GameObject pOther)
	{
		int lSafeLength = GetComponent<ParticleSystem>().GetSafeCollisionEventSize();
		if (mCollisionEvents.Length < lSafeLength) mCollisionEvents = new ParticleCollisionEvent[lSafeLength];
		int lEventCount = GetComponent<ParticleSystem>().GetCollisionEvents(pOther, mCollisionEvents);
		Vector3 lPos = mCollisionEvents[0].intersection;
		Vector3 lMin = lPos;
		Vector3 lMax = lPos;
		for (int i = 1; i < lEventCount; i ++)		
		{
			lPos = mCollisionEvents[i].intersection;
			if (lPos.x < lMin.x) lMin.x = lPos.x;
			if (lPos.y < lMin.y) lMin.y = lPos.y;
			if (lPos.z < lMin.z) lMin.z = lPos.z;
			
			if (lPos.x > lMax.x) lMax.x = lPos.x;
			if (lPos.y > lMax.y) lMax.y = lPos.y;
			if (lPos.z > lMax.z) lMax.z = lPos.z;
		}
		// Example: hits at (0,0,0), (2,1,0) and (1,4,0) give min (0,0,0) and max (2,4,0), so the
		// center is (1,2,0) and the size is (2,4,0); the absolute values turn min minus max into
		// max minus min.
		Vector3 lCenter = (lMin + lMax) / 2f;
		Vector3 lSize = (lMin - lMax);
		lSize.x = Mathf.Abs(lSize.x);
		lSize.y = Mathf.Abs(lSize.y);
		lSize.z = Mathf.Abs(lSize.z);
		Bounds lCollisionBounds = new Bounds(lCenter, lSize);
		if (OnShowerCollision != null) OnShowerCollision(lCollisionBounds);
	}

	// on shower collision occurring with surface coordinates
	public Action<Bounds>		OnShowerCollision		;

	/// <summary>
	/// Reused across collisions and replaced only by a larger array when needed; it starts with 16
	/// entries.
	/// </summary>
	private ParticleCollisionEvent[]		mCollisionEvents		= new ParticleCollisionEvent[16];
	public Transform			rootTrans;

}
