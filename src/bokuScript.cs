/*
 * Runs one battle scene: it loads the saved level, item levels and remaining life from
 * PlayerPrefs, slides the UI in, then fires particle attacks by hand or under automatic aiming
 * until this object's life reaches zero or no fighter or tank objects remain. Update is the hub:
 * it refreshes the meters, runs the two end checks once they are enabled by the check flag, and
 * handles input. Coroutines handle the timed parts: the intro slide, attack charging, the idle
 * bounce, auto aiming, the skip sequence, the money reward and sharing. Results go back to
 * PlayerPrefs for later scenes: level, remaining life, money, share flags and pause state.
 */
using NCMB;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class bokuScript : publicAction {
	//various items
	public bool alive = true;
	private int maxLife = 2000;
	[System.NonSerialized]public int life = 2000;
	public int[] itemLevel = new int[9];//1-4,5-6,7-9
	/// <summary>
	/// Damage per attack, indexed by level 1–7; index 0 is never reached because the level is read
	/// as at least 1 and capped at 7.
	/// </summary>
	[System.NonSerialized]public int[] damageData = new int[]{0, 130, 195, 292, 438, 658, 987, 1480};
	[System.NonSerialized]public int[] bokuLife = new int[]{0, 364000, 941850, 2129400, 4453312, 8845200, 16930265, 31511025};//upper 40%
	[System.NonSerialized]public int[] fighterLife = new int[]{0, 13000, 19500, 29250, 43875, 65812, 98718, 148078};
	[System.NonSerialized]public int[] tankLife = new int[]{0, 18200, 27300, 40950, 61425, 92137, 138206, 207309};
	[System.NonSerialized]public int[] getMoney = new int[]{0, 1300, 3050, 8150, 16360, 22240, 39400, 99999};
	/// <summary>
	/// Unit counts for four machine kinds; the skip sequence uses them up and Update shows them in
	/// machineCount.
	/// </summary>
	[System.NonSerialized]public int[] machineCountArray = new int[4];
	int bokuLevel = 1;
	private bool touch = true;
	private float attackMaxDuration = 5f;
	private float damageDuration = 0.2f;
	private bool endOnce = true;
	/// <summary>
	/// Until this is false, Update never ends the battle for lack of fighters and tanks; the skip
	/// sequence clears it once its missiles are gone.
	/// </summary>
	public bool isCreate = true;
	public AnimationCurve transitCurve = AnimationCurve.Linear(0, 0, 1, 1);

	//object list
	public int human;
	public bool end;
	private int startLife;
	/// <summary>
	/// Turns on both end checks in Update; it is set only after the stage is built or the skip
	/// sequence has finished.
	/// </summary>
	private bool check;
	public ParticleSystem attack;
	public RectTransform canvasRect;
	public Slider lifeMeter;

	public GameObject endGroup;//after-battle

	private bool attackCharge;
	private int memoryHuman;
	public AudioSource sePlayer;
	public Text humanText;

	/// <summary>
	/// Time since the last text refresh, compared against damageDuration, which is re-rolled every
	/// time.
	/// </summary>
	private float timeCount;
	private bool buttonEnabled;
	public GameObject selectGroup;
	private bool humanDead;

	public GameObject[] money;
	public Text[] moneyText;
	public AudioSource bgm;

	public Color[] bokuColor;
	public Text[] machineCount;
	public Text[] lifeText;
	public GameObject[] robotIcon;

	private float attackGageStartTime;
	public GameObject upperGroup;
	public GameObject lowerGroup;
	public GameObject eyeGroup;
	public bool auto;

	
	void Start () {
		//インターネット接続設定時、代入し忘れに注意
		PlayerPrefs.SetInt("CONDITION", 2);
		//setup
		string[] itemLevelString = PlayerPrefs.GetString("ITEMLEVEL", "1/1/1/1/1/1/0/0/0").Split('/');
		// The default string has nine parts, one per itemLevel entry.
		for (int i = 0; i < 9; i++) {itemLevel[i] = int.Parse(itemLevelString[i]);}
		bokuLevel = PlayerPrefs.GetInt("LEVEL", 1);
		// Capped at 7 because every per-level table has eight entries, with levels stored at 1–7.
		bokuLevel = bokuLevel >= 7 ? 7 : bokuLevel;
		maxLife = bokuLife[bokuLevel];
		int savedLife = PlayerPrefs.GetInt("REMAINING", 0);
		// A saved value of 0 means there is no battle in progress, and a value at or above the new
		// maximum (for example after a level up) also starts at full life.
		life = savedLife == 0 || savedLife >= maxLife ? maxLife : savedLife;
		startLife = life;
		attack.GetComponent<attackScript>().damageValue = damageData[bokuLevel];
		lifeText[0].text = "/ " + maxLife.ToString();
		GetComponent<SpriteRenderer>().color = bokuColor[bokuLevel];
		attack.startColor = bokuColor[bokuLevel];
		StartCoroutine(keepMovement());

		auto = true;
		StartCoroutine(autoSetup());

		//first animation
		GameObject panel = Instantiate(Resources.Load<GameObject>("Prefabs/sikaku"));
		// The intro fade runs at the same time as the one-second delay in first(), so the slide
		// starts halfway through the two-second fade.
		fadeSprite(panel, 1, 0, 2, true);
		StartCoroutine(first());
	}
	IEnumerator first() {
		yield return new WaitForSeconds(1);
		moveBy(gameObject, -9.2f, 0, 6, transitCurve);
		moveTo(lifeMeter.gameObject, 321, 321, 6, false, transitCurve);
		moveTo(selectGroup, 0, 0, 6, false, transitCurve);
		yield return new WaitForSeconds(6);
		// Buttons stay off until the six-second slides end, so the battle or skip sequence cannot
		// start while the panels are still moving.
		buttonEnabled = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {androidBackButton();}
		lifeMeter.value = (float)life / maxLife;
		//victory check
		if (life <= 0 && endOnce && check) {
			alive = false;
			endOnce = false;
			coloration(gameObject, 0, 0, 0, 255, 3);
			lifeMeter.gameObject.transform.FindChild("Fill Area").transform.FindChild("Fill").GetComponent<Image>().color = new Color32(0, 0, 0, 0);
			humanEnd();
		}
		// The battle counts as finished only when no object tagged fighter or tank exists.
		if (endOnce && check && !isCreate && GameObject.FindWithTag("fighter") == null && GameObject.FindWithTag("tank") == null) {
			bokuEnd();
			endOnce = false;
			end = true;
		}

		timeCount += Time.deltaTime;
		if (timeCount >= damageDuration) {
			if (alive) {rotateTo(gameObject, -0.2f + random(0.4f), 0.03f);}
			for (int i = 0; i < 4; i++) {machineCount[i].text = machineCountArray[i].ToString();}
			lifeText[1].text = life <= 0 ? "0" : life.ToString();
			lifeText[2].text = (startLife - life).ToString();
			// The next refresh comes 0.1 to 0.4 seconds later; for example a roll of 500 gives 0.1
			// + 0.3 × 0.5 = 0.25 s.
			damageDuration = 0.1f + 0.3f * (Random.Range(0, 1001) / 1000f);
			timeCount = 0;
		}

		//input
		if (auto) {return;}
		if (alive) {
			if (Input.GetMouseButtonDown(0) || isTouch() == TouchPhase.Began) {
				// touch is false while attackSetup is running, so a second press cannot start an
				// overlapping charge.
				if (touch) {
					attackCharge = true;
					StartCoroutine(attackSetup());
				}
			}
			if (Input.GetMouseButtonUp(0) || isTouch() == TouchPhase.Ended) {
				if (attackCharge) {
					Vector3 mouse = Camera.main.ScreenToWorldPoint (Input.mousePosition);
					float rad = Mathf.Atan2 (mouse.x - attack.transform.position.x, mouse.y - attack.transform.position.y);
					float angle = rad * 180 / Mathf.PI;
					// Atan2(dx, dy) gives the angle from straight up, clockwise; the +200 offset
					// here differs from the −90 used in autoSetup.
					attack.transform.rotation = Quaternion.Euler (angle + 200, 90, 0);
					sePlayer.Play();
					attackCharge = false;
				}
			}
			lifeMeter.value = (float)life / maxLife;
			//death
			if (life <= 0) {
				alive = false;
				coloration(gameObject, 0, 0, 0, 255, 3);
				moveTo(endGroup, 0, 0, 6);
			}
		}
		//update human count
		if (memoryHuman != human) {
			humanText.text = human + "人ほろぼした";
			memoryHuman = human;
		}
	}
	void androidBackButton() {
		// A y above −100 means the result panel has slid in, so Back returns to the title;
		// otherwise Back shows the quit panel and pauses, or hides it and resumes.
		if (endGroup.transform.localPosition.y > -100) {titleButton();}
		else if (Time.timeScale > 0.5f) {
			moveTo(GameObject.FindWithTag("quit"), 0, 0, 0);
			GameObject.FindWithTag("quit").transform.SetAsLastSibling();
			Time.timeScale = 0;
		} else {
			moveTo(GameObject.FindWithTag("quit"), 0, -1000, 0);
			Time.timeScale = 1;
		}
	}

	/*button*/
	public void battleButton() {
		if (buttonEnabled) {
			StartCoroutine(battleButtonSetup());
			buttonEnabled = false;
		}
	}
	IEnumerator battleButtonSetup() {
		moveTo(selectGroup, -660, 0, 0.7f, false, transitCurve);
		yield return new WaitForSeconds(0.7f);
		GameObject.FindWithTag("Back").GetComponent<stageBuild>().build();
		yield return new WaitForSeconds(1);
		// Setting check one second after build gives the stage time to create its units before the
		// end checks begin.
		check = true;
	}
	public void skipButton() {
		if (buttonEnabled) {
			StartCoroutine(skipButtonSetup());
			buttonEnabled = false;
		}
	}
	/// <summary>
	/// Instead of fighting, turns each stored machine into a missile with precomputed damage, one
	/// every 0.1 s, and enables the end checks only after all missiles are gone.
	/// </summary>
	IEnumerator skipButtonSetup() {
		moveTo(selectGroup, -660, 0, 0.7f, false, transitCurve);
		yield return new WaitForSeconds(0.7f);
		GameObject missilePrefab = Resources.Load<GameObject>("Prefabs/enemy/missile4");
		float randomValue;
		float damage;
		while (0 < machineCountArray[0]) {
			GameObject obj = Instantiate(missilePrefab);
			obj.transform.position = new Vector2(-8.3f, 4.6f);
			randomValue = itemLevel[8] != 0 ? 90 + random(20) : 30 + random(15);
			// The first division is between ints and truncates before the float math. With
			// itemLevel[3] = 1 and level 1: 13000 / 130 = 100, then / 100f = 1, then × roll 30–45
			// × 130 gives 3900–5850. If itemLevel[8] is nonzero, the roll is 90–110 instead.
			damage = (fighterLife[itemLevel[3]] / damageData[bokuLevel]) / 100f * randomValue * damageData[itemLevel[3]];
			Debug.Log(damage);
			obj.GetComponent<missileScript>().damageValueSetup(Mathf.RoundToInt(damage));
			machineCountArray[0]--;
			yield return new WaitForSeconds(0.1f);
		}
		while (0 < machineCountArray[1]) {
			GameObject obj = Instantiate(missilePrefab);
			obj.transform.position = new Vector2(-6.89f, 4.6f);
			randomValue = 30 + random(15);
			damage = (tankLife[itemLevel[4]] / damageData[bokuLevel]) / 140f * randomValue * damageData[itemLevel[4]];
			Debug.Log(damage);
			obj.GetComponent<missileScript>().damageValueSetup(Mathf.RoundToInt(damage));
			machineCountArray[1]--;
			yield return new WaitForSeconds(0.1f);
		}
		missilePrefab = Resources.Load<GameObject>("Prefabs/enemy/missile6");
		while (0 < machineCountArray[2]) {
			GameObject obj = Instantiate(missilePrefab);
			obj.transform.position = new Vector2(-5.5f, 4.6f);
			randomValue = 400 + random(100);
			// The +4 offset reads the upper half of the tables, so itemLevel[6] must stay within
			// 0–3 for the index to stay within the eight entries; the same holds for itemLevel[7]
			// below.
			damage = (tankLife[itemLevel[6] + 4] * 8 / damageData[bokuLevel]) / (140 * 8f) * randomValue * damageData[itemLevel[6] + 4];
			Debug.Log(damage);
			obj.GetComponent<missileScript>().damageValueSetup(Mathf.RoundToInt(damage));
			machineCountArray[2]--;
			yield return new WaitForSeconds(0.1f);
		}
		while (0 < machineCountArray[3]) {
			GameObject obj = Instantiate(missilePrefab);
			obj.transform.position = new Vector2(-4.2f, 4.6f);
			randomValue = 100 + random(100);
			damage = (fighterLife[itemLevel[7] + 4] * 6 / damageData[bokuLevel]) / (100 * 6f) * randomValue * damageData[itemLevel[7] + 4] * 3;
			Debug.Log(damage);
			obj.GetComponent<missileScript>().damageValueSetup(Mathf.RoundToInt(damage));
			machineCountArray[3]--;
			yield return new WaitForSeconds(0.1f);
		}
		// Waits one frame at a time until no object tagged missile is left, so the end checks see
		// the final state.
		while (GameObject.FindWithTag("missile") != null) {yield return 0;}
		isCreate = false;
		check = true;
	}

	/*boku end*/
	void humanEnd() {//if human die
		humanDead = false;
		PlayerPrefs.SetInt("LEVEL", bokuLevel + 1);
		PlayerPrefs.SetInt("REMAINING", 0);
		moveTo(endGroup, 0, 0, 2, false, transitCurve);
		StartCoroutine(moneyGetEvent());
		humanText.text = PlayerPrefs.GetInt("DIG") + "　の　つち　を　たがやし\n" + PlayerPrefs.GetInt("PLANT") + "　の　なえぎ　を　うえ\n" + PlayerPrefs.GetInt("HUMAN") + "　の　ひと　を　しゅうかく　し\nなにか　を　ころしました";
		PlayerPrefs.SetInt("STOCK", 0);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// Runs when no fighters or tanks remain. It saves the current life so the next battle's Start
	/// picks it up as REMAINING.
	/// </summary>
	void bokuEnd() {//if boku die
		humanDead = true;
		Debug.Log(life);
		PlayerPrefs.SetInt("REMAINING", life);
		moveTo(endGroup, 0, 0, 2, false, transitCurve);
		humanText.text = PlayerPrefs.GetInt("DIG") + "　の　つち　を　たがやし\n" + PlayerPrefs.GetInt("PLANT") + "　の　なえぎ　を　うえ\n" + PlayerPrefs.GetInt("HUMAN") + "　の　ひと　を　しゅうかく　し\nぜんめつ　しました";
		PlayerPrefs.SetInt("STOCK", 0);
		PlayerPrefs.Save();
	}
	/// <summary>
	/// The two-second wait matches the endGroup slide. The new total is saved before the count-up
	/// display, so leaving early does not lose the gain. Example: level 2 adds getMoney[2] = 3050.
	/// </summary>
	IEnumerator moneyGetEvent() {
		yield return new WaitForSeconds(2);
		int nowMoney = PlayerPrefs.GetInt("MONEY", 0);
		int gain = getMoney[bokuLevel];
		PlayerPrefs.SetInt("MONEY", nowMoney + gain);
		moneyText[0].text = nowMoney.ToString();
		moneyText[1].text = gain.ToString();
		float duration = 0.5f;
		scaleTo(money[0], 1, 1, duration, transitCurve);
		scaleTo(money[1], 1.37f, 1.37f, duration, transitCurve);
		yield return new WaitForSeconds(1 + duration);
		scaleTo(money[1], 1, 1, duration, transitCurve);
		yield return new WaitForSeconds(duration);
		moneyText[0].text = (nowMoney + gain).ToString();
		moneyText[1].text = string.Empty;
        yield return new WaitForSeconds(duration);
        Destroy(moneyText[1].gameObject);
	}
	IEnumerator damageEffect() {
		scaleTo(lifeText[2].gameObject, 1.1f, 1.1f, 0);
		yield return new WaitForSeconds(0.1f);
		scaleTo(lifeText[2].gameObject, 1, 1, 0);
	}

	/*control*/
	private TouchPhase isTouch () {//タッチは一本で
        // Only the first finger is read. Returning Canceled when there is no touch means neither
        // the Began nor the Ended test in Update can match.
        if (Input.touchCount > 0) {return Input.GetTouch (0).phase;}
        return TouchPhase.Canceled;
    }

	/*damageArea*/	
	public void damage () {//damageArea
	}
	
	/// <summary>
	/// Holding for up to one second sets length from the curve. After release, length scales the
	/// spray: at length 0.5 the spray uses 900 particles and gravity 0.9, and the attack lasts 4.9
	/// s. touch stays false until the whole attack ends.
	/// </summary>
	IEnumerator attackSetup() {
		touch = false;
		float duration = 1;
		float length = 0;
		attackGageStartTime = Time.time;
		while (attackCharge && Time.time - attackGageStartTime <= duration) {
			length = nomalAnimationCurve.Evaluate((Time.time - attackGageStartTime) / duration);
			yield return 0;
		}
		// Charging stops growing after one second, but the shot still waits here for release,
		// which Update or autoSetup signals by clearing attackCharge.
		while (attackCharge) {yield return 0;}
		attack.maxParticles = Mathf.RoundToInt(300 + 1200 * length);
		attack.gravityModifier = 1.5f - 1.2f * length;
		sePlayer.Play();
		attack.Play();
		duration = 4 + 1.8f * length;
		attackGageStartTime = Time.time;
		while (Time.time - attackGageStartTime <= duration) {
			yield return 0;
		}
		touch = true;
	}

	/// <summary>
	/// A 0.9-second bounce cycle. The negative x scale keeps the sprite mirrored. alive is checked
	/// only at the top of each cycle, so a cycle in progress still finishes.
	/// </summary>
	IEnumerator keepMovement() {
		while (true) {
			if (!alive) {break;}
			yield return new WaitForSeconds(0.5f);
			scaleTo(lowerGroup, 1.05f, 1, 0.1f, null);
			scaleTo(gameObject, -1.24f, 1.26f, 0.1f, null);
			yield return new WaitForSeconds(0.1f);
			scaleTo(upperGroup, 1.05f, 1, 0.1f, null);
			yield return new WaitForSeconds(0.1f);
			scaleTo(lowerGroup, 1, 1, 0.2f, null);
			yield return new WaitForSeconds(0.2f);
			scaleTo(upperGroup, 1, 1, 0.1f, null);
			scaleTo(gameObject, -1.24f, 1.24f, 0.1f, null);
		}
	}
	IEnumerator autoSetup() {
		eyeScript eye = GameObject.Find("eyeball13").GetComponent<eyeScript>();
		eye.auto = true;
		while (auto) {
			if (!alive) {break;}
			// Waits for the previous attackSetup to finish, because touch returns to true only at
			// its end.
			while (!touch) {yield return 0;}
			attackCharge = true;
			StartCoroutine(attackSetup());
			// 1.1 s lets the one-second charge reach its full value before release.
			yield return new WaitForSeconds(1.1f);
			while (eye.target == null) {yield return 0;}
			Vector3 toPosition = eye.target.transform.position;
			// Aims 4 units above the target's position.
			Vector2 mouse = new Vector2(toPosition.x, toPosition.y + 4);
			float rad = Mathf.Atan2(mouse.x - attack.transform.position.x, mouse.y - attack.transform.position.y);
			float angle = rad * 180 / Mathf.PI;
			attack.transform.rotation = Quaternion.Euler(angle - 90, 90, 0);
			attackCharge = false;
		}
		// Runs only after auto is cleared or this object dies; it shows the life meter and gives
		// eye control back.
		fade(lifeMeter.gameObject, 0, 1, 1, false);
		eye.auto = false;
	}

	/*tweet*/
	public void tweetButton() {
		StartCoroutine(tweet());
	}
	IEnumerator tweet() {
		// Without storage permission, an alert is shown and permission is requested, but this
		// share never includes an image. After a grant, PERMISSION_CHANGE keeps image shares off
		// until OnApplicationQuit resets it.
		if (!UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
			GameObject alert = GameObject.FindWithTag("Respawn");
			alert.transform.SetAsLastSibling();
			moveTo(alert, 0, 0, 0);
			yield return new WaitForSeconds(3);
			int requestResult = -1;
			UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE, () => requestResult = 0, () => requestResult = 1);
			while (requestResult == -1) {yield return 0;}
			if (requestResult == 0) {
				PlayerPrefs.SetInt("PERMISSION_CHANGE", 1);
				yield return new WaitForSeconds(3);
				moveTo(alert, 0, 1000, 0);
			} else {
				moveTo(alert, 0, 1000, 0);
			}
			StartCoroutine(noImageTweetSetup());
		} else {
			if (PlayerPrefs.GetInt("PERMISSION_CHANGE", 0) == 0) {
				StartCoroutine(tweetSetup());
			} else {
				StartCoroutine(noImageTweetSetup());
			}
			yield return 0;
		}
	}
	IEnumerator tweetSetup() {
		// Waiting for the end of the frame lets the screenshot capture the fully rendered frame.
		yield return new WaitForEndOfFrame();
		bool androidWait = true;
		bool iosWait = true;
		string imagePath = Application.persistentDataPath + "/screenShot.png";
		bool storageEnabled = true;
		// TWEET is set after the first successful image share; after that, the old file is deleted
		// and the flag is not written again.
		if (PlayerPrefs.GetInt("TWEET", 0) != 0) {
			System.IO.File.Delete(imagePath);
			storageEnabled = false;
		}
        Application.CaptureScreenshot("screenShot.png");
        yield return new WaitForEndOfFrame();
		string[] urls = new string[2];
		NCMBObject iosUrl = new NCMBObject("URL");
		iosUrl.ObjectId = "4xZuToWsKNkwjtTF";
		// Both fetches run together, and each callback clears its own wait flag whether it
		// succeeds or fails, so the loop below always ends once both have answered.
		iosUrl.FetchAsync((NCMBException e) => {
			if (e != null) {
				urls[0] = "http://bit.ly/ICFCzV";
				iosWait = false; 
			} else {
				urls[0] = iosUrl["url"].ToString();
				iosWait = false;
			}
		});
		NCMBObject androidUrl = new NCMBObject("URL");
		androidUrl.ObjectId = "QQjKvV0fmAO3sbMn";
		androidUrl.FetchAsync((NCMBException e) => {
			if (e != null) {
				urls[1] = "http://bit.ly/ICFCzV";
				androidWait = false; 
			} else {
				urls[1] = androidUrl["url"].ToString();
				androidWait = false;
			}
		});
		while (androidWait || iosWait) {yield return 0;}
		string text = humanDead ? "ぜんめつ　しました" : "なにか　を　ころしました";
		text += "　#ひとたがやし\n【あいほん】" + urls[0] + " \n【あんどろ】" + urls[1];
		Debug.Log(text);
		AndroidJavaObject andObj = new AndroidJavaObject("com.example.localNotification");
		andObj.Call("Share", text, imagePath);
		if (storageEnabled) {PlayerPrefs.SetInt("TWEET", 1);PlayerPrefs.Save();}
	}
	IEnumerator noImageTweetSetup() {
		bool androidWait = true;
		bool iosWait = true;
		string[] urls = new string[2];
		NCMBObject iosUrl = new NCMBObject("URL");
		iosUrl.ObjectId = "4xZuToWsKNkwjtTF";
		iosUrl.FetchAsync((NCMBException e) => {
			if (e != null) {
				urls[0] = "http://bit.ly/ICFCzV";
				iosWait = false; 
			} else {
				urls[0] = iosUrl["url"].ToString();
				iosWait = false;
			}
		});
		NCMBObject androidUrl = new NCMBObject("URL");
		androidUrl.ObjectId = "QQjKvV0fmAO3sbMn";
		androidUrl.FetchAsync((NCMBException e) => {
			if (e != null) {
				urls[1] = "http://bit.ly/ICFCzV";
				androidWait = false; 
			} else {
				urls[1] = androidUrl["url"].ToString();
				androidWait = false;
			}
		});
		// On a fetch error the slot gets a fixed fallback string, so the text always has two
		// entries.
		while (androidWait || iosWait) {yield return 0;}
		string text = humanDead ? "ぜんめつ　しました" : "なにか　を　ころしました";
		text += "　#ひとたがやし\n【あいほん】" + urls[0] + " \n【あんどろ】" + urls[1];
		string url = string.Empty;
		Debug.Log(text);
		SocialConnector.Share(text, url);
	}

	/*title*/
	public void titleButton() {
		StartCoroutine(titleButtonSetup());
	}
	IEnumerator titleButtonSetup() {
		// Moves the FirstPanel object to the end of its sibling list, so it draws over the other
		// UI while the fade and music fade run before the scene change.
		GameObject.FindWithTag("FirstPanel").transform.SetAsLastSibling();
		GameObject panel = Instantiate(Resources.Load<GameObject>("Prefabs/sikaku"));
		fadeSprite(panel, 0, 1, 2, false);
		fadeAudio(bgm, 1, 0, 2);
		yield return new WaitForSeconds(2);
		SceneManager.LoadScene("Title");
	}
	private void OnApplicationPause (bool pauseStatus) {
		if (pauseStatus) {
			bgm.Pause();
			PlayerPrefs.SetInt("PAUSE", 1);
			Time.timeScale = 0;
			//charge notice
			if(PlayerPrefs.GetInt("CHARGELESS", 0) != 0) {return;}
			// If CHARGELESS is nonzero, the notification is skipped. Otherwise the stored start
			// time is parsed with the invariant culture, so the format does not depend on device
			// locale.
			System.DateTime date = System.DateTime.Parse(PlayerPrefs.GetString("CHARGE_START_TIME"), System.Globalization.CultureInfo.InvariantCulture);
			System.TimeSpan elapsedTime = UnbiasedTime.Instance.Now() - date;
			// The wait is 30 minutes minus 4 minutes per item level above 1, minus the time
			// already elapsed. Example: itemLevel[2] = 3 and 600 s elapsed gives 1800 − 480 − 600
			// = 720 s; a result of zero or less schedules nothing.
			int notificationTime = 30 * 60 - (itemLevel[2] - 1) * 4 * 60 - Mathf.FloorToInt((float)elapsedTime.TotalSeconds);
			if (notificationTime > 0) {push("えねるぎ　が　まんたん　に　なった", notificationTime, 12071207);}//set notification, 30min/lv up below 4 min
		} else {
			PlayerPrefs.SetInt("PAUSE", 0);
			Time.timeScale = 1;
			bgm.Play();
			cancelPush();
		}
	}
	void OnApplicationQuit() {
		if (PlayerPrefs.GetInt("PERMISSION_CHANGE", 0) == 1) {
			PlayerPrefs.SetInt("PERMISSION_CHANGE", 0);
		}
	}
	
	/// <summary>
	/// Returns a value from 0 to value inclusive, in steps of value/10000, because Random.Range
	/// with ints excludes the upper bound 10001.
	/// </summary>
	private float random (float value) {return value * (Random.Range(0, 10001) / 10000f);}
}
