/*
 * A MonoBehaviour base class of tween helpers. Each public method starts a coroutine on the
 * calling component that interpolates alpha, colour, volume, position, scale or rotation and then
 * snaps to the final value. Progress is the elapsed Time.time divided by duration, passed through
 * an AnimationCurve (linear by default). Tweens therefore follow scaled game time, and most of
 * them skip straight to the end when the duration is zero. Deactivating or destroying the
 * GameObject stops running tweens. The class also wraps Android JNI calls for local notifications
 * and permission checks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

//IEnumerator nameSetup(引数) {   set up

#region
//startWhite() 画面を白くして、少し時間が経ってから画面を普通に戻してくれる

//fade(objct, 最初の透明度, 最後の透明度, かける時間)

//fadeSprite(objct, 最初の透明度, 最後の透明度, かける時間)スプライト用    (GameObject obj, float startAlpha, float resultAlpha, float duration, bool destroy = false)

//coloration(object, r, g, b, a, duration) スプライトの色変え

//fadeAudio(audioSource, 最初の音量(0~1), 最後の音量, かける時間 あと音源)

//bgm_fade(object, stime, clip)音楽用
//moveTo(オブジェクト, 最後の位置x, 最後の位置y, 秒数, 最後に消すbool, お好みでクルブ);
//moveBy(オブジェクト, x方向の動き, y方向の動き, 秒数, お好みでクルブ);
//(GameObject obj, float resultScaleX, float resultScaleY, float duration, AnimationCurve curve = null)
//rotateTo(オブジェクト, 最後の角度, 秒数);
#endregion

public class publicAction : MonoBehaviour {

    /// <summary>
    /// A linear curve from 0 to 1, so the value equals start + delta × elapsed fraction.
    /// </summary>
    protected AnimationCurve nomalAnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

    /// <summary>
    /// Builds a full-screen Image (white by default) under this object's RectTransform, fades it
    /// from 1 to 0 and destroys it. This expects the component to sit on a UI object.
    /// </summary>
    public void startWhite(float duration = 1) {
        RectTransform image = new GameObject().AddComponent<RectTransform>();
        var imageObj = image.gameObject;
        var canvasGroup = imageObj.AddComponent<CanvasGroup>();
        canvasGroup.alpha = 1f;
        image.SetParent(GetComponent<RectTransform>());
        image.localScale = Vector2.one;
        image.sizeDelta = new Vector2(1920, 1080);
        image.localPosition = Vector2.zero;
        imageObj.AddComponent<Image>();
        // As the last sibling, the panel draws on top of everything else under the same parent.
        image.SetAsLastSibling();
        fade(imageObj, 1f, 0f, duration, true);
    }

    /// <summary>
    /// The same panel as startWhite, but it is not parented, faded or destroyed; the caller must
    /// place it. The CanvasGroup lets fade act on it.
    /// </summary>
    public RectTransform newImage() {
        RectTransform image = new GameObject().AddComponent<RectTransform>();
        var imageObj = image.gameObject;
        imageObj.AddComponent<CanvasGroup>();
        image.localScale = Vector2.one;
        image.sizeDelta = new Vector2(1920, 1080);
        image.localPosition = Vector2.zero;
        imageObj.AddComponent<Image>();
        return image;
    }

    public void fade(GameObject obj, float startAlpha, float resultAlpha, float duration, bool destroy = false) {
        StartCoroutine(fadeSetup(obj, startAlpha, resultAlpha, duration, destroy));
    }

    /// <summary>
    /// Fades through a CanvasGroup, adding one if it is missing, so the alpha applies to every UI
    /// graphic under obj.
    /// </summary>
    private IEnumerator fadeSetup(GameObject obj, float startAlpha, float resultAlpha, float duration, bool destroy) {

        float fadeStartTime = Time.time;            //fade初めてから経過した時間
        float moveAlpha = resultAlpha - startAlpha; //最初と最後の距離
        if (obj.GetComponent<CanvasGroup>() == null)
            obj.AddComponent<CanvasGroup>();

        if (duration != 0)      //durationが0ならフェードさせない
            while (Time.time - fadeStartTime <= duration) {//fade初めてから
                // Example: from 1 to 0 over 1 s, alpha is 0.75 at 0.25 s.
                obj.GetComponent<CanvasGroup>().alpha = startAlpha + moveAlpha * nomalAnimationCurve.Evaluate(((Time.time - fadeStartTime) / duration));
                yield return 0;
            }
        // The loop exits on the first frame past duration, so its last value falls short of the
        // target; this line sets the target exactly.
        obj.GetComponent<CanvasGroup>().alpha = resultAlpha;
        if (destroy) Destroy(obj);
    }
    //Spriteを変えるやつ////////////////////////////////////////////////////////////////////////// Spriteを変えるやつ////////////////////////////////////////////////////////////////////
    public void fadeSprite(GameObject obj, float startAlpha, float resultAlpha, float duration, bool destroy = false) {
        StartCoroutine(fadeSpriteSetup(obj, startAlpha, resultAlpha, duration, destroy));
    }
    /// <summary>
    /// Changes only the SpriteRenderer's alpha. RGB stays as it was when the fade started.
    /// </summary>
    private IEnumerator fadeSpriteSetup(GameObject obj, float startAlpha, float resultAlpha, float duration, bool destroy) {
        float fadeStartTime = Time.time;            // これやっている間
        float moveAlpha = resultAlpha - startAlpha; // 最初と最後の距離
        var spr = obj.GetComponent<SpriteRenderer>();       //SpriteRenderer
        var initColor = spr.color;

        if (duration != 0)      //durationが0ならフェードさせない
            while (Time.time - fadeStartTime <= duration) {//fade初めてから
                // A destroyed GameObject compares equal to null in Unity, so the fade stops
                // instead of touching a dead renderer.
                if (obj == null) break;
                initColor.a = startAlpha + moveAlpha * nomalAnimationCurve.Evaluate((Time.time - fadeStartTime) / duration);
                spr.color = initColor;
                yield return 0;
            }
        if (obj != null) { //duration０でオブジェクト消すとエラー出る
            initColor.a = resultAlpha;
            spr.color = initColor;
            if (destroy) Destroy(spr.gameObject);
        }
    }
    public void coloration(GameObject obj, int r, int g, int b, int a, float duration) {
        StartCoroutine(colorationSetup(obj, r, g, b, a, duration));
    }
    /// <summary>
    /// The channels are given as 0–255 and divided by 255, so 128 becomes about 0.502. All four
    /// channels move along the same curve.
    /// </summary>
    private IEnumerator colorationSetup(GameObject obj, int r, int g, int b, int a, float duration) {
        var spr = obj.GetComponent<SpriteRenderer>();  //SpriteRenderer
        float colorationStartTime = Time.time;            // これやっている間
        var initColor = spr.color;
        float[] initArray = { initColor.r, initColor.g, initColor.b, initColor.a };
        float[] resultArray = { r / 255f, g / 255f, b / 255f, a / 255f };
        float[] moveArray = new float[4];
        for (int i = 0; i < 4; i++)
            moveArray[i] = resultArray[i] - initArray[i];

        if (duration != 0)      //durationが0ならフェードさせない
            while (Time.time - colorationStartTime <= duration) {//fade初めてから
                if (obj == null) break;
                var tmpArray = new float[4];
                for (int i = 0; i < 4; i++) {
                    tmpArray[i] = initArray[i] + moveArray[i] * nomalAnimationCurve.Evaluate((Time.time - colorationStartTime) / duration);
                }
                spr.color = new Color(tmpArray[0], tmpArray[1], tmpArray[2], tmpArray[3]);
                yield return 0;
            }
        // Snaps to the exact target unless obj was destroyed.
        if (obj != null) spr.color = new Color(resultArray[0], resultArray[1], resultArray[2], resultArray[3]);
    }

    /// <summary>
    /// Calls the AudioSource overload of fadeSetup, which is chosen by parameter type.
    /// </summary>
    public void fadeAudio(AudioSource aud, float startVolume, float resultVolume, float duration, AudioClip next = null) {
        StartCoroutine(fadeSetup(aud, startVolume, resultVolume, duration, next));
    }
    private IEnumerator fadeSetup(AudioSource aud, float startVolume, float resultVolume, float duration, AudioClip next) {
        float fadeStartTime = Time.time;            //fade初めてから経過した時間
        float moveVolume = resultVolume - startVolume; //最初と最後の距離

        if (duration != 0)      //durationが0ならフェードさせない
            while (Time.time - fadeStartTime <= duration) {//fade初めてから
                aud.volume = startVolume + moveVolume * nomalAnimationCurve.Evaluate(((Time.time - fadeStartTime) / duration));
                yield return 0;
            }
        aud.volume = resultVolume;
        // Without next the current clip goes on at the new volume.
        if (next) {
            // The new clip starts only after the fade, so it plays at resultVolume.
            aud.clip = next;
            aud.Play();
        }
    }

    public void bgmFade(AudioSource aud, float duration, AudioClip nextClip = null) {
        StartCoroutine(bgmFadeSetup(aud, duration, nextClip));
    }
    /// <summary>
    /// Fades from the current volume to zero, stops the player, then restores the original volume
    /// so the next clip plays at the former level. Example: 0.8 fades to 0, then the volume is set
    /// back to 0.8.
    /// </summary>
    IEnumerator bgmFadeSetup(AudioSource bgmPlayer, float duration, AudioClip nextClip) {
        float startVolume = bgmPlayer.volume;
        float fadeStartTime = Time.time;

        while (Time.time - fadeStartTime <= duration) {
            // Equals startVolume × (1 − curve value).
            bgmPlayer.volume = startVolume - startVolume * nomalAnimationCurve.Evaluate((Time.time - fadeStartTime) / duration);
            yield return 0;
        }

        bgmPlayer.Stop();
        bgmPlayer.volume = startVolume;

        if (nextClip) {
            bgmPlayer.clip = nextClip;
            bgmPlayer.Play();
        }
    }


    public void moveTo(GameObject obj, float resultPositionX, float resultPositionY, float duration, bool destroy = false, AnimationCurve curve = null) {
        StartCoroutine(moveToSetup(obj, resultPositionX, resultPositionY, duration, destroy, curve));
    }
    private IEnumerator moveToSetup(GameObject obj, float resultPositionX, float resultPositionY, float duration, bool destroy, AnimationCurve curve) {
        // A null curve falls back to the shared linear one.
        var Curve = curve != null ? curve : nomalAnimationCurve;
        float moveToStartTime = Time.time;

        // Works in localPosition, so targets are relative to the parent.
        float initPositionX = obj.transform.localPosition.x;
        float initPositionY = obj.transform.localPosition.y;

        float movePositionX = resultPositionX - initPositionX;
        float movePositionY = resultPositionY - initPositionY;

        // Assigning the Vector2 back to localPosition sets local z to 0.
        Vector2 position = obj.transform.localPosition;
        if (duration != 0) {
            while (Time.time - moveToStartTime <= duration) {
                // Both axes use the same curve value; a curve that exceeds 1 overshoots the
                // target.
                position.x = initPositionX + movePositionX * Curve.Evaluate((Time.time - moveToStartTime) / duration);
                position.y = initPositionY + movePositionY * Curve.Evaluate((Time.time - moveToStartTime) / duration);
                obj.transform.localPosition = position;
                yield return 0;
            }
        }
        position.x = resultPositionX;
        position.y = resultPositionY;
        obj.transform.localPosition = position;

        // The object is destroyed only after it reaches the end position.
        if (destroy) Destroy(obj);
    }

    public void moveBy(GameObject obj, float movePositionX, float movePositionY, float duration, AnimationCurve curve = null) {
        StartCoroutine(moveBySetup(obj, movePositionX, movePositionY, duration, curve));
    }
    private IEnumerator moveBySetup(GameObject obj, float movePositionX, float movePositionY, float duration, AnimationCurve curve) {
        // If obj is null or destroyed, nothing happens.
        if (obj) {
            var Curve = curve != null ? curve : nomalAnimationCurve;
            float moveByStartTime = Time.time;
            // The offset is measured from the position at coroutine start. Example: x = 2 moved by
            // -3 ends at -1.
            float initPositionX = obj.transform.localPosition.x;
            float initPositionY = obj.transform.localPosition.y;
            Vector2 position = obj.transform.localPosition;
            if (duration != 0)  //durationが0ならフェードさせない
                while (Time.time - moveByStartTime <= duration) {//こんなかカウントしてる秒数いれてる
                    position.x = initPositionX + movePositionX * Curve.Evaluate((Time.time - moveByStartTime) / duration);
                    position.y = initPositionY + movePositionY * Curve.Evaluate((Time.time - moveByStartTime) / duration);
                    obj.transform.localPosition = position;
                    yield return 0;
                }
            position.x = initPositionX + movePositionX;
            position.y = initPositionY + movePositionY;
            obj.transform.localPosition = position;
        }
    }
    //
    // 大きさを変える
    //
    public void scaleTo(GameObject obj, float resultScaleX, float resultScaleY, float duration, AnimationCurve curve = null) {
        StartCoroutine(scaleToSetup(obj, resultScaleX, resultScaleY, duration, curve));
    }
    /// <summary>
    /// Scale z is always set to 1.
    /// </summary>
    private IEnumerator scaleToSetup(GameObject obj, float resultScaleX, float resultScaleY, float duration, AnimationCurve curve) {
        var Curve = curve != null ? curve : nomalAnimationCurve;
        float scaleToStartTime = Time.time;

        var initScale = obj.transform.localScale;
        var resultScale = new Vector3(resultScaleX, resultScaleY, 1);

        var moveScale = resultScale - initScale;

        if (duration != 0)
            while (Time.time - scaleToStartTime <= duration) {
                if (obj == null) break;
                obj.transform.localScale = initScale + moveScale * Curve.Evaluate((Time.time - scaleToStartTime) / duration);
                yield return 0;
            }
        if (obj != null) obj.transform.localScale = resultScale;
    }

    //
    // 回転(2D)
    //
    public void rotateTo(GameObject obj, float resultRotate, float duration) {
        StartCoroutine(rotateToSetup(obj, resultRotate, duration));
    }
    private IEnumerator rotateToSetup(GameObject obj, float resultRotate, float duration) {
        float rotateToStartTime = Time.time;
        // eulerAngles.z lies in [0, 360), and the change is plain subtraction. Example: going from
        // 350 to 10 turns -340 degrees, not +20.
        float initRotate = obj.transform.eulerAngles.z;  //初期回転値
        float moveRotate = resultRotate - initRotate;//回転を決める角度

        if (duration != 0)      //durationが0ならフェードさせない
            while (Time.time - rotateToStartTime <= duration) {
                float rotate = initRotate + moveRotate * nomalAnimationCurve.Evaluate((Time.time - rotateToStartTime) / duration);
                obj.transform.rotation = Quaternion.Euler(0, 0, rotate);
                yield return 0;
            }
        obj.transform.rotation = Quaternion.Euler(0, 0, resultRotate);
    }
    /// <summary>
    /// Works on the local rotation. With loop set, each leg starts a new leg, so 360 over 2 s spins
    /// once every 2 s until obj is gone. Later legs pass a null curve and so run linear.
    /// </summary>
    public void rotateBy(GameObject obj, float moveRotate, float duration, bool loop = false, AnimationCurve curve = null) {
        StartCoroutine(rotateBySetup(obj, moveRotate, duration, loop, curve));
    }
    private IEnumerator rotateBySetup(GameObject obj, float moveRotate, float duration, bool loop, AnimationCurve curve) {
        if (obj) {
            var Curve = curve != null ? curve : nomalAnimationCurve;
            float rotateByStartTime = Time.time;

            float initRotate = obj.transform.localEulerAngles.z;
            if (duration != 0)  //durationが0ならフェードさせない
                while (Time.time - rotateByStartTime <= duration) {
                    float rotate = initRotate + moveRotate * Curve.Evaluate((Time.time - rotateByStartTime) / duration);
                    obj.transform.localRotation = Quaternion.Euler(0, 0, rotate);
                    yield return 0;
                }
            float resultRotate = initRotate + moveRotate;
            obj.transform.localRotation = Quaternion.Euler(0, 0, resultRotate);

            if (loop) rotateBy(obj, moveRotate, duration, loop, null);
        }
    }

    /////////////////////////////////////プッシュ通知
    public void push(string text, int unixtime, int unique_id) {//text, 日付unixtime, 識別id
        //Androidで通知を送り場合
        AndroidJavaObject CallActivity = new AndroidJavaObject("com.example.localNotification");
        if (CallActivity != null) {
            CallActivity.Call("sendNotification", text, unixtime, unique_id);
            // Dispose releases the JNI reference.
            CallActivity.Dispose();
        }
    }
    public void cancelPush() {
        AndroidJavaObject CallActivity = new AndroidJavaObject("com.example.localNotification");
        CallActivity.Call("cancelNotification", 12071207);
        CallActivity.Dispose();
    }

    /// <summary>
    /// Asks ContextCompat.checkSelfPermission for the current activity. A result of 0 is
    /// PackageManager.PERMISSION_GRANTED; any other result returns false.
    /// </summary>
    public static bool Check(string permission) {
        // Activity の取得
        using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            // The using blocks dispose each JNI reference on exit, including on the early return.
            using (AndroidJavaObject objActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
                using (AndroidJavaClass cls_PermissionChecker = new AndroidJavaClass("android.support.v4.content.ContextCompat")) {
                    int result = cls_PermissionChecker.CallStatic<int>("checkSelfPermission",
                                                                        objActivity,
                                                                        permission);
                    if (result == 0)
                        return true;
                }
            }
        }
        return false;
    }

    public void requestPermissions(string permission) {
        AndroidJavaObject CallActivity = new AndroidJavaObject("com.example.localNotification");
        // Calls the plugin's requestPermission.
        CallActivity.Call("requestPermission");
        CallActivity.Dispose();
    }
}
