using UnityEngine;

/// <summary>
/// Bar of a shop cell that shows how far a skill is upgraded, from level 0 to the top level 9.
/// </summary>
public class UIMCS_ItemSkillLevellProgressBar : MonoBehaviour {
	const int kLevelMax = 9;

	public void setContents(int itemIndex) {
		int level = GameProgressManager.GetInstance().getSkillLevel(itemIndex);
		GetComponent<UISlider>().value = (float)level / kLevelMax;
	}
}
