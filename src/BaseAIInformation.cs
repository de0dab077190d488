/*
 * Abstract base that gives AI information objects an overridable tag.
 */
using UnityEngine;

public abstract class BaseAIInformation {
	public const string TAG = "Base AI Information";

	public  virtual string GetTag() {
		return TAG;
	}
}
