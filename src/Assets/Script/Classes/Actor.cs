using System.Collections;
using UnityEngine;

/// <summary>
/// Reusable scrolling obstacle or reward. Prepare places it, Restart sends it back to Origin and
/// OrgParent, and RestartEnd then tags it "Respawn" to mark it free.
/// </summary>
public class Actor : MonoBehaviour {
	public ActorType	Type;			// type of actor
	public float		Left;			// distance from center
	public float		Right;
	public float		RightFull;		// distance with transparent colision
	public float		Top;
	public float		Bottom;
	public int			Reward;			// points or discount on refill
	public float		Speed;			// float <-1 ~ 1> speed of scroll
	public bool			Dies;			// the runner die on colision
	public AudioClip	DieClip;		// sound of crash
	public float		MinDistanceBrf;	// distance to evade bullets
	public float		MinDistanceMov;	// distance to move
	public float		MinDistanceJmp;	// distance to jump
	public float		MinDistanceKck;	// distance to kick
	public ActorAction	AutoPlay;		// movement to avoid this actor
	public float		AutoPlayDx;		// restriction for autoPlayer if any
	public bool			MaxVolume;		// force sound to max volume
	public CrashShow	CrashOn;		// on crash the runner will flash
	public CrashShow	KickOn;			// on kick the runner will flash/move

	internal static Game		Game;		// static references to the game engine	and player
	internal static Runner		Player;
	private static Transform	PlayerTrans;// just for score test

	internal Actor[]		Child;			// subActors
	internal Rigidbody2D	Body;			// physical body
	internal bool			Score;			// actors on screen, used to test score
	internal bool			FullyVisible;	// no score if not fully visible
	internal Animator		Anim;			// behaviours - all actors needs annimation
	internal Vector3		Origin;			// where the actor was spawned
	internal Transform		OrgParent;		// who was the parent
	internal Transform		Trans;			// its original transform
	internal Collider2D[]	Colliders;		// collision events are trigged here
	internal AudioSource[]	Sound;			// sound is organized as selectable streamed clips + 1 sample clip
	internal bool			Hiding;			// it can't o nothing visually when hiding, but logically
	internal bool			Paused;			// the game is paused

	AudioClip DefaultClip;					// default first clip at streamed sounds set
	float OrgSpeed;							// original speed for resume purpose

	/// <summary>
	/// Must run before any actor is prepared or touched, because every instance reads these
	/// statics.
	/// </summary>
	public static void Prepare(Game game, Runner player) {
		Actor.Game		 = game;
		Actor.Player	 = player;
		Actor.PlayerTrans = player.transform;
	}

	/// <summary>
	/// x and y give the left-bottom corner; Left and Bottom move the pivot inward. For example, x =
	/// 10 and Left = 1.5 put the pivot at 11.5. Volume stays 0 until Scroll sets it.
	/// </summary>
	public virtual void Prepare(Transform tr, float x, float y, float z) {
		if (Sound.Length > 0) {
			bool mu = Game.Mute;

			for (int i = 0, c = Sound.Length; i < c; i++) {
				Sound[i].mute   = mu;
				Sound[i].volume = 0;
			}

			// reset streamed sound to default clip
			if (Sound[0].clip != DefaultClip) {
				Sound[0].clip = DefaultClip;
			}

			// restart looped sound if not paused
			if (Sound[0].loop) {
				Sound[0].Play();
			}
		}

		Paused			= false;
		// Clearing "Respawn" marks the actor as in use, so it is not placed twice.
		tag				= "Untagged";
		Speed			= OrgSpeed;
		FullyVisible	= false;
		// Subclasses fill Child after calling base.Prepare.
		Child			= null;

		Trans.parent	= tr;
		Trans.position	= new Vector3(x + Left, y + Bottom, z);
		Trans.rotation	= Quaternion.identity;

		Anim.enabled	= true;
		Anim.speed		= 1;

		if (Type == ActorType.Enemy) {
			Score = true;
		}

		// body may detach from actor
		if (Body != null) {
			Body.gravityScale = 1;
		}

		Game.EnableCollider(Colliders, true);
		Game.ItemSpawned(Type);
	}

	public virtual void Pause(bool stop) {
		// Only a scoring actor freezes, unless stop forces it.
		if (Score || stop) {
			Paused = true;

			Anim.enabled = false;
			if (Body != null) {
				Body.gravityScale = 0;
			}

			Mute(true);

			if (Child != null) {
				for (int i = 0, c = Child.Length; i < c; i++) {
					Child[i].Pause(stop);
				}
			}
		}
	}

	public virtual void Resume(bool mu) {
		if (Paused) {
			Paused = false;

			Anim.enabled = true;
			if (Body != null) {
				Body.gravityScale = 1;
			}

			if (Child != null) {
				for (int i = 0, c = Child.Length; i < c; i++) {
					Child[i].Resume(mu);
				}
			}
		}

		// Mute is applied even when the actor was not paused.
		Mute(mu);
	}

	public void Mute(bool mu) {
		for (int i = 0, c = Sound.Length; i < c; i++) {
			Sound[i].mute = mu;
		}
	}

	public void SubCrash(Collider2D co) {
		OnTriggerEnter2D(co);
	}

	public ActorCycle Scroll(float mv) {
		// Speed is relative to the ground: 0 scrolls with it, -1 stays still and below -1 drifts
		// right. For example, mv = 0.2 and Speed = -0.5 move it 0.1 left.
		float speed  = mv * (1 + Speed);
		Vector3 pos  = Trans.position;
		float around = pos.x - speed;

		ActorCycle image;
		// Five units past the edge is the margin for hiding and spawning in both branches.
		if (Speed < -1) {		// it is a little bit faster (it appears on right side and won't move left unless it goes totaly hidden or crash)
			float dist = around - Left;
			if (dist > 5) {		// off screen
				image = ActorCycle.Hide;
			} else if (dist > -5) {	// may spawn a subActor
				FullyVisible = true;
				image = ActorCycle.Spawn;
			} else {			// keep showing
				image = ActorCycle.Keep;
			}
		} else {				// pile up on right
			float dist = around + RightFull;
			if (dist < -5) {	// off screen
				image = ActorCycle.Hide;
			} else {
				dist = around + Right;
				// FullyVisible makes Spawn come back only once per appearance.
				if (dist < 5 && !FullyVisible) {	// may spawn a subActor
					FullyVisible = true;
					image = ActorCycle.Spawn;
				} else {		// keep showing
					image = ActorCycle.Keep;
				}
			}
		}

		// account other than visibility
		if (image == ActorCycle.Hide) {
			// Hiding is true only while Restart runs.
			Hiding = true;
			Restart();			// stop sounds and restart actor
			Hiding = false;
			return ActorCycle.Hide;
		}

		// move  
		Trans.position = new Vector3(around, pos.y, pos.z);

		// make closer sound starts louder than the distant ones
		SetSoundVolume(around);
		return image;
	}

	// this is the leftmost position
	public float LeftBorder() {
		return Trans.position.x - Left;
	}

	// rightmost position
	public float RightBorder() {
		return Trans.position.x + Right;
	}

	public void Crash() {
		Anim.ResetTrigger("Reset");
		Anim.SetTrigger("Crash");

		if (Child != null) {
			for (int i = 0, c = Child.Length; i < c; i++) {
				Child[i].Crash();
			}
		}
	}

	// override this method to have the actor destroyed
	public virtual void Die() {
		Anim.SetTrigger("Die");

		if (! Game.Mute) {
			Sound[0].clip = DieClip;
			Sound[0].mute = false;
			Sound[0].Play();
		}
	}

	public virtual void Restart() {
		Trans.position = Origin;
		Trans.parent   = OrgParent;
		// A high speed lets the reset animation finish before RestartEnd disables the animator two
		// frames later.
		Anim.speed	   = 100;
		Anim.SetTrigger("Reset");

		// stop sounds
		int c = Sound.Length;
		for (int i = 0; i < c; i++) {
			Sound[i].Stop();
		}

		if (Child != null) {
			c = Child.Length;
			for (int i = 0; i < c; i++) {
				Child[i].Restart();
			}
		}

		StartCoroutine(RestartEnd());
	}

	protected virtual void Awake() {
		// Init some values and memorize the original position
		Trans       = transform;
		Origin      = Trans.position;
		OrgParent   = Trans.parent;
		OrgSpeed    = Speed;
		Hiding	    = false;

		Body        = GetComponent<Rigidbody2D>();
		Sound       = GetComponents<AudioSource>();
		Colliders   = GetComponentsInChildren<Collider2D>();

		Anim        = GetComponent<Animator>();
		// The animator stays off until Prepare runs.
		Anim.enabled = false;			// wait "Prepare" to work

		// has audio
		if (Sound.Length > 0) {
			DefaultClip = Sound[0].clip;

			// prepare all sources
			for (int i = 0, c = Sound.Length; i < c; i++) {
				Sound[i].mute   = true;
				Sound[i].volume = 0;
				// Sources start playing muted at zero volume, so later only mute and volume
				// change.
				Sound[i].Play();
			}
		}
	}

	protected virtual void OnTriggerEnter2D(Collider2D co) {
		if (co.tag == "Player") {
			if (Type == ActorType.Enemy) {
				if (Score) {
					Speed = 0;
					Score = false;						// avoid recount

					// get a little bit close to the contact point - it is used by some crashers
					Vector3 dir = (Trans.position - PlayerTrans.position).normalized;
					// A ray of length 2 goes from the player toward the actor. The first hit other
					// than the trigger gives the contact point; hp stays zero if there is none.
					RaycastHit2D[] hits = Physics2D.RaycastAll(PlayerTrans.position, dir, 2);

					Vector3 hp = new Vector3();
					for (int i = 0, c = hits.Length; i < c; i++) {
						if (hits[i].collider != co) {
							hp = PlayerTrans.position + dir * hits[i].distance;
							break;
						}
					}

					Mute(true);
					Game.EnableCollider(Colliders, false);	// game over crushes do it also

					// Children are silenced and disabled only when the player accepts the crash.
					if (Player.Crash(this, co, hp)) {
						if (Child != null) {
							foreach (Actor a in Child) {
								a.Mute(true);
								Game.EnableCollider(a.Colliders, false);
							}
						}
					}
				}
			} else {								// reward behaviour
				// Any non-enemy counts as a reward, and DieClip doubles as the pickup sound. At
				// least one AudioSource is required.
				Sound[0].clip = DieClip;
				Sound[0].Play();
				Anim.SetTrigger("Reward");
				Game.EnableCollider(Colliders, false);

				Game.Reward(this);
			}
		}
	}

	IEnumerator RestartEnd() {
		yield return null;
		yield return null;					// waits animator initialization
		tag = "Respawn";					// so the actor won't be re-spawned
		Anim.enabled = false;				// and wait for next spawn to finish
	}

	// set sound volume by actor position
	void SetSoundVolume(float x) {
		float dist;

		if (MaxVolume) {
			dist = 1;
		} else {
			dist = x - Left;
			if (dist > 0) {					// pending - hide passively
				if (dist > 5) {				// almost silence - may come back
					dist = 0;
				} else {
					dist = (5 - dist) / 5;
				}
			} else {						// crossing the screen
				dist = x + Right;
				if (dist < 0) {				// it is hiding
					if (dist < -5) {		// silence it
						dist = 0;
					} else {
						dist = (5 + dist) / 5;
					}
				} else {					// active actor
					dist = 1;
				}
			}
		}

		int c = Sound.Length;
		for (int i = 0; i < c; i++) {
			Sound[i].volume = dist;
		}

		if (Child != null) {
			c = Child.Length;
			for (int i = 0; i < c; i++) {
				Child[i].SetSoundVolume(x);
			}
		}
	}
}
