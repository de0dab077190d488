/*
 * Works out the repair cost of a damaged building and hands it to a CreditsChanger.
 */
using UnityEngine;

public class BaseBuildings
{
    #region Fields
    #endregion

    public BaseBuildings()
    {

    }

    #region Methods
    public void Fix(IActionObject building, CreditsChanger creditsChanger) 
    {
        int maxHealth = ActionObjectInformation.GetHealth(TagParser.GetObjectName(building.GetTag()));

        if (building.GetHealth() >= maxHealth)
        {
            return;
        }

        // Roughly 0.45 credits per missing health point, truncated to int; nothing is charged at
        // or above maximum health.
        int costToFix = (int) ((maxHealth - building.GetHealth())* Buildings.FIXING_PERSENT);

        creditsChanger.Fix(costToFix);
    }
    #endregion
}
