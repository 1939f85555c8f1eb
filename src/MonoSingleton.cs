using UnityEngine;

/// <summary>
/// Base of the scene singletons reached through Api. Api keeps the instance a subclass set in its
/// Awake; otherwise it finds the scene's instance, even on an inactive object (TutorialManager and
/// BloodUI switch themselves off in Awake), and for a concrete T with none in the scene it puts a
/// new one on a new GameObject. A destroyed instance is looked up again.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T Api
    {
        get
        {
            if (_instance == null)
            {
                // Finds derived components too, so an abstract T (ImageDownload) gets its subclass.
                _instance = Object.FindObjectOfType(typeof(T), true) as T;
                if (_instance == null)
                {
                    if (typeof(T).IsAbstract)
                    {
                        Debug.LogError("No " + typeof(T).Name + " in the scene");
                        return null;
                    }
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }
}
