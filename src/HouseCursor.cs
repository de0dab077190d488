/*
 * Moves the house-selection cursor between three slots, driven by arrow or A/D keys or by calls
 * from the house buttons, and slides it each frame toward a target x. On arrival it reports its
 * slot's house name to SelectYourHouse. The confirm keys pick the current house only while the
 * cursor is at rest.
 */
using UnityEngine;

public class HouseCursor : MonoBehaviour {
	
	public static HouseCursor instance;
	public Transform tr_trans;
	public int currentPosition;
	public bool isMoving;
	
	Vector3 startPosition;
	Vector3 toPosition;
	float xIncrement = 3;
	
	string[] positionToHouse = new string[] { "Atreides", "Ordos", "Harkonnen" };
	
	void Awake()
	{
		instance = this;
	}
	
	void Start () {
		
		startPosition = tr_trans.position;
	}
	
	public int GetPosition()
	{
		return currentPosition;
	}
	
	public void MoveRight() 
	{
		SoundMainMenu.instance.PlayMenuSelect();
		
		MoveTo(++currentPosition);						
	}
	
	public void MoveLeft() 
	{
		SoundMainMenu.instance.PlayMenuSelect();
		
		MoveTo(--currentPosition);						
	}
	
	public void MoveTo(int position)
	{
		// The clamp keeps the index in 0..2, so MoveRight at slot 2 computes 3 and stores 2,
		// leaving the cursor in place.
		currentPosition = Mathf.Clamp(position, 0, 2);
		
		// Slots are 3 units apart from the start x, so slot 2 targets startPosition.x + 6.
		float position3Increment = (currentPosition) * xIncrement;
		
		toPosition = new Vector3(startPosition.x + position3Increment, tr_trans.position.y, tr_trans.position.z);
		isMoving = true;
	}
	
	void CursorMoved()
	{
		isMoving = false;
		SelectYourHouse.instance.CursorMoved(positionToHouse[currentPosition]); 
	}
	
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
		{
			MoveRight();
		}
		else
		if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			MoveLeft();
		}
		else
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E))
		{
			if (!isMoving)
			{
				SelectYourHouse.instance.OnHouseButtonDuobleCliked(positionToHouse[currentPosition]);
			}
		}
		
		if (isMoving)
		{
			tr_trans.position = Vector3.MoveTowards(tr_trans.position, toPosition, Time.deltaTime * 7);
			
			// Exact equality works here because MoveTowards returns the target itself once it is
			// within one step.
			if (tr_trans.position == toPosition) CursorMoved();
		}
	}
}
