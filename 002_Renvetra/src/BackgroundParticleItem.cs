/*
 * Shows a background particle effect on PlayEffect and, on StopEffect, either removes it at once
 * or lets its particles die out first.
 */
using UnityEngine;

public class BackgroundParticleItem : MonoBehaviour
{

	public GameObject Container;
	public ParticleSystem Effect;
	private bool _isStop;
	
	void Update()
	{
		// Only a non-fade stop sets this, so the object is destroyed once the stopped particles
		// have all died.
		if (_isStop)
		{
			if(!Effect.IsAlive())
				Destroy(gameObject);
		}
	}
	
	[ContextMenu("Play")]
	public void PlayEffect()
	{
		Container.SetActive(true);
	}
	
	[ContextMenu("Stop")]
	public void StopEffect(bool isFade=false)
	{
		if (!isFade)
		{
			_isStop = true;
			Effect.Stop(true);
		}
		else
		{
			Container.SetActive(false);
			Destroy(gameObject);
		}

	}
}
