/*
 * An armored walker that crosses to a spot near the centre and then paces left and back. Once it
 * arrives, a separate drill object hammers up and down and takes life from the player on every
 * cycle. Start reads its stats and launches keepMove, which later starts drillMove. Update adds a
 * small random shake and watches life. On death it stops both coroutines, sinks, and runs
 * explosion, which removes the drill, decrements live-count slot 2, and destroys the robot and its
 * meter.
 */
using UnityEngine;
using System.Collections;

public class drillRobotScript : enemyClass {
	
	Coroutine moveCoroutine;
	Coroutine drillCoroutine;

	publicAction act;

	public Sprite cloud;
	public GameObject drill;

	float attackTime;

	[System.NonSerialized]
	public float attackSpan = 0.1f;

	bool once = true;

	void Start () {
		act = GameObject.FindWithTag ("player").GetComponent<publicAction> ();
		boku = GameObject.FindWithTag("player").GetComponent<bokuScript>();
		level = boku.itemLevel [6];
		// Stats are read at level + 4, so the tank and damage tables need at least itemLevel[6] +
		// 5 entries.
		maxLife = boku.tankLife [level + 4] * 8;
		life = maxLife;
		damageValue = boku.damageData [level + 4];
		lifeMeterSetup (0.6f);
		moveCoroutine = StartCoroutine (keepMove());
	}

	void Update () {
		if (life <= 0 && once) {
			tag = "dead";
			StopCoroutine (moveCoroutine);
			if (drillCoroutine != null) {
				StopCoroutine (drillCoroutine);
			}
			act.moveBy (this.gameObject, 0f, -0.1f, 1.3f);
			once = false;
			StartCoroutine (explosion ());

		}

		if (once) {
			attackTime += Time.deltaTime;
			// Every attackSpan seconds (0.1 by default) the body turns over 0.03 s to a random
			// tilt between -0.5 and 0.5 degrees.
			if (attackTime > attackSpan) {
				rotateTo(-0.5f+random(1f), 0.03f);
				attackTime = 0f;
			}
		}

		lifeMeterDisplay (0, 1.2f);
	}


	IEnumerator explosion() {
		yield return new WaitForSeconds (2f);

		act.coloration (this.gameObject, 107, 0, 0, 255, 0.2f);
		yield return new WaitForSeconds (0.2f);

		GetComponent<SpriteRenderer> ().sprite = cloud;

		transform.rotation = Quaternion.Euler (0f, 0f, 0f);

		act.coloration (this.gameObject, 107, 0, 0, 0, 1f);
		boku.machineCountArray [2]--;
		Destroy (drill);

		yield return new WaitForSeconds (1.2f);
		Destroy (this.gameObject);
		Destroy (lifeMeter.gameObject);
	}

	IEnumerator keepMove() {
		float y = -0.16f;
		moveTo (-0.1f, y, 10f, false);
		yield return new WaitForSeconds (10f);
		// drillMove starts only after the 10-second approach, so the player takes no damage before
		// the robot arrives.
		drillCoroutine = StartCoroutine (drillMove ());
		while (true) {
			
			float duration = 4f + random (2f);
			moveTo (-1.5f + random (0.4f), y, duration, false);
			yield return new WaitForSeconds (duration);

			moveTo (-0.1f, y, 2f, false);
			// The code waits 3 s after a 2 s move, so the return always finishes, and then pauses
			// a random 0 to 3 s more.
			yield return new WaitForSeconds (3f);

			yield return new WaitForSeconds (random (3f));
		}
	}

	IEnumerator drillMove() {
		float duration = 0.05f;
		while (true) {
			moveTo (-0.3f + random(0.3f), 0.5f, duration, false, drill);
			yield return new WaitForSeconds (duration);
			boku.life -= damageValue;

			Debug.Log ("drill!!");
			moveTo (-0.3f + random(0.3f), -0.5f, duration, false, drill);
			yield return new WaitForSeconds (duration);
		}
	}

	float random(float value) {
		// The integer Range excludes its upper bound, so the factor runs from 0 to 1 inclusive in
		// steps of 0.0001; random(2f) gives 0 to 2.
		return value * (Random.Range(0, 10001)/10000f);
	}


}
