/*
 * Builds one pooled GenreViewer block per genre in HomeDataManager.GenreList, then fills each
 * block with its genre name and books and repositions the table. SpawnBlock creates _blockItems on
 * first use. SetBlocks pairs blocks with genre keys in dictionary enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenreBlockViewer : MonoBehaviour
{
	private static GenreBlockViewer _instance;
	
	public UITable Table;
	public ObjectPool BlockPool;

	private List<GenreViewer> _blockItems;
	
	public static GenreBlockViewer Instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		if (_instance == null)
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
		if (_instance == this)
		{
			_instance = null;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		PopulateGenreBlock();
	}

	private void PopulateGenreBlock()
	{
		for (int i = 0; i < HomeDataManager.GenreList.Count; i++)
		{
			SpawnBlock();
		}
		
		SetBlocks();		
	}

	public void SetBlocks()
	{
		// Returns early when no block has been spawned, e.g. when the genre list is empty or no
		// pooled object has a GenreViewer.
		if (_blockItems == null)
			return;
		
		int i = 0;
		foreach (string key in HomeDataManager.GenreList.Keys)
		{
			// Genres beyond the spawned block count are skipped; e.g. 5 genres with 4 blocks
			// leaves the fifth genre unshown.
			if (i < _blockItems.Count)
			{
				_blockItems[i].SetName(HomeDataManager.GenreList[key]);
				_blockItems[i].PopulateGenre(key);
				i++;
			}
		}
		
		Table.Reposition();
	}
	
	public void SpawnBlock()
	{
		GameObject obj = BlockPool.GetPooledObject();
		GenreViewer item = obj.GetComponent<GenreViewer>();
		
		if (item != null)
		{
			item.gameObject.SetActive(true);
			if (_blockItems == null)
			{
				_blockItems = new List<GenreViewer>();
			}
			_blockItems.Add(item);
		}
		else
		{
			Debug.Log("NULL");
		}
	}
}
