/*
 * Fills an upgrade button with a formatted price, exactly one visible currency icon, and optional
 * title and duration labels.
 */
using UnityEngine;

public class UIMCS_TimedUpgradePriceBtn : MonoBehaviour {

    public UILabel lblPrice;
    public UISprite[] priceTypeIcons;
    public GameObject pnlPrice;
    public UILabel duration;
    public UILabel lblTitle;

    public void setPrice(string priceType, int price, string title, string formattedTime) {
        // Enum.Parse needs the exact name of an enum member and throws on any other string.
        setPrice((GameProgressManager.PRICE_TYPE)System.Enum.Parse(
                 typeof(GameProgressManager.PRICE_TYPE), priceType), price);

        if (duration != null)
            duration.text = formattedTime;

        if (lblTitle != null)
            lblTitle.text = title;
    }

    public void setPrice(GameProgressManager.PRICE_TYPE priceType, int price) {
        lblPrice.text = price.ToString(AppConfig.kScoreFormat);

        for (int i = 0; i < priceTypeIcons.Length; i++) {
            priceTypeIcons[i].gameObject.SetActive(false);
        }

        // Icons are indexed by enum value minus one, so value 1 shows priceTypeIcons[0]. The array
        // order must therefore follow the enum, starting at 1.
        priceTypeIcons[((int)priceType) - 1].gameObject.SetActive(true);
    }
}
