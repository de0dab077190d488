using UnityEngine;
using System.Collections.Generic;

public static class EnemyUnitOrderMaker
{
	/// <summary>
	/// Shared scratch list, cleared on every call to avoid allocations; its contents are only valid
	/// during GetRandomUnitName.
	/// </summary>
	private static List<string> unitResults = new List<string>();

	public static List<string> GetOrderForAttack(BaseLevel levelInforation, int credits, List<UnitChance> vehicles, List<UnitChance> troopers)
	{
		float diversityOfAttack = levelInforation.changeProbabilityOfVehicleAmount;

		// For 100% diversity we will have amount equals amountOfUnitsToAttack
		// This Algorithm works base on number of building, but we still have this amount of units and credit limitations.
		// Algorithm works in three directions:
		//	1. Changing an amount of units to assault: diversityOfAttack shows how probable will be this event
		//	2. Makes units according to an units chances (in one level could be more vehicles, in another troopers)
		//	3. Selects units according to credits we have now.

		int vehiclesAmount = levelInforation.amountOfVehiclesForEnemy;

		// diversityOfAttack is a percentage; with that probability the wave has one vehicle fewer.
		if(diversityOfAttack > 0 && (Random.value * 100) <= diversityOfAttack && vehiclesAmount > 0)
		{
			vehiclesAmount--;
		}

		// Troopers fill the rest of the wave: 6 attackers with 2 vehicles gives 4 troopers. Abs
		// keeps it non-negative, so 2 attackers with 3 vehicles gives 1.
		int total = Mathf.Abs (levelInforation.amountOfUnitsToAttack - vehiclesAmount);

        int totalCredits = 0;
		List<string> result = new List<string>();

		for(int i = 0; i < total; i++)
		{
			string unit = GetRandomUnitName(troopers);
			int price = ActionObjectInformation.GetPrice (unit);

			// The running total is shared by both loops; once troopers exceed the budget the total
			// stays over it, so no vehicles are added either.
			totalCredits += price;

			if(totalCredits <= credits)
			{
				result.Add (unit);
			}
			else
			{
				break;
			}
		}

		for(int i = 0; i < vehiclesAmount; i++)
		{
			string unit = GetRandomUnitName(vehicles);
			int price = ActionObjectInformation.GetPrice (unit);

			totalCredits += price;

			if(totalCredits <= credits)
			{
				result.Add (unit);
			}
			else
			{
				break;
			}
		}


		return result;
	}

	public static string GetRandomUnitName(List<UnitChance> units)
	{
		// Random.value includes 1, so chance ranges from 0 to 100. Unit ranges are inclusive at
		// both ends, and overlapping ranges are all collected, with one then picked uniformly.
		int chance = (int)(Random.value * 100);

		unitResults.Clear ();

		for(int i = 0; i < units.Count; i++)
		{
			if(chance >= units[i].chanceMin && chance <= units[i].chanceMax)
			{
				unitResults.Add(units[i].unit);
			}
		}

		// With no match, the error is logged and the index below then throws, because
		// Random.Range(0, 0) returns 0.
		if (unitResults.Count == 0)
        {
            Debug.LogError("[EnemyUnitOrderMaker] No Random Unit In List");
		}

		return unitResults [Random.Range (0, unitResults.Count)];
	}

	/// <summary>
	/// Sum of GetCreatingTimeForUnit for all units, using the same formula.
	/// </summary>
	public static float GetTotallCreatingTimeForUnits(string[] units)
	{
		float result = 0f;

		for(int i = 0; i < units.Length; i++)
		{
			int price = ActionObjectInformation.GetPrice (units [i]);

			// A 10% discount truncated to int, then 0.05 seconds per credit: price 125 gives 113,
			// so 5.65 seconds.
			int priceToPay = price - (int)(price * 0.1f);

			result += priceToPay * CreditsChanger.WAIT_TIME_NORMAL;
		}

		return result;
	}

	public static float GetCreatingTimeForUnit(string unit)
	{
		int price = ActionObjectInformation.GetPrice (unit);
		
		int priceToPay = price - (int)(price * 0.1f);
		
		return priceToPay * CreditsChanger.WAIT_TIME_NORMAL;
	}
}
