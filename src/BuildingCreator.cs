/*
 * Holds an inspector array of building prefabs; Start does nothing with it.
 */
using UnityEngine;

public class BuildingCreator : MonoBehaviour 
{
    #region Fields
    public GameObject[] buildings;
  
    int count = 0;
    #endregion

    #region Methods
    // Use this for initialization
    void Start () 
    {    
    }
    #endregion
}
