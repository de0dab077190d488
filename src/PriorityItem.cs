/// <summary>
/// Pairs a build priority with a unit name for AIData's sorting.
/// </summary>
public class PriorityItem {
	public int priority;
	public string item;
	public PriorityItem(int priority, string item) {
		this.priority = priority;
		this.item = item;
	}
}
