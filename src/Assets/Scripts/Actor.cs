/*
 * Enums naming actor cycle outcomes, player actions and actor kinds.
 */
using UnityEngine;

public enum ActorCycle {
	Keep,
	Hide,
	Spawn
}

public enum ActorAction {
	Jump,
	Kick
}

public enum ActorType {
	Enemy,
	Coin,
	ExtraLife,
	Immortality,
	Shield,
	Briefcase,
	Surprise
}
