using UnityEngine;

/// <summary>
/// Price button that finishes something at once: an upgrade still running (with the time left of
/// that upgrade) or, with no upgrade attached, a reward to claim.
/// </summary>
public class UIMCS_CompletePriceBtn : MonoBehaviour {

	public UILabel lblPrice;
	public UISprite[] priceTypeIcons;
	public UILabel lblTitle;
	public UILabel lblRemaining;

	private bool hasCategory = false;
	private OS_PR_Unit.OS_PR_UNIT_CATEGORY category;

	/// <summary>
	/// priceType must name a PRICE_TYPE member. The category tells which upgrade counter of the
	/// selected unit this button completes.
	/// </summary>
	public void setPrice(string priceType, int price, string title, OS_PR_Unit.OS_PR_UNIT_CATEGORY category) {
		setPrice(BRANELORSysUtil.ToPriceType(priceType), price);

		lblTitle.text = title;

		this.category = category;
		hasCategory = true;
	}

	public void setPrice(GameProgressManager.PRICE_TYPE priceType, int price) {
		lblPrice.text = price.ToString(AppConfig.kScoreFormat);

		for (int i = 0; i < priceTypeIcons.Length; i++) {
			priceTypeIcons[i].gameObject.SetActive(false);
		}

		// As on the other price buttons, icon i stands for PRICE_TYPE value i+1.
		priceTypeIcons[((int)priceType) - 1].gameObject.SetActive(true);
	}

	/// <summary>
	/// Counts down the time left of the upgrade being completed, e.g. 1 h 2 min 5 s reads 01:02:05.
	/// </summary>
	void Update() {
		if (!hasCategory) {
			return;
		}

		// The button shows only while the selected unit's upgrade runs, so pd_unit is set here.
		OS_UI_UnitSelectedInfoPanel detail = NGUITools.FindInParents<OS_UI_UnitSelectedInfoPanel>(gameObject);
		OS_UnitLevelCounter counter = getCounter(detail.pd_unit);
		System.TimeSpan diff = System.DateTime.FromBinary(counter.valid_after).Subtract(OSTimeManager.instance.UTCNow);
		if (diff.TotalSeconds < 0) {
			diff = System.TimeSpan.Zero;
		}

		lblRemaining.text = string.Format("{0:00}:{1:00}:{2:00}", (int)diff.TotalHours, diff.Minutes, diff.Seconds);
	}

	OS_UnitLevelCounter getCounter(OS_PD_UnitLevel pd_unit) {
		switch (category) {
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_power:
				return pd_unit.counter_attack_power;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_moving_speed:
				return pd_unit.counter_moving_speed;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_defense:
				return pd_unit.counter_defense;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_attack_range:
				return pd_unit.counter_attack_range;
			case OS_PR_Unit.OS_PR_UNIT_CATEGORY.upgrade_fire_speed:
				return pd_unit.counter_fire_speed;
			default:
				return pd_unit.counter_unit_count;
		}
	}
}
