/*
 * Shows one quest row. SetQuest shows the progress and picks the Go or Claim button. SetReward
 * shows the gem or energy icon with its quantity, and SetFilter stores what Go passes to
 * OnGoClicked. SetClaim must follow SetQuest, because it reads the Go button's state to choose
 * normal, claimable or claimed colours and buttons.
 */
using UnityEngine;

public class QuestItemViewer : MonoBehaviour
{
	public GameObject GemIcon;

	public GameObject EnergyIcon;

	public UISprite Background;
	
	public UILabel Quantity;

	public UILabel Description;

	public UILabel Progress;

	public GameObject GoButton;
	public GameObject ClaimButton;
	public GameObject Claimed;

	public UnityEngine.Events.UnityAction<int,string> OnGoClicked = (type, id) => {};
	public UnityEngine.Events.UnityAction<string> OnClaimClicked = (id) => {};

	private string _id;
	
	private int _filterType;
	private string _filterId;

	public void SetQuest(string id, string desc, int progress, int totalQuest)
	{
		_id = id;
		Description.text = desc;
		// The label caps progress at the total; e.g. 7 of 5 shows "5/5 completed" and offers
		// Claim.
		if (progress >= totalQuest)
		{
			ClaimButton.SetActive(true);
			GoButton.SetActive(false);
			Claimed.SetActive(false);
			Progress.text = string.Format("{0}/{1} completed", totalQuest, totalQuest);
		}
		else
		{
			ClaimButton.SetActive(false);
			GoButton.SetActive(true);
			Claimed.SetActive(false);
			Progress.text = string.Format("{0}/{1} completed", progress, totalQuest);
		}
	}
	
	public void SetReward(int type, int qty)
	{
		// Any type other than Gem shows the energy icon.
		if (type == (int)EnumList.QRewardType.Gem)
		{
			GemIcon.SetActive(true);
			EnergyIcon.SetActive(false);
		}
		else
		{
			GemIcon.SetActive(false);
			EnergyIcon.SetActive(true);
		}
		
		Quantity.text = string.Format("x{0}", qty);
	}

	public void SetFilter(int type, string id)
	{
		_filterType = type;
		_filterId = id;
	}

	public void SetClaim(bool hasClaim)
	{
		// A hidden Go button means the quest is complete, so hasClaim chooses between claimed and
		// claimable; incomplete quests get the normal colours.
		if (!GoButton.activeSelf)
		{
			if(hasClaim)
			{
				SetClaimed();
				ClaimButton.SetActive(false);
				Claimed.SetActive(true);
			}
			else
			{
				// Calls the parameterless colour overload, not this method again.
				SetClaim();
				ClaimButton.SetActive(true);
				Claimed.SetActive(false);
			}
		}
		else
		{
			SetNormal();
		}
	}
	
	

	public void ClickGo()
	{
		MyAnalytics.SendIntData("Quest", "Tap Go");
		OnGoClicked(_filterType, _filterId);
	}

	public void ClickClaim()
	{
		OnClaimClicked(_id);
	}

	public void SetNormal()
	{
		Background.color = Color.white;
		Description.color = new Color32(136, 151, 159, 255);
		Progress.color = new Color32(136, 151, 159, 255);
	}
	
	public void SetClaim()
	{
		Background.color = new Color32(61, 173, 238, 255);
		Description.color = Color.white;
		Progress.color = Color.white;
	}

	public void SetClaimed()
	{
		Background.color = new Color32(163, 163, 163, 255);
		Description.color = Color.white;
		Progress.color = Color.white;
	}
}
