/*
 * When it touches an object tagged digItem, it sends that object off over 1 s, destroys it 0.1 s
 * after the move ends, and counts it.
 */
using UnityEngine;
using System.Collections;

public class itemGetScript : publicAction {

	int count = 0;
	void Start () {
		
	}
	

	void Update () {
		
	}

	void OnCollisionEnter2D(Collision2D collision){
		if (collision.gameObject.tag != "digItem") {
			return;
		}
		moveTo (collision.gameObject, -8, 4, 1, false);

		StartCoroutine (destroyObj (collision.gameObject));
	}

	IEnumerator destroyObj(GameObject obj) {
		yield return new WaitForSeconds (1.1f);
		Destroy (obj);
		count++;
		Debug.Log (count);
	}
}
