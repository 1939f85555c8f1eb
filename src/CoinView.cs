/*
 * Starts each child coin's Animator at a random offset when the scene begins, so the coins do not
 * animate in step.
 */
using UnityEngine;

public class CoinView : MonoBehaviour {
	private void Awake()
	{
		initComponent();
		registerAction();
	}

    private void Start()
    {
		startPlayCoin();
    }
	private void initComponent()
	{
        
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

    private void startPlayCoin()
    {
        foreach (Transform o in transform)
        {
            // Each child must have an Animator; the normalized start time is drawn from 0 to 0.3.
            o.GetComponent<Animator>().Play(0, 0, Random.Range(0.0f, 0.3f));
        }
    }

	void testView()
	{
		
	}
}
