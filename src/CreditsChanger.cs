using UnityEngine;
using System.Collections;

public class CreditsChanger : MonoBehaviour {
	public const float WAIT_TIME_NORMAL = 0.05f, WAIT_TIME_LONGER = 0.3f;
	string playerOrEnemyName;
	int tickCount;
	
	// is increment for decrement is -1
	int increment;
	ICredits creditsController;
	public bool isFixing;
	// how much was counted before 90%, so the credits can be given back
	public int savedCount;
    public bool IsCounting;
    public bool IsMoneyBack;
	IActionObject building;

	void Start(){
		building = gameObject.GetComponent<IActionObject>();
		SetData(building);
	}

	void SetData(IActionObject building){
        playerOrEnemyName = TagParser.GetFractionAndNumber(building.GetTag());
		creditsController = World.world.GetCreditsController(playerOrEnemyName);
	}
	/// <summary>
	/// Moves credits one per tick: tickCount ticks at 0.05 s, then 0.3 s for the last 10%.
	/// Construction progress, repair health or a refund are driven by the same loop.
	/// </summary>
	IEnumerator ChangeCreditsEn(){
		WaitForSeconds waitTimeNormal = new WaitForSeconds(WAIT_TIME_NORMAL);
		WaitForSeconds waitTimeLonger = new WaitForSeconds(WAIT_TIME_LONGER);
		int count = 0;
		int progress100 = tickCount;
		// With tickCount 200, the 90% mark is tick 180.
		int tick90Percents = progress100 - (int)(tickCount * 0.1f);
		int health100 = ActionObjectInformation.GetHealth(TagParser.GetObjectName(building.GetTag()));
		int curHealth = building.GetHealth();
		// Integer division runs before the float conversion, so 150 missing health over 200 ticks
		// gives 0 per tick; the full health is set at the end anyway (also for a count of 0 ticks).
		float healthPerCredit = tickCount > 0 ? (health100 - curHealth) / tickCount : 0;
		while(true){
			// Spending pauses for 5 s whenever credits are at zero, but refunds always go through.
			if(creditsController.GetCredits() > 0 || increment > 0){
				creditsController.SetCredits(creditsController.GetCredits() + increment);
				// if everything is done with no refunds then change progress
				if(!IsMoneyBack && !isFixing){
					int progressPersent = Mathf.FloorToInt((float)count / (float)progress100 * 100f);
					building.GetBuilding().SetProgress(progressPersent);
				}else{
					if(isFixing){
						int health = building.GetHealth();
						building.SetHealth(health + Mathf.RoundToInt(healthPerCredit));
					}
				}
				count++;
                
                // Past 90%, construction is treated as committed and nothing would be returned on
                // cancel.
                if (count >= tick90Percents && !isFixing && !IsMoneyBack)
                {
                    savedCount = 0;
                }
                else
                {
					// During a refund it is what is still owed, so a new purchase pays back only that.
					savedCount = IsMoneyBack ? tickCount - count : count;
				}
			}else{
				yield return new WaitForSeconds(5f);
			}

			// Finishing resets every flag and the progress; a finished fix owes no refund. Only the
			// Center keeps savedCount, so cancelling its placement can still refund.
			if(count >= tickCount){
				if(isFixing){
					building.SetHealth(health100);
					savedCount = 0;
				}else{
					if(IsMoneyBack){
						savedCount = 0;
					}
				}
				isFixing = false;
                IsCounting = false;
				IsMoneyBack = false;
				building.GetBuilding().SetProgress(0);
				// for case of buildings like Refinery, Barrack and others
				// because they are made of 0
				// live Center...
				if(!building.GetTag().Contains("Center")){
                    savedCount = 0;
				}
				yield break;
			}else if(count == tick90Percents && !isFixing && !IsMoneyBack){
				building.GetBuilding().OnCreditsCountingOver();
			}
			if(count < tick90Percents){
				yield return waitTimeNormal;
			}else{
				yield return waitTimeLonger;
			}
		}
	}

	public void OnItemPlaced(){
		isFixing = false;
        IsCounting = false;
        savedCount = 0;
		Debug.Log("OnCountingOver or OnItemPlaced savedCount: " + savedCount);
	}

	public bool IsDoingTask(){
		return IsCounting || isFixing;
	}

	public void Fix(int value){
		if(!isFixing){
			isFixing = true;
			building.GetBuilding().SetProgress(0);
			Down(value);
		}
	}

	/// <summary>
	/// A string-named restart stops any running count first, so only one count runs per object.
	/// </summary>
	public void Up(int value){
        IsCounting = true;
		tickCount = value;
		increment = 1;
		StopCoroutine("ChangeCreditsEn");
		StartCoroutine("ChangeCreditsEn");
	}

	public void Down(int value){
        IsCounting = true;
		tickCount = value;
		increment = -1;
		StopCoroutine("ChangeCreditsEn");
        
		// Before a new purchase, any credits left from an earlier run are paid back first.
		if(savedCount != 0){
			Debug.Log("savedCount: " + savedCount);
			int credits = creditsController.GetCredits();
			creditsController.SetCredits(credits + savedCount);
		}
		// no more save counts
		if(IsMoneyBack){
			IsMoneyBack = false;
		}
		StartCoroutine("ChangeCreditsEn");
	}

	public void Stop(){
		if(isFixing){
            isFixing = false;
            IsCounting = false;
			savedCount = 0;
			StopCoroutine("ChangeCreditsEn");
		}else{
            IsCounting = false;
			isFixing = false;
			StopCoroutine("ChangeCreditsEn");
			building.GetBuilding().SetProgress(0);
			if(savedCount != 0){
				// Cancelling an unfinished build runs the count upward for savedCount ticks,
				// giving the spent credits back at the same pace.
				IsMoneyBack = true;
				Up(savedCount);
			}
		}
	}
}
