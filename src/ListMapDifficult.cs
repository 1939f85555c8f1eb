/*
 * Groups map indices under one difficulty. AddMap ignores duplicates and keeps SizeMap equal to
 * the list count. RandomMap picks an entry uniformly, because the upper bound of the int Range is
 * exclusive.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class ListMapDifficult {

	public int Difficult;
	public int SizeMap;
	public List<int> indexMap = new List<int>();

	public void AddMap(int index) {
		if (!indexMap.Contains(index))
			indexMap.Add(index);
		SizeMap = indexMap.Count;
	}

	public int RandomMap() {
		return indexMap[UnityEngine.Random.Range(0, indexMap.Count)];
	}

}
