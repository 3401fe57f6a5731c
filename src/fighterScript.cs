/*
 * An airborne enemy that flies one of four randomly chosen routes and drops missiles at a fixed
 * interval. Start reads its stats from the player's tables at item level 3 and launches keepMove.
 * Update fires missiles and watches life. On death it stops moving, tilts and falls with growing
 * speed, then explodes, decrements live-count slot 0, and removes itself and its meter. The fourth
 * route ends in a ramming run that damages the player directly.
 */
using UnityEngine;
using System.Collections;

public class fighterScript : enemyClass {

	public GameObject missilePrefab;

	Coroutine moveCoroutine;
	publicAction act;

	public Sprite cloud;

	float attackTime;

	[System.NonSerialized]
	public float attackSpan = 0.5f;

	public AnimationCurve fallCurve = AnimationCurve.Linear(0, 0, 1, 1);

	bool once = true;

	void Start () {
		act = GameObject.FindWithTag ("player").GetComponent<publicAction> ();
		boku = GameObject.FindWithTag("player").GetComponent<bokuScript>();

		lifeMeterSetup ();

		level = boku.itemLevel[3];
		maxLife = boku.fighterLife [level];
		life = maxLife;
		damageValue = boku.damageData [level];
		moveCoroutine = StartCoroutine (keepMove());
	}

	void Update () {
		if (life <= 0 && once) {
			tag = "dead";
			StopCoroutine (moveCoroutine);

			StartCoroutine (fall ());
			rotateTo (-80, 1.3f);
			once = false;
			GameObject.FindWithTag ("player").GetComponent<bokuScript> ().human += Random.Range (1, 2);
		}

		if (once) {
			attackTime += Time.deltaTime;
			// Each time attackTime passes attackSpan (0.5 s), a missile is spawned 0.2 below the
			// fighter and given this fighter's damage.
			if (attackTime > attackSpan) {
				GameObject missile = Instantiate (missilePrefab);
				missile.GetComponent<missileScript> ().damageValueSetup (damageValue);
				missile.transform.position = new Vector2 (transform.position.x, transform.position.y - 0.2f);
				attackTime = 0;
			}
		}

		lifeMeterDisplay ();
	}




	IEnumerator fall() {
		float addSpeed = 0f;
		// addSpeed becomes more negative by 0.04 per second of frame time, so the fall speeds up
		// until y drops to -2.4.
		while (transform.position.y > -2.4f) {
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

		transform.rotation = Quaternion.Euler (0f, 0f, 180f);

		act.coloration (this.gameObject, 107, 0, 0, 0, 1f);
		boku.machineCountArray [0]--;
		yield return new WaitForSeconds (1.2f);
		Destroy (this.gameObject);
		Destroy (lifeMeter.gameObject);
	}
		

	IEnumerator keepMove() {
		// A range of 100 gives the ramming route (rolls 96 and up) 4 chances in 100; a range of
		// 192 raises this to 96 in 192.
		int range = boku.itemLevel[8] <= 0 ? 100 : 192;

		while (true) {
			
			int random = Random.Range (0, range);
			if (random < 32) {
				// mirrorX defaults to true, so every X in these paths is mirrored; 8 means x = -8.
				moveTo (0, 4, 1.2f);
				// Each wait is a little longer than its move, so a leg finishes before the next
				// one starts.
				yield return new WaitForSeconds (1.6f);
				moveTo (8, -1, 2.7f);
				yield return new WaitForSeconds (3f);
				moveTo (9.5f, 5.5f, 1.6f);
				yield return new WaitForSeconds (2f);
			} 
			else if (random < 64) {
				moveTo (8, 4, 1.8f);
				yield return new WaitForSeconds (2.2f);
				for (int count = 0; count < 5; count++) {
					moveTo (6.5f, 0, 0.8f);
					yield return new WaitForSeconds (1.2f);
					moveTo (8, 4, 1.1f);
					yield return new WaitForSeconds (1.3f);
				}
				moveTo (9.5f, 5.5f, 1.6f);
				yield return new WaitForSeconds (2f);
			}			
			else if (random < 96) {
				moveTo (-8, 4, 2.3f);
				yield return new WaitForSeconds (2.5f);
				moveTo (7.5f, 2f, 4f);
				yield return new WaitForSeconds (5f);
				moveTo (9.5f, 5.5f, 1.6f);
				yield return new WaitForSeconds (2f);
			}
			else {
				moveTo (4, 0, 1.3f);
				yield return new WaitForSeconds (1.8f);
				for (int count = 0; count < 2; count++) {
					moveTo (4.2f, 1f, 0.8f);
					yield return new WaitForSeconds (1.2f);
					moveTo (4, 0, 0.6f);
					yield return new WaitForSeconds (0.9f);
				}
				moveTo (-6, -0.8f, 0.6f);
				yield return new WaitForSeconds (0.7f);
				// The ramming route hits the player for 100 times the normal damage. The fighter
				// then removes itself without the fall and explosion.
				boku.life -= damageValue * 100;
				boku.machineCountArray [0]--;
				Destroy (this.gameObject);
				Destroy (lifeMeter.gameObject);
			}
		}
	}
}
