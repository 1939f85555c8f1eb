/*
 * Reads the background prefab's rendered size and spawns three copies of it when the object wakes.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundView : MonoBehaviour
{
    public GameObject prefabBackground;
    private Vector2 _sizeBackground;
    private List<GameObject> listBackground;

    private void Awake()
    {
        initComponent();
        registerAction();
    }

    private void initComponent()
    {
        // The prefab must carry a Renderer, or GetComponent returns null and reading bounds throws
        // here.
        _sizeBackground = prefabBackground.GetComponent<Renderer>().bounds.size;
        listBackground = new List<GameObject>();

        for (int i = 0; i < 3; i++)
        {
            Instantiate(prefabBackground);
        }


    }

    //========================

    private void registerAction()
    {
    }

    // unregister when Object destroy
    private void OnDestroy()
    {

    }

    public void CreateView()
    {

    }

    void testView()
    {

    }
}
