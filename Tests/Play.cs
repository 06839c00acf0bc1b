using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the game as the start does: a fresh engine with the start's scenes and stand-ins.
public class Play : IDisposable
{
	public Stage stage;

	public Play(string scene = null)
	{
		stage = Stage.Start(null);
		Runtime.Log = s => { };
		if (scene != null) Runtime.LoadScene(scene);
	}

	public void Frames(int n) { for (int i = 0; i < n; i++) Runtime.Frame(); }

	// Runs frames until the condition holds; fails after the limit.
	public void Until(Func<bool> done, int limit = 600)
	{
		for (int i = 0; i < limit; i++) { if (done()) return; Runtime.Frame(); }
		Assert.True(done(), "not reached in " + limit + " frames");
	}

	// A tap at screen pixels from the top left, on the next frame.
	public void Tap(float x, float y)
	{
		Input.Tap(Runtime.frame, new Vector2(x, Screen.height - y));
		Frames(3);
	}

	public void Key(KeyCode key) { Input.Press(Runtime.frame, key); Frames(1); }

	public bool Drawn(string what) { return GUI.lastFrame.Any(d => d.what.Contains(what)); }

	public void Dispose() { Runtime.Log = s => Console.WriteLine(s); }
}
