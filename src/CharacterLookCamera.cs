using UnityEngine;

/// <summary>
/// Turns this object toward the main camera every frame.
/// </summary>
public class CharacterLookCamera : MonoBehaviour 
{

	void Start() 
	{
	
	}
	
	// Update is called once per frame
	void Update() {

		transform.LookAt(Camera.main.transform.position);
	}
}
