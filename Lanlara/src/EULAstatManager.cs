/*
 * Keeps the EULA description as a static Hashtable and derives EULA decisions from it and
 * PlayerPrefs. Agreement is stored per version under a key built from eula["ver"]. Content images
 * need reloading when that version differs from the app default. shouldShowEULA needs the feature
 * flag, a live version, an active flag for the current OS and no stored agreement.
 */
using UnityEngine;
using System;
using System.Collections;

public class EULAstatManager : MonoBehaviour {
    public static Hashtable eula;

    public static string getEULA_PrefKey()
    {
        // eula must be non-null. For ver 3 the key is DF_EULA_AGREED_3, so each new version needs
        // a fresh agreement.
        return "DF_EULA_AGREED_" + eula["ver"].ToString();

    }

    public static bool isEulaAgreed() 
    {
        // With no EULA data loaded, the user counts as having agreed.
        if (eula == null)
            return true;

        int eulaagreed = PlayerPrefs.GetInt(getEULA_PrefKey(), 0);
        if (eulaagreed == 1)
            return true;

        return false;
    }


    public static bool isEulaContentNeedChange()
    {
        if (eula == null)
            return false;

        if (AppConfig.IXVOVAN_EULA_DEFAULT_VER.Equals(eula["ver"].ToString()))
        {
            return false;
        }

        return true;
    }

	public static void setEulaAgreed(bool agreed)
    {
        print("set eula agreed");
        PlayerPrefs.SetInt(getEULA_PrefKey() , agreed ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool shouldShowEULA() {
        if (!AppConfig.eula_enabled)
            return false;
        
        if (eula == null)
            return false;

        if (!GameProgressManager.GetInstance().isLivedVersion())
        {
            BRANELORSysUtil.p(">>>>>>>>>>>>>>>>>>>>>     not lived: shouldShowEA false");
                return false;
        }

        bool osActive = false;

        // active maps OS names to flags; a missing entry is null, which Convert.ToBoolean turns
        // into false.
        Hashtable hm = eula["active"] as Hashtable;
        if (hm != null && hm is Hashtable)
        {
            osActive = Convert.ToBoolean(hm[BRANELORSysUtil.getOS()]);
            BRANELORSysUtil.p("eula[active]" + osActive);
            return osActive && !EULAstatManager.isEulaAgreed();
        }
        return false;
    }

}
