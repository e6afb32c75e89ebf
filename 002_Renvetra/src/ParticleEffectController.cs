/*
 * Singleton that spawns background and one-shot event particle prefabs from Resources under
 * Container. Only one background is tracked: starting a new one stops the old one first, either
 * cutting it at once or letting it die out. Each event spawns a new instance, and OnFinishEvent
 * fires when the newest one finishes; older events still running end without reporting.
 */
using UnityEngine;
using UnityEngine.Events;

public class ParticleEffectController : MonoBehaviour
{
	private static ParticleEffectController _instance;

	public UnityAction OnFinishEvent = () => { };
	public GameObject Container;
	
	public static ParticleEffectController Instance { get { return _instance; } }

	private BackgroundParticleItem _background;
	private EventParticleItem _event;

	/// <summary>
	/// The integer value indexes Constant.VFX_BG_TYPE, so this order must match that table.
	/// </summary>
	public enum BG_PARTICLE 
	{
		SUNNY_DAY,
		FILM_GRAIN,
		MIST,
		RAIN,
		SNOW,
		HEAVY_RAIN,
		FIRE,
		DYING,
		SAKURA,
		FIREWORKS
	}

	/// <summary>
	/// The integer value indexes Constant.VFX_EVENT_TYPE, so this order must match that table.
	/// </summary>
	public enum EVENT_PARTICLE 
	{
		CAMERA_BLITZ,
		SLASH,
		BLOOD_SPLATTER,
		FIRE_BURST,
		WATER_SPLASH
	}

	private void Awake()
	{
		if (_instance == null) _instance = this;
		else Destroy(this);
	}

	private void OnDestroy()
	{
		if (_instance == this) _instance = null;
	}

	[ContextMenu("Test Blood")]
	public void TestBlood()
	{
		PlayEventParticle(EVENT_PARTICLE.BLOOD_SPLATTER);
	}
	
	[ContextMenu("Test Sakura")]
	public void TestSakura()
	{
		PlayBGParticle(BG_PARTICLE.SAKURA);
	}
	
	[ContextMenu("Test Fire")]
	public void TestFire()
	{
		PlayBGParticle(BG_PARTICLE.FIRE);
	}

	public void PlayBGParticle(BG_PARTICLE type, bool isFade =false)
	{
		if (_background != null)
		{
			// With isFade the old background vanishes at once; without it, the old background
			// lingers until its particles die.
			_background.StopEffect(isFade);
		}

		_background = null;

		GameObject prefab = Resources.Load("VFX/Background/" + Constant.VFX_BG_TYPE[(int) type], typeof(GameObject)) as GameObject;
		prefab = NGUITools.AddChild(Container, prefab);
		_background = prefab.GetComponent<BackgroundParticleItem>();
		_background.PlayEffect();
	}
	
	[ContextMenu("Stop")]
	public void StopBGParticle(bool isFade=false)
	{
		if (_background != null)
		{
			_background.StopEffect(isFade);
		}
	}

	public void PlayEventParticle(EVENT_PARTICLE type)
	{
		if (_event != null)
		{
			// Silences the previous event so only the newest one reports finishing.
			_event.OnFinished = () => { };
		}

		GameObject prefab = Resources.Load("VFX/Event/" + Constant.VFX_EVENT_TYPE[(int) type], typeof(GameObject)) as GameObject;
		prefab = NGUITools.AddChild(Container, prefab);
		_event = prefab.GetComponent<EventParticleItem>();
		_event.PlayEffect(FinishEvent);
	}
	
	private void FinishEvent()
	{
		if(OnFinishEvent!=null)
			OnFinishEvent();
	}
}
