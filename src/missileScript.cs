/*
 * A projectile that flies to a random point, turns to face its path, and on arrival becomes smoke
 * and takes its damage from the player. Shooting it down first cancels the hit, because the attack
 * coroutine is stopped.
 */
using UnityEngine;
using System.Collections;

public class missileScript : enemyClass {


	public Sprite smoke;

	Coroutine attackCoroutine;

	bool once = true;

	void Start () {
		life = 1;
		maxLife = 1;

		attackCoroutine = StartCoroutine (attack ());
	}

	void Update () {
		if (life <= 0 && once) {
			StopCoroutine (attackCoroutine);
			GetComponent<SpriteRenderer>().sprite = smoke;
			fadeSprite (1, 0, 0.5f, true);
			once = false;
		}
	}

	public void damageValueSetup(int value) {
		damageValue = value;
	}

	IEnumerator attack() {
		// x lies between -7.5 and -2.5 and y between -2.5 and 3.7, so after mirroring, the missile
		// lands with x between 2.5 and 7.5.
		Vector2 target = new Vector2 (-2.5f - 5*Random.Range(0,101)/100f, -2.5f + 6.2f * Random.Range(0,101)/100f);


		// The x is negated because moveTo below mirrors X with mirrorX true, so the missile
		// actually flies to -target.x.
		float rad = Mathf.Atan2 (-target.x - this.gameObject.transform.position.x, target.y - this.gameObject.transform.position.y);

		float angle = rad * 180 / Mathf.PI;

		this.transform.rotation = Quaternion.Euler (0, 0, -angle + 90f);

		moveTo (target.x, target.y, 0.8f);
		yield return new WaitForSeconds (0.8f);
		yield return 0;

		GetComponent<SpriteRenderer>().sprite = smoke;
		fadeSprite (1, 0, 0.5f, true);
		GameObject.FindWithTag ("player").GetComponent<bokuScript> ().life -= damageValue;
	}


}
