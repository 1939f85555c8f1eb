/*
 * Keeps inactive instances of one prefab under a layer parent so they can be reused. The
 * constructor fills the pool, Get hands out an active instance, and Add takes one back and
 * deactivates it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPool
{
	public List<Transform> pool = new List<Transform>();

	GameObject _prefab;

	Transform _layerParent;

	int _maxPool;

	/// <summary>
	/// Creates size instances up front, and each one is parked inactive through Add.
	/// </summary>
	public ObjectPool(GameObject _prefabArg, Transform _layerParentArg, int size)
	{
		_prefab = _prefabArg;
		_layerParent = _layerParentArg;

		for(int i = 0; i < size; i++)
		{
			createChild();
		}
	}

	Transform createChild()
	{
		Transform child = GameObject.Instantiate(_prefab).transform;
		child.SetParent(_layerParent);
		child.localScale=Vector3.one;
		child.localPosition = Vector3.zero;
		Add(child);
		return child;
	}

	public void Add(Transform ob)
	{
		if(pool == null)
		{
			pool = new List<Transform>();
		}

		pool.Add(ob);
		ob.SetParent(_layerParent);
		ob.gameObject.SetActive(false);
	}

	public Transform Get()
	{
		Transform result;
		// When the pool is empty, a new child is created. It joins the list through Add and is
		// removed again at once, so the caller still gets a fresh active instance.
		if(pool.Count <= 0)
		{
			result = createChild();
			result.gameObject.SetActive(true);
			pool.Remove(result);
			return result;
		}

		result = pool[0];
		result.gameObject.SetActive(true);
		pool.Remove(result);
		return result;
	}

	public void Clear()
	{
		// This only empties the list; the GameObjects it held are not destroyed.
		pool.Clear();
	}
}
