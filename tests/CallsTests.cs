/*
 * Tests single components after the title scene starts: permission checks and requests, a white
 * fade overlay, audio fades with an optional clip swap, and an item catcher that acts on falling
 * objects by their tag.
 */
using UnityEngine;
using Xunit;

public class CallsTests : GameTest {
	[Fact]
	public void PermissionCheckFollowsWhatTheDeviceHolds() {
		Start();
		// Write-storage access reads false until it is requested through UniAndroidPermission,
		// then true. The camera request is checked only by the call text it writes to the captured
		// console.
		Assert.False(publicAction.Check("android.permission.WRITE_EXTERNAL_STORAGE"));
		UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
		Assert.True(publicAction.Check("android.permission.WRITE_EXTERNAL_STORAGE"));
		Assert.False(publicAction.Check("android.permission.CAMERA"));
		Find<titleScript>("title").requestPermissions("android.permission.CAMERA");
		Assert.Contains("[android] com.example.localNotification.requestPermission()", output.ToString());
	}

	[Fact]
	public void StartWhiteFadesAnOverlayOverTheChildrenAndDestroysIt() {
		Start();
		GameObject panel = new GameObject("panel");
		panel.AddComponent<RectTransform>();
		// The child is added before startWhite, so the overlay that startWhite adds becomes the
		// second child, at index 1.
		new GameObject("child").transform.SetParent(panel.transform);
		publicAction action = panel.AddComponent<publicAction>();
		action.startWhite(1);
		Assert.Equal(2, panel.transform.childCount);
		Transform overlay = panel.transform.GetChild(1);
		Assert.Equal((1920f, 1080f), (((RectTransform)overlay).sizeDelta.x, ((RectTransform)overlay).sizeDelta.y));
		// With a duration of 1, the alpha halfway through lies between 0.4 and 0.6. After 1.1
		// seconds the overlay is destroyed, and Unity's overloaded == then compares it equal to
		// null.
		Run("wait 0.5");
		Assert.InRange(overlay.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
		Run("wait 0.6");
		Assert.True(overlay == null);
		Assert.Equal(1, panel.transform.childCount);
	}

	[Fact]
	public void FadeAudioKeepsTheClipUnlessGivenANextOne() {
		Start();
		publicAction action = Find<publicAction>("title");
		AudioSource music = new GameObject("music").AddComponent<AudioSource>();
		music.clip = new AudioClip { name = "a" };
		// After 0.6 seconds the volume has settled at 0.5 and clip "a" is kept. The second call
		// passes clip "b", which ends up assigned and playing.
		action.fadeAudio(music, 1, 0.5f, 0.5f);
		Run("wait 0.6");
		Assert.Equal(("a", 0.5f), (music.clip.name, music.volume));
		action.fadeAudio(music, 0.5f, 1, 0.5f, new AudioClip { name = "b" });
		Run("wait 0.6");
		Assert.Equal(("b", true), (music.clip.name, music.isPlaying));
	}

	/// <summary>
	/// Builds a tagged body at (x, 1.5) with a Rigidbody2D and a CircleCollider2D, so that physics
	/// can bring it against the catcher's collider.
	/// </summary>
	static GameObject body(string tag, float x) {
		GameObject g = new GameObject(tag);
		g.tag = tag;
		g.transform.position = new Vector2(x, 1.5f);
		g.AddComponent<Rigidbody2D>();
		g.AddComponent<CircleCollider2D>();
		return g;
	}

	[Fact]
	public void ItemCatcherTakesFallingDigItemsOnly() {
		Start();
		GameObject catcher = new GameObject("catcher");
		catcher.AddComponent<CircleCollider2D>();
		catcher.AddComponent<itemGetScript>();
		GameObject item = body("digItem", 0), other = body("Untagged", 0.5f);
		// Only the body tagged digItem is acted on. At 0.25 s it is still at x 0, and by 1.35 s it
		// sits at x -8 with y between 3 and 4.01. It is gone 0.2 s later, while the untagged body
		// keeps x 0.5.
		Run("wait 0.25");
		Assert.Equal(0f, item.transform.position.x);
		Run("wait 1.1");
		Assert.Equal(-8f, item.transform.position.x);
		Assert.InRange(item.transform.position.y, 3f, 4.01f);
		Assert.Equal(0.5f, other.transform.position.x);
		Run("wait 0.2");
		Assert.True(item == null);
		Assert.False(other == null);
	}
}
