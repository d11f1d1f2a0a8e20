/*
 * Controls the player character: jumps, kicks, crashes, the Drawn water sequence, recovery,
 * immortality and pausing. Calls do not set the Animator directly; they enqueue State values, and
 * LateUpdate dequeues one per frame and applies it. Crash and Drawn save Game.GameId in Id. The
 * follow-up callbacks CrashRun, EndDrawn and DrawnRecoverEnd do nothing once GameId has changed.
 * Prepare must run first to cache components.
 */
using UnityEngine;
using System.Collections;

public class Runner : MonoBehaviour {
	public const float PlayerX = -3.75f;
	public const float PlayerY = 1.26f;
	public const float PlayerLeft = 0.385f;
	public const float PlayerRight = 0.34f;
	/// <summary>
	/// 0.385 + 0.34 = 0.725.
	/// </summary>
	public const float PlayerW = PlayerLeft+PlayerRight;
	/// <summary>
	/// Radius of the ground probe circle in TouchingGround.
	/// </summary>
	public const float PlayerGround = 0.6f;
	/// <summary>
	/// Values for the Animator's Status integer, set in LateUpdate.
	/// </summary>
	private const int PlayerIdle = 0;
	private const int PlayerRun = 1;
	private const int PlayerJump = 2;
	private const int PlayerKick = 3;
	private const int PlayerRecover = 4;
	/// <summary>
	/// LateUpdate treats Same as nothing to apply.
	/// </summary>
	enum State { Same, Start, Run, Jump, Kick, Crash, CrashIm, Drawn, DrawnIm, Recover, Chacal }
	public AudioClip sJump;
	public AudioClip sKick;
	public AudioClip sCrash;
	public AudioClip sDrawn;
	public AudioClip sDown;
	public AudioClip sUp;
	/// <summary>
	/// Selects the CrashIm and DrawnIm paths, which keep the world moving after a crash.
	/// </summary>
	internal bool Immortal = false;
	AnimatorQueue<State> Queue;
	Collider2D[] Colliders;
	Transform Trans;
	Rigidbody2D Body;
	Animator Anim;
	AudioSource Sound;
	SpriteRenderer Head;
	Sprite sNormal;
	Sprite sAttack;
	bool Jumping = false;
	bool Kicking = false;
	/// <summary>
	/// Enabled is set from outside (Enable, Disable, GetChacal). Active is cleared while a crash or
	/// drown plays out. Jump and Kick need both to be true.
	/// </summary>
	bool Enabled = true;
	bool Active = true;
	bool Drawning = false;
	bool PausedPhysics;
	Game Game;
	/// <summary>
	/// GameId saved at crash or drown time and compared by the follow-up callbacks.
	/// </summary>
	int Id;

	public void Prepare (Game game) {
		// Components are cached only on the first call; later calls only reposition the runner and
		// queue Start.
		if (Game == null) {
			Colliders = GetComponentsInChildren<Collider2D> ();
			Trans = transform;
			Body = GetComponent<Rigidbody2D> ();
			Anim = GetComponent<Animator> ();
			Sound = GetComponent<AudioSource> ();
			Transform tr = Trans.Find ("Body/Head/HeadNormal");
			Head = tr.gameObject.GetComponent<SpriteRenderer> ();
			tr = Trans.Find ("Body/Head/HeadAttack");
			SpriteRenderer sr = tr.gameObject.GetComponent<SpriteRenderer> ();
			sNormal = Head.sprite;
			sAttack = sr.sprite;
			Enabled = true;
			Active = true;
			Jumping = false;
			Kicking = false;
			Drawning = false;
			Game = game;
			Queue = new AnimatorQueue<State> ();
		}
		// Stands the runner PlayerY above the bottom edge at -yBorder.
		Trans.position = new Vector3 (PlayerX,
			- Game.yBorder + PlayerY, 0.0f);
		Sound.mute = Game.Mute;
		Queue.Enqueue (State.Start);
	}
	public void Mute (bool mu) {
		Sound.mute = mu;
	}
	public void Pause () {
		Anim.speed = 0;
		Sound.mute = true;
		// Kinematic mode keeps gravity from moving the body while paused.
		Body.isKinematic = true;
	}
	public void Resume (bool mu) {
		Anim.speed = 1;
		Sound.mute = mu;
		Body.isKinematic = false;
	}
	public void Run () {
		Queue.Enqueue (State.Run);
	}
	public bool Jump () {
		// Requires ground contact and no jump or kick in progress, so jumps in mid-air are
		// refused. Returns whether the jump started.
		if (Enabled && Active && !Jumping && !Kicking && TouchingGround ()) {
			Body.velocity = new Vector2 (0, 7.2f);
			Queue.Enqueue (State.Jump);
			Jumping = true;
			Sound.clip = sJump;
			Sound.Play ();
			return true;
		}
		return false;
	}
	public bool Kick () {
		if (Enabled && Active && !Jumping && !Kicking && TouchingGround ()) {
			// A lower hop than Jump (4 against 7.2), using the same sound.
			Body.velocity = new Vector2 (0, 4f);
			Queue.Enqueue (State.Kick);
			Kicking = true;
			Sound.clip = sJump;
			Sound.Play ();
			return true;
		}
		return false;
	}
	public bool Crash (Actor a, Collider2D co, Vector3 cp) {
		// While kicking, an actor with Dies set is killed and rewarded, and false is returned. An
		// actor that does not die still crashes the runner, after showing its KickOn effect.
		if (Kicking) {
			if (a.KickOn != null)
				a.KickOn.Show (cp);
			if (a.Dies) {
				Sound.clip = sKick;
				Sound.Play ();
				a.Die ();
				Game.Reward (a);
				return false;
			}
		} else {
			if (a.CrashOn != null)
				a.CrashOn.Show (cp);
		}
		// Clearing Active blocks Jump and Kick until CrashRun sets it again.
		Active = false;
		Jumping = false;
		Kicking = false;
		Id = Game.GameId;
		Sound.clip = sCrash;
		Sound.Play ();
		a.Crash ();
		// An immortal runner keeps its speed and velocity; a mortal one stops the run and zeroes
		// its velocity.
		if (Immortal) {
			Queue.Enqueue (State.CrashIm);
		} else {
			Game.SetRunnerSpeed (RunSpeed.Stop);
			Queue.Enqueue (State.Crash);
			Body.velocity = new Vector2 (0, 0);
		}
		Game.Crash (true, Immortal);
		return true;
	}
	public void CrashRun () {
		// Ignored if GameId has changed since the crash.
		if (Id == Game.GameId) {
			Game.RecoverFromCrash ();
			Game.SetRunnerSpeed (RunSpeed.Run);
			Queue.Enqueue (State.Run);
			Active = true;
		}
	}
	public void Drawn () {
		// Ignores further water contacts while the runner is already drowning.
		if (Drawning)
			return;
		Active = false;
		Jumping = false;
		Kicking = false;
		Drawning = true;
		Id = Game.GameId;
		Sound.clip = sDrawn;
		Sound.Play ();
		Body.velocity = new Vector2 (0, 0);
		if (Immortal) {
			Queue.Enqueue (State.DrawnIm);
		} else {
			Queue.Enqueue (State.Drawn);
		}
		Game.SetRunnerSpeed (RunSpeed.Stop);
		Game.Crash (true, Immortal);
		// Turns off colliders and gravity so the body stays still until DrawnRecover places it.
		EnablePhysics (false);
	}
	public void EndDrawn () {
		// Runs Game.FindClosestEnemy as a coroutine on this object, passing the saved id.
		if (Id == Game.GameId)
			StartCoroutine (Game.FindClosestEnemy (Id));
	}
	/// <summary>
	/// Moves the runner to height y and queues Recover. Physics stays off until DrawnRecoverEnd.
	/// </summary>
	public void DrawnRecover (float y) {
		Game.RecoverFromCrash ();
		Queue.Enqueue (State.Recover);
		Trans.position = new Vector3 (PlayerX, y, 0.0f);
	}
	public void DrawnRecoverEnd () {
		if (Id == Game.GameId) {
			EnablePhysics (true);
			Queue.Enqueue (State.Run);
			Game.SetRunnerSpeed (RunSpeed.Run);
			Drawning = false;
			Active = true;
		}
	}
	public void Enable () {
		Enabled = true;
	}
	public void Disable () {
		Enabled = false;
	}
	public void PlaceAt (float y) {
		Trans.position = new Vector3 (PlayerX, y, 0.0f);
	}
	public void EnablePhysics (bool sw) {
		Game.EnableCollider (Colliders, sw);
		if (sw) {
			Body.gravityScale = 1;
		} else {
			Body.gravityScale = 0;
		}
	}
	public void AscendSound () {
		if (Game.Mute)
			return;
		Sound.clip = sUp;
		Sound.Play ();
	}
	public void DescendSound () {
		if (Game.Mute)
			return;
		Sound.clip = sDown;
		Sound.Play ();
	}
	public void MakeImmortal (int s) {
		Immortal = true;
		Head.sprite = sAttack;
		// Restarts the timer on a new pickup. This also stops every other coroutine on this
		// object, including a pending FindClosestEnemy.
		StopAllCoroutines ();
		StartCoroutine (ImmortalityEnd (s));
	}
	IEnumerator ImmortalityEnd (int s) {
		int id = Game.GameId;
		// Steady immortality lasts s - 3 seconds, then six 0.5 s blink steps fill the last 3 s;
		// e.g. s = 10 gives 7 s steady and then 3 s of blinking.
		yield return new WaitForSeconds (s - 3);
		if (id == Game.GameId) {
			// Even steps show the normal head and report mortal; odd steps show the attack head
			// and report immortal.
			for (int i = 0; i < 6; i++) {
				if (i % 2 == 0) {
					Head.sprite = sNormal;
					Game.Immortal (false);
				} else {
					Head.sprite = sAttack;
					Game.Immortal (true);
				}
				yield return new WaitForSeconds (0.5f);
				// Stops blinking if GameId has changed.
				if (id != Game.GameId)
					break;
			}
			if (id == Game.GameId) {
				Immortal = false;
				Head.sprite = sNormal;
				Game.EndImmortal ();
			}
		}
	}
	public bool IsDrawning () {
		return Drawning;
	}
	/// <summary>
	/// Resets every flag and replaces the queue, which drops pending states. It also undoes the
	/// physics and animation changes made by Pause or Drawn.
	/// </summary>
	public void Restart () {
		Trans.position = new Vector3 (PlayerX,
			- Game.yBorder + PlayerY, 0.0f);
		Head.sprite = sNormal;
		Immortal = false;
		Enabled = true;
		Active = true;
		Jumping = false;
		Kicking = false;
		Drawning = false;
		Sound.mute = Game.Mute;
		Body.velocity = new Vector2 (0, 0);
		Body.gravityScale = 1;
		Body.isKinematic = false;
		Anim.speed = 1;
		Queue = new AnimatorQueue<State> ();
		Queue.Enqueue (State.Start);
		EnablePhysics (true);
	}
	/// <summary>
	/// Blocks input and clears jump and kick before the Chacal animation; GotChacal then reports
	/// the cycle as completed.
	/// </summary>
	public void GetChacal () {
		Enabled = false;
		Jumping = false;
		Kicking = false;
		Queue.Enqueue (State.Chacal);
	}
	public void GotChacal () {
		Game.CycleCompleted ();
	}
	void Update () {
		// Pins x to PlayerX each frame, so only y moves.
		if (Trans.position.x != PlayerX) {
			Trans.position = new Vector3 (PlayerX, Trans.position.y, 0.0f);
		}
	}
	void LateUpdate () {
		// Same returns without touching the Animator. The idle states also fire a trigger after
		// setting Status.
		switch (Queue.Dequeue ()) {
		case State.Same:
			return;
		case State.Chacal:
			Anim.SetInteger ("Status", PlayerIdle);
			Anim.SetTrigger ("Chacal");
			break;
		case State.Crash:
			Anim.SetInteger ("Status", PlayerIdle);
			Anim.SetTrigger ("Crash");
			break;
		case State.CrashIm:
			Anim.SetInteger ("Status", PlayerIdle);
			Anim.SetTrigger ("CrashIm");
			break;
		case State.Drawn:
			Anim.SetInteger ("Status", PlayerIdle);
			Anim.SetTrigger ("Drawn");
			break;
		case State.DrawnIm:
			Anim.SetInteger ("Status", PlayerIdle);
			Anim.SetTrigger ("DrawnIm");
			break;
		case State.Jump:
			Anim.SetInteger ("Status", PlayerJump);
			break;
		case State.Kick:
			Anim.SetInteger ("Status", PlayerKick);
			break;
		case State.Recover:
			Anim.SetInteger ("Status", PlayerRecover);
			break;
		case State.Run:
			Anim.SetInteger ("Status", PlayerRun);
			break;
		case State.Start:
			Anim.SetInteger ("Status", PlayerIdle);
			Anim.SetTrigger ("Start");
			break;
		}
	}
	void OnCollisionEnter2D (Collision2D co) {
		// Contact ends a jump or kick only when vertical speed is below 0.1, so contacts while
		// still rising are ignored.
		if (Jumping || Kicking) {
			if (Body.velocity.y < 0.1f) {
				Queue.Enqueue (State.Run);
				Jumping = false;
				Kicking = false;
			}
		}
	}
	bool TouchingGround () {
		Collider2D[] cols = Physics2D.OverlapCircleAll (Trans.position,
			PlayerGround);
		// Any non-trigger collider in the circle counts as ground, except Colliders[0].
		for (int i = 0, lm = cols.Length; i < lm; i++)
			if (!cols [i].isTrigger && cols [i] != Colliders [0])
				return true;
		return false;
	}
}
