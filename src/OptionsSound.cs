using UnityEngine;

/// <summary>
/// Has no behaviour yet; it only sits on the sound options object.
/// </summary>
public class OptionsSound : MonoBehaviour {
		
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
}
