/*
 * Fills the required UILabel with localized text from TextManager. A single id is used as is;
 * several ids mean one is picked at random each time the component loads. Awake applies the text
 * only when TextManager.instance already exists, and Start retries when it did not.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class BRANELORLocalizedText : MonoBehaviour {

    public string[] text_ids;

    UILabel lbl;
    bool localized;

    void Awake() {
        lbl = GetComponent<UILabel>();
        if (TextManager.instance != null && lbl != null) {
            if (text_ids.Length == 1) {
                lbl.text = TextManager.GetText(text_ids[0]);
            }
            else if (text_ids.Length > 1) {
                // The int overload of Random.Range excludes the upper bound: with 3 ids, the index
                // is 0, 1 or 2. An empty array sets no text.
                lbl.text = TextManager.GetText(text_ids[Random.Range(0, text_ids.Length)]);
            }
            localized = true;
        }
    }

    // Use this for initialization
    void Start () {
        // Runs only when Awake could not localize, because TextManager.instance was null then.
        if (lbl != null && !localized) {
            if (text_ids.Length == 1) {
                lbl.text = TextManager.GetText(text_ids[0]);
            }
            else if (text_ids.Length > 1) {
                lbl.text = TextManager.GetText(text_ids[Random.Range(0, text_ids.Length)]);
            }
        }
    }
}
