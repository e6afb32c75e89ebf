/*
 * Recycles copies of PooledObj under Parent. Start creates PooledAmount inactive copies,
 * GetPooledObject moves one from the idle list to the active list, and ReturnPooledObject moves
 * one back. Objects created by the pool start inactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public GameObject PooledObj;
    public GameObject Parent;
    public int PooledAmount = 20;
    public bool WillGrow = true;

    private List<GameObject> _poolIdle;
    private List<GameObject> _poolActive;

    private void Awake()
    {
        _poolIdle = new List<GameObject>();
        _poolActive = new List<GameObject>();
    }

    private void Start()
    {
        InitObjectList();
    }

    private void InitObjectList()
    {
        for (int i = 0; i < PooledAmount; i++) {
            var obj = Instantiate(PooledObj);
            obj.SetActive(false);
            obj.transform.SetParent(Parent.transform, false);
            _poolIdle.Add(obj);
        }
    }

    public GameObject GetPooledObject()
    {
        // Takes the oldest idle object. When none is idle, a new one is made only if WillGrow is
        // set; otherwise null is returned.
        if (_poolIdle.Count > 0) {
            _poolActive.Add(_poolIdle[0]);
            var val = _poolIdle[0];
            _poolIdle.RemoveAt(0);
            return val;
        } else if (WillGrow) {
            var obj = Instantiate(PooledObj);
            obj.SetActive(false);
            obj.transform.SetParent(Parent.transform, false);
            _poolActive.Add(obj);
            return obj;
        }

        return null;
    }

    public GameObject ReturnPooledObject()
    {
        GameObject val = null;
        // Moves back the first active-list object that is not active in the hierarchy, or returns
        // null. It takes no argument, so the caller deactivates an object before calling.
        for (int i = 0; i < _poolActive.Count; i++) {
            if (!_poolActive[i].activeInHierarchy) {
                _poolIdle.Add(_poolActive[i]);
                val = _poolActive[i];
                _poolActive.RemoveAt(i);
                break;
            }
        }

        return val;
    }
}
