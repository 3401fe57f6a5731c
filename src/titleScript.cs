/*
 * Runs the title screen. It fades the scene in, starts the looping wheel, brain, robot and cloud
 * animations, loads saved money and item levels, and runs an energy meter that must fill before
 * the play button works. startChargeSetup either resumes a timed charge or, after a return from
 * play, may first offer a 12-second rewarded-video window (reward); if the player accepts
 * (adsButton then ads), adViewing makes the next charge finish at once. charge() measures an
 * UnbiasedTime clock against a start time kept in PlayerPrefs, so progress carries across scenes,
 * and start() writes a fresh start time before loading Main. tranditionSetup slides the world and
 * canvas groups between screens, the Escape key unwinds them, and the shop spends money to raise
 * the saved item levels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class titleScript : publicAction {
	public GameObject allGroup;
	public GameObject allCanvasGroup;
	public GameObject[] wheel;
	public AudioSource bgm;
	public AudioClip[] bgmArray;

	/// <summary>
	/// In-memory copy of the MONEY pref; buyItem lowers it and writes it back.
	/// </summary>
	private int money = 0;
	public Text moneyText;
	public GameObject moneyIcon;

	public GameObject playButton;
	public GameObject rewardButton;
	private System.DateTime chargeTime;
	private bool startDelay = true;
	/// <summary>
	/// Set true only when charge() completes, and it gates startButton.
	/// </summary>
	private bool playToggle;
	/// <summary>
	/// Meter state read by OnApplicationPause: -1 before any charge, 1 while charging, 2 during the
	/// reward window, 0 when charged.
	/// </summary>
	private int condition = -1;
	/// <summary>
	/// Seconds left in the running charge, refreshed every tick of charge().
	/// </summary>
	private int chargeSecond;
	/// <summary>
	/// Read from CHARGELESS. When true, charges finish at once, interstitials are never requested,
	/// and the extra shop row shows "max".
	/// </summary>
	[System.NonSerialized] public bool chargeless;
	public GameObject meter;
	public Text meterText;
	public GameObject startIcon;
	public GameObject rewordIcon;
	private Coroutine startChargeCoroutine;
	private Coroutine rewardCoroutine;
	/// <summary>
	/// One-shot flag consumed by charge(), which then treats the charge span as -1000 minutes so it
	/// completes on its first check.
	/// </summary>
	private bool adViewing;
	/// <summary>
	/// True only inside the reward window, from 0.3 s after it opens until its 12 s run out or the
	/// ad button is pressed.
	/// </summary>
	private bool adButtonBool;
	/// <summary>
	/// Two half-ring images; circleDisplay rotates each through up to 180 degrees.
	/// </summary>
	public GameObject[] circles;

	private InterstitialAd interstitial;
	private bool isInterstitialClose;

	/// <summary>
	/// Scenarios with an index below level - 1 are unlocked.
	/// </summary>
	private int level = 1;
	public GameObject[] kakeraGroup;
	public GameObject[] brainGroup;
	private bool scenarioButtonEnabled = true;

	public GameObject touchBlock;

	public AnimationCurve transitCurve = AnimationCurve.Linear(0, 0, 1, 1);
	/// <summary>
	/// Index of the current screen (0 home, 1 to 3 the others), set at the end of each transition.
	/// </summary>
	private int screenCondition = 0;
	private bool backButtonEnabled = true;

	public GameObject shopBackButton;

	/// <summary>
	/// Each entry is "max/price at level 0/price at level 1/...". For item 0 at level 1, field 2
	/// gives a price of 200. At level 7 (the max) no field is read and the price becomes -1.
	/// </summary>
	private string[] itemData = {"7/0/200/1000/3000/6100/8000/11000/","7/0/300/1100/3200/6300/8200/12000/","7/0/400/1200/3300/6400/8300/13000/","7/0/500/900/2200/3300/5000/8000/","7/0/500/900/2200/3300/5000/8000/","7/0/700/1000/2400/3500/5100/8500/","3/6000/8000/14000/","3/6000/8000/14000/","1/10000/" };
	private int[] itemLevel = new int[9];
	private int[] maxLevel = new int[9];
	private int[] itemPrice = new int[9];
	public Text[] itemPriceText;
	public Text[] beforeLevelText;
	public Text[] afterLevelText;
	public Image[] priceIcon;

	private bool interstitialSwitch = true;

	/// <summary>
	/// X positions saved by brainOpen(true) so that brainOpen(false) can slide each piece back.
	/// </summary>
	private float[] kakeraPositionX = new float[7];


	/// <summary>
	/// chargeless is read before requestInterstitial because that method does nothing when
	/// chargeless is set.
	/// </summary>
	private void Awake(){
		if(PlayerPrefs.GetInt("PAUSE", 0) == 1){
			if(PlayerPrefs.GetInt("PERMISSION_CHANGE", 0) == 1){
				PlayerPrefs.SetInt("PERMISSION_CHANGE", 0);
			}
		}

		if(Advertisement.isSupported){
			switch(Application.platform){
				case RuntimePlatform.IPhonePlayer:
					Advertisement.Initialize("UNITY_ADS_IOS_GAME_ID");
					break;
				case RuntimePlatform.Android:
					Advertisement.Initialize("UNITY_ADS_ANDROID_GAME_ID");
					break;
			}
		}

		chargeless = PlayerPrefs.GetInt("CHARGELESS", 0) != 0;

		
		requestInterstitial();
	}

	private void Start(){
		// A nonzero CONDITION marks a return from play; transition 4 recentres on home and removes
		// the objects tagged "dead".
		if(PlayerPrefs.GetInt("CONDITION", 0) != 0){
			trandition(4);
		}
		
		GameObject whiteSikaku = Instantiate(Resources.Load<GameObject>("Prefabs/sikaku"));
		fadeSprite(whiteSikaku, 1f, 0f, 2f, true);

		// Wheels alternate direction: 30, -30, 30 degrees and so on.
		bool leftBool = true;
		foreach(GameObject obj in wheel){
			float rotate = leftBool ? 30f : -30f;
			rotateBy(obj, rotate, 1f);
			leftBool = !leftBool;
		}

		GameObject[] getBrain = GameObject.FindGameObjectsWithTag("brain");
		foreach(GameObject obj in getBrain){
			StartCoroutine(brainKeepMove(obj));
		}

		StartCoroutine(robotKeepMove());
		StartCoroutine(cloudBuildSetup());
		StartCoroutine(cloudStartSetup());

		money = PlayerPrefs.GetInt("MONEY", 0);
		moneyText.text = money.ToString();

		itemSetup();
		scenarioSetup();

		startChargeCoroutine = StartCoroutine(startChargeSetup());
	}

	/// <summary>
	/// Escape (the Android back key) goes through backButton, which checks backButtonEnabled.
	/// </summary>
	private void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			backButton();
		}
	}

	public void startButton(){
		if(playToggle){
			StartCoroutine(start());
		}
	}

	/// <summary>
	/// The touch blocker is raised so nothing else can be pressed during the 2 s fade. chargeStart
	/// stores the new start time before Main loads, so the next visit measures its charge from this
	/// moment.
	/// </summary>
	IEnumerator start(){
		touchBlock.transform.SetAsLastSibling();

		GameObject panel = Instantiate(Resources.Load<GameObject>("Prefabs/sikaku"));
		fadeSprite(panel, 0f, 1f, 2f, false);
		fadeAudio(bgm, 1f, 0f, 2f); 

		chargeStart();
		
		yield return new WaitForSeconds(2f);

		SceneManager.LoadScene("Main");
	}

	/// <summary>
	/// After 1 s there are three cases. With chargeless set or a stocked charge, the charge
	/// finishes at once. With CONDITION 0, the saved charge resumes. Otherwise CONDITION is cleared
	/// and a reward offer may be made.
	/// </summary>
	IEnumerator startChargeSetup(){
		yield return new WaitForSeconds(1f);

		if(chargeless || PlayerPrefs.GetInt("STOCK", 0) > 0){
			adViewing = true;
			StartCoroutine(charge());

		}else{
			if(PlayerPrefs.GetInt("CONDITION", 0) == 0){
				StartCoroutine(charge());
			}else{
				PlayerPrefs.SetInt("CONDITION", 0);

				bool chargeStartBool = true;
				if(Application.internetReachability != NetworkReachability.NotReachable){
					Debug.Log("sinsa");
					int adsCount = PlayerPrefs.GetInt("ADS_COUNT", 0);
					// The offer becomes less likely with each repeat: adsCount 0 gives 90%, 1
					// gives 70%, 4 gives 10%. At 5 or more, percent is -0.1 or lower, so random (0
					// to 10000) never passes.
					float percent = 0.9f - adsCount * 0.2f;
					int random = Random.Range(0, 10000 + 1);
					Debug.Log(adsCount);
					if(random <= 10000f * percent){
						float addTime = 0f;
						// Polls for a ready ad for about 2 s of frames. If none is ready,
						// chargeStartBool stays true and normal charging begins.
						while(addTime <= 2f){
							if(Advertisement.IsReady()){
								PlayerPrefs.SetInt("ADS_COUNT", adsCount + 1);
								rewardCoroutine = StartCoroutine(reward());
								chargeStartBool = false;
								break;
							}

							addTime += Time.deltaTime;
							yield return null;
						}
					}
				}

				if(chargeStartBool){
					StartCoroutine(charge());
					PlayerPrefs.SetInt("ADS_COUNT", 0);
					PlayerPrefs.Save();
				}
			}
		}
	}

	/// <summary>
	/// Upgrade 0 lengthens the offset. Level 1 gives value 20 and 75 s; each level adds 9 s, so
	/// level 7 gives 129 s. The start time lies that far in the future, and charge() clamps the
	/// negative elapsed span to an empty ring.
	/// </summary>
	private void chargeStart(){
		int value = (itemLevel[0] - 1) * 3 + 20;
		int duration = value * 3 + 15;
		chargeTime = UnbiasedTime.Instance.Now().AddSeconds(duration);
		// The start time is saved in the invariant culture's format, which charge() and the pause
		// handlers read back whatever the device's language or region.
		PlayerPrefs.SetString("CHARGE_START_TIME", chargeTime.ToString(System.Globalization.CultureInfo.InvariantCulture));
		Debug.Log(chargeTime);
	}

	/// <summary>
	/// Charge length comes from upgrade 2. Level 1 gives 30 minutes and each level removes 4, so
	/// level 7 gives 6 minutes. The level is re-read every second, so an upgrade bought mid-charge
	/// takes effect at once.
	/// </summary>
	private IEnumerator charge(){
		chargeTime = System.DateTime.Parse(PlayerPrefs.GetString("CHARGE_START_TIME", "2016/03/20 00:00:00"), System.Globalization.CultureInfo.InvariantCulture);
		circleDisplay(0f);
		StartCoroutine(meterMove(true));

		int chargeLevel = itemLevel[2];
		int duration = 30 - (chargeLevel - 1) * 4;
		System.TimeSpan chargeSpan = new System.TimeSpan(0, duration, 0);
		int spanMinute = -1;

		condition = 1;

		while(true){
			if(chargeLevel != itemLevel[2]){
				chargeLevel = itemLevel[2];
				duration = 30 - (chargeLevel - 1) * 4;
				chargeSpan = new System.TimeSpan(0, duration, 0);
			}

			// Elapsed time is at most 129 s negative, which is always above -1000 minutes, so this
			// forces the else branch on this pass.
			if(adViewing || chargeless){
				duration = -1000;
				chargeSpan = new System.TimeSpan(0, duration, 0);

				adViewing = false;
			}

			System.TimeSpan span = UnbiasedTime.Instance.Now() - chargeTime;
			if(span < chargeSpan){
				// For example, 15 minutes into a 30-minute charge gives 0.5, which is half the
				// ring.
				circleDisplay((float)span.TotalSeconds / (duration * 60f));

				chargeSecond = duration * 60 - Mathf.RoundToInt((float)span.TotalSeconds);

				// Minutes left, rounded up. At 14.5 minutes elapsed of 30 this shows 30 - 14 = 16.
				// The text is set only when the number changes.
				int minute = duration  - Mathf.FloorToInt((float)span.TotalMinutes);
				if(minute != spanMinute){
					spanMinute = minute;
					meterText.text = minute.ToString();
				}

				yield return new WaitForSeconds(1f);

			}else{

				// Completion sets STOCK to 1, so a later visit goes straight to a full meter
				// through startChargeSetup.
				circleDisplay(1f);

				playToggle = true;
				playButton.transform.SetAsLastSibling();

				condition = 0;

				meterText.text = string.Empty;

				fade(startIcon, 0f, 1f, 0.5f);

				PlayerPrefs.SetInt("STOCK", 1);

				yield return null;
				break;
			}
		}
	}

	/// <summary>
	/// The ring drains from full to empty over 12 s while the meter pulses about once a second. If
	/// adsButton stops this coroutine, the closing steps (charge restart and ADS_COUNT reset) are
	/// skipped and the ad callback starts charge() instead.
	/// </summary>
	private IEnumerator reward(){
		meterText.text = string.Empty;
		circleDisplay(1f);

		fade(rewordIcon, 0f, 1f, 0f);
		StartCoroutine(meterMove(true));

		yield return new WaitForSeconds(0.3f);
		adButtonBool = true;
		rewardButton.transform.SetAsLastSibling();

		condition = 2;

		float startTime = Time.time;
		float duration = 12f;
		float span = 0f;
		while (Time.time - startTime <= duration){

			circleDisplay( 1f - (((Time.time - startTime) / duration)));

			span += Time.deltaTime;
			if(span > 1){
				StartCoroutine(rewardRed());
				span = 0;
			}

			yield return null;
		}
				
		adButtonBool = false;

		StartCoroutine(meterMove(false));
		
		yield return new WaitForSeconds(0.8f);



		fade(rewordIcon, 1f, 0f, 0f);

		StartCoroutine(charge());

		PlayerPrefs.SetInt("ADS_COUNT", 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A 0.1 s flash: the meter grows to 1.05 and the rings turn grey, then both return to black
	/// and scale 1.
	/// </summary>
	private IEnumerator rewardRed(){
		scaleTo(meter, 1.05f, 1.05f, 0.1f);

		foreach(GameObject obj in circles){
			obj.GetComponent<Image>().color = new Color32(206, 206, 206, 255);
		}

		yield return new WaitForSeconds(0.1f);

		foreach(GameObject obj in circles){
			obj.GetComponent<Image>().color = new Color32(0, 0, 0, 255);
		}

		scaleTo(meter, 1f, 1f, 0.1f);
	}

	/// <summary>
	/// Works only inside the reward window and with an ad ready. It stops the countdown first so
	/// its fallback charge() cannot also run.
	/// </summary>
	public void adsButton(){
		if(!adButtonBool) return;
		if(Advertisement.IsReady()){
			adButtonBool = false;

			StopCoroutine(rewardCoroutine);
			scaleTo(meter, 0f, 0f, 0f);
			fade(rewordIcon, 1f, 0f, 0f);
			ads();
		}
	}

	private void ads(){
		if(Advertisement.IsReady()){
			string zoneId = "video";

			ShowOptions options = new ShowOptions();
			// A finished, skipped or failed video counts the same: adViewing makes the new charge
			// complete immediately.
			options.resultCallback = result => {
				switch(result){
					case ShowResult.Finished:
					case ShowResult.Skipped:
					case ShowResult.Failed:
						adViewing = true;
						StartCoroutine(charge());
						Debug.Log("おわた");
						break;
				}
			};

			Advertisement.Show (zoneId, options);
		}
	}

	/// <summary>
	/// charge() picks up the flag on its next one-second pass.
	/// </summary>
	public void testFullCharge(){
		adViewing = true;
	}

	/// <summary>
	/// Up pops the meter to 1.1 and settles it at 1 over 0.25 s; down shrinks it to 0.
	/// </summary>
	private IEnumerator meterMove(bool up){
		if(up){
			scaleTo(meter, 1.1f, 1.1f, 0.2f);
			yield return new WaitForSeconds(0.2f);
			scaleTo(meter, 1f, 1f, 0.05f);
			yield return new WaitForSeconds(0.05f);
		}else{
			scaleTo(meter, 0f, 0f, 0.2f);
			yield return null;
		}
	}

	/// <summary>
	/// The value is clamped to 0..1, and each ring covers one half. For 0.75, ring 0 turns 180
	/// degrees and ring 1 turns 90.
	/// </summary>
	private void circleDisplay(float circleValue){
		circleValue = circleValue > 1f ? 1f : circleValue < 0f ? 0f : circleValue;
		float f1 = circleValue <= 0.5f ? circleValue : 0.5f;
		float f2 = 0.5f < circleValue ? circleValue - 0.5f : 0f;
		circles[0].transform.localRotation = Quaternion.Euler(0f, 0f, 360f * f1);
		circles[1].transform.localRotation = Quaternion.Euler(0f, 0f, 360f * f2);
	}

	/// <summary>
	/// interstitialSwitch flips on every call, so an ad is shown on alternate calls, and only if
	/// one has loaded. A new ad is requested 0.5 s later.
	/// </summary>
	private IEnumerator randomInterstitial(){
		yield return new WaitForSeconds(0.5f);
		if(!chargeless){
			if(interstitialSwitch && interstitial.IsLoaded()){
				isInterstitialClose = true;
				interstitial.Show();
			}

			interstitialSwitch = !interstitialSwitch;

			yield return new WaitForSeconds(0.5f);
			requestInterstitial();
		}
	}

	private void requestInterstitial(){
		if(!chargeless){
			string adUnitId = "ADMOB_INTERSTITIAL_AD_UNIT_ID";

			// The previous ad, shown or not, is destroyed before a new one is loaded.
			if(interstitial != null){
				interstitial.Destroy();
			}

			interstitial = new InterstitialAd(adUnitId);

			AdRequest request = new AdRequest.Builder()
					.Build();

			interstitial.LoadAd(request);
			isInterstitialClose = false;
		}
	}

	/// <summary>
	/// brainGroup entries 0 to 6 show when i &lt; level - 1; level 3 shows brains 0 and 1.
	/// </summary>
	private void scenarioSetup(){
		level = PlayerPrefs.GetInt("LEVEL", 1);

		for(int i = 0; i < 7;i++){
			if(i < level - 1){
				fadeSprite(brainGroup[i], 0f, 1f, 0f);
			}else{
				fadeSprite(brainGroup[i], 1f, 0f, 0f);
			}
		}
	}

	/// <summary>
	/// Ignores locked scenarios and presses made while the 1 s open animation runs.
	/// </summary>
	public void scenarioButton(int num){
		if(!scenarioButtonEnabled) return;
		if(num >= level - 1) return;

		brainOpen(true);

		this.GetComponent<scenarioScript>().start(num);
	}

	/// <summary>
	/// Opening slides pieces 0 to 3 to x -7.5 and pieces 4 to 6 to 7.5. Closing returns them to the
	/// x values saved when they opened.
	/// </summary>
	public void brainOpen(bool open){
		scenarioButtonEnabled = false;

		GameObject[] kakeraNumbers = GameObject.FindGameObjectsWithTag("kakeraNumber");
		foreach(GameObject obj in kakeraNumbers){
			if(open){
				fade(obj, 1f, 0f, 0.5f);
			}else{
				fade(obj, 0f, 1f, 1f);
			}
			
		}

		for(int i = 0;i < 7;i++){
			float targetX = i < 4 ? -7.5f : 7.5f;
			// The saved x is read before the next line overwrites it; in the other order, closing
			// would target the pieces' current spot.
			targetX = !open ? kakeraPositionX[i] : targetX;
			kakeraPositionX[i] = kakeraGroup[i].transform.position.x;
			moveTo(kakeraGroup[i], targetX, kakeraGroup[i].transform.localPosition.y, 1f, false, transitCurve);
		}
		
		StartCoroutine(buttonEnabled(open));
	}

	/// <summary>
	/// Re-enables scenario buttons 1 s later, and only after a close.
	/// </summary>
	IEnumerator buttonEnabled(bool open){
		yield return new WaitForSeconds(1f);
		scenarioButtonEnabled = !open;
	}

	/// <summary>
	/// Restores title track 0. The scenario is stopped only when one is open, which is shown by
	/// disabled buttons.
	/// </summary>
	public void scenarioStop(){
		bgmFade(bgm, 0.7f, bgmArray[0]);

		if(!scenarioButtonEnabled){
			this.GetComponent<scenarioScript>().scenarioStop();
		}
	}

	public void trandition(int num){
		StartCoroutine(tranditionSetup(num));
	}

	/// <summary>
	/// Targets are 0 home, 1 to 3 fixed offsets, and 4 or any other value the origin. The canvas
	/// offset in pixels tracks the world offset. Input unblocks at 80% of the move.
	/// </summary>
	IEnumerator tranditionSetup(int num){
		touchBlock.transform.SetAsLastSibling();

		backButtonEnabled = false;

		Vector2 groupPosition, canvasPosition;
		groupPosition = num == 0 ? new Vector2(0f, 0f) :
				num == 1 ? new Vector2(0f, -8.87f) :
				num == 2 ? new Vector2(18f, -0.28f) :
				num == 3 ? new Vector2(-21.23f, -2.19f) : Vector2.zero;

		canvasPosition = num == 0 ? new Vector2(0f, 0f) :
			num == 1 ? new Vector2(0f, -639f) :
			num == 2 ? new Vector2(1299f, -20f) :
			num == 3 ? new Vector2(-1528f, -157f) : Vector2.zero;
		// num 3 or higher takes 1 s; 0 to 2 take 0.7 s.
		float duration = num >= 3 ? 1f : 0.7f;
		moveTo(allGroup, groupPosition.x, groupPosition.y, duration, false, transitCurve);
		moveTo(allCanvasGroup, canvasPosition.x, canvasPosition.y, duration, false, transitCurve);

		if(num == 2){
			bgmFade(bgm, duration, bgmArray[1]);
		}

		yield return new WaitForSeconds(duration * 0.8f);

		touchBlock.transform.SetAsFirstSibling();

		if(num == 4){
			GameObject[] deadArray = GameObject.FindGameObjectsWithTag("dead");
			foreach(GameObject obj in deadArray){
				Destroy(obj);
			}
		}

		// 4 counts as home, so the back key then toggles the quit panel.
		screenCondition = num == 4 ? 0 : num;

		backButtonEnabled = true;
	}

	/// <summary>
	/// Closing goes ahead only when allGroup sits below y -8, the shop's -8.87 offset, and it then
	/// may show an interstitial.
	/// </summary>
	public void shopTrandition(bool display){
		if(!display){
			if(allGroup.transform.position.y > -8f) return;
		}
		
		float fadeAlphaA = display ? 0 : 1;
		float fadeAlphaB = display ? 1 : 0;

		fade(shopBackButton, fadeAlphaA, fadeAlphaB, 0.5f);

		if(!display){
			StartCoroutine(randomInterstitial());
		}
	}

	/// <summary>
	/// screenCondition is still the old screen here, because the transition updates it only after
	/// its delay.
	/// </summary>
	private void backButton(){
		if(!backButtonEnabled) return;

		if(screenCondition == 0){
			// A time scale above 0.5 means not paused; the second press hides the quit panel and
			// resumes time.
			if(Time.timeScale > 0.5f){
				moveTo(GameObject.FindWithTag("quit"), 0f, 0f, 0f);
				GameObject.FindWithTag("quit").transform.SetAsLastSibling();
				Time.timeScale = 0f;
			}else{
				moveTo(GameObject.FindWithTag("quit"), 0f, -1000, 0f);
				Time.timeScale = 1f;
			}
		}else{
			trandition(0);

			if(screenCondition == 1){
				shopTrandition(false);
			}

			if(screenCondition == 2){
				scenarioStop();
			}
		}
	}

	/// <summary>
	/// With start true, ITEMLEVEL is parsed (by default items 0 to 5 at level 1 and 6 to 8 at 0).
	/// With false, the in-memory levels after a purchase are used. Unaffordable prices are drawn
	/// darker grey.
	/// </summary>
	public void itemSetup(bool start = true){

		for(int h = 0; h < 9; h++){

			int currentLevel = 0;
			if(start){
				string[] itemLevelString = PlayerPrefs.GetString("ITEMLEVEL", "1/1/1/1/1/1/0/0/0").Split('/');
			
				currentLevel = int.Parse(itemLevelString[h]);
			
				itemLevel[h] = currentLevel;
			}else{

				currentLevel = itemLevel[h];
			}

			string[] itemFields = itemData[h].Split('/');
			maxLevel[h] = int.Parse(itemFields[0]);
			itemPrice[h] = currentLevel < maxLevel[h] ? int.Parse(itemFields[currentLevel + 1]) : -1;
			itemPriceText[h].text = currentLevel < maxLevel[h] ? itemFields[currentLevel + 1] : "max";
			afterLevelText[h].text = currentLevel < maxLevel[h] ? currentLevel.ToString() : "max";
			beforeLevelText[h].text = currentLevel == maxLevel[h] - 1 ? "max" : currentLevel < maxLevel[h] ? (currentLevel + 1).ToString() : " ";

			Color32 priceColor = itemPrice[h] > money ? new Color32(100, 100, 100, 255) : new Color32(206, 206, 206, 255);
			itemPriceText[h].color = priceColor;
			priceIcon[h].color = priceColor;
		}

		// Slot 9, beyond the nine items, is shown as maxed and greyed once chargeless is set.
		if(chargeless){
			beforeLevelText[9].text = string.Empty;
			afterLevelText[9].text = "max";
			Color32 priceColor = new Color32(100, 100, 100, 255);
			itemPriceText[9].color = priceColor;
			priceIcon[9].color = priceColor;
		}
	}

	/// <summary>
	/// 100 routes to the non-consumable purchase; any other value is an item index 0 to 8.
	/// </summary>
	public void itemButton(int num){
		if(num == 100){
			buyPurchase();
		}else{
			buyItem(num);
		}
	}

	private void buyPurchase(){
		if(chargeless) return;
		GameObject.FindWithTag("purchaser").GetComponent<Purchaser>().BuyNonConsumable();
	}

	/// <summary>
	/// Maxed (-1) or unaffordable items are refused. PlayerPrefs.Save in itemSave also flushes the
	/// new MONEY, and itemSetup(false) recolours prices against the lowered balance.
	/// </summary>
	private void buyItem(int num){
		if(itemPrice[num] == -1) return;
		if(money < itemPrice[num]) return;

		GameObject.FindWithTag("Target").GetComponent<AudioSource>().Play();

		itemLevel[num] += 1;
		
		money -= itemPrice[num];
		moneyText.text = money.ToString();
		
		PlayerPrefs.SetInt("MONEY", money);

		itemSave();

		itemSetup(false);

		StartCoroutine(buyEvent());
	}

	private IEnumerator buyEvent(){
		float scale = 1.07f;
		scaleTo(moneyIcon, scale, scale, 0.03f);
		yield return new WaitForSeconds(0.03f);
		yield return 0;
		scaleTo(moneyIcon, 1f , 1f, 0.03f);
	}

	/// <summary>
	/// Joins the levels with "/" and no trailing separator, for example "2/1/1/1/1/1/0/0/0", which
	/// is the form itemSetup splits.
	/// </summary>
	private void itemSave(){
		string itemLevelSave = string.Empty;
		int count = 0;
		foreach(int num in itemLevel){
			count += 1;
			itemLevelSave += num.ToString();
			if(count != itemLevel.Length){
				itemLevelSave += "/";
			}
		}

		PlayerPrefs.SetString("ITEMLEVEL", itemLevelSave);
		PlayerPrefs.Save();
		Debug.Log(itemLevelSave);
	}

	/// <summary>
	/// For the first 1.5 s, every cloud (including newly spawned ones) is forced to speed 30 each
	/// frame, then reset to its defaultSpeed.
	/// </summary>
	private IEnumerator cloudStartSetup(){
		float time = 0f;
		while(time <= 1.5f){
			GameObject[] cloudArray = GameObject.FindGameObjectsWithTag("cloud");
			foreach(GameObject obj in cloudArray){
				obj.GetComponent<solidMove>().speed = 30f;
			}

			time += Time.deltaTime;
			yield return null;
		}

		GameObject[] cloudArrayB = GameObject.FindGameObjectsWithTag("cloud");
		foreach(GameObject obj in cloudArrayB){
			obj.GetComponent<solidMove>().speed = obj.GetComponent<solidMove>().defaultSpeed;
		}
	}

	/// <summary>
	/// A heartbeat that repeats every 1.3 s: the brain widens, then grows taller, then shrinks back
	/// to its starting scale.
	/// </summary>
	private IEnumerator brainKeepMove(GameObject brain){
		float initScale = brain.transform.localScale.x;
		float value = 1.02f;

		while(true){
			scaleTo(brain, initScale * value, initScale, 0.05f);
			yield return new WaitForSeconds(0.05f);
			scaleTo(brain, initScale * value, initScale * value, 0.05f);
			yield return new WaitForSeconds(0.15f);
			scaleTo(brain, initScale * 1f, initScale * 1f, 0.2f);
			yield return new WaitForSeconds(1.1f);
		}
	}

	/// <summary>
	/// Each 0.1 s cycle nudges the robot 0.01 in a random direction and back, so it never drifts.
	/// </summary>
	private IEnumerator robotKeepMove(){
		GameObject robot = GameObject.FindWithTag("Robot");
		int ran = 0;
		float moveLevel = 0.01f;
		float duration = 0.05f;

		while(true){
			
			ran = Random.Range(0, 4);
			var vec = ran == 0 ? new Vector2(moveLevel, 0) :
				ran == 1 ? new Vector2(-moveLevel, 0f) :
				ran == 2 ? new Vector2(0f, moveLevel) :
				new Vector2(0f, -moveLevel);

			moveBy(robot, vec.x, vec.y, duration);
			yield return new WaitForSeconds(duration);
			
			moveBy(robot, -vec.x, -vec.y, duration);
			yield return new WaitForSeconds(duration);
		}
	}

	/// <summary>
	/// Builds an unparented 1280x720 UI object with a CanvasGroup and an Image.
	/// </summary>
	public RectTransform newImage(){
		RectTransform rectTransform = new GameObject().AddComponent<RectTransform>();
		rectTransform.gameObject.AddComponent<CanvasGroup>();
		rectTransform.transform.localScale = Vector2.one;
		rectTransform.sizeDelta = new Vector2(1280f, 720f);
		rectTransform.transform.localPosition = Vector2.zero;
		rectTransform.gameObject.AddComponent<Image>();

		return rectTransform;
	}

	/// <summary>
	/// Each cloud spawns at x 11. The next one waits until it has moved left of a random x between
	/// 8 and 11; yield return 10 waits one frame.
	/// </summary>
	private IEnumerator cloudBuildSetup(){
		
		GameObject[] cloudArray = Resources.LoadAll<GameObject>("Prefabs/cloud");

		float cloudLevel = 0f;
		while (true){
			// cloudLevel runs 0..1 in steps of 0.01. It drives width 0.15..0.5, height -0.9..5.4, alpha
			// 40..240 and speed 0.2..0.6.
			cloudLevel = Random.Range(0, 101) / 100f;
			float scaleX = 0.15f + 0.35f * cloudLevel;
			// Only clouds with height above 4.5 (cloudLevel above about 0.86) stay upright; lower
			// ones are flipped vertically. At cloudLevel 0.5: width 0.325, height 2.25 (flipped),
			// alpha 140/255, speed 0.4.
			float scaleY = -0.9f + 6.3f * cloudLevel > 4.5f ? scaleX  : -scaleX;
			float speed = 0.2f + 0.4f * cloudLevel;

			GameObject cloud = Instantiate(cloudArray[Random.Range(0, cloudArray.Length)]);
			cloud.transform.SetParent(GameObject.FindWithTag("Back").transform);
			cloud.transform.localScale = new Vector2(scaleX, scaleY);
			cloud.transform.localPosition = new Vector2(11f, -0.9f + 6.3f * cloudLevel);

			cloud.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, (40f + 200f * cloudLevel) / 255f);
			cloud.GetComponent<solidMove>().defaultSpeed = speed;

			float nextPosition = 8f + 3f * (Random.Range(0, 101) / 100f);
			while (nextPosition < cloud.transform.localPosition.x){
				yield return 10;
			}
		}
	}

	/// <summary>
	/// Pausing saves PAUSE = 1 and freezes time. While charging, it passes the remaining seconds to
	/// push. Resuming clears PAUSE, restarts the music and cancels the pending push.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus){

		if(pauseStatus){
			PlayerPrefs.SetInt("PAUSE", 1);
			bgm.Pause();
			Time.timeScale = 0f;
			switch(condition){
				case 0:
					break;
				case 1:
					push("えねるぎ\u3000が\u3000まんたん\u3000に\u3000なった", chargeSecond, 12071207);
					break;
				case 2:
					break;
			}

			PlayerPrefs.Save();

		}else{
			PlayerPrefs.SetInt("PAUSE", 0);
			Time.timeScale = 1f;
			bgm.Play();

			cancelPush();
		}
	}

	/// <summary>
	/// Clears PERMISSION_CHANGE on exit, as Awake does after a pause.
	/// </summary>
	private void OnApplicationQuit(){
		if(PlayerPrefs.GetInt("PERMISSION_CHANGE", 0) == 1){
			PlayerPrefs.SetInt("PERMISSION_CHANGE", 0);
		}
	}
}
