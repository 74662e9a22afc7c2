/*
 * Draws integers without replacement from a bag. The bag is filled _fills times with either the
 * range from _min up to but excluding _max, or a given list, and is refilled as soon as it
 * empties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RandomBucket
{
	readonly int _min, _max, _fills;
	bool _minMax;
	private int[] _numbers;
	private List<int> _bucket = new List<int>();

    public RandomBucket(int min, int max, int fills)
	{
		_min = min;
		_max = max;
		_fills = fills;
		_minMax = true;
        FillBucket();
	}

    public RandomBucket(int fills, params int[] numbers)
    {
        _numbers = numbers;
        _fills = fills;
        _minMax = false;
        FillBucket();
    }

    public int Next
    {
        get
        {
            // Example: (0, 3, 2) holds 0, 0, 1, 1, 2 and 2, so six draws return each value twice
            // in random order before a refill. A fill that adds no values leaves the bag empty, so
            // Next needs at least one value per fill.
            var idx = UnityEngine.Random.Range(0, _bucket.Count);
            var result = _bucket[idx];
            _bucket.RemoveAt(idx);
            if(_bucket.Count == 0)
            {
                FillBucket();
            }

            return result;
        }
    }

    private void FillBucket()
    {
        for (int i = 0; i < _fills; i++)
        {
            if (_minMax)
            {
                for (int ii = _min; ii < _max; ii++)
                {
                    _bucket.Add(ii);
                }
            }
            else
            {
                _bucket.AddRange(_numbers);
            }
        }
    }
}
