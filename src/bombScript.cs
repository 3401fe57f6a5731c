/*
 * An enemy with one life point that drifts to a fixed point and blows up there. It takes a set
 * amount of life from the player unless it is shot down first, in which case it only turns to
 * smoke and fades.
 */
using UnityEngine;
using System.Collections;

public class bombScript : enemyClass {

	public Sprite smoke;

	Coroutine attackCoroutine;

	bool once = true;

	void Start () {
		boku = GameObject.FindWithTag ("player").GetComponent<bokuScript>();

		life = 1;
		maxLife = 1;

		// Damage is fifty times the table entry picked by the player's item level at index 5.
		damageValue = boku.damageData [boku.itemLevel [5]] * 50;

		attackCoroutine = StartCoroutine (attack ());
	}

	void Update () {
		// The once flag makes the smoke-and-fade run a single time after life drops to zero.
		if (life <= 0 && once) {
			StopCoroutine (attackCoroutine);
			GetComponent<SpriteRenderer>().sprite = smoke;
			fadeSprite (1, 0, 0.5f, true);
			once = false;
		}
	}

	IEnumerator attack() {
		// mirrorX is false, so the bomb lands at exactly (0.5, -2) after 3 seconds, matching the
		// wait below.
		moveTo (0.5f, -2f, 3f, false);
		yield return new WaitForSeconds (3f);

		GetComponent<SpriteRenderer>().sprite = smoke;
		scaleTo(1f, 1f, 0.5f);
		fadeSprite (1, 0, 0.5f, true);
		Debug.Log ("bomb!!!!!");
		if (!boku.end) {
			boku.life -= damageValue;
		}
	}


}
