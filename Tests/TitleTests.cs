using System.Linq;
using UnityEngine;
using Xunit;

// Jobs T1-T9: the title, behind its binary check (the title asks to quit at the end of its set-up;
// the tests step frames on after that request).
public class TitleTests
{
	// A title past its set-up with a named player (no nickname dialog) whose login bonus was taken.
	static Play Title(int phase = 99)
	{
		Play play = new Play();
		PlayerPrefs.SetInt("TUTORIAL_PHASE", phase);
		PlayerPrefs.SetString("NICKNAME", "abc");
		PlayerPrefs.SetString("LOGIN_DATE", System.DateTime.Now.ToString("yyyyMMdd"));
		UserDataCtrl.canDoLoginBonus = false;
		Runtime.LoadScene("Title");
		play.Until(() => Runtime.quitRequested);
		play.Until(() => TitleSceneCtrl.inst.state == PAGE_STATE.IDLE);
		return play;
	}

	[Fact]
	public void TheTitlesBinaryCheckAsksTheEngineToQuit()
	{
		using (Play play = new Play("Title"))
		{
			Assert.False(Runtime.quitRequested);
			play.Until(() => Runtime.quitRequested);
			Assert.Equal("Title", Runtime.loadedScene);
		}
	}

	[Fact]
	public void NicknameIsStrippedWithAHintThenSavedAndTheLoginBonusGoesToThePresents()
	{
		using (Play play = new Play("Title"))
		{
			play.Until(() => play.Drawn("nickname/nickname_reg_text01"));
			play.Frames(30);
			play.Tap(320, 698);
			play.Frames(30);
			Assert.False(play.Drawn("nickname_reg_done"));
			Input.Type(Runtime.frame, "ab#c d");
			play.Frames(2);
			Assert.True(play.Drawn("nickname/error_alphabet"));
			Assert.Contains(GUI.lastFrame, d => d.what == "\"abc d\"");
			play.Tap(320, 698);
			play.Until(() => play.Drawn("nickname_reg_done"));
			play.Frames(30);
			play.Tap(320, 698);
			play.Until(() => PlayerPrefs.GetString("NICKNAME", "") == "abc d");
			int presents = UserDataCtrl.xtraPresents.Count;
			play.Until(() => play.Drawn("title/buttons/ok_btn") && GUI.lastFrame.Any(d => d.owner == "LoginBonus"));
			play.Frames(60);
			play.Tap(320, 512);
			play.Until(() => LoginBonus.inst == null);
			Assert.Equal(presents + 1, UserDataCtrl.xtraPresents.Count);
			Assert.Contains(PlayerPrefs.GetString("XTRA_PRESENTS", ""), UserDataCtrl.xtraPresents.Last().MakeString());
		}
	}
}
