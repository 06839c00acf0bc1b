// Stand-in for the outside TapjoyPlugin (ad offers): connects at once, holds the points balance it
// is given in `points`, spends from it, shows no offers, and raises the events its calls imply.
using System;
using UnityEngine;

public class TapjoyPlugin : MonoBehaviour {
	public static int points;
	public static bool connected;
	public static bool logging;

	public static event Action connectCallSucceeded;
	public static event Action connectCallFailed;
	public static event Action<int> getTapPointsSucceeded;
	public static event Action getTapPointsFailed;
	public static event Action<int> spendTapPointsSucceeded;
	public static event Action spendTapPointsFailed;
	public static event Action awardTapPointsSucceeded;
	public static event Action awardTapPointsFailed;
	public static event Action<int> tapPointsEarned;
	public static event Action<TapjoyViewType> viewOpened;
	public static event Action<TapjoyViewType> viewClosed;

	public static void EnableLogging(bool enable) {
		logging = enable;
	}

	public static void RequestTapjoyConnect(string appID, string secretKey) {
		connected = true;
		if (connectCallSucceeded != null) connectCallSucceeded();
	}

	public static void GetTapPoints() {
		if (connected) {
			if (getTapPointsSucceeded != null) getTapPointsSucceeded(points);
		} else if (getTapPointsFailed != null) getTapPointsFailed();
	}

	public static int QueryTapPoints() {
		return points;
	}

	// Succeeds with the balance left, or fails when the balance is short.
	public static void SpendTapPoints(int amount) {
		if (connected && amount <= points) {
			points -= amount;
			if (spendTapPointsSucceeded != null) spendTapPointsSucceeded(points);
		} else if (spendTapPointsFailed != null) spendTapPointsFailed();
	}

	// The offer wall opens empty and closes.
	public static void ShowOffers() {
		if (viewOpened != null) viewOpened(TapjoyViewType.OFFERWALL);
		if (viewClosed != null) viewClosed(TapjoyViewType.OFFERWALL);
	}

	public static void ShowDefaultEarnedCurrencyAlert() {
	}
}
