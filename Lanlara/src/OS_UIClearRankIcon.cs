using UnityEngine;

/// <summary>
/// The stars a stage was cleared with: rank 0 to 3 lights that many stars, and -1 (played, not
/// cleared) lights none.
/// </summary>
public class OS_UIClearRankIcon : MonoBehaviour {

	public UISprite[] stars;

	public void setClearRank(int rank) {
		for (int i = 0; i < stars.Length; i++) {
			stars[i].gameObject.SetActive(i < rank);
		}
	}
}
