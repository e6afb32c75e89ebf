/*
 * Holds the single reward popup. Awake keeps the first instance as the shared Instance.
 * DisplayReward shows the gem or the energy icon, the quantity and the text, then plays the
 * opening tween.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardViewer : MonoBehaviour
{
    private static RewardViewer _instance;
    public static RewardViewer Instance { get { return _instance; } }

    public QueueItem QueueItem;

    public UIPlayTween TweenContainer;

    public MenuBackListener BackListener;

    public GameObject GemContainer;
    public GameObject EnergyContainer;

    public UILabel Quantity;
    public UILabel Description;


	private void Awake()
	{
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // Destroy(this) removes only this component from a later copy, leaving its GameObject
            // in place.
            Destroy(this);
        }
	}

	private void OnDestroy()
	{
		if (_instance == this)
            _instance = null;
	}

    [ContextMenu("Display Reward")]
	public void DisplayReward(EnumList.QRewardType type, int qty, string desc)
	{
		if (type == EnumList.QRewardType.Gem)
		{
			GemContainer.SetActive(true);
			EnergyContainer.SetActive(false);
		}
		else
		{
			GemContainer.SetActive(false);
			EnergyContainer.SetActive(true);
		}

		Quantity.text = qty.ToString();
        Description.text  = desc;
		TweenContainer.Play(true);
	}

}
