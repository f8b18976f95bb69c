using UnityEngine;
using System.Collections;

/// <summary>
/// Holds how many instructors the player has hired, taken from the user row's instructor_cnt on
/// each player data update. The count is also the index of the next instructor's price in
/// OS_Products.instructorPrices, so the player is full once it reaches the number of prices.
/// </summary>
public class OS_InstructorManager : MonoBehaviour {
	public static OS_InstructorManager instance;

	public float maxCount;

	void Awake() {
		instance = this;
	}

	void OnEnable() {
		OS_PlayerData.OnPlayerDataUpdated += onUpdateData;
	}

	void OnDisable() {
		OS_PlayerData.OnPlayerDataUpdated -= onUpdateData;
	}

	/// <summary>
	/// A user row without instructor_cnt keeps the current count.
	/// </summary>
	void onUpdateData() {
		Hashtable user = GameProgressManager.GetInstance().User;
		if (user["instructor_cnt"] != null) {
			maxCount = float.Parse(user["instructor_cnt"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// With 5 prices, a count of 5 is full and 4 is not.
	/// </summary>
	public bool isFullCnt() {
		return maxCount >= OS_Products.instance.instructorPrices.prices.Length;
	}
}
