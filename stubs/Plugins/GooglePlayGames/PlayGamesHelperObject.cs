// Stand-in for Google Play Games' PlayGamesHelperObject (the plug-in is not on this machine): a kept object
// whose Update runs the actions queued from any thread, on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
    public class PlayGamesHelperObject : MonoBehaviour
    {
        static PlayGamesHelperObject _instance;
        static readonly List<Action> Queue = new List<Action>();

        public static void CreateObject()
        {
            if (_instance != null)
            {
                return;
            }
            var go = new GameObject("PlayGames_QueueRunner");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<PlayGamesHelperObject>();
        }

        public static void RunOnGameThread(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            lock (Queue)
            {
                Queue.Add(action);
            }
        }

        void Update()
        {
            Action[] actions;
            lock (Queue)
            {
                actions = Queue.ToArray();
                Queue.Clear();
            }
            foreach (var action in actions)
            {
                action();
            }
        }
    }
}
