/*
 * Per-frame tap handling for the story screen, which raises OnScreenTap, OnTopScreenTap and
 * OnNoTap. After an accepted tap, input is ignored for DelayPerClick seconds. Once TapInterval
 * seconds pass with no tap while a Say command is current, OnNoTap fires and TapToContinue
 * appears. Nothing is read while a menu is open or fast-forward is on.
 */
using UnityEngine;
using UnityEngine.Events;

public class TouchListener : MonoBehaviour
{
	private static TouchListener _instance;

	public UnityEngine.Events.UnityAction OnScreenTap = delegate {};
	public UnityEngine.Events.UnityAction OnTopScreenTap = delegate {};
	public UnityEngine.Events.UnityAction OnNoTap = delegate {};

	public GameObject TapToContinue;
	public float DelayPerClick = 0.5f;
	public float TapInterval = 5f;

	public float HeightPercentage = 0.75f;
	public float BottomHeightPercentage = 0.1f;

	private float _nextClickDelay;
	private float _tapInterval;

	private float _chatInterval;

	public static TouchListener Instance { get { return _instance; } }

	private void Awake()
	{
		if(_instance == null)
		{
			_instance = this;
		}
		else
		{
			Destroy(this);
		}
	}

	private void OnDestroy()
	{
		if(_instance == this)
		{
			_instance = null;
		}
	}

	private void Update()
	{
		if(_nextClickDelay > 0f)
		{
			_nextClickDelay -= Time.deltaTime;
		}
		else
		{
			if(EngineUIManager.Instance != null && EngineUIManager.Instance.IsMenuOpened())
			{
				return;
			}

			if(VisnovController.Instance != null && VisnovController.Instance.FastForwarded)
			{
				return;
			}

			// While chat is open, a tap is judged on release. A short tap in the middle band fires
			// OnScreenTap; a hold of at least Constant.MIN_TAP_CHAT, or a release outside the
			// band, fires OnTopScreenTap. This branch returns early, so the no-tap countdown
			// pauses.
			if(ChatMessageViewer.Instance != null && ChatMessageViewer.Instance.IsActive)
			{
				if(Input.GetMouseButton(0))
				{
					_chatInterval += Time.deltaTime;
				}

				if(Input.GetMouseButtonUp(0))
				{
					_tapInterval = TapInterval;
					_nextClickDelay = DelayPerClick;
			
					if(TapToContinue.activeSelf)
					{
						TapToContinue.SetActive(false);
					}

					float topBoundary = Screen.height * HeightPercentage;
					float bottomBoundary = Screen.height * BottomHeightPercentage;

					bool aboveBottom = Input.mousePosition.y > bottomBoundary;
					bool belowTop = Input.mousePosition.y < topBoundary;

					if(aboveBottom && belowTop && _chatInterval < Constant.MIN_TAP_CHAT)
					{
						OnScreenTap();
					}
					else
					{
						OnTopScreenTap();
					}

					_chatInterval = 0f;
				}

				return;
			}
			else
			{
				if(Input.GetMouseButtonDown(0))
				{
					// Bands scale with screen height. At 1000 pixels, presses above 750 go to
					// OnTopScreenTap, presses above 100 up to 750 go to OnScreenTap with the delay
					// reset, and presses at 100 or below are ignored.
					float topBoundary = Screen.height * HeightPercentage;
					float bottomBoundary = Screen.height * BottomHeightPercentage;

					if(Input.mousePosition.y > topBoundary)
					{
						OnTopScreenTap();
					}
					else if(Input.mousePosition.y > bottomBoundary)
					{
						_tapInterval = TapInterval;
						_nextClickDelay = DelayPerClick;
			
						if(TapToContinue.activeSelf)
						{
							TapToContinue.SetActive(false);
						}

						OnScreenTap();
					}
				}
			}
		}

		if(_tapInterval > 0f)
		{
			_tapInterval -= Time.deltaTime;
			if(_tapInterval <= 0f
				&& VisnovController.Instance.Flowchart.IsCurrentSay()
				&& !VisnovController.Instance.FastForwarded)
			{
				OnNoTap();
				TapToContinue.SetActive(true);
			}
		}
	}
}
