/*
 * Runs a three-round swipe or arrow-key timing game, then saves the round results and loads the
 * next scene. Start reads upgrade levels from PlayerPrefs and sets each round's time limit.
 * startEvent advances the dig column and waits for the first input, then isPlay counts down. Each
 * input goes through attackCheck, which either animates a hit and bumps the round's counter or
 * applies a time penalty. gameStop then chains through levelChange into the next round, or after
 * round 2 through manCollect into the "Battle" scene. The start, stay and isAttack flags gate
 * input across these coroutines.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class robotScript : publicAction {
    public GameObject armFront, armCircle;
    public Sprite[] backSprite;
    public GameObject[] circles;
    public GameObject meter;
	public Text meterText;
	public AudioSource se, bgm;
	public AudioClip[] clips;

    private stageScript stage;
    private Coroutine keepMoveCoroutine, moveCoroutine, armMoveCoroutine;
	/// <summary>
	/// start blocks all gameplay input in Update while true; stay is true only while startEvent
	/// waits for the first input of a round, which attackCheck clears.
	/// </summary>
	private bool start = true, stay;
	/// <summary>
	/// Seconds allowed per round. It is read every frame by isPlay, so the 0.3 s penalties applied
	/// by armFalse shorten a round that is already running.
	/// </summary>
	private float[] timeLimit = new float[3];
    /// <summary>
    /// Indexed by itemLevel[0]: level 1 gives 20 s, and each further level adds 3 s, up to 38 s at
    /// level 7.
    /// </summary>
    private float[] limit = new float[8]{0f, 20f, 23f, 26f, 29f, 32f, 35f, 38f};
    /// <summary>
    /// Indices 0 to 2 count successes in rounds 0 to 2, and index 3 counts collected GetMan
    /// objects. Rounds start at -5 so that the five warm-up steps in startEvent bring them to 0,
    /// which also makes the count the name of the current target child under digParent.
    /// </summary>
    [System.NonSerialized]public int[] count = new int[]{-5, -5, -5, 0, 0};
    public AnimationCurve transitCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
	public Text[] txt;
	private GameObject digParent;
	private Vector2 downPoint;
	[SerializeField] public AudioSource[] sePlayers;
	[SerializeField] public AudioClip[] seClips;
	/// <summary>
	/// isSe is true while sePlaySetup is running; sePlayEnabled asks that loop for one more pass.
	/// </summary>
	private bool isSe, sePlayEnabled;
	private int sePlayCount = 0;
	private bool isAttack;
	/// <summary>
	/// Rotates through sePlayers 0, 1 and 2 in manDestroy.
	/// </summary>
	private int seCount;
	int[] itemLevel = new int[9];
	/// <summary>
	/// Per-level reference values, averaged for two neighbouring levels in test.
	/// </summary>
	private int[] itemValue = new int[]{0, 5, 9, 15, 27, 40, 54, 73};

	// Use this for initialization
	void Start () {
        PlayerPrefs.SetInt("CONDITION", 1);
		// Nine slash-separated upgrade levels. Index 0 picks the time limit, index 1 is passed to
		// the stage, and index 2 sets the charge time in OnApplicationPause.
		string[] itemLevelStr = PlayerPrefs.GetString("ITEMLEVEL", "1/1/1/1/1/1/0/0/0").Split('/');
		for (int num = 0; num < 9; num ++) {
			itemLevel[num] = int.Parse(itemLevelStr[num]);
		}
		for (int round = 0; round < 3; round ++) {
			timeLimit[round] = limit[itemLevel[0]];
		}
		keepMoveCoroutine = StartCoroutine(keepMove());
        stage = GameObject.FindWithTag("Stage").GetComponent<stageScript>();
		digParent = GameObject.FindWithTag("digParent");
		stage.itemLevel = itemLevel[1];

        GameObject panel = Instantiate(Resources.Load<GameObject>("Prefabs/sikaku"));
        fadeSprite(panel, 1f, 0f, 2f, true);
        // The 1.7 s delay lets most of the 2 s fade-in finish before the warm-up steps begin.
        Invoke("first", 1.7f);
		cancelPush();
	}

    private void first() {
        StartCoroutine(startEvent());
    }

	private IEnumerator startEvent () {
        stage.digCount = 0;
		bool tutorial = false;
		// The tutorial runs only once, and only when no MONEY value has ever been saved, so that
		// returning players skip it.
		if (PlayerPrefs.GetInt("TUTORIAL", 0) == 0 && PlayerPrefs.GetInt("MONEY", - 1) == -1) {
			tutorial = true;
			PlayerPrefs.SetInt("TUTORIAL", 1);
		}

		GameObject tutorialObj = null;
		if (tutorial) {
			tutorialObj = GameObject.FindWithTag("tutorial");
			moveTo(tutorialObj, 0f, 0f, 1f, false, transitCurve);
		} else {
			Destroy(GameObject.FindWithTag("tutorial"));
		}
		int startCount = 0;
		// Five steps advance the column and raise count[level] from -5 to 0 every 0.3 s, so the
		// first target is child "0".
		while (startCount < 5) {
			allOneMove();
			startCount ++;
			count[stage.level] ++;
			yield return new WaitForSeconds(0.3f);
		}
		meterText.text = timeLimit[stage.level].ToString();
		scaleTo(meter, 1.1f, 1.1f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		scaleTo(meter, 1f, 1f, 0.05f);
		yield return new WaitForSeconds(0.05f);

		if (tutorial) {
			GameObject arrow = tutorialObj.transform.FindChild("arrow").gameObject;
			GameObject point = tutorialObj.transform.FindChild("point").gameObject;
			for (int arrowNum = 0; arrowNum < 4; arrowNum ++) {
				StartCoroutine(tutorialArrowEvent(arrowNum, arrow, point));
				yield return new WaitForSeconds(4f);
			}
			moveTo(tutorialObj, 0f, 1100f, 1f, true, transitCurve);
			yield return new WaitForSeconds(2f);
		}
		// Input is enabled, but the timer starts only after the first swipe or key clears stay.
		// This lets the player begin the countdown.
		start = false;
		stay = true;
		while (stay) {
			yield return 0;
		}
		StartCoroutine(isPlay());
	}

	private IEnumerator tutorialArrowEvent (int arrowNum, GameObject arrow, GameObject point) {
		float value = 150f;
		// Index 0 starts below, 1 to the left, 2 above and 3 to the right. Together with the
		// rotation 90 - 90n degrees, this makes the demo point cross the centre toward the side
		// the arrow faces.
		Vector2 startPosition = arrowNum == 0 ? new Vector2(0f, - value) : arrowNum == 1 ? new Vector2(- value, 0f) : arrowNum == 2 ? new Vector2(0f, value) : new Vector2(value, 0f);
		arrow.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90 - arrowNum * 90));
		fade(arrow, 0f, 1f, 0.3f, false);
		yield return new WaitForSeconds(2f);
		point.transform.localPosition = startPosition;
		moveTo(point, - startPosition.x, - startPosition.y, 1f, false, transitCurve);
		fade(point, 0f, 1f , 0.3f, false);
		yield return new WaitForSeconds(0.7f);
		fade(point, 1f , 0f , 0.3f, false);
		yield return new WaitForSeconds(0.3f);
		fade(arrow, 1f, 0f, 0.3f, false);
	}

	private IEnumerator isPlay () {
		int level = stage.level;
		float startTime = Time.time;
        while (Time.time - startTime <= timeLimit[stage.level]) {
            // Rounds after the first end early once their count reaches the previous round's
            // count. For example, with 40 digs in round 0, round 1 stops at 40 plants even if time
            // remains.
            if (level > 0 && count[level] >= count[level - 1])
                break;
			// The text shows whole seconds left, rounded up. With 20 s and 18.2 s elapsed, 1.8
			// rounds up to 2.
			meterText.text = Mathf.CeilToInt(timeLimit[stage.level] - (Time.time - startTime)).ToString();
			circleDisplay(1f - (Time.time - startTime) / timeLimit[stage.level]);
            yield return 0;
        }
		circleDisplay(0f);
		meterText.text = "0";
        StartCoroutine(gameStop());
	}

	private void circleDisplay (float value) {
		// Each circle image covers half the dial. At value 0.75, circle 0 turns 180° and circle 1
		// turns 90°. At 0.3, circle 0 turns 108° and circle 1 stays at 0°.
		float secondHalf = value <= 0.5f ? 0f : value - 0.5f, firstHalf = value <= 0.5f ? value : 0.5f;
		circles[0].transform.localRotation = Quaternion.Euler(0f, 0f, 360f * firstHalf);
		circles[1].transform.localRotation = Quaternion.Euler(0f, 0f, 360f * secondHalf);
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown("escape") == true) {
			// Escape toggles a pause: timeScale 0 shows the quit panel on top, and timeScale 1
			// moves it off screen.
			if (Time.timeScale > 0.5f) {
				moveTo(GameObject.FindWithTag("quit"), 0f, 0f, 0f, false, null);
				GameObject.FindWithTag("quit").transform.SetAsLastSibling();
				Time.timeScale = 0f;
			} else {
				moveTo(GameObject.FindWithTag("quit"), 0f, - 1000f, 0f, false, null);
				Time.timeScale = 1f;
			}
		}

		if (start == false) {
			if (Input.GetKeyDown("left")) {
				attackCheck(0);
			}
			if (Input.GetKeyDown("up")) {
				attackCheck(1);
			}
			if (Input.GetKeyDown("right")) {
				attackCheck(2);
			}
			if (Input.GetKeyDown("down")) {
				attackCheck(3);
			}
			
			// Input.mousePosition is used for both the press and the release point. The swipe is
			// measured in world units between them.
			if (Input.GetMouseButtonDown(0) || isTouch() == TouchPhase.Began) {
                downPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            if (Input.GetMouseButtonUp(0) || isTouch() == TouchPhase.Ended) {
                Vector2 upPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                float X = upPos.x - downPoint.x;
                float Y = upPos.y - downPoint.y;
                // Moves under 0.5 world units on both axes count as taps and are ignored.
                // Otherwise the larger axis wins. For example, X = -1.2 and Y = 0.8 gives left
                // (0), while X = 0.3 and Y = -0.9 gives down (3).
                if (plusReturn(X) < 0.5f && plusReturn(Y) < 0.5f) {
                    return;
                }
                if (plusReturn(X) >= plusReturn(Y)) {
                    if (X < 0) {
                        attackCheck(0);
                    } else {
                        attackCheck(2);
                    }
                } else {
                    if (Y < 0) {
                        attackCheck(3);
                    } else {
                        attackCheck(1);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Canceled works as the "no touch" value, so neither Began nor Ended matches when the screen
    /// is not touched.
    /// </summary>
    private TouchPhase isTouch() {
        if (Input.touchCount > 0) {
           return Input.GetTouch(0).phase;
        }
        return TouchPhase.Canceled;
    }

    private float plusReturn(float value) {
        if (value < 0) {
            return - value;
        } else {
            return value;
        }
    }

    /// <summary>
    /// Ends the current round at once with a computed score instead of play. Round 0 gets three per
    /// second of the limit. Round 1 gets 2.5 per second, rounded. Round 2 gets 2.5 per second,
    /// floored, and that value is also written to count[3].
    /// </summary>
    public void test() {
        if (stage.level == 0) {
            count[stage.level] = Mathf.RoundToInt(timeLimit[stage.level]) * 3;
			int itemLev = stage.itemLevel;
			// Rounded midpoint of the two neighbouring itemValue entries, plus half. With itemLev
			// 1, (0 + 5 + 1) / 2 = 3, so each counted dig adds 3 to itemCount.
			int resultNum = Mathf.RoundToInt((itemValue[itemLev - 1] + itemValue[itemLev] + 1) / 2f);
			stage.itemCount += count[stage.level] * resultNum;
			stage.maneyText.text = stage.itemCount.ToString();
			txtDisplay(0, count[stage.level]);
        } else if (stage.level == 1) {
            count[stage.level] = Mathf.RoundToInt(timeLimit[stage.level] * 2.5f);
			txtDisplay(1, count[stage.level]);
        } else {
            count[stage.level] = Mathf.FloorToInt(timeLimit[stage.level] * 2.5f);
            count[3] = Mathf.FloorToInt(timeLimit[stage.level] * 2.5f);
			txtDisplay(2, count[3]);
        }
		circleDisplay(0f);
		meterText.text = "0";
        StartCoroutine(gameStop());
    }

    /// <summary>
    /// A call during a running sequence only asks for one more pass, so overlapping calls never
    /// start a second sequence.
    /// </summary>
    public void sePlay() {
		if (isSe) {
			sePlayEnabled = true;
		} else {
			StartCoroutine(sePlaySetup());
		}
    }
	private IEnumerator sePlaySetup() {
		sePlayEnabled = true;
		isSe = true;
		while (sePlayEnabled) {
			sePlayEnabled = false;
			for (int player = 0; player < 3; player ++) {
				// Range(0, 100) >= 70 is true for 30 of the 100 values, so about 30% of hits use
				// seClips[1].
				sePlayers[player].clip = Random.Range(0, 100) >= 70 ? seClips[1] : seClips[0];
				sePlayers[player].Play();
				yield return new WaitForSeconds(0.07f);
			}
		}
		isSe = false;
	}

    private void attackCheck(int arrow) {
		// Input is locked for 0.15 s after each attempt. That is longer than the 0.1 to 0.14 s
		// delay in attackAfter, so the next attempt looks up the updated count.
		if (isAttack)	return;
		isAttack = true;
		if (stay)	stay = false;
		// The target is the digParent child named by the current count, the front item of the
		// column.
		objectScript target = digParent.transform.FindChild(count[stage.level].ToString()).GetComponent<objectScript>();
		// A new attempt cancels the previous arm animation. For rounds 0 and 2, it also snaps
		// armCircle back before the new one starts.
		if (moveCoroutine != null)	StopCoroutine(moveCoroutine);
		if (armMoveCoroutine != null) {
			StopCoroutine(armMoveCoroutine);
			if (stage.level == 0 || stage.level == 2) {
				moveTo(armCircle, -0.59f, 4.44f, 0f, false, null);
			}
		}
		// condition holds the expected direction: 0 left, 1 up, 2 right, 3 down.
		if (target.condition == arrow) {
			moveCoroutine = StartCoroutine(armMove());
			StartCoroutine(attackAfter(target));
		} else {
			moveCoroutine = StartCoroutine(armFalse());
		}
		StartCoroutine(isAttackFalse());
	}
	private IEnumerator isAttackFalse() {
		yield return new WaitForSeconds(0.15f);
		isAttack = false;
	}

	/// <summary>
	/// Waits briefly so the arm visibly reaches the target, then counts the success and shifts the
	/// column. Round 2 does not update text here; its display shows count[3], which manDestroy
	/// fills.
	/// </summary>
	private IEnumerator attackAfter (objectScript target) {
		switch (stage.level) {
		    case 0:
				yield return new WaitForSeconds(0.05f);
                moveBy(target.gameObject, 0f, 0.4f, 0.05f);
				yield return new WaitForSeconds(0.05f);
				target.itemGet();
                count[0] ++;
				txtDisplay(0, count[0]);
		        break;
		    case 1:
				target.plantShow();
				yield return new WaitForSeconds(0.1f);
				target.plantPut();
                count[1] ++;
				txtDisplay(1, count[1]);
		        break;
		    case 2:
				yield return new WaitForSeconds(0.14f);
				target.manGet();
                count[2] ++;
		        break;    
		}
		allOneMove();
	}

    private IEnumerator levelChange(int level) {
        // The level is set first, so every count and timeLimit index below, and in the restarted
        // startEvent, already refers to the new round.
        stage.level = level;
		GameObject panel = Instantiate(Resources.Load<GameObject>("Prefabs/sikaku"));
        fadeSprite(panel, 0f, 1f, 2f, false);
        yield return new WaitForSeconds(2f);
        // Waits until no getItem objects remain before clearing the column, so pickups in flight
        // can finish.
        while (GameObject.FindWithTag("getItem") != null) {
            yield return 0;
        }
		GameObject[] digArray = GameObject.FindGameObjectsWithTag("Dig");
		foreach (GameObject dig in digArray) {
            Destroy(dig);
        }
		scaleTo(meter, 0f, 0f, 0f, null);
		circleDisplay(1f);

        GameObject[] backs = GameObject.FindGameObjectsWithTag("Back");
        if (level == 1) {
            moveTo(gameObject, - 4.75f, - 0.77f, 0.1f, false, null);
            moveTo(armCircle, - 2.6f, - 1.9f, 0.2f, false, null);
            moveTo(armFront, 0.5f, - 1.2f, 0.2f, false, null);
            backChange(backs, backSprite[0]);
			stage.arrowLength = 3;
			se.clip = clips[0];
        } else if (level == 2) {
            moveTo(gameObject, - 4.05f, - 0.77f, 0.1f, false, null);
            moveTo(armCircle, - 0.59f, 4.44f, 0.2f, false, null);
            moveTo(armFront, 0.54f, 1.5f, 0.2f, false, null);
            backChange(backs, backSprite[1]);
			stage.arrowLength = 4;
			se.clip = clips[1];
        }
        yield return new WaitForSeconds(0.5f);

        if (level == 2) {
            moveTo(armCircle, - 0.59f, 4.44f, 0.5f, false, null);
        }

        yield return new WaitForSeconds(0.5f);
        fadeSprite(panel, 1f, 0f, 2f, true);
        yield return new WaitForSeconds(1f);
        // Entering round 1 means round 0 has ended, and this is where its item total is saved as
        // MONEY.
        if (level == 1) {
            PlayerPrefs.SetInt("MONEY", stage.itemCount);
        }
        // gameStop stopped the jitter, so it is restarted before the new round's warm-up.
        keepMoveCoroutine = StartCoroutine(keepMove());
        StartCoroutine(startEvent());
    } 
    private void backChange(GameObject[] backs, Sprite spr) {
        foreach (GameObject obj in backs) {
            obj.GetComponent<SpriteRenderer>().sprite = spr;
        }
    }

    private IEnumerator keepMove() {
        int ran = 0;
        float moveLevel = 0.03f, duration = 0.05f;
        while (true) {
            ran = Random.Range(0, 4);
            // Picks one of four directions and moves 0.03 out, then back, each over 0.05 s, so the
            // net drift is zero.
            Vector2 vec = ran == 0 ? new Vector2(moveLevel, 0f) : ran == 1 ? new Vector2(-moveLevel, 0f) : ran == 2 ? new Vector2(0f, moveLevel) : new Vector2(0f, - moveLevel);
            moveBy(gameObject, vec.x, vec.y, duration);
            yield return new WaitForSeconds(duration);
            moveBy(gameObject, - vec.x, - vec.y, duration);
            yield return new WaitForSeconds(duration);
        }
    }

    private IEnumerator armMove() {
        switch (stage.level) {
            case 0:
            case 2:
                float duration0 = 0.05f;
                armMoveCoroutine = StartCoroutine(armMoveTo(0.54f, - 4.3f, duration0));
                yield return new WaitForSeconds(duration0 + 0.05f);
                // Round 0 hits call earthquake(false), and round 2 hits call earthquake(true);
                // misses always call it with true.
                if (stage.level == 0) {
                    stage.earthquake(false);
                } else {
                    stage.earthquake(true);
                }
                se.Play();
                armMoveCoroutine = StartCoroutine(armMoveTo(0.54f, 1.5f, duration0 * 2f));
                yield return new WaitForSeconds(duration0 * 2f);
                moveTo(armCircle, - 0.59f, 4.44f, 0.03f, false, null);
                break;
            case 1:
                float duration1 = 0.05f;
                armMoveCoroutine = StartCoroutine(armMoveTo(0.5f, - 3f, duration1));
                yield return new WaitForSeconds(duration1 + 0.05f);
				se.Play();

                armMoveCoroutine = StartCoroutine(armMoveTo(0.5f, - 1.2f, duration1 * 2f));
                yield return new WaitForSeconds(duration1 * 2f);
                break;
        }
    }

    private IEnumerator armFalse() {
        StartCoroutine(meterRed());
        // Each miss removes 0.3 s from the current round's limit.
        timeLimit[stage.level] -= 0.3f;
        switch (stage.level) {
            case 0:
            case 2:
                float duration0 = 0.05f;
                // A miss swings the arm upward instead of down toward the target, then returns it
                // to its rest position.
                armMoveCoroutine = StartCoroutine(armMoveTo(0.54f, 4f, duration0));
                yield return new WaitForSeconds(duration0 + 0.05f);
                stage.earthquake(true);
                armMoveCoroutine = StartCoroutine(armMoveTo(0.54f, 1.5f, duration0 * 2f));
                yield return new WaitForSeconds(duration0 * 2f);
                moveTo(armCircle, - 0.59f, 4.44f, 0f, false, null);
                break;
            case 1:
                float duration1 = 0.05f;
                armMoveCoroutine = StartCoroutine(armMoveTo(0.5f, 1.5f, duration1));
                yield return new WaitForSeconds(duration1 + 0.05f);
                stage.earthquake(true);
                armMoveCoroutine = StartCoroutine(armMoveTo(0.5f, - 1.2f, duration1 * 2f));
                yield return new WaitForSeconds(duration1 * 2f);
                break;
        }
    }

    private IEnumerator meterRed() {
        foreach(GameObject obj in circles) {
            obj.GetComponent<Image>().color = new Color32(170, 0, 0, 255);
        }
        scaleTo(meter, 1.05f, 1.05f, 0.1f, null);
        yield return new WaitForSeconds(0.1f);
        foreach(GameObject obj in circles) {
            obj.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
        }
        scaleTo(meter, 1f, 1f, 0.1f, null);
    }

    private IEnumerator gameStop() {
        // Setting start blocks further input while the round winds down.
        start = true;
        StopCoroutine(keepMoveCoroutine);
        // A round with no successes ends the run and returns to "Title".
        if (count[stage.level] <= 0) {
            moveTo(armFront, - 2f, - 2.7f, 1.5f, false, null);
            yield return new WaitForSeconds(1.5f);
            StartCoroutine(transitScene("Title"));
            yield break;
        }
        switch (stage.level) {
            case 0:
                moveTo(armFront, - 2f, - 2.7f, 1.5f, false, null);
                yield return new WaitForSeconds(1.5f);
                StartCoroutine(levelChange(1));
                break;
            case 1:
                moveTo(armFront, - 2f, - 2.7f, 1.5f, false, null);
                yield return new WaitForSeconds(1.5f);
                
                StartCoroutine(levelChange(2));
                break;
            case 2:
                moveTo(armFront, - 2f, - 2.7f, 1.5f, false, null);
				// Waits 2.5 s, longer than the arm's 1.5 s move, before collecting.
				yield return new WaitForSeconds(2.5f);
                StartCoroutine(manCollect());
				break;
        }
    }

    private void allOneMove() {
        GameObject[] array = GameObject.FindGameObjectsWithTag("Dig");
        foreach (GameObject obj in array) {
            obj.GetComponent<objectScript>().oneMove();
        }
        stage.objectCreate();
    }

    private IEnumerator manCollect() {
        GameObject[] array = GameObject.FindGameObjectsWithTag("GetMan");
        int manCount = 0;
        foreach (GameObject obj in array) {
            // Moves are staggered by 0.1 s. Each manDestroy fires 0.6 s after its move starts,
            // after the 0.5 s flight.
            moveTo(obj, 7.6f, 2.8f, 0.5f);
            StartCoroutine(manDestroy(obj, manCount));
            yield return new WaitForSeconds(0.1f);
            manCount ++;
        }
        yield return new WaitForSeconds(2f);
        PlayerPrefs.SetInt("DIG", count[0]);
        PlayerPrefs.SetInt("PLANT", count[1]);
        // HUMAN stores count[3], the collected total, rather than count[2].
        PlayerPrefs.SetInt("HUMAN", count[3]);
        StartCoroutine(transitScene("Battle"));
    }

    private IEnumerator transitScene(string sceneName) {
		 GameObject panel = Instantiate(Resources.Load<GameObject>("Prefabs/sikaku"));
        fadeSprite(panel, 0f, 1f, 2f, false);
		fadeAudio(bgm, 1f, 0f, 2f);
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(sceneName);
    }

    private IEnumerator manDestroy(GameObject man, int manCount) {
        yield return new WaitForSeconds(0.6f);
        Destroy(man);
        count[3] ++;
		txtDisplay(2, count[3]);
		// Every collected object plays seClips[1] on the next of three players in turn, so up to
		// three overlapping sounds can play.
		sePlayers[seCount].clip = seClips[1];
		sePlayers[seCount].Play();
		seCount ++;
		if (seCount > 2) {
			seCount = 0;
		}
    }

    private IEnumerator armMoveTo(float resultPositionX, float resultPositionY, float duration) {
        float moveToStartTime = Time.time, initPositionX = armFront.transform.localPosition.x, initPositionY = armFront.transform.localPosition.y, 
        movePositionX = resultPositionX - initPositionX, movePositionY = resultPositionY - initPositionY;
        // position is a Vector2, so writing it back sets the arm's local z to 0.
        Vector2 position = armFront.transform.localPosition;
        // With duration 0 the loop is skipped, and the arm jumps straight to the target. Otherwise
        // the final assignment corrects any overshoot from the last frame.
        if (duration != 0) {
            while (Time.time - moveToStartTime <= duration) {
                position.x = initPositionX + movePositionX * nomalAnimationCurve.Evaluate((Time.time - moveToStartTime) / duration);
                position.y = initPositionY + movePositionY * nomalAnimationCurve.Evaluate((Time.time - moveToStartTime) / duration);
                armFront.transform.localPosition = position;
                yield return 0;
            }
        }
        position.x = resultPositionX;
        position.y = resultPositionY;
        armFront.transform.localPosition = position;
    }

	private void txtDisplay (int index, int num) {
		string result = num.ToString();
		// Pads to three digits: 7 becomes "007", 42 becomes "042", and 123 is left as is.
		result = result.Length == 1 ? "00" + num.ToString() : result.Length == 2 ? "0" + num.ToString() : result;
		txt[index].text = result;
	}

	private void OnApplicationPause(bool pauseStatus) {
		if (pauseStatus) {
			PlayerPrefs.SetInt("PAUSE", 1);
			bgm.Pause();
			Time.timeScale = 0f;
			// When CHARGELESS is set, no reminder is scheduled.
			if (PlayerPrefs.GetInt("CHARGELESS", 0) != 0) {
				return;
			}
			System.DateTime startTime = System.DateTime.Parse(PlayerPrefs.GetString("CHARGE_START_TIME"), System.Globalization.CultureInfo.InvariantCulture);
    		System.TimeSpan time = UnbiasedTime.Instance.Now() - startTime;
    		// Full charge takes 30 minutes, minus 4 for each upgrade level above 1. At
    		// itemLevel[2] = 3, that is 22 minutes, or 1320 s. With 600 s elapsed since
    		// CHARGE_START_TIME, the notification is set 720 s ahead.
    		int num = (30 - ((itemLevel[2] - 1) * 4)) * 60 - Mathf.FloorToInt((float)time.TotalSeconds);
    		if (num > 0) {
				push("えねるぎ\u3000が\u3000まんたん\u3000に\u3000なった", num, 12071207);
    		}
		} else {
			PlayerPrefs.SetInt("PAUSE", 0);
			Time.timeScale = 1f;
			bgm.Play();
			// Resuming removes any reminder scheduled while paused.
			cancelPush();
		}
	}

	private void OnApplicationQuit() {
		if (PlayerPrefs.GetInt("PERMISSION_CHANGE", 0) == 1) {
			PlayerPrefs.SetInt("PERMISSION_CHANGE", 0);
		}
	}
}
