/*
 * Component with no behaviour; both of its lifecycle methods are empty.
 */
using UnityEngine;

public class MusicMentat : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
	}
}
