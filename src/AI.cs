/*
 * Binds an Enemy to the building-selection logic inherited from BaseAI.
 */
using UnityEngine;

public class AI  : BaseAI {
	public AI (Enemy enemy) {
		this.enemy = enemy;
	}
}
