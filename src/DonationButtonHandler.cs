/*
 * Forwards a click to the shared Donations instance with this button's configured itemID.
 */
using UnityEngine;

public class DonationButtonHandler : MonoBehaviour
{
	public string itemID;
	void Start ()
	{
	
	}

	private void OnDonationButtonClick()
	{
		Donations.instance.OnDonationButtonClick(itemID);
	}
}
