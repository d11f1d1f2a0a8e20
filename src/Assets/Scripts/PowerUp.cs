/*
 * An actor that, when DisableLifes is set, blocks life restores in the game from Prepare until
 * Restart.
 */
using UnityEngine;

public class PowerUp : Actor {
	public bool DisableLifes = false;
	public override void Prepare (Transform tr, float x, float y, float z) {
		base.Prepare (tr, x, y, z);
		if (DisableLifes)
			Game.AllowLifeRestores (false);
	}
	public override void Restart () {
		base.Restart ();
		if (DisableLifes)
			Game.AllowLifeRestores (true);
	}
}
