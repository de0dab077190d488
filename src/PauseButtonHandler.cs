/*
 * On a pause button click, clears map selection and then opens the options screen.
 */
using UnityEngine;

public class PauseButtonHandler : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

    private void OnButtonCliked()
    {
        World.world.DeselectMapItems();
        Options.instance.Open();
    }
   
}
