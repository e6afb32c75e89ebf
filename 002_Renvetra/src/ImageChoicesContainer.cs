/*
 * Holds the slot objects that image choice items are parented into, indexed by item index.
 */
using UnityEngine;

public class ImageChoicesContainer : MonoBehaviour 
{
	public GameObject[] Items;
}
