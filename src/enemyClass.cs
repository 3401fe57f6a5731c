/*
 * Shared base for the enemies. It holds life, damage and level, builds a UI slider that follows
 * the enemy, and offers timed tweens for position, rotation, sprite alpha and scale. Each tween
 * runs as a coroutine on this component, reads its start value when it begins, and steps once per
 * frame by nomalAnimationCurve evaluated at elapsed/duration. It then snaps to the exact target.
 * Subclasses call lifeMeterSetup once in Start before calling lifeMeterDisplay in Update, because
 * the display writes to the slider that setup creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class enemyClass : MonoBehaviour {

	protected int level;
	protected int damageValue;


	protected float moveX;
	protected float moveY;

	public GameObject lifeMeterPrefab;
	protected Slider lifeMeter;

	protected bokuScript boku;

	/// <summary>
	/// Maps normalized time to progress for every tween; the linear default gives constant speed,
	/// and a curve that leaves the 0 to 1 range overshoots the target.
	/// </summary>
	public AnimationCurve nomalAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);

	protected float maxLife = 100;
	/// <summary>
	/// Subclasses treat life &lt;= 0 as death, and moveToSetup stops moving once it is reached.
	/// </summary>
	public float life = 100;

	void Start () {
	}
	

	void Update () {
	}

	protected void damage(int type){
		switch (type) {
		case 0:
			break;
		}

	}

	protected void lifeMeterSetup(float scale = 1){
		RectTransform meter = Instantiate (lifeMeterPrefab).GetComponent<RectTransform> (); 
		// The meter is parented to the object tagged canvas and set as the last sibling, so it
		// draws over the other UI; it starts 0.5 above the enemy.
		meter.SetParent (GameObject.FindWithTag ("canvas").GetComponent<RectTransform> ());
		meter.transform.SetAsLastSibling ();
		meter.transform.position = new Vector3 (transform.position.x, transform.position.y + 0.5f, 0);
		// The scale argument narrows only the meter's width.
		meter.localScale = new Vector3 (scale, 1, 1);
		lifeMeter = meter.GetComponent<Slider> ();
	}

	protected void lifeMeterDisplay( float x = 0, float y = 0){
		// A y of 0 falls back to 0.5, so an offset of exactly 0 cannot be requested.
		float meterY = (y == 0) ? 0.5f : y;
		// Gives the fill fraction: for example, life 30 of maxLife 120 gives 0.25.
		lifeMeter.value = life / maxLife;
		lifeMeter.transform.position = new Vector3 (transform.position.x + x, transform.position.y + meterY, 0);
		if (life <= 0) {
			lifeMeter.gameObject.transform.FindChild ("Fill Area").transform.FindChild ("Fill").GetComponent<Image> ().color = new Color32 (0, 0, 0, 0);
		}

	}


	void randomVector(){
		int x;
		int y;
		// Near the edges (x below 0 or above 9) the direction points back inward; in between, it
		// is a coin flip.
		x = (transform.position.x < 0) ? 1 : ((9 < transform.position.x) ? -1 : (Random.Range(0,2) == 0 ? -1 : 1));
		y = (transform.position.z < 0) ? 1 : ((5 < transform.position.z) ? -1 : (Random.Range(0,2) == 0 ? -1 : 1));

		moveX = x * (4 + 2 * (Random.Range(0, 101) / 100));
		moveY = y * (2 + 2 * (Random.Range(0, 101) / 100));
	}

	/// <summary>
	/// With mirrorX true the X target is negated, so moveTo(8, 4, t) ends at (-8, 4). Y is never
	/// mirrored.
	/// </summary>
	protected void moveTo(float resultPositionX, float resultPositionY, float duration, bool mirrorX = true, GameObject obj = null){
		// A new move does not cancel earlier ones, so two moves running on the same object both
		// write its position each frame.
		StartCoroutine (moveToSetup (resultPositionX, resultPositionY, duration, mirrorX, obj));
	}


	protected IEnumerator moveToSetup(float positionX, float resultPositionY, float duration, bool mirrorX, GameObject target ) {
		// Passing a target lets the tween move a child, such as a drill, while life is still read
		// from this enemy.
		GameObject obj = (target == null) ? gameObject : target;
		float resultPositionX = mirrorX ? -positionX : positionX;
		float moveToStartTime = Time.time;

		float initPositionX = obj.transform.localPosition.x;
		float initPositionY = obj.transform.localPosition.y;

		float movePositionX = resultPositionX - initPositionX;
		float movePositionY = resultPositionY - initPositionY;

		Vector2 position = obj.transform.localPosition;

		// A zero duration skips the loop and jumps straight to the target.
		if (duration != 0) {
			while( Time.time - moveToStartTime <= duration ){
				// Once the enemy dies, the tween stops and the final snap below is skipped,
				// leaving the object where it was.
				if (life <= 0) {
					break;
				}
				// For example, a start x of 2 and a target of -8 on the linear curve give 2 +
				// (-10) * 0.5 = -3 halfway through.
				position.x = initPositionX + movePositionX * nomalAnimationCurve.Evaluate ((Time.time - moveToStartTime) / duration);
				position.y = initPositionY + movePositionY * nomalAnimationCurve.Evaluate ((Time.time - moveToStartTime) / duration);
				obj.transform.localPosition = position;
				yield return 0;
			}
		}

		if (life > 0) {
			position.x = resultPositionX;
			position.y = resultPositionY;
			obj.transform.localPosition = position;
		}
	}

	protected void rotateTo(float resultRotate, float duration){
		StartCoroutine(rotateToSetup(resultRotate, duration));
	}


	IEnumerator rotateToSetup(float resultRotate, float duration) {
		GameObject obj = gameObject;
		float rotateToStartTime = Time.time;

		// eulerAngles reads 0..360; past 180 it is taken as the negative angle, so a small tilt
		// either side of 0 turns the short way.
		float initRotate = obj.transform.eulerAngles.z;
		if (initRotate > 180f) initRotate -= 360f;

		float moveRotate = resultRotate - initRotate;


		if (duration != 0) {
			while( Time.time - rotateToStartTime <= duration ){
				float rotate = initRotate + moveRotate * nomalAnimationCurve.Evaluate ((Time.time - rotateToStartTime) / duration);

				obj.transform.rotation = Quaternion.Euler(0f, 0f, rotate);
				yield return 0;
			}
		}


		// The rotation ends at resultRotate itself rather than the unwrapped start plus the delta,
		// so rotateTo(30, t) finishes at exactly 30.
		obj.transform.rotation = Quaternion.Euler(0f, 0f, resultRotate);
	}


	protected void fadeSprite( float startAlpha, float resultAlpha,float duration, bool destroy = false) {
		StartCoroutine (fadeSpriteSetup( startAlpha, resultAlpha, duration, destroy));
	}

	IEnumerator fadeSpriteSetup(float startAlpha, float resultAlpha, float duration, bool destroy) {
		GameObject obj = gameObject;
		float fadeStartTime = Time.time;

		float moveAlpha = resultAlpha - startAlpha;


		SpriteRenderer spr = obj.GetComponent<SpriteRenderer> ();
		Color initColor = spr.color;


		if (duration != 0) {
			while (Time.time - fadeStartTime <= duration) {
				if (obj == null) {
					break;
				}
				initColor.a = startAlpha + moveAlpha * nomalAnimationCurve.Evaluate ((Time.time - fadeStartTime) / duration);
				spr.color = initColor;
				yield return 0;
			}
		}
		if (obj != null) {
			initColor.a = resultAlpha;
			spr.color = initColor;
			// With destroy true, the object is removed once it reaches the final alpha; the smoke
			// fades use this to clear themselves.
			if (destroy) {
				Destroy (spr.gameObject);
			}
		}
	}

	public void scaleTo(float resultScaleX, float resultScaleY, float duration){
		StartCoroutine(scaleToSetup(resultScaleX, resultScaleY, duration));
	}

	IEnumerator scaleToSetup(float resultScaleX, float resultScaleY, float duration) {
		GameObject obj = gameObject;
		float scaleToStartTime = Time.time;

		Vector3 initScale = obj.transform.localScale;

		// Z is always set to 1, whatever the starting z scale.
		Vector3 resultScale = new Vector3(resultScaleX, resultScaleY, 1);

		Vector3 moveScale = resultScale - initScale;

		if (duration != 0) {
			while( Time.time - scaleToStartTime <= duration ){
				if (obj == null) {
					break;
				}
				obj.transform.localScale = initScale + moveScale * nomalAnimationCurve.Evaluate ((Time.time - scaleToStartTime)/ duration);
				yield return 0;
			}
		}
		if (obj != null) {
			obj.transform.localScale = resultScale;
		}
	}
}
