using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The home pop-up queue. When the home screen opens it hands each pop-up its QueueItem and starts
/// them one at a time: the tutorial, the reading reward, the binding bonus, daily login, event
/// login, the special offer, news and the relogin prompt. Each starts when the one before signals
/// OnFinish; an entry with nothing to show is passed.
/// </summary>
public class HomeQueue : MonoBehaviour
{
    private class Entry
    {
        public QueueItem Item;
        public Func<bool> HasShow;
        public UnityAction Start;
    }

    private readonly List<Entry> _entries = new List<Entry>();
    private int _current = -1;

    /// <summary>Starts a frame after the scene's Start pass, once MyIAP has registered the offers' products.</summary>
    IEnumerator Start()
    {
        yield return null;
        QueueItem reward = NewItem();
        DetailUIListener.Instance.QueueItem = NewItem();
        RewardViewer.Instance.QueueItem = reward;
        DailyLoginViewer.Instance.QueueItem = NewItem();
        EventLoginViewer.Instance.QueueItem = NewItem();
        OfferListener.Instance.QueueItem = NewItem();
        NewsController.Instance.QueueItem = NewItem();
        LoginTimerListener.Instance.QueueItem = NewItem();

        // The tutorial leaves the scene, so nothing after it runs for a new player.
        Add(DetailUIListener.Instance.QueueItem, () => StaticData.GO_TUTORIAL, DetailUIListener.Instance.JumpToTutorial);
        Add(reward, () => StaticData.GET_REWARD, ReadingRewardListener.Instance.QueueReadingReward);
        Add(reward, () => StaticData.BONUS_BINDING > 0, ReadingRewardListener.Instance.QueueBindingReward);
        Add(DailyLoginViewer.Instance.QueueItem, () => LoginManager.LoginData != null && !LoginManager.LoginData.HasShownBonus, DailyLoginViewer.Instance.ShowDailyLogin);
        Add(EventLoginViewer.Instance.QueueItem, () => LoginManager.CampaignLoginData != null && !LoginManager.CampaignLoginData.HasShownBonus, EventLoginViewer.Instance.ShowCampaignLogin);
        Add(OfferListener.Instance.QueueItem, () => true, OfferListener.Instance.QueueOffer);
        Add(NewsController.Instance.QueueItem, () => true, NewsController.Instance.QueueNews);
        Add(LoginTimerListener.Instance.QueueItem, () => LoginTimer.Instance.GetTime() <= 0, LoginTimerListener.Instance.QueueLoginAttempt);
        Next();
    }

    private QueueItem NewItem()
    {
        return gameObject.AddComponent<QueueItem>();
    }

    private void Add(QueueItem item, Func<bool> hasShow, UnityAction start)
    {
        _entries.Add(new Entry { Item = item, HasShow = hasShow, Start = start });
    }

    /// <summary>
    /// Starts the next entry that has something to show. Its OnFinish is set first and counts once,
    /// since some pop-ups call it again on every later close.
    /// </summary>
    private void Next()
    {
        while (++_current < _entries.Count)
        {
            Entry entry = _entries[_current];
            if (!entry.HasShow())
                continue;
            int index = _current;
            entry.Item.OnFinish = () =>
            {
                if (_current == index && this)
                    Next();
            };
            entry.Start();
            return;
        }
    }
}
