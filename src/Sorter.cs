using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base sorts, based on Quicksort
/// </summary>
public static class Sorter
{
    /// <summary>
    /// Sorts the list in ascending order between two indices.
    /// </summary>
    /// <param name="list">List.</param>
    /// <param name="l">The left index.</param>
    /// <param name="r">The right index.</param>
    public static void QuickSort(List<int> list, int l, int r)
    {
        // The pivot is picked at random from the inclusive range l..r. Callers pass r as the last
        // index, e.g. Count - 1.
        int key = list[Random.Range(l, r + 1)];
        int i = l, j = r;

        while (i <= j)
        {
            while (list[i] < key)
                i++;
            while (list[j] > key)
                j--;

            // Equal elements still move both indices, so every pass makes progress.
            if (i <= j)
            {
                if (i < j)
                {
                    var temp = list[i];
                    list[i] = list[j];
                    list[j] = temp;
                }

                i++;
                j--;
            }
        }
        // Only ranges with at least two elements are sorted further.
        if (l < j)
            QuickSort(list, l, j);

        if (r > i)
            QuickSort(list, i, r);
    }
}
