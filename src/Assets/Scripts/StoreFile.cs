/*
 * One store item row. Add and Remove change the row's count and report the price, positive or
 * negative, to the game's store total; Remove does nothing at zero. Clear resets the count and
 * shows how many are owned. Info[2] holds the price, Info[4] the owned count and Info[6] the
 * chosen count.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreFile : MonoBehaviour {
	public int Price;
	public PowerUpType Type;
	int Amount;
	Text[] Info;
	public void Add () {
		Amount++;
		Info [6].text = Amount.ToString ();
		Game.Instance.StoreSpend (Price, Type);
	}
	public void Remove () {
		if (Amount == 0)
			return;
		Amount--;
		Info [6].text = Amount.ToString ();
		Game.Instance.StoreSpend (-Price, Type);
	}
	public void Clear (int have) {
		Amount = 0;
		Info [4].text = have.ToString ();
		Info [6].text = "0";
	}
	public void Set (int have) {
		Info [4].text = have.ToString ();
	}
	void Awake () {
		Info = GetComponentsInChildren<Text> ();
		Info [2].text = Price.ToString () + Language.Text (158);
	}
}
