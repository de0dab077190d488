/*
 * Donation screen that swaps places with the main menu, clears its message whenever it is enabled,
 * and passes purchase requests to the store by item ID.
 */
using UnityEngine;

public class Donations : MonoBehaviour
{
	public static Donations instance;
	public GameObject go_donations;
	public tk2dTextMesh tm_message;
	void Awake()
	{
		instance = this;
	}

	void Start ()
	{
	
	}

	void OnEnable()
	{
		// Clearing on enable drops any message left over from a previous visit.
		tm_message.text = string.Empty;
		tm_message.Commit();
	}

	public void Show()
	{
		MainMenu.instance.Close();
		go_donations.SetActive(true);
	}

	public void Hide()
	{
		MainMenu.instance.Open();
		go_donations.SetActive(false);
	}

	private void OnBackButtonClick()
	{
		Hide();
	}

	public void ShowMessage(string text)
	{
		tm_message.text = text;
		tm_message.Commit();
	}

	public void OnDonationButtonClick(string itemID)
	{
		IAPStore.instance.BuyItem(itemID);
	}
}
