/*
 * An empty MonoBehaviour whose constructor, Start and Update do nothing.
 */
using UnityEngine;

public class GameTemplateView : MonoBehaviour
{
    public GameTemplateView()
    {
    }
	
	private void Start()
	{
		
	}

	private void Update()
    {
    }


}
