/*
 * 共通ページ基底クラス
 */

using UnityEngine;
using System.Collections.Generic;		//List

public abstract class BodyPage2 : MonoBehaviour
{
    /** 定数定義 */
    private const int MAX_GROUP = 5;
    private const float FADE_IN_TIME = 0.1f;	//スライド演出時間
	/// <summary>
	/// Base slide rate. fadeIn moves a group SPEED*1.2/sdp units per second and fadeOut moves it
	/// SPEED*2/sdp. With sdp=1 at 60 fps, fadeIn moves 128 units a frame, so a group starting at
	/// 640 reaches 0 in 5 frames.
	/// </summary>
	private const float SPEED = 6400f;	//スピード
	
	/** 変数定義 */
    public bool isLoading = true;   //ロード状況
	public bool isBusy = false;		//使用状態
	public bool fadeDone = false;	//演出状態
	protected float sdp;			//動的解像度
	protected float wt;				//横
    protected float ht;				//縦
	protected float slide_x = 0;	//演出パラメタ
	protected float slide_x_scale = 0;	//演出パラメタ
	
	/** GUIパーツ */
	protected Rect[] grp_rect;		//矩形グループ
	/// <summary>
	/// Index of the one group that fadeIn or fadeOut is moving. Both methods share it, and it
	/// returns to 0 once all MAX_GROUP groups have finished.
	/// </summary>
	private int current_grp;
	
	/*
	 * 変数の初期化
	 */
	protected void init()
	{
		isLoading = true;
		// Reads the shared controller, so BeforeTitleCtrl.inst must already exist when a
		// subclass's Start calls init.
		sdp = BeforeTitleCtrl.inst.sdp;
		wt = BeforeTitleCtrl.inst.getWT();
		ht = BeforeTitleCtrl.inst.getHT();
		grp_rect = new Rect[MAX_GROUP];
		for (int i = 0; i < MAX_GROUP; i++)
		{
			// Every group starts at x=640, the starting point for fadeIn. fadeOut also returns
			// groups to 640.
			grp_rect[i] = fixSize(640f, 0, wt, ht);
		}
		current_grp = 0;
	}
	
	/*
	 * ボタン表示
	 */
	protected virtual bool doPicButton(Rect rec, Texture tex, bool enableClick = true)
	{
		GUI.DrawTexture(rec, tex);
		// The texture is drawn even when clicks are off. The unstyled button is an invisible hit
		// area over it, and it only reports a click while the controller state is IDLE.
		if (enableClick && (BeforeTitleCtrl.inst.state == PAGE_STATE.IDLE) && GUI.Button(rec, GUIContent.none, GUIStyle.none))
		{
			return true;
		}
		
		return false;
	}
	
	/**
	 * 数字を取得
	 * @param	n		数
	 * @return	各桁の数字
	 */
	protected List<int> calDigit(int n)
	{
		List<int> digit = new List<int>();
		int i = n;
		do
		{
			// Digits are collected least significant first, so 305 gives [5,0,3]. Because the loop
			// is a do-while, 0 gives [0] rather than an empty list.
			digit.Add(i % 10);
			i = i / 10;
		}
		while (i != 0);
		
		return digit;
	}
	
	/**
	 * 数字を書く
	 * @param	x			描画位置X
	 * @param	y			描画位置Y
	 * @param	scale
	 * @param	cur_num		数
	 * @param	tex_type	数の種類
	 */
	protected void drawNumber(float x, float y, float scale, List<int> digit, int tex_type = 0)
	{
		Texture2D[] src = 
			(tex_type == 0) 
			? BeforeTitleCtrl.inst.number_tex 
			: TitleResCtrl.inst.number_tex1;
		Texture2D num_tex;
		float width, height;
		
		for (int i = 0; i < digit.Count; i++)
		{
			// Each digit value indexes the texture array directly.
			num_tex = src[digit[i]];
			width = ((float)num_tex.width) * scale;
			height = ((float)num_tex.height) * scale;
			GUI.DrawTexture(fixSize(x, y, width, height), num_tex);
			// The first entry is the ones digit, drawn with its left edge at x. Each later digit
			// is placed one width further left, so the number reads correctly right to left.
			x -= width;
		}
	}
	
	/*
	 * 解像度によって位置調整
	 */
	public Rect fixSize(float x, float y, float w, float h)
	{
		return BeforeTitleCtrl.inst.fixSize(x, y, w, h);
	}
	
	/*
	 * スリーイン演出
	 */
	public void fadeIn()
	{
		// fadeIn does nothing once fadeDone is set, so it is safe to call every frame.
		if (!fadeDone)
		{
			float s = SPEED * Time.deltaTime * 1.2f / sdp;
			grp_rect[current_grp].x -= s;
			// Groups slide in one after another. A group snaps to exactly 0, then the next starts,
			// and fadeDone is set after the last.
			if (grp_rect[current_grp].x <= 0)
			{
				grp_rect[current_grp].x = 0;
				current_grp++;
				if (current_grp >= MAX_GROUP)
				{
					current_grp = 0;
					fadeDone = true;
				}
			}
		}
	}
	
	/*
	 * スリーアウト演出
	 */
	public void fadeOut()
	{
		// This mirrors fadeIn in reverse at the faster 2x rate. It only runs after a full fade-in
		// and clears fadeDone at the end.
		if (fadeDone)
		{
			float s = SPEED * Time.deltaTime * 2f / sdp;
			grp_rect[current_grp].x += s;
			if (grp_rect[current_grp].x >= 640f)
			{
				grp_rect[current_grp].x = 640f;
				current_grp++;
				if (current_grp >= MAX_GROUP)
				{
					current_grp = 0;
					fadeDone = false;
				}
			}
		}
	}
	
	//抽象メソッドの定義
	public abstract void draw(float alpha);
}
