/*
 * Animates one comic-style page of story panels drawn with immediate-mode GUI. init works out each
 * panel's final rectangle from its horizontal and vertical alignment, scaled from a 640-wide
 * reference, and its start rectangle from its transition type. Timing advances two clocks, Proc
 * plays timed audio, applies screen shake and steps the panels, and Draw paints them. Panels whose
 * DisplayOrders values match form one display step, and each step runs a transition phase and then
 * an idle phase. Forward skips the current phase, and SetGone slides a finished page off to the
 * left.
 */
using UnityEngine;

public class StoryPage : MonoBehaviour
{
	/// <summary>
	/// Panels, TransType, Alignments, VAlignments and colors are indexed by panel, while
	/// isTransitioning and IdleTimes are indexed by display step.
	/// </summary>
	public Texture2D[] Panels;
	public int[] DisplayOrders;
	public TransitionType[] TransType;
	public PanelAlignment[] Alignments;
	public PanelVertAlignment[] VAlignments;
	public float[] TransitionTimes;
	public float[] IdleTimes;
	public float PageIdleTime = 1.0f;
	public AudioClip[] Audios;
	public float[] AudioTimers;
	public float[] ShakeTimers;
	public float[] ShakeDurations;
	
	/// <summary>
	/// Scale from the 640-pixel reference width: a 1280-wide screen gives 2.
	/// </summary>
	float sdp = Screen.width / 640f;
	float topmarg = 10;
	
	Vector4[] PanelRects;
	Vector4[] startRects;
	Vector4[] endRects;
	bool[] isTransitioning;
	Color[] colors;
	float timer;
	/// <summary>
	/// Index of the display step now playing, not of a panel.
	/// </summary>
	int CurrentPanel = 0;
	float PageX = 0;
	public bool IsDone = false;
	public bool IsGone = false;
	public bool IsGoneComplete = false;
	bool AllPanelDone = false;
	float StoryTime = 0;
	Vector2 ShakeOffset = Vector2.zero;
	int shakeCount = 0;
	int audioCount = 0;
	
	public void init() {
		PanelRects = new Vector4[Panels.Length];
		startRects = new Vector4[Panels.Length];
		endRects = new Vector4[Panels.Length];
		// Wide and Left give the same x, 32 reference pixels from the left edge; Right mirrors
		// that margin from the right edge.
		for (int i=0; i<Panels.Length; ++i) {
			switch (Alignments[i]) {
			case PanelAlignment.Wide:
				float w = Panels[i].width/640f*Screen.width;
				endRects[i] = new Vector4(32*sdp, topmarg*sdp, 
					w, Panels[i].height/640f*(float)Screen.width);
				break;
			
			case PanelAlignment.Right:
				w = Panels[i].width/640f*Screen.width;
				endRects[i] = new Vector4(Screen.width-(w+32*sdp), topmarg*sdp, 
					w, Panels[i].height/640f*(float)Screen.width);
				break;
			
			case PanelAlignment.Left:
				w = Panels[i].width/640f*Screen.width;
				endRects[i] = new Vector4(32*sdp, topmarg*sdp, 
					w, Panels[i].height/640f*(float)Screen.width);
				break;
			}
			
			switch (VAlignments[i]) {
			case PanelVertAlignment.Top:
				endRects[i].y = topmarg*sdp;
				break;
			
			case PanelVertAlignment.Middle:
				// Stacks rows using raw texture heights: with sdp 2 and a 200-high Top panel, a
				// Middle panel gets y = 20 + 215*2 = 450.
				endRects[i].y = topmarg*sdp+(getHeight(PanelVertAlignment.Top)+15)*sdp;
				break;
			
			case PanelVertAlignment.Bottom:
				endRects[i].y = topmarg*sdp+(getHeight(PanelVertAlignment.Top)+getHeight(PanelVertAlignment.Middle)+30)*sdp;
				break;
			}
			
			switch (TransType[i]) {
			case TransitionType.RightToLeft:
				startRects[i] = endRects[i];
				startRects[i].x = Screen.width;
				break;
			
			case TransitionType.Fade:
				startRects[i] = endRects[i];
				break;
			
			case TransitionType.Bounce:
				startRects[i] = endRects[i];
				// Bounce starts as a 0.1-sized point at the centre of the final rectangle.
				startRects[i].x += startRects[i].z/2;
				startRects[i].y += startRects[i].w/2;
				startRects[i].z = .1f;
				startRects[i].w = .1f;
				break;
			}
			
			PanelRects[i] = startRects[i];
		}
		// Only the first step starts transitioning; init throws if DisplayOrders is empty.
		isTransitioning = new bool[DisplayOrders.Length];
		isTransitioning[0] = true;
		colors = new Color[Panels.Length];
		
		// Spans from the first panel's top to the last panel's bottom, at 580/640 of screen width.
		TabRect = new Rect(endRects[0].x, endRects[0].y, 
			0.90625f*Screen.width, 
			endRects[endRects.Length-1].y + endRects[endRects.Length-1].w - endRects[0].y);
	}
	
	/// <summary>
	/// Returns the raw texture height of the first panel with that alignment, or 0 if no panel has
	/// it.
	/// </summary>
	float getHeight(PanelVertAlignment vert) {
		for (int i=0; i<Panels.Length; ++i) {
			if (VAlignments[i] == vert) {
				return Panels[i].height;
			}
		}
		return 0f;
	}
	
	public void Timing() {
		timer += Time.deltaTime;
		StoryTime += Time.deltaTime;
	}
	
	public void Proc() {
		DoAudios();
		
		DoShakes();
		
		DoPanels();
	}
	
	/// <summary>
	/// Plays at most one clip per call, in array order, and waits for the previous clip to finish.
	/// </summary>
	void DoAudios() {
		if (Audios.Length <= audioCount) return;
		if (StoryTime >= AudioTimers[audioCount] && !audio.isPlaying) {
			audio.PlayOneShot(Audios[audioCount]);
			audioCount++;
		}
	}
	
	void DoShakes() {
		if (ShakeDurations.Length <= shakeCount) return;
		if (StoryTime >= ShakeTimers[shakeCount]) {
			if (StoryTime < ShakeTimers[shakeCount] + ShakeDurations[shakeCount]) {
				// Jitters every frame inside the window; once the window ends the offset clears
				// and the next shake is used.
				ShakeOffset = new Vector2(Random.Range(10,-10), Random.Range(10,-10));
			}
			else {
				ShakeOffset = Vector2.zero;
				shakeCount++;
			}
		}
	}
	
	void DoSimulPanels(int Displaying) {
		//transparency
		if (!isTransitioning[DisplayOrders[Displaying]]) {
			timer = TransitionTimes[Displaying];
		}
		
		if (TransType[Displaying] == TransitionType.Fade) {
			Color cl = GUI.color;
			// Fade keeps GUI.color's RGB and only ramps alpha from 0 to 1.
			cl.a = Mathf.SmoothStep(.0f, 1.0f, timer/TransitionTimes[Displaying]);
			colors[Displaying] = cl;
			
			PanelRects[Displaying] = endRects[Displaying];
		}
		else if (TransType[Displaying] == TransitionType.RightToLeft) {
			colors[Displaying] = Color.white;
			
			PanelRects[Displaying].x = Mathf.SmoothStep(startRects[Displaying].x, endRects[Displaying].x, timer/TransitionTimes[Displaying]);
			PanelRects[Displaying].y = Mathf.SmoothStep(startRects[Displaying].y, endRects[Displaying].y, timer/TransitionTimes[Displaying]);
			PanelRects[Displaying].z = Mathf.SmoothStep(startRects[Displaying].z, endRects[Displaying].z, timer/TransitionTimes[Displaying]);
			PanelRects[Displaying].w = Mathf.SmoothStep(startRects[Displaying].w, endRects[Displaying].w, timer/TransitionTimes[Displaying]);
		}
		else if (TransType[Displaying] == TransitionType.Bounce) {
			colors[Displaying] = Color.white;
			
			PanelRects[Displaying].x = Mathf.SmoothStep(startRects[Displaying].x, endRects[Displaying].x, timer/TransitionTimes[Displaying]);
			PanelRects[Displaying].y = Mathf.SmoothStep(startRects[Displaying].y, endRects[Displaying].y, timer/TransitionTimes[Displaying]);
			
			// Bounce overshoots to 1.5x over the first 80% of the time, then shrinks back; with a
			// 1s transition, at 0.9s progress is 0.5, giving 1.25x.
			if (timer < TransitionTimes[Displaying]*0.8f) {
				PanelRects[Displaying].z = Mathf.SmoothStep(startRects[Displaying].z, endRects[Displaying].z*1.5f, timer/(TransitionTimes[Displaying]*0.8f));
				PanelRects[Displaying].w = Mathf.SmoothStep(startRects[Displaying].w, endRects[Displaying].w*1.5f, timer/(TransitionTimes[Displaying]*0.8f));
			}
			else {
				PanelRects[Displaying].z = Mathf.SmoothStep(endRects[Displaying].z*1.5f, endRects[Displaying].z, (timer-TransitionTimes[Displaying]*0.8f)/(TransitionTimes[Displaying]*0.2f));
				PanelRects[Displaying].w = Mathf.SmoothStep(endRects[Displaying].w*1.5f, endRects[Displaying].w, (timer-TransitionTimes[Displaying]*0.8f)/(TransitionTimes[Displaying]*0.2f));
			}
		}
		
		PanelRects[Displaying] += new Vector4(PageX+ShakeOffset.x, ShakeOffset.y, 0, 0);
		
		if (!isTransitioning[DisplayOrders[Displaying]]) {
			timer = 0;
		}
	}
	
	public void Forward() {
		doforward = true;
	}
	public bool doforward = false;
	
	void DoPanels() {
		if (CurrentPanel < DisplayOrders.Length) {
			// Transition phase: Forward jumps straight to the end of the transition.
			if (isTransitioning[CurrentPanel]) {
				if (doforward) {
					timer = TransitionTimes[CurrentPanel];
					doforward = false;
				}
				if (timer >= TransitionTimes[CurrentPanel]) {
					timer = 0f;
					isTransitioning[CurrentPanel] = false;
				}
				
				for (int i=0; i<Panels.Length; ++i) {
					if ( DisplayOrders[i] == CurrentPanel ) {
						DoSimulPanels(i);
					}
				}
			}
			else {
				// Idle phase: the last step gets no idle wait, so AllPanelDone follows right after
				// its transition.
				if (doforward || CurrentPanel >= DisplayOrders.Length-1) {
					timer = IdleTimes[CurrentPanel];
					doforward = false;
				}
				if (timer >= IdleTimes[CurrentPanel]) {
					CurrentPanel++;
					timer = 0f;
					
					//last panel
					if (CurrentPanel < DisplayOrders.Length) {
						isTransitioning[CurrentPanel] = true;
					}
					else {
						AllPanelDone = true;
					}
				}
			}
		}
		
		// Snaps every non-transitioning step to its end rectangle, with shake only on the current
		// step. Steps not yet started land here too, but their colors are still all-zero, so they
		// draw fully transparent.
		for (int i=0; i<isTransitioning.Length; ++i) {
			if (!isTransitioning[i]) {
				if (i == CurrentPanel) {
					for (int j=0; j<Panels.Length; ++j) {
						if (DisplayOrders[j] == CurrentPanel) {
							PanelRects[j] = endRects[j] + new Vector4(PageX+ShakeOffset.x, ShakeOffset.y, 0, 0);
						}
					}
				}
				else {
					for (int j=0; j<Panels.Length; ++j) {
						if (DisplayOrders[j] == i) {
							PanelRects[j] = endRects[j] + new Vector4(PageX, 0, 0, 0);
						}
					}
				}
			}
		}
		
		// After all steps finish, timer keeps running through Timing, and SetGone resets it so the
		// slide-out starts from 0.
		if (AllPanelDone) {
			IsDone = true;
			
			if (IsGone) {
				// PageX reaches this page's panels through the snapping loop above.
				PageX = Mathf.SmoothStep(0, -Screen.width, timer/PageIdleTime);
				if (timer > PageIdleTime) {
					IsGoneComplete = true;
					gameObject.SetActiveRecursively(false);
				}
			}
		}
	}
	
	public void SetGone() {
		IsGone = true;
		timer = 0;
	}
	
	public	Rect	TabRect;
	
	public void Draw() {
		for (int i=0; i<Panels.Length; ++i) {
			DrawPanel(i);
		}
	}
	
	void DrawPanel(int index) {
		// Tint comes from the panel's transition; GUI.color is reset so later GUI drawing is
		// unaffected.
		GUI.color = colors[index];
		GUI.DrawTexture(GetRect(index), Panels[index]);
		GUI.color = Color.white;
	}
	
	Rect GetRect(int index) {
		return new Rect(PanelRects[index].x, PanelRects[index].y, 
			PanelRects[index].z, PanelRects[index].w);
	}
}
