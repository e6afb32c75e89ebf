/*
 * One tile in a daily reward strip. SetGem stores the reward amount and type. Each View method
 * sets which of the past, current and future containers are active and writes the amount to both
 * labels. SetType then shows either the gem container or the energy container.
 */
using UnityEngine;

public class DailyLoginItem: MonoBehaviour {
	public GameObject PastContainer;
	public GameObject CurrentContainer;
	public GameObject FutureContainer;
	public GameObject EnergyContainer;
	public GameObject GemContainer;
	public UISprite EnergyIcon;
	public UISprite GemIcon;
	public UILabel CurrentTotalGem;
	public UILabel FutureTotalGem;

	private int _gemQty = 0;
	/// <summary>
	/// Compared with LoginRepository.Bonuses.Gem in SetType; any other value shows the energy
	/// container.
	/// </summary>
	private int _bonusType = 0; //0=gem 1=energy

	public DailyLoginItem() {}

	public void SetGem(int qty, int type) {
		_gemQty = qty;
		_bonusType = type;
	}

	public void ViewPast() {
		// Each container and label is null-checked here, so a tile may lack any of them. The gem
		// and energy containers used in SetType are not checked.
		if(PastContainer != null)
			PastContainer.SetActive(true);
		if(CurrentContainer != null)
			CurrentContainer.SetActive(false);
		if(FutureContainer != null)
			FutureContainer.SetActive(true);
		if(CurrentTotalGem != null)
			CurrentTotalGem.text = string.Concat(_gemQty,string.Empty);
		if(FutureTotalGem != null)
			FutureTotalGem.text = string.Concat(_gemQty,string.Empty);

		SetType();
	}

	public void ViewCurrent() {
		if(PastContainer != null)
			PastContainer.SetActive(true);
		if(CurrentContainer != null)
			CurrentContainer.SetActive(false);
		if(FutureContainer != null)
			FutureContainer.SetActive(true);
		if(CurrentTotalGem != null)
			CurrentTotalGem.text = string.Concat(_gemQty,string.Empty);
		if(FutureTotalGem != null)
			FutureTotalGem.text = string.Concat(_gemQty,string.Empty);

		SetType();
	}

	public void ViewFuture() {
		if(PastContainer != null)
			PastContainer.SetActive(false);
		if(CurrentContainer != null)
			CurrentContainer.SetActive(false);
		if(FutureContainer != null)
			FutureContainer.SetActive(true);
		if(CurrentTotalGem != null)
			CurrentTotalGem.text = string.Concat(_gemQty,string.Empty);
		if(FutureTotalGem != null)
			FutureTotalGem.text = string.Concat(_gemQty,string.Empty);

		SetType();
	}

	private void SetType() {
		if(_bonusType == (int)LoginRepository.Bonuses.Gem) {
			GemContainer.SetActive(true);
			EnergyContainer.SetActive(false);
		} else {
			GemContainer.SetActive(false);
			EnergyContainer.SetActive(true);
		}
	}
}
