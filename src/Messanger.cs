/// <summary>
/// Values are numbered from 0 in this order, so inserting one shifts every later value.
/// </summary>
public enum OptionButtons {
	None, EnterPassword, PickAnotherHouse, RestartMission, 
	MusicIs, SoundsAre, RadarIs, MusicTest, SoundTest
}

public enum Mentats {
	Cyrill, Ordos, Harkonnen
}
