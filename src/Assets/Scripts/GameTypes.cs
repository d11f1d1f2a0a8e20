/*
 * Shared delegate signatures, plus enums for game signals, runner speed and power-up types.
 */
using UnityEngine;
using System.Collections;

public delegate int BackgroundNext ();
public delegate void BackgroundChange ();
public delegate IEnumerator Trigger ();

public enum GameSignal {
	Start,
	EndWorld01,
	BeginWorld02,
	EndWorld02,
	BeginExitWorld02,
	EndExitWorld02,
	BeginWorld03,
	SetWorld03,
	ResetWorld03,
	BeginWorld04,
	Restart
}

public enum RunSpeed {
	Stop,
	Walk,
	Run
}

public enum PowerUpType {
	Taco,
	Life,
	CoinReplace,
	Shield,
	Enchilada
}
