/*
 * Moves a menu cursor among evenly spaced Y positions and, on a confirm key, asks MainMenu to
 * press the button at the cursor's index, playing menu sounds through SoundMainMenu.
 */
using UnityEngine;

public class Arrow : MonoBehaviour
{
	public static Arrow instance;

	public Transform tr_trans;
	public int index;
	public int maxIndex = 3;
	public float increment = -.5f;

	private float startPosY;
	private float[] positionsY;

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		startPosY = tr_trans.position.y;
		// Builds maxIndex slots stepping by increment from the starting Y, e.g. start 2, increment
		// -0.5, maxIndex 3 gives 2, 1.5, 1; MoveToPosition and Update read this array, so they
		// need Start to have run.
		positionsY = new float[maxIndex];
		for(int i = 0; i < positionsY.Length; i++)
		{
			positionsY[i] = startPosY;
			startPosY += increment;
		}
	}

	public void MoveToPosition(int position)
	{
		if(position > positionsY.Length - 1)
		{
			Debug.LogWarning("[MoveToPosition] index is out of bounds: " + position);
		}
		// The input is clamped after the warning, so 7 lands on the last slot, and -1 lands on
		// slot 0 without any warning.
		position = Mathf.Clamp(position, 0, positionsY.Length - 1);
		index = position;
		tr_trans.position = new Vector3(tr_trans.position.x, positionsY[position], tr_trans.position.z);
	}

	private void Update()
	{
		if(Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
		{
			SoundMainMenu.instance.PlayMenuSelect();
			index -= 1;
			index = Mathf.Clamp(index, 0, maxIndex - 1);
			tr_trans.position = new Vector3(tr_trans.position.x, positionsY[index], tr_trans.position.z);
		}
		else if(Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
		{
			SoundMainMenu.instance.PlayMenuSelect();
			index += 1;
			index = Mathf.Clamp(index, 0, maxIndex - 1);
			tr_trans.position = new Vector3(tr_trans.position.x, positionsY[index], tr_trans.position.z);
		}
		else if(Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.E))
		{
			MainMenu.instance.PushButtonByIndex(index);
		}

		if(Input.GetKeyDown(KeyCode.R))
		{
			SoundMainMenu.instance.PlayRandomInvalidSelect();
		}
	}
}
