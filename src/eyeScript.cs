/*
 * Turns this object each frame to face a target. With auto on, it tracks a fighter, or a tank if
 * no fighter exists. Otherwise it follows the mouse, or the point (-5, 4) once the player's end
 * flag is set. It stops turning when the player is no longer alive.
 */
using UnityEngine;

public class eyeScript : MonoBehaviour {

	publicAction act;
	bokuScript boku;


	public bool auto;
	public GameObject target;

	void Start () {
		boku = GameObject.FindWithTag ("player").GetComponent<bokuScript> ();
		act = boku.gameObject.GetComponent<publicAction>();
	}
	

	void Update () {
		
		if (boku.alive == false) {
			return;
		}

		targetSetup ();

		Vector3 targetPosition = boku.end 
			? ((target != null && auto) ? target.transform.position : new Vector3 (-5f, 4f, 0f)) 
			: ((target != null && auto) ? target.transform.position : 
					Camera.main.ScreenToWorldPoint(Input.mousePosition));

		float rad = Mathf.Atan2 (targetPosition.x - this.gameObject.transform.position.x, targetPosition.y - this.gameObject.transform.position.y);

		// The arguments are passed as (x, y), so a target straight above gives 0 and the eye is
		// set to 90 degrees.
		float angle = rad * 180 / Mathf.PI + 90f;

		this.transform.rotation = Quaternion.Euler (0, 0, angle);
	}

	void targetSetup() {
		if (target == null || target.tag == "dead") {

			target = (GameObject.FindWithTag ("fighter"));

			if (target == null) {
				target = (GameObject.FindWithTag ("tank"));
			}
		}
	}
}
