/*
 * Holds the English text table and named indices into it. STR, NS and PK give the same language
 * code bare, with a leading dot and with a leading slash.
 */
using System;
using UnityEngine;

public class LangSupport
{
    public const string STR = "en";
    public const string NS = ".en";
    public const string PK = "/en";

    /// <summary>
    /// Each constant below is the index of its text here, so order matters. A new entry must be
    /// appended and given the next index; FANTASY_HERO = 47 is currently the last of 48 entries.
    /// Removing or inserting in the middle shifts every later lookup.
    /// </summary>
    public static string[] lang_strings = new string[]{
        "Invitation present", // 0
        "Twitter followed", // 1
        "Facebook liked", // 2
        "Comment registered", // 3
        "Check out this game.", // 4
        "Check out - Beat the cat - and enter this invitation code!!", // 5
        "hero: ", // 6
        "[9-Tail Fox]", // 7
        "weapon: ", // 8
        "charm", // 9
        "red cow", // 10
        "cat bomb", // 11
        "tornado", // 12
        "potion", // 13
        "tabasco", // 14
        "onion", // 15
		" units", // 16
		"cheese", // 17
		"Energy refilled!", // 18
		"Beat the cat inquiry:", // 19
		"my device model and OS:", // 20
		"Honey and grey are fired up and ready to go!", // 21
		"evolution fruit", // 22
		"evolution fruit(10)", // 23
		"coin pack(10000)", // 24
		"EXP pack", // 25
		"Bite of cheese", // 26
		"Half chunk of cheese", // 27
		"Full chunk of cheese", // 28
		"Chest full of cheese", // 29
		"Belly full of cheese", // 30
		"Dream filled cheese", // 31
		"From BTC team.", // 32
		"Invitaion present", // 33
		"remain", // 34
		"coin pack(5000)", // 35
		"item", // 36
		"Login bonus.", // 37
		"Super hero ticket", // 38
		"Customer support", // 39
		"cheese", // 40
		"Hero box(+8)", // 41
		"Please send me cheese!", // 42
		"Your cheese has arrived.", // 43
		"From your facebook friend.", // 44
		"Please wait until tommorow.", // 45
		"Gratitude filled cheese.", // 46
		"Special hero", // 47
    };

    public const int PRESENT_INVITE = 0;
    public const int PRESENT_TWEET = 1;
    public const int PRESENT_FACEBOOK = 2;
    public const int PRESENT_APPREVIEW = 3;
    public const int INVITE_SUBJECT = 4;
    public const int INVITE_BODY = 5;
    public const int PRESENT_HERO = 6;
    public const int PRESENT_9TAILFOX = 7;
    public const int PRESENT_WEAPON = 8;
    public const int ITEM_CHARM = 9;
    public const int ITEM_REDCOW = 10;
    public const int ITEM_BOMB = 11;
    public const int ITEM_TORNADO = 12;
    public const int ITEM_POTION = 13;
    /// <summary>
    /// Lookups go purely by number: this index returns "tabasco".
    /// </summary>
    public const int ITEM_CUTTER = 14;
    public const int ITEM_ONION = 15;
    public const int ITEM_UNIT = 16;
	public const int PRESENT_CHEESE = 17;
	public const int NOTIFY_ENERGY_FULL = 18;
	public const int SUPPORT_SUBJECT = 19;
	public const int SUPPORT_BODY = 20;
	public const int NOTIFY_COMEBACK = 21;
	
	public const int ITEM_FRUIT1 = 22;
	public const int ITEM_FRUIT10 = 23;
	public const int ITEM_COIN = 24;
	public const int ITEM_EXP = 25;
	
	public const int ITEM_CHEESE30 = 26;
	public const int ITEM_CHEESE90 = 27;
	public const int ITEM_CHEESE200 = 28;
	public const int ITEM_CHEESE400 = 29;
	public const int ITEM_CHEESE1000 = 30;
	public const int ITEM_CHEESE1500 = 31;
	
	public const int PRESENT_SERVERFROM = 32;
	/// <summary>
	/// Index 33 is a different entry from PRESENT_INVITE at 0, even though the texts are
	/// near-identical.
	/// </summary>
	public const int PRESENT_FREIND = 33;
	public const int EVENT_TIMELEFT = 34;
	public const int ITEM_COIN5K = 35;
	
	public const int EVENT_GETITEM = 36;
	public const int LOGIN_BONUS = 37;
	public const int RARE_TICKET = 38;
	
	public const int PRESENT_SUPPORT = 39;
	/// <summary>
	/// Returns the same text as PRESENT_CHEESE at 17, but callers can tell the two apart by index.
	/// </summary>
	public const int ITEM_CHEESE1 = 40;
	public const int ITEM_HEROBOX8 = 41;
	
	public const int FB_WANTCHEESE = 42;
	public const int FB_GOTCHEESE = 43;
	public const int PRESENT_FBSEND = 44;
	public const int FB_OVERLIMIT = 45;
	public const int ITEM_CHEESE2400 = 46;
	public const int FANTASY_HERO = 47;
}
