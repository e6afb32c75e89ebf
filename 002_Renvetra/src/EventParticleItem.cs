/*
 * One-shot effect that runs a callback and destroys itself once its particles die after
 * PlayEffect.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventParticleItem : MonoBehaviour
{
	public UnityAction OnFinished = () => { };
	public GameObject Container;
	public ParticleSystem Effect;
	private bool _isPlaying;

	void Update()
	{
		if (_isPlaying)
		{
			if(!Effect.IsAlive())
			{
				_isPlaying = false;
				// PlayEffect may store null here in place of the default empty action, hence the
				// check.
				if (OnFinished != null)
					OnFinished();	
				Destroy(gameObject);
			}
		}
	}
	
	public void PlayEffect(UnityAction onFinished=null)
	{
		_isPlaying = true;
		Container.SetActive(true);
		OnFinished = onFinished;
	}
}
