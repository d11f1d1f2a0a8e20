/*
 * Runs a truck boss that carries two gunmen and the Chacal actor. After Prepare, its coroutine
 * waits until Scroll marks the truck fully visible, then every 1.95 seconds lets the shooter or
 * the thrower attack while the game number stays the same. Each TakeDamage plays a sound. The
 * fifth hit disables the colliders, crashes the crew, spawns Chacal beside the truck with a random
 * personality and rewards the player. Pause, Resume and Restart are passed on to the crew and to
 * Chacal.
 */
using System.Collections;
using UnityEngine;

public class ChacalTruck : Actor {
	const int Endurance = 5;

	public Transform Guarro1Tr;
	public Transform Guarro2Tr;
	public Transform Chacal;

	Guarro1 Shooter;
	Guarro2 Thrower;
	int		Damaged;
	Chacal	ChacalAct;

	public void TakeDamage() {
		Damaged++;

		Sound[1].Play();

		if (Damaged == Endurance) {
			Game.EnableCollider(Colliders, false);
			Anim.SetTrigger("Crash");					// play explosion animation

			Shooter.Crash();
			Thrower.Crash();

			Score	   = false;
			Speed	   = 0;
			MaxVolume  = false;

			// Spawns Chacal at the truck's x, offset by Chacal's Left distance.
			Game.SpawnEnemyRaw(Chacal.gameObject, Trans.position.x + ChacalAct.Left, -Game.yBorder + 0.76f);
			bool bt;
			int personality = Game.ChacalPersonality(out bt);
			ChacalAct.SetPersonality(personality, bt);
			Game.Reward(this);

			Chacal.GetComponent<Animator>().SetTrigger("Run");
		} else {
			Anim.SetTrigger("Explode");					// play get damage animation
			Shooter.Explode();
			Thrower.Explode();
		}
	}

	public void End() {
		ChacalAct.BeginAttack();
	}

	public bool Destroyed() {
		return Damaged >= Endurance;
	}

	public override void Prepare(Transform tr, float x, float y, float z) {
		base.Prepare(tr, x, y, z);

		Speed	   = 0;
		Damaged	   = 0;
		MaxVolume  = true;
		// Chacal is moved back to its spawn point on every Prepare.
		Chacal.position = ChacalAct.Origin;
		Thrower.Prepare(Actor.Game, this);
		Shooter.Prepare(Actor.Game, this);

		StartCoroutine(Attack());
	}

	public override void Pause(bool stop) {
		base.Pause(stop);
		Thrower.Pause();
		Shooter.Pause();
		ChacalAct.Pause(stop);
	}

	public override void Resume(bool mu) {
		base.Resume(mu);
		Thrower.Resume();
		Shooter.Resume();
		ChacalAct.Resume(mu);
	}

	public override void Restart() {
		Shooter.Restart();
		Thrower.Restart();
		base.Restart();			// at the end since remakes sound
		// base.Restart starts Actor's own RestartEnd. This separate coroutine finishes the crew's
		// restart two frames later.
		StartCoroutine(RestartEnd());
	}

	protected override void Awake() {
		Shooter    = Guarro1Tr.GetComponent<Guarro1>();
		Thrower    = Guarro2Tr.GetComponent<Guarro2>();
		ChacalAct  = Chacal.GetComponent<Chacal>();
		base.Awake();
	}

	protected override void OnTriggerEnter2D(Collider2D co) {
		if (co.tag == "Player") {
			base.OnTriggerEnter2D(co);						// will stub SubCrash - change speed to 0 - unscore subactors
		}
	}

	IEnumerator Attack() {
		WaitForSeconds w = new WaitForSeconds(1.95f);
		int id = Actor.Game.GameId;

		while (Game.GameId == id) {
			if (FullyVisible) {
				Speed = -1;
				break;
			}

			yield return null;
		}

		while (Game.GameId == id && Damaged < Endurance) {
			if (!Paused) {
				// A coin flip picks the shooter or the thrower. If the chosen one cannot act, that
				// turn is skipped.
				if (Random.Range(0, 2) == 0) {
					if (Shooter.CanShoot()) {
						Shooter.PrepareToShoot();
					}
				} else if (Thrower.CanThrow()) {
					Thrower.PrepareToThrow();
				}

				if (Game.EndOfTheWorld()) {
					Game.World04Completed();
					Speed = -1.2f;
					break;
				}
			}
			yield return w;
		}
	}

	IEnumerator RestartEnd() {
		yield return null;
		yield return null;					// waits animator initialization

		Thrower.RestartEnd();
		Shooter.RestartEnd();
	}
}
