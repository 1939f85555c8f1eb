/*
 * On Awake, sets this object's MeshRenderer sortingOrder to -100. It then draws before renderers
 * with a higher order in the same layer. A MeshRenderer is required.
 */
using UnityEngine;
using PathologicalGames;

public class SortRenderer : MonoBehaviour {

    private void Awake()
    {
        initComponent();
        registerAction();
    }

    private void initComponent()
    {
        GetComponent<MeshRenderer>().sortingOrder = -100;
    }

    private void registerAction()
    {

    }

    private void OnDestroy()
    {
    }

    public void CreateView()
    {

    }

    private void testView()
    {

    }
}
