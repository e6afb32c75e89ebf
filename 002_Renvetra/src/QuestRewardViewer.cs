/*
 * Singleton panel that shows the number of gems earned as a quest reward.
 */
using UnityEngine;

public class QuestRewardViewer : MonoBehaviour 
{
	public GameObject Container;
	public UILabel GemQty;
	public MenuBackListener BackListener;

    private static QuestRewardViewer _instance = null;

    public static QuestRewardViewer Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake()
    {
        // Singleton checking
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // A second instance removes only this component, not its GameObject.
            Destroy(this);
        }
    }

    void OnDestroy()
    {
        // Singleton checking 
        if (_instance == this)
        {
            _instance = null;
        }
    }

	public void DisplayReward(int qty)
	{
		GemQty.text = qty + string.Empty;
		Container.SetActive(true);
	}
}
