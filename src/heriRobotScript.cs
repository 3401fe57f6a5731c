/*
 * A helicopter-style enemy that sweeps between the left side and the middle of the screen, tilting
 * as it goes. Its wing flips every 0.1 s and it launches missiles every attackSpan seconds. Stats
 * come from the player's tables at item level 7, offset by 4 and scaled up. On death it stops both
 * motion coroutines, falls while turning to 30 degrees, and then explodes. The explosion removes
 * the wing, decrements live-count slot 3, and destroys the robot and its meter.
 */
using UnityEngine;
using System.Collections;

public class heriRobotScript : enemyClass {

	public GameObject missilePrefab;

	Coroutine moveCoroutine;
	Coroutine wingMoveCoroutine;

	publicAction act;

	public Sprite cloud;
	public GameObject wing;

	float attackTime;

	[System.NonSerialized]
	public float attackSpan = 0.23f;

	public AnimationCurve fallCurve = AnimationCurve.Linear(0, 0, 1, 1);
	public AnimationCurve rotateCurve = AnimationCurve.Linear(0, 0, 1, 1);

	bool once = true;

	void Start () {
		act = GameObject.FindWithTag ("player").GetComponent<publicAction> ();
		boku = GameObject.FindWithTag("player").GetComponent<bokuScript>();
		level = boku.itemLevel [7];
		// Life is six times, and damage three times, the table entries at level + 4, so the tables
		// need itemLevel[7] + 5 entries.
		maxLife = boku.fighterLife [level + 4] * 6;
		life = maxLife;
		damageValue = boku.damageData [level + 4] * 3;
		lifeMeterSetup (0.4f);
		moveCoroutine = StartCoroutine (keepMove());
		wingMoveCoroutine = StartCoroutine (wingMove ());
	}

	void Update () {
		if (life <= 0 && once) {
			tag = "dead";
			StopCoroutine (moveCoroutine);
			StopCoroutine (wingMoveCoroutine);
			StartCoroutine (fall ());
			rotateTo (30, 1.3f);
			once = false;
			GameObject.FindWithTag ("player").GetComponent<bokuScript> ().human += Random.Range (1, 2);
		}

		if (once) {
			attackTime += Time.deltaTime;
			if (attackTime > attackSpan) {
				var missile = Instantiate (missilePrefab);
				missile.GetComponent<missileScript> ().damageValueSetup (damageValue);
				Debug.Log ("heri!");
				// Missiles start 1 to the right of the body and 1.2 below it.
				missile.transform.position = new Vector2 (transform.position.x + 1f, transform.position.y - 1.2f);
				attackTime = 0;
			}
		}

		lifeMeterDisplay (0, 1.8f);
	}




	IEnumerator fall() {
		float addSpeed = 0f;
		// This is the same accelerating fall as the fighter's, but it stops higher, at y -1.9.
		while (transform.position.y > -1.9f) {
			transform.position = new Vector2 (transform.position.x, transform.position.y + addSpeed);
			addSpeed += -1f * 0.04f * Time.deltaTime;
			yield return 0;
		}

		StartCoroutine (explosion ());
	}

	IEnumerator explosion() {
		yield return new WaitForSeconds (1f);

		act.coloration (this.gameObject, 107, 0, 0, 255, 0.2f);
		yield return new WaitForSeconds (0.2f);

		GetComponent<SpriteRenderer> ().sprite = cloud;


		transform.rotation = Quaternion.Euler (0f, 0f, 0f);

		Destroy (wing);

		act.coloration (this.gameObject, 107, 0, 0, 0, 1f);
		boku.machineCountArray [3]--;
		yield return new WaitForSeconds (1.2f);
		Destroy (this.gameObject);
		Destroy (lifeMeter.gameObject);
	}


	IEnumerator keepMove() {
		float value = 0;
		// mirrorX is false, so these X values are used as given: left side between -8 and -7, y
		// between 0 and 4.
		moveTo (-7 - random(1), 0 + random(4), 2 + random(1), false);
		act.rotateBy(this.gameObject, -10f, 0.7f, false, rotateCurve);
		yield return new WaitForSeconds (1f);
		value = 2 + random(1);
		// The return tilt takes a third of the wait, so it ends well before the next leg begins.
		act.rotateBy(this.gameObject, 10f, value/3, false, rotateCurve);
		yield return new WaitForSeconds (value);
		while (true) {
			// Loop legs last 4 to 5 s, while the waits after each one add up to 5 to 6 s, so every
			// leg ends before the next starts.
			moveTo (0 - random(1), 0 + random(4), 4 + random(1), false);
			act.rotateBy(this.gameObject, -10f, 0.7f, false, rotateCurve);
			yield return new WaitForSeconds (3);
			value = 2 + random(1);
			act.rotateBy(this.gameObject, 10f, value/3, false, rotateCurve);
			yield return new WaitForSeconds (value);
			moveTo (-7 - random(1), 0 + random(4), 4 + random(1), false);
			act.rotateBy(this.gameObject, 10f, 0.7f, false, rotateCurve);
			yield return new WaitForSeconds (3f);
			value = 2 + random(1);
			act.rotateBy(this.gameObject, -10f, value/3, false, rotateCurve);
			yield return new WaitForSeconds (value);
		}

	}


	IEnumerator wingMove() {
		float duration = 0.1f;
		while (true) {
			// Flipping the x scale between -1 and 1 mirrors the wing back and forth to animate it.
			act.scaleTo(wing, -1, 1, duration);
			yield return new WaitForSeconds(duration);
			act.scaleTo(wing, 1, 1, duration);
			yield return new WaitForSeconds(duration);
		}
	}

	float random(float value) {
		// The factor runs from 0 to 1 inclusive in steps of 0.0001, so random(4) gives 0 to 4.
		return value * (Random.Range(0, 10001)/10000f);
	}
}
