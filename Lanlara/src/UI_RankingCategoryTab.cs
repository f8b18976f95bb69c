/*
 * Marks a ranking tab with the category it stands for, either all or friends.
 */
using UnityEngine;

public class UI_RankingCategoryTab : MonoBehaviour {
	public enum RANKING_CATEGORY {
		all,
		friends
	}

	public RANKING_CATEGORY category;
}
