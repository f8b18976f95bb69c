/*
 * Static helpers that store option flags in PlayerPrefs as 1 or 0. Each setter saves at once, and
 * getters treat only a stored 1 as true. Wide mode, the low option and easy control default to
 * off, while BGM and SFX default to on. setPrefSFX and setPrefBGM also switch the live audio
 * config before saving the value.
 */
using UnityEngine;

public class UserPrefsManager : MonoBehaviour {
    /// <summary>
    /// These are the stored key names, so changing one loses the value already saved under it.
    /// </summary>
    static string kDF_PREF_WIDE_MODE = "DF_PREF_WIDE_MODE";
    static string kDF_PREF_LOW_OP = "DF_PREF_LOW_OP";
    static string kDF_PREF_EASYCONTROL_OP = "DF_PREF_EASYCONTROL_OP";

    public static void setPrefWideMode(bool wide) {
        PlayerPrefs.SetInt(kDF_PREF_WIDE_MODE, wide ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool getPrefWideMode() {
        int i = PlayerPrefs.GetInt(kDF_PREF_WIDE_MODE, 0);

        return i == 1;
    }

    public static void setOptionLowOp(bool lowop) {
        PlayerPrefs.SetInt(kDF_PREF_LOW_OP, lowop ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool getOptionLowOp() {
        int i = PlayerPrefs.GetInt(kDF_PREF_LOW_OP, 0);

        return i == 1;
    }

    public static void setEasyControlOp(bool easycon) {
        PlayerPrefs.SetInt(kDF_PREF_EASYCONTROL_OP, easycon ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool getEasyControlOp() {
        int i = PlayerPrefs.GetInt(kDF_PREF_EASYCONTROL_OP, 0);

        return i == 1;
    }

    public static void setOptionBGM(bool val) {
        PlayerPrefs.SetInt("OPTION_BGM", val ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool getOptionBGM() {
        // The default is 1, so a fresh install reads BGM as on, while a stored 0 reads as off.
        int i = PlayerPrefs.GetInt("OPTION_BGM", 1);

        return i == 1;
    }

    public static void setOptionSFX(bool val) {
        PlayerPrefs.SetInt("OPTION_SFX", val ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool getOptionSFX() {
        int i = PlayerPrefs.GetInt("OPTION_SFX", 1);

        return i == 1;
    }

    /// <summary>
    /// Applies the change to the live audio config first, then saves it through setOptionSFX.
    /// </summary>
    public static void setPrefSFX(bool active) {
        if (active) {
            BRANELOR_AudioConfig.instance.TurnOnSFX();
        } else {
            BRANELOR_AudioConfig.instance.TurnOffSFX();
        }

        setOptionSFX(active);
    }

    public static void setPrefBGM(bool active) {
        if (active) {
            BRANELOR_AudioConfig.instance.TurnOnBGM();
        } else {
            BRANELOR_AudioConfig.instance.TurnOffBGM();
        }

        setOptionBGM(active);
    }
}
