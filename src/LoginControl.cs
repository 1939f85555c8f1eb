/*
 * MonoBehaviour whose Unity Start and Update callbacks are both empty.
 */
using UnityEngine;

public class LoginControl : MonoBehaviour
{
    void Start() {
		
	}
	
	
	void Update() {
		
	}
}
