/*
 * Prepares itself together with a gift or coin child, placed at one of several preset offsets
 * chosen at random.
 */
using UnityEngine;

public class Challenger : Actor {
	public Actor Gift;
	public Actor Coin;
	public float[] xAdjust;
	public float[] yAdjust;
	public Transform Anchore;

	int Challenges;

	public override void Prepare(Transform tr, float x, float y, float z) {
		base.Prepare(tr, x, y, z);

		int chg = Random.Range(0, Challenges);
		bool sp = Actor.Game.CanSpawnSurprise();
		Actor ch;
		if (sp) {
			ch = Gift;
		} else {
			ch = Coin;
		}

		// The child is reused only after its previous restart tagged it Respawn. Otherwise no
		// child is attached this time.
		if (ch.tag == "Respawn") {
			Vector3 nx = Trans.position;
			ch.Prepare(Anchore, nx.x + Right + xAdjust[chg], nx.y - Bottom + yAdjust[chg], 0);
			Child = new Actor[1];
			Child[0] = ch;

			if (sp) {
				Actor.Game.SurpriseSpawned();
			}
		}
	}

	protected override void Awake() {
		base.Awake();
		Challenges = xAdjust.Length;
		if (Anchore == null) {
			Anchore = Trans;
		}
	}
}
