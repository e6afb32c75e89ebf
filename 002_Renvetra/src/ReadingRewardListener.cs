/*
 * Single-instance listener that shows the gem rewards queued after reading a chapter or after
 * signing up. Once the reward popup closes, it reloads player data and tells RewardViewer's
 * QueueItem that it is finished. Each Queue method subscribes its handler to the popup's OnClosed
 * before showing the reward. The handler unsubscribes itself, clears the reward values in
 * StaticData and advances the queue.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ReadingRewardListener : MonoBehaviour {

	private static ReadingRewardListener _instance;

	public static ReadingRewardListener Instance { get { return _instance; } }

	private void Awake() {
		if (_instance == null) {
			_instance = this;
		} else {
			Destroy(this);
		}
	}

	private void OnDestroy() {
		if (_instance == this) {
			_instance = null;
			// Destroying the active instance also runs FlagReceived, which clears the reading
			// reward values and advances the queue.
			FlagReceived();
		}
	}

	private bool _hasEvent;

	public void QueueReadingReward() {
		RewardViewer.Instance.BackListener.OnClosed += FlagReceived;
		_hasEvent = true;
		
		// When no reward is pending, no popup is shown, and the handler stays subscribed until
		// OnClosed next fires.
		if (StaticData.GET_REWARD) {
			RewardViewer.Instance.DisplayReward(EnumList.QRewardType.Gem, StaticData.CHAPTER_REWARD + StaticData.QUESTION_REWARD, "Hadiah membaca " + StaticData.FINISHED_BOOK_TITLE + " chapter " + StaticData.FINISHED_CHAPTER);
		}
	}

	public void QueueBindingReward() {
		RewardViewer.Instance.BackListener.OnClosed += FlagReceivedBinding;
		_hasEvent = true;

		if (StaticData.BONUS_BINDING > 0) {
			RewardViewer.Instance.DisplayReward(EnumList.QRewardType.Gem, StaticData.BONUS_BINDING, "Terima kasih sudah mendaftar!");
		}
	}

	private void FlagReceivedBinding() {
		if (_hasEvent) {
			RewardViewer.Instance.BackListener.OnClosed -= FlagReceivedBinding;
			PlayerDataManager.LoadPlayerData(SuccessLoadData, FailedLoadData);
			_hasEvent = false;
		}

		StaticData.BONUS_BINDING = 0;
		RewardViewer.Instance.QueueItem.OnFinish();
	}

	private void SuccessLoadData(JObject obj) {
		PlayerDataManager.UpdateData(obj);
		GemViewer.Instance.SetGem(PlayerDataManager.Data.Gem);
		EnergyViewer.Instance.SetEnergy(PlayerDataManager.Data.Energy);
	}

	private void FailedLoadData(int errCode, string msg) {
		
	}

	private void FlagReceived() {
		if (_hasEvent) {
			RewardViewer.Instance.BackListener.OnClosed -= FlagReceived;
			PlayerDataManager.LoadPlayerData(SuccessLoadData, FailedLoadData);
			_hasEvent = false;
		}

		StaticData.GET_REWARD = false;
		StaticData.QUESTION_REWARD = 0;
		StaticData.CHAPTER_REWARD = 0;
		RewardViewer.Instance.QueueItem.OnFinish();
	}
}
