/*
 * Builds a grid of ground tiles for a fixed level. Awake publishes the instance through the static
 * world field and creates the map format helper. Start then loads the level's ground bytes and
 * instantiates one tile per byte, row by row, centred on the origin. GetGroundIDAt and
 * GetGroundItem let other code read a byte and turn it into a map item name.
 */
using UnityEngine;

public class World_DEPRECATED : MonoBehaviour {
	public const float HALF_UNIT = 0.5f;
	public static World_DEPRECATED world;

	public static class Fractions {
		public const string ATREIDES = "Atreides";
		public const string HARKONNEN = "Harkonnen";
		public const string ORDOS = "Ordos";
	}
	public GameObject go_groundItem;
	public Transform tr_groundParent;

	public int Width { get; private set; }
	public int Height { get; private set; }

	DuneMapFormat duneMapFormat;
	byte[] map;

	void Awake() {
		// This is set in Awake so other objects can use it from their own Start. A second instance
		// would overwrite it.
		world = this;
		duneMapFormat = new DuneMapFormat();
    }

	void Start () {
		string m_CurrentLevel = "Atreides Level 9";
		// The name is written before it is read back, so the "NO LEVEL" default is never used
		// here.
		PlayerPrefs.SetString("Load Level", m_CurrentLevel);
		BaseLevel defaultLevel =  LevelFactory.GetLevelInformation(PlayerPrefs.GetString("Load Level", "NO LEVEL"), true);
		
		map = defaultLevel.GetGroundItems ();
		Width = defaultLevel.Width;
		Height = defaultLevel.Height;
		Debug.Log(string.Format("{0}  Width: {1} Height: {2}", defaultLevel.GetTag(), Width, Height));

		// x starts at the left edge and y at the top row. For example, Width 64 gives x = -32.
		float x = -(float)Width / 2.0f;
		float y =  (float)Height / 2.0f;


		for(int i=0; i<map.Length; i++) {
			GameObject go = Instantiate(go_groundItem, new Vector3(x++, y, 0), Quaternion.identity);
			go.transform.parent = tr_groundParent;

			// Once x reaches Width/2 (32 for Width 64), it wraps to the left edge and y drops one
			// row. This needs map.Length to equal Width*Height.
			if(x >= Width/2.0f) {
				x = -(float)Width  / 2.0f;
				y--;
			}
		}
	}

	public byte GetGroundIDAt(int index) {
		return map [index];
	}

	public string GetGroundItem(byte key) {
		return duneMapFormat.GetMapItem (key);
	}

}
