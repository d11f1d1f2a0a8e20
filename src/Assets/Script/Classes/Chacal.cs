/*
 * Drives an enemy boss that checks every 0.4 seconds whether to kick a nearby enemy or throw
 * dynamite from a shared pool. The checks begin only after BeginAttack starts the coroutine. Id
 * stores the game number at Prepare, so the attack loop and any throws stop once a new game
 * begins. TakeDamage swaps the head sprite to match the personality and defeats the boss on the
 * second hit.
 */
using System.Collections;
using UnityEngine;

public class Chacal : Actor {
	public DynamitePool	 Pool;
	public Transform	 DynamiteTr;
	public SpriteRenderer Head;
	public Sprite[]		 HeadNormal;
	public Sprite[]		 HeadDamaged;

	public SpriteRenderer Briefcase;
	SpriteRenderer	Weapon;
	int				Id;
	int				Damaged;
	bool			Kick;
	int				Personality;

	public override void Prepare(Transform tr, float x, float y, float z) {
		Id	   = Actor.Game.GameId;
		Damaged = 0;
		Kick	= false;

		base.Prepare(tr, x, y, z);
		Speed  = -1;
	}

	public void SetPersonality(int p, bool b) {
		Head.sprite   = HeadNormal[p];
		Personality   = p;
		Briefcase.enabled = b;
	}

	public void BeginAttack() {
		StartCoroutine(Attack());
	}

	public void TakeDamage() {
		// The counter keeps rising on later hits, but only the first two hits play a sound and
		// change the sprite. The second hit also rewards the player and stops the actor.
		if (++Damaged > 2) {
			return;
		}

		Sound[0].Play();
		Head.sprite = HeadDamaged[Personality];

		if (Damaged == 2) {
			Anim.SetTrigger("Crash");					// play explosion animation
			gameObject.layer = 8;						// no walk on the deads
			Game.Reward(this);
			Score			 = false;					// no scoring
			Speed			 = 0;						// no speed
		} else {
			Anim.SetTrigger("Damage");					// play get damage animation
		}
	}

	public void EndDamage() {
		Head.sprite = HeadNormal[Personality];
	}

	public void EndKick() {
		Kick = false;
	}

	public bool Kicking() {
		return Kick;
	}

	public bool CanThrowDynamite() {
		return Id == Actor.Game.GameId && Damaged < 2 && Actor.Game.PlayerRunning() && Pool.IsReady(Weapon);
	}

	public void ThrowDynamite() {
		if (Id == Actor.Game.GameId && Damaged < 2) {
			Pool.Throw(DynamiteTr.position);
		} else {
			Pool.CancelThrow(Weapon);
		}
	}

	IEnumerator Attack() {
		WaitForSeconds w = new WaitForSeconds(0.4f);

		while (Game.GameId == Id && Damaged < 2) {
			// attack logic - no need to update this actor now
			if (! Kick) {
				int cnt;
				Actor[] act = Actor.Game.PlayingActors(out cnt);
				float   x   = RightBorder();
				bool	td  = true;
				int		knt = 0;

				for (int i = 0; i < cnt; i++) {
					if (act[i] != this && act[i].Type == ActorType.Enemy) {
						// Kicks the first other enemy with a negative Speed whose right border is
						// less than 2.6 units left of this one's, or anywhere to its right.
						if (act[i].Speed < 0 && x - act[i].RightBorder() < 2.6) {
							td   = false;
							Kick = true;
							Anim.SetTrigger("Kick");
							break;
						}
						knt++;
					}
				}

				// Dynamite is thrown only if no kick started, fewer than three other enemies were
				// counted, and CanThrowDynamite agrees.
				if (td && knt < 3 && CanThrowDynamite()) {
					Anim.SetTrigger("Throw");
				}
			}

			// At the world's end, marks world 4 complete and speeds off instead of attacking
			// again.
			if (Game.EndOfTheWorld()) {
				Game.World04Completed();
				Speed = -1.2f;
				break;
			}

			yield return w;
		}
	}

	protected override void Awake() {
		base.Awake();
		Weapon = DynamiteTr.GetComponent<SpriteRenderer>();
	}
}
