/*
 * Pairs a building name with its world position as a plain data record.
 */
using UnityEngine;

public class DestroyedBuilding 
{
    #region Fields
    public string building;
    public Vector2 position;

    #endregion

    public DestroyedBuilding(string building, Vector2 position)
    {
        this.building = building;
        this.position = position;
    }
}
