/*
 * Creating an instance fills the static TURN with the gray unlit shader.
 */
using UnityEngine;

public class GameShader
{


	public static Shader TURN ;

	public GameShader(){
		TURN =Shader.Find("Unlit/Gray");
	}
}
