using UnityEngine;

/// <summary>
/// Removes itself when Backspace is pressed or exactly seven fingers touch the screen.
/// </summary>
public class PathPointGO : MonoBehaviour {
	
	void Start () 
	{
	}
	
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Backspace) || Input.touchCount == 7)
		{
			Destroy(gameObject);
		}
	}
}
