using UnityEngine;

/// <summary>
/// Root of a story prefab: plays its StoryPage children one after another. A tap finishes the
/// running transition; on a finished page it slides the page away, or on the last page ends the
/// story. The end goes back to StoryManager, or, when opened from the gallery, sets callFinish
/// for GalleryPage, which then routes its touches to skip_btn.
/// </summary>
public class StoryCtrl : MonoBehaviour {
	public bool showTap;
	public bool callFinish;
	public AniButton skip_btn;

	StoryPage[] pages;
	int current;

	void Start() {
		pages = GetComponentsInChildren<StoryPage>();
		foreach (StoryPage page in pages)
			page.init();
	}

	/// <summary>
	/// Sizes are the gallery's; the skip button sits where StoryManager puts its own.
	/// </summary>
	public void initFromGallery(float wt, float ht, float sdp) {
		Texture2D skip = Resources.Load("GUIs/tutorial/skip") as Texture2D;
		skip_btn = new AniButton();
		skip_btn.init(skip, new Rect(wt - skip.width - 5f, ht - skip.height - 2f, skip.width, skip.height), sdp);
	}

	void Update() {
		if (callFinish) return;
		// Only the gallery makes skip_btn; in the story scene StoryManager draws the skip.
		if (skip_btn != null) {
			skip_btn.process();
			if (skip_btn.isClick) {
				Finish();
				return;
			}
		}
		StoryPage page = pages[current];
		if (Input.GetMouseButtonDown(0)) {
			if (!showTap) page.Forward();
			else if (current == pages.Length - 1) {
				Finish();
				return;
			}
			else page.SetGone();
		}
		page.Timing();
		page.Proc();
		showTap = page.IsDone && !page.IsGone;
		if (page.IsGoneComplete) current++;
	}

	void OnGUI() {
		if (callFinish) return;
		pages[current].Draw();
		if (skip_btn != null) skip_btn.draw();
	}

	void Finish() {
		callFinish = true;
		showTap = false;
		if (skip_btn == null) StoryManager.inst.OnFinished();
	}
}
