using UnityEngine;


public static class ExtensionMethods 
{
	/// <summary>
	/// Set Vector3 to unseen position
	/// </summary>
	public static Vector3 ToUnseenPosition(this Vector3 vec)
	{
		// The incoming value is ignored; every call returns the same far-off point.
		return new Vector3(9999,9999,9999);
	}

	/// <summary>
	/// Adds the child to the given parent,
	/// positions it in the center (localPosition 0 0 0)
	/// and returns the child's GameObject
	/// </summary>
	public static GameObject AddChild(this Transform parent , Transform child)
	{
		child.SetParent(parent);
		// SetParent keeps the world transform, so local scale and position are reset afterwards to
		// sit at the parent's origin at unit scale.
		child.localScale = Vector3.one ; 
		child.localPosition = Vector3.zero ;
		return child.gameObject ;
	}

	/// <summary> instantiate the prefab for you and add it into the parent ; return the instantiated instance. </summary>
	public static GameObject AddChild(this Transform parent , GameObject prefab)
	{
		var child = GameObject.Instantiate(prefab);
		return AddChild(parent, child.transform);
	}

	public static Transform AddToCurrentNode(this Transform current , Transform parent )
	{
		AddChild(parent, current);
		return current;
	}

	public static GameObject GetChildAtLast(this Transform parent)
	{
		int count = parent.childCount;
		// With no children this still requests index 0, so callers need at least one child.
		int lastChild = (count != 0) ? count - 1 : 0;
		return parent.GetChild(lastChild).gameObject;
	}

	public static T GetOrAddComponent<T>(this Component child) where T : Component 
	{
		T result = child.gameObject.GetComponent<T>();
		if (result == null)
		{
			result = child.gameObject.AddComponent<T>();
		}
		return result;
	}

	public static Vector2 GetCanvasSize(this Transform parent)
	{
		return GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta; // CanvasSize
	}

    public static void RemoveAllChildView(this GameObject gameObject) {
        foreach (Transform child in gameObject.transform) {
            // Destroy is deferred to the end of the frame, so the loop still visits every child.
            Object.Destroy(child.gameObject);
        }
    }
    public static void UpdateOffset(this RectTransform rt, Vector2 offsetMin, Vector2 offsetMax) {
        rt.offsetMin = offsetMin;
        rt.offsetMax = offsetMax;
    }
}
