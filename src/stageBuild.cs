using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the stored headcount into machine counts, then spawns clouds, fighters, tanks, robots and
/// bombs over time.
/// </summary>
public class stageBuild : MonoBehaviour
{
	private publicAction act;
	private bokuScript boku;
	private string stageName;
	public  Sprite[] explosionSprite;
	public  GameObject[] enemyPrefabs;
	public  GameObject[] robotPrefabs;
	private bool alive = true;

	void Start ()
	{//初期化
		act = GameObject.FindWithTag ("player").GetComponent<publicAction> ();
		boku = GameObject.FindWithTag ("player").GetComponent<bokuScript> ();
		StartCoroutine (cloudBuildSetup ()); // 雲の生成コルーチン
		int human = PlayerPrefs.GetInt ("HUMAN", 30); // 人数を持ってくる
		//ロボットを出すかどうか
		if (boku.itemLevel [6] > 0 && human > 0) {
			boku.machineCountArray [2] = 1;
			human--;
		}
		if (boku.itemLevel [7] > 0 && human > 0) {
			boku.machineCountArray [3] = 1;
			human--;
		}
		int i = 0;
		// The remainder alternates fighter, tank, fighter...; with 30 people and no robots that
		// gives 15 and 15, with an odd count the extra one is a fighter.
		while (human > 0) {
			if (i % 2 == 0) {
				boku.machineCountArray [0]++;
			} else {
				boku.machineCountArray [1]++;
			}
			human--;
			i++;
		}
	}

	void Update ()
	{
		if (!boku.alive) {//爆弾を使われた場合に爆弾の処理を止める
			alive = false;
		}
	}


	public void build ()
	{ // 機体作成
		StartCoroutine (fighterSetup ());
		StartCoroutine (tankSetup ());
		StartCoroutine (bombSetup ());
		if (boku.machineCountArray [2] > 0) {
			GameObject.Instantiate(robotPrefabs[0]);
		}
		if (boku.machineCountArray [3] > 0) {
			GameObject.Instantiate(robotPrefabs[1]);
		}
	}

	private IEnumerator cloudBuildSetup ()
	{//雲の登場
		GameObject[] cloudArray = Resources.LoadAll<GameObject> ("Prefabs/cloud");
		float cloudLevel = 0;
		while (true) {
			cloudLevel = Random.Range (0, 101) / 100.0f;
			// The next cloud spawns once this one has scrolled from x 11.0 to a random x between
			// 6.0 and 9.0.
			float nextPosition = 6.0f + 3.0f * (Random.Range (0, 101) / 100.0f);//生成する雲間をランダムで設定
			float scaleX = 0.15f + 0.35f * cloudLevel;
			float scaleY;
			// The spawn height is -0.9 + 6.3 * cloudLevel, so only clouds above 4.5 (cloudLevel above
			// about 0.857) are flipped vertically.
			if (-0.9f + 6.3f * cloudLevel > 4.5f) {
				scaleY = -scaleX;
			} else {
				scaleY = scaleX;
			}
			GameObject cloud = Instantiate (cloudArray [Random.Range (0, cloudArray.Length)]);
			cloud.transform.localScale = new Vector2 (scaleX, scaleY);
			cloud.transform.localPosition = new Vector2 (11.0f, -0.9f + 6.3f * cloudLevel);

			// Alpha runs from 40/255 at cloudLevel 0 to 240/255 at cloudLevel 1; cloudLevel is a float, so
			// the division by 255 is a float one.
			cloud.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, (40 + 200 * cloudLevel) / 255);
			cloud.GetComponent<solidMove> ().defaultSpeed = 0.3f + 0.4f * cloudLevel;//雲のスピードを設定
			cloud.transform.parent = this.transform;

			while (nextPosition < cloud.transform.position.x) {//生成位置に移動したら新しい雲をつくる
				yield return 10;
			}
		}	
	}



	private IEnumerator fighterSetup ()
	{// 戦闘機
		int length = boku.machineCountArray [0];
		int count = 0;
		while (count < length) {
			// Waits while 20 or more fighters are on screen before spawning the next one.
			while(GameObject.FindGameObjectsWithTag("fighter").Length>=20){//誤魔化し程度だけど現状歩きが早いときに全部出されると理論上画面埋まる(多分)
				yield return new WaitForSeconds(0.5f);
			}
			// 機体のスポーン
			GameObject.Instantiate (enemyPrefabs [0]);
			count++;
			yield return new WaitForSeconds (1.2f);
		}

		
		// Cleared only after the last fighter is spawned; tank spawning may still be running.
		boku.isCreate = false;
	}

	private IEnumerator tankSetup ()
	{// 戦車
		int length = boku.machineCountArray [1];
		int count = 0;
		while (count < length) {
			while(GameObject.FindGameObjectsWithTag("tank").Length>=20){//誤魔化し程度だけど現状歩きが早いときに全部出されると理論上画面埋まる(多分)
				yield return new WaitForSeconds(0.5f);
			}
			// 機体のスポーン
			GameObject.Instantiate (enemyPrefabs [1]);
			count++;
			yield return new WaitForSeconds (1.2f);
		}

	}



	private IEnumerator bombSetup ()
	{
		// ポーン率(ステータスによって変えられる)
		float duration = 35 - (boku.itemLevel [5] - 1) * 5;
		float range = duration / 10.0f;
		while (true) {
			if (!alive) {
				break;
			}
			if (boku.end) {
				break;
			}
			// Waits a random time between 90% and 100% of duration, e.g. 31.5 to 35 seconds at
			// level 1; the checks are made again after the wait, so no bomb spawns once alive or
			// end changes.
			yield return new WaitForSeconds (duration - range + (range * Random.Range (0, 10001) / 10000.0f));
			if (!alive || boku.end) {
				break;
			}

			GameObject.Instantiate (enemyPrefabs [2]);
		}
	}
}
