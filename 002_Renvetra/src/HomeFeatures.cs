/*
 * Holds the list of featured entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeFeatures
{
    public List<Featured> List;
}
