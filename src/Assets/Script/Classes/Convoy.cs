/*
 * Carries up to two different random enemies from EnemyList as children placed near its right
 * edge.
 */
using UnityEngine;

public class Convoy : Actor {
	public GameObject[] EnemyList;

	public override void Prepare(Transform tr, float x, float y, float z) {
		base.Prepare(tr, x, y, z);

		GameObject obj1 = Actor.Game.RandomActor(EnemyList);
		if (obj1 == null) {
			return;
		}

		GameObject obj2 = Actor.Game.RandomActor(EnemyList);
		Actor act1 = obj1.GetComponent<Actor>();
		Vector3 orig = Trans.position;

		if (obj2 == null || obj2 == obj1) {
			// Random.Range with int arguments excludes the maximum, so a lone enemy sits 1 to 14
			// units left of flush. A pair uses 9 to 14 and 1 to 5 units.
			act1.Prepare(Trans, orig.x + Right - act1.Right - Random.Range(1, 15), orig.y + Top, 0);
			Child = new Actor[1];
			Child[0] = act1;
		} else {
			Actor act2 = obj2.GetComponent<Actor>();
			act1.Prepare(Trans, orig.x + Right - act1.Right - Random.Range(9, 15), orig.y + Top, 0);
			act2.Prepare(Trans, orig.x + Right - act2.Right - Random.Range(1, 6), orig.y + Top, 0);
			Child = new Actor[2];
			Child[0] = act1;
			Child[1] = act2;
		}
	}

	public void EndCrash() {
		// A Speed of 100 makes Scroll move it 101 times the scroll step.
		Speed = 100;
	}
}
