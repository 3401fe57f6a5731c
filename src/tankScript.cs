/*
 * Drives an enemy tank that patrols, fires and explodes. Start takes its life and damage from the
 * player's bokuScript tables, indexed by itemLevel[4], and starts a random patrol. While the tank
 * is alive, Update fires whenever accumulated time passes attackSpan. When life reaches zero, the
 * once flag lets the death branch run a single time: it stops patrol and firing, rewards the
 * player and starts the explosion sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class tankScript : enemyClass
{
	private publicAction act;
	public	GameObject missilePrefab;
	private Coroutine moveCoroutine;
	public Sprite cloud;
	private float attackTime;
	[System.NonSerialized]
	public float attackSpan = 0.7f;
	private	bool once = true;

	void Start ()
	{//初期化
		act = GameObject.FindWithTag ("player").GetComponent<publicAction> ();
		boku = GameObject.FindWithTag ("player").GetComponent<bokuScript> ();
		level = boku.itemLevel [4];
		maxLife = boku.tankLife [level];
		life = maxLife;
		damageValue = boku.damageData [level];
		lifeMeterSetup (1.0f);
		moveCoroutine = StartCoroutine (keepMove ());
		
	}

	void Update ()
	{//体力が0(死亡)した時の処理
		if (life <= 0 && once == true) {
			// After the retag, lookups by the old tag no longer find this tank.
			this.tag = "dead";
			if (moveCoroutine != null) {
				StopCoroutine (moveCoroutine);
			}
			rotateTo (-20.0f, 1.3f);
			// The upper bound is exclusive, so 1 or 2 humans are added.
			GameObject.FindWithTag ("player").GetComponent<bokuScript> ().human += Random.Range (1, 3);
			once=false;
			StartCoroutine (explosion ());
		}
		if (once) {
			// 間隔時間
			attackTime += Time.deltaTime;
			if (attackTime > attackSpan) {
				GameObject missileObj = Instantiate (missilePrefab);
				missileObj.GetComponent<missileScript> ().damageValueSetup (damageValue);
				missileObj.transform.position = new Vector2 (this.transform.position.x, this.transform.position.y + 0.1f);
				// Resetting to 0 drops the overshoot, so shots come slightly more than attackSpan
				// apart.
				attackTime = 0;
			}
		}
		lifeMeterDisplay ();
	}

	private IEnumerator explosion ()
	{
		yield return new WaitForSeconds (2.0f);
		act.coloration (this.gameObject, 107, 0, 0, 255, 0.2f);
		yield return new WaitForSeconds (0.2f);
		this.GetComponent<SpriteRenderer> ().sprite = cloud;
		this.transform.rotation = Quaternion.Euler (0, 0, 0);
		act.coloration (this.gameObject, 107, 0, 0, 0, 1.0f);
		// Lowers the tank count that stageBuild filled, 2.2 seconds into the sequence.
		boku.machineCountArray [1]--;
		yield return new WaitForSeconds (1.2f);
		Destroy (this.gameObject);
		Destroy (lifeMeter.gameObject);
	}

	private	IEnumerator keepMove ()
	{//画面上を３つのパターンで移動する
		// Values 0 to 32 pick the first pattern, 33 to 65 the second and 66 to 99 the third.
		int pattern = Random.Range (0, 100);
		float bottom = this.transform.position.y;  // 下の位置指定
		if (pattern < 33) {// 左右１回ずつ移動してから戻る
			// Each wait matches its move's duration, so the moves run back to back at the starting
			// height.
			moveTo (1, bottom, 11.25f, true);
			yield return new WaitForSeconds (11.25f);
			while (true) {
				moveTo (8, bottom, 15.0f, true);
				yield return new WaitForSeconds (15.0f);
				moveTo (1, bottom, 8.75f, true);
				yield return new WaitForSeconds (8.75f);
			}
		} else if (pattern < 66) {// 左右２回ずつ移動してから戻る
			moveTo (6, bottom, 5.0f, true);
			yield return new WaitForSeconds (5.0f);
			while (true) {
				moveTo (9, bottom, 9.0f, true);
				yield return new WaitForSeconds (9.0f);
				moveTo (6, bottom, 3.75f, true);
				yield return new WaitForSeconds (3.75f);
			}

		} else {// 少しゆっくり移動
			moveTo (7, bottom, 4.10f, true);
			yield return new WaitForSeconds (4.10f);
			while (true) {
				yield return new WaitForSeconds (2.4f);
				moveTo (5, bottom, 2.5f, true);
				yield return new WaitForSeconds (2.5f);
				moveTo (7, bottom, 5, true);
				yield return new WaitForSeconds (5);
			}
            
		}

	}


}
