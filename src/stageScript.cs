/*
 * Runs the stage backdrop and its shake effect. Start launches two endless coroutines that spawn
 * clouds and background buildings as children of this object, and each one scrolls by its
 * solidMove. Each loop waits until its last spawn has drifted past a random x before it spawns
 * again. Start also loads the saved money into the text label. earthquake shakes this object, and
 * the children move with it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class stageScript : publicAction
{
	public	int level;
	public bool isMove;
	public int itemLevel;
	public int itemCount;
	public int[] colorArray;
	public AnimationCurve speedDownCurve = AnimationCurve.Linear(0.0f,0.0f,1.0f,1.0f);
	public Text maneyText;
	public Sprite[] digItemSprite;
	public int digCount;
	public int arrowLength = 2;
	public GameObject dig;

	void Start ()
	{
		// 雲と背景用のオブジェクトの生成コーチン
		StartCoroutine (cloudBuildSetup ());
		StartCoroutine (backBuildSetup ());
		//プレイヤープレフで持っているマネーを持ってくる
		itemCount = PlayerPrefs.GetInt("MONEY",0);
		//マネーの表示
		maneyText.text = itemCount.ToString();
	}

	void Update ()
	{
		
	}

	//掘る個数分のオブジェクトを生成する
	public void objectCreate(){
		// A digParent-tagged object must exist when this runs, since the lookup result is used
		// directly.
		GameObject obj = Instantiate (dig);
		obj.transform.parent = GameObject.FindWithTag("digParent").transform;
	}


	private IEnumerator cloudBuildSetup ()
	{ //雲の高さ、スペースをランダムで決める
		GameObject[] cloudArray = Resources.LoadAll<GameObject> ("Prefabs/cloud");
		float cloudLevel = 0;
		while (true) {
			cloudLevel = Random.Range (0, 101) / 100.0f;
			float nextPosition = 6.0f + 3.0f * (Random.Range (0, 101) / 100.0f);//次の雲が出る場所をランダムで設定しています
			// Height, size, opacity and speed all grow with cloudLevel; for example, 0.5 gives
			// scale 0.325, height 2.25, alpha 140/255 and speed 0.5.
			float scaleX = 0.15f + 0.35f * cloudLevel;
			float scaleY;
			// Height above 4.5 means cloudLevel above about 0.857, and those clouds are drawn upside
			// down.
			if (-0.9f + 6.3f * cloudLevel > 4.5f) {//雲の向きをランダムで決める
				scaleY = -scaleX;
			} else {
				scaleY = scaleX;
			}
			//雲の生成
			GameObject cloud = Instantiate (cloudArray [Random.Range (0, cloudArray.Length)]);
			cloud.transform.localScale = new Vector2 (scaleX, scaleY);
			cloud.transform.localPosition = new Vector2 (11.0f, -0.9f + 6.3f * cloudLevel);

			cloud.GetComponent<SpriteRenderer> ().color = new Color (0, 0, 0, (40 + 200 * cloudLevel) / 255);
			cloud.GetComponent<solidMove> ().defaultSpeed = 0.3f + 0.4f * cloudLevel;
			cloud.transform.parent = this.transform;

			// Yielding a number waits one frame; a cloud spawns at x 11 and the loop waits for it
			// to reach x 6 to 9, which leaves gaps of 2 to 5 units.
			while (nextPosition < cloud.transform.position.x) {
				yield return 10;
			}
		}
	}

	private IEnumerator backBuildSetup ()
	{ // 背景用の建物の設定
		GameObject[] backBuildingArray = Resources.LoadAll<GameObject> ("Prefabs/tokai");
		while (true) {
			GameObject obj = Instantiate (backBuildingArray [Random.Range (0, backBuildingArray.Length)]);
			obj.transform.position = new Vector2 (10.0f, obj.transform.position.y);
			// With a zero default, buildings and this spawn loop stand still unless isMove adds
			// its 5 units per second.
			obj.GetComponent<solidMove> ().defaultSpeed = 0.0f;
			obj.transform.parent = this.transform;
			// Buildings spawn at x 10, so the next one appears after the last has moved 1 to 2
			// units.
			float nextPosition = 8.0f + 1.0f * (Random.Range (0, 101) / 100.0f);
			while (nextPosition < obj.transform.position.x) {
				yield return 10;
			}
		}
	}

	public void earthquake (bool small=false)
	{ // 爆発時の地震表現
		StartCoroutine (earthquakeSetup (small));
	}

	private IEnumerator earthquakeSetup (bool small)
	{
		float duration = 0.03f;
		float moveLevel;
		if (small) {
			moveLevel = 0.02f;
		} else {
			moveLevel = 0.09f;
		}
		// The shake goes to +moveLevel, then -moveLevel, then 0, one 0.03 second step each.
		moveTo (this.gameObject, moveLevel, moveLevel, duration, false);
		yield return new WaitForSeconds (duration);
		moveTo (this.gameObject, -moveLevel, -moveLevel, duration, false);
		yield return new WaitForSeconds (duration);
		moveTo (this.gameObject, 0.0f, 0.0f, duration, false);
	}
}
