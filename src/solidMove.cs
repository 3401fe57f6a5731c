/*
 * Scrolls its object left at speed units per second and destroys it once its local x drops below a
 * cutoff. Without a Stage-tagged object the speed stays fixed; otherwise stageScript's isMove is
 * read every frame.
 */
using UnityEngine;

public class solidMove : MonoBehaviour
{
	private stageScript stage;
	[System.NonSerialized]
	public  float speed;
	private bool battle;
	public  float defaultSpeed = 0.8f;
	private float destroyPosition = -11.0f;

	void Start()//はじめに1回だけ呼ばれる
	{
		if (GameObject.FindWithTag ("Stage") == null) {
			battle = true;
			speed = defaultSpeed;

		} else
			stage = GameObject.FindWithTag ("Stage").GetComponent<stageScript> ();//stageスクリプトを取得
		if (GameObject.FindWithTag ("Canvas") != null) {//リザルト画面にいるとき
			destroyPosition = -30.0f;
		}


	}

	void Update()
	{

		if (!battle) {
			if (stage.isMove) {
				// A moving stage adds 5 units per second, so a default of 0.8 becomes 5.8.
				speed = defaultSpeed + 5.0f;
			} else {
				speed = defaultSpeed;
			}
		}
		this.transform.localPosition = new Vector2 (this.transform.localPosition.x - speed * Time.deltaTime, this.transform.localPosition.y);
		if (this.transform.localPosition.x < destroyPosition) {
			GameObject.Destroy (this.gameObject);
		}
	}
}
