/*
 * Drives a shop panel's item and skill selection, purchases and equip toggles. The OnSelect
 * handlers mark the clicked NGUI cell and push a type and zero-based index into detailPanel, which
 * onClickBuyItem then reads to start a stockable purchase. The onBuy_* handlers check which items
 * GameProgressManager reports as equipped before calling onBuyItem. onBuyItem chains coBuyItem
 * into coSelectItem, which sends the choice to the server, updates local equip state and keeps the
 * two sonicrush items exclusive. A broadcast then tells child components to refresh.
 */
using UnityEngine;
using System.Collections;

public class BRANELORItemShopPanelController : MonoBehaviour
{

    /// <summary>
    /// Holds the currently shown item type and index; onClickBuyItem reads both back from here, so
    /// a selection must come first.
    /// </summary>
    public UIMCS_ItemShopDetailPanel detailPanel;

    /// <summary>
    /// Chooses which start call onGameStart makes: true calls doStartGame directly, false goes
    /// through LanteZoManager.onGameStart.
    /// </summary>
    public bool startSkipServerTicket = false;

    void OnEnable()
    {
        onContentsUpdated();
    }

    private void onContentsUpdated()
    {
    }

    void OnDisable()
    {
    }

    void Start()
    {

    }

    /// <summary>
    /// Only the items and skills types are forwarded to the detail panel; any other type leaves it
    /// unchanged.
    /// </summary>
    void updateDetailPanel(UIMCS_CellShopItem.SHOP_ITEM_TYPE itemType, int index)
    {
        if (itemType == UIMCS_CellShopItem.SHOP_ITEM_TYPE.items)
        {
            detailPanel.setItemDetails(itemType, index);
        }
        else if (itemType == UIMCS_CellShopItem.SHOP_ITEM_TYPE.skills)
        {
            detailPanel.setItemDetails(itemType, index);
        }
    }

    /// <summary>
    /// A skill that GameProgressManager reports as fully upgraded starts no purchase. Anything else
    /// runs the stockable purchase coroutine on this MonoBehaviour, using the type and index last
    /// pushed into detailPanel.
    /// </summary>
    void onClickBuyItem()
    {
        if (detailPanel.ItemType == UIMCS_CellShopItem.SHOP_ITEM_TYPE.skills && GameProgressManager.GetInstance().isSkillFullyUpgraded(detailPanel.ItemIndex))
        {
        }
        else
        {
            StartCoroutine(
                LanteZoManager.instance.onBuyItem_Stockable(detailPanel.ItemType, detailPanel.ItemIndex)
            );
        }
    }

    /// <summary>
    /// Reached from outside the class, since it is public; the flag is read at call time, not
    /// cached.
    /// </summary>
    public void onGameStart()
    {
        if (startSkipServerTicket)
        {
            LanteZoManager.instance.doStartGame();
        }
        else
        {
            LanteZoManager.instance.onGameStart();
        }
    }

    /// <summary>
    /// UIButton.current is the NGUI button that fired this handler, so the button must carry a
    /// UIMCS_CellShopItem. Its name suffix maps to a zero-based index: item_001 maps to index 0.
    /// </summary>
    public void OnSelect_item_001()
    {
        UIButton.current.GetComponent<UIMCS_CellShopItem>().onSelected();
        updateDetailPanel(UIMCS_CellShopItem.SHOP_ITEM_TYPE.items, 0);
    }

    public void OnSelect_item_002()
    {
        UIButton.current.GetComponent<UIMCS_CellShopItem>().onSelected();
        updateDetailPanel(UIMCS_CellShopItem.SHOP_ITEM_TYPE.items, 1);
    }

    public void OnSelect_item_003()
    {
        UIButton.current.GetComponent<UIMCS_CellShopItem>().onSelected();
        updateDetailPanel(UIMCS_CellShopItem.SHOP_ITEM_TYPE.items, 2);
    }

    public void OnSelect_item_004()
    {	
	UIButton.current.GetComponent<UIMCS_CellShopItem>().onSelected();
    	updateDetailPanel(UIMCS_CellShopItem.SHOP_ITEM_TYPE.items, 3);
    }

    /// <summary>
    /// Skill handlers use the same pattern with the skills type: skill_001 maps to index 0.
    /// </summary>
    public void OnSelect_skill_001()
    {
        UIButton.current.GetComponent<UIMCS_CellShopItem>().onSelected();        
        updateDetailPanel(UIMCS_CellShopItem.SHOP_ITEM_TYPE.skills, 0);
    }

    public void OnSelect_skill_002()
    {
        UIButton.current.GetComponent<UIMCS_CellShopItem>().onSelected();        
        updateDetailPanel(UIMCS_CellShopItem.SHOP_ITEM_TYPE.skills, 1);
    }

    public void OnSelect_skill_003()
    {
        UIButton.current.GetComponent<UIMCS_CellShopItem>().onSelected();        
        updateDetailPanel(UIMCS_CellShopItem.SHOP_ITEM_TYPE.skills, 2);
    }

    /// <summary>
    /// Passes the toggle state straight through; this controller keeps no copy of it.
    /// </summary>
    void OnPurchaseQtyToggle(bool on)
    {
        KakaoLBManager.instance.OnPurchaseQtyToggle(on);
    }

    /// <summary>
    /// Ignores its arguments and only asks every child to refresh its contents.
    /// </summary>
    void OnClickItemIcon(EquipTag.ITEM_TAG itemTag, int panelItemsIndex)
    {
        onNeedUpdateState();
    }

    /// <summary>
    /// The flag is stored as an int; a missing key reads as the default 0, so it counts as not yet
    /// noticed.
    /// </summary>
    private bool isEquipSystemNoticed()
    {
        return SecuredPlayerPrefs.GetInt("DF_EQUIP_ITEM_NOTICED", 0) == 1;
    }

    /// <summary>
    /// Writes 1, the value isEquipSystemNoticed tests for, and calls Save right after SetInt.
    /// </summary>
    private void setEquipSystemNoticed()
    {
        SecuredPlayerPrefs.SetInt("DF_EQUIP_ITEM_NOTICED", 1);
        SecuredPlayerPrefs.Save();
    }



    /// <summary>
    /// The flag is set before the alert is raised, so only the first call that finds the flag unset
    /// shows the notice.
    /// </summary>
    private void doWarnNoticeOnce()
    {
        if (!isEquipSystemNoticed())
        {
            setEquipSystemNoticed();
            KakaoLBManager.instance.alert(TextManager.GetText("EQUIP_INFO_NOTICE_TITLE"),
                            TextManager.GetText("EQUIP_INFO_NOTICE_BODY"));
        }

    }

    void OnEquipItemIcon(EquipTag.ITEM_TAG itemTag, int panelItemsIndex)
    {
    }

    /// <summary>
    /// Blocks the 1km item only when all five other items are equipped. For example, strong_body,
    /// long_item, high_exp, strong_bullet and lucky_godness all true shows the alert; if any one is
    /// false, the purchase goes ahead. isActive becomes the selected flag sent to the server.
    /// </summary>
    private void onBuy1Km(bool isActive)
    {
        bool lucky_godness = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.lucky_godness);

        bool strong_body = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_body);
        bool long_item = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.long_item);
        bool high_exp = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.high_exp);
        bool strong_bullet = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_bullet);
        bool km1 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_1km);
        bool km2 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_2km);

        if (strong_body && long_item && high_exp && strong_bullet && lucky_godness)
        {
            KakaoLBManager.instance.alert(
                            TextManager.GetText("CANT_EQUIP_ITEM_TITLE"),
                            TextManager.GetText("CANT_EQUIP_ITEM_LUCKY_GODNESS"));
        }
        else
        {
            onBuyItem(EquipTag.ITEM_TAG.sonicrush_1km, isActive);
        }
    }

    /// <summary>
    /// Same rule as onBuy1Km, applied to the 2km item: the alert shows only when all five other
    /// items are equipped.
    /// </summary>
    private void onBuy2Km(bool isActive)
    {
        bool lucky_godness = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.lucky_godness);

        bool strong_body = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_body);
        bool long_item = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.long_item);
        bool high_exp = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.high_exp);
        bool strong_bullet = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_bullet);
        bool km1 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_1km);
        bool km2 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_2km);

        if (strong_body && long_item && high_exp && strong_bullet && lucky_godness)
        {
            KakaoLBManager.instance.alert(
                            TextManager.GetText("CANT_EQUIP_ITEM_TITLE"),
                            TextManager.GetText("CANT_EQUIP_ITEM_LUCKY_GODNESS"));
        }
        else
        {
            onBuyItem(EquipTag.ITEM_TAG.sonicrush_2km, isActive);
        }
    }

    /// <summary>
    /// Refuses strong_body only when the other four items (lucky_godness, long_item, high_exp,
    /// strong_bullet) are all equipped and at least one sonicrush item is also equipped. For
    /// example, all four plus sonicrush_2km shows the alert; all four with no sonicrush proceeds.
    /// strong_body's own current state is not part of the test.
    /// </summary>
    private void onBuy_strong_body(bool isActive)
    {

        bool lucky_godness = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.lucky_godness);

        bool strong_body = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_body);
        bool long_item = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.long_item);
        bool high_exp = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.high_exp);
        bool strong_bullet = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_bullet);
        bool km1 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_1km);
        bool km2 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_2km);

        if (lucky_godness && long_item && high_exp && strong_bullet)
        {
            if (km1 || km2)
            {
                KakaoLBManager.instance.alert(
                                TextManager.GetText("CANT_EQUIP_ITEM_TITLE"),
                                TextManager.GetText("CANT_EQUIP_ITEM_LUCKY_GODNESS"));
                return;
            }
        }

        onBuyItem(EquipTag.ITEM_TAG.strong_body, isActive);
    }

    /// <summary>
    /// Same rule for long_item: the alert needs strong_body, lucky_godness, high_exp and
    /// strong_bullet all equipped plus either sonicrush.
    /// </summary>
    private void onBuy_long_item(bool isActive)
    {
        bool lucky_godness = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.lucky_godness);

        bool strong_body = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_body);
        bool long_item = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.long_item);
        bool high_exp = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.high_exp);
        bool strong_bullet = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_bullet);
        bool km1 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_1km);
        bool km2 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_2km);

        if (strong_body && lucky_godness && high_exp && strong_bullet)
        {
            if (km1 || km2)
            {
                KakaoLBManager.instance.alert(
                                TextManager.GetText("CANT_EQUIP_ITEM_TITLE"),
                                TextManager.GetText("CANT_EQUIP_ITEM_LUCKY_GODNESS"));
                return;
            }
        }

        onBuyItem(EquipTag.ITEM_TAG.long_item, isActive);
    }

    /// <summary>
    /// Same rule for high_exp, with strong_body, long_item, lucky_godness and strong_bullet as the
    /// four tested items.
    /// </summary>
    private void onBuy_high_exp(bool isActive)
    {
        bool lucky_godness = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.lucky_godness);

        bool strong_body = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_body);
        bool long_item = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.long_item);
        bool high_exp = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.high_exp);
        bool strong_bullet = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_bullet);
        bool km1 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_1km);
        bool km2 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_2km);


        if (strong_body && long_item && lucky_godness && strong_bullet)
        {
            if (km1 || km2)
            {
                KakaoLBManager.instance.alert(
                                TextManager.GetText("CANT_EQUIP_ITEM_TITLE"),
                                TextManager.GetText("CANT_EQUIP_ITEM_LUCKY_GODNESS"));
                return;
            }
        }

        onBuyItem(EquipTag.ITEM_TAG.high_exp, isActive);
    }

    /// <summary>
    /// Same rule for strong_bullet, with strong_body, long_item, high_exp and lucky_godness as the
    /// four tested items.
    /// </summary>
    private void onBuy_strong_bullet(bool isActive)
    {
        bool lucky_godness = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.lucky_godness);

        bool strong_body = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_body);
        bool long_item = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.long_item);
        bool high_exp = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.high_exp);
        bool strong_bullet = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_bullet);
        bool km1 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_1km);
        bool km2 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_2km);

        if (strong_body && long_item && high_exp && lucky_godness)
        {
            if (km1 || km2)
            {
                KakaoLBManager.instance.alert(
                                TextManager.GetText("CANT_EQUIP_ITEM_TITLE"),
                                TextManager.GetText("CANT_EQUIP_ITEM_LUCKY_GODNESS"));
                return;
            }
        }

        onBuyItem(EquipTag.ITEM_TAG.strong_bullet, isActive);
    }

    /// <summary>
    /// Same rule for lucky_godness, tested against the other four items plus either sonicrush;
    /// lucky_godness's own state is not read.
    /// </summary>
    private void onBuy_lucky_godness(bool isActive)
    {
        bool strong_body = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_body);
        bool long_item = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.long_item);
        bool high_exp = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.high_exp);
        bool strong_bullet = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.strong_bullet);
        bool km1 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_1km);
        bool km2 = GameProgressManager.GetInstance().isItemEquipped(EquipTag.ITEM_TAG.sonicrush_2km);

        if (strong_body && long_item && high_exp && strong_bullet)
        {
            if (km1 || km2)
            {
                KakaoLBManager.instance.alert(
                                TextManager.GetText("CANT_EQUIP_ITEM_TITLE"),
                                TextManager.GetText("CANT_EQUIP_ITEM_LUCKY_GODNESS"));
                return;
            }
        }

        onBuyItem(EquipTag.ITEM_TAG.lucky_godness, isActive);
    }


    /// <summary>
    /// Starts the coroutine and returns at once; the equip result arrives frames later.
    /// </summary>
    private void onBuyItem(EquipTag.ITEM_TAG itemTag, bool isActive)
    {
        StartCoroutine(coBuyItem(itemTag, isActive));
    }

    /// <summary>
    /// Waits for the full server round trip, with the loading overlay shown, before broadcasting,
    /// so refreshed children see the updated equip state.
    /// </summary>
    private IEnumerator coBuyItem(EquipTag.ITEM_TAG itemTag, bool isActive)
    {
        yield return StartCoroutine(coSelectItem(itemTag, isActive, true));
        onNeedUpdateState();
    }

    /// <summary>
    /// BroadcastMessage reaches this object and all its descendants. DontRequireReceiver keeps
    /// Unity from logging an error when none of them defines onNeedUpdateContents.
    /// </summary>
    private void onNeedUpdateState()
    {
        gameObject.BroadcastMessage("onNeedUpdateContents", SendMessageOptions.DontRequireReceiver);
    }


    /// <summary>
    /// Sends one equip or unequip request and mirrors it locally only on success. The query has the
    /// form "&amp;&lt;tag&gt;=1|0"; for example, sonicrush_1km selected gives
    /// "&amp;sonicrush_1km=1". Any status other than ok leaves local equip state untouched but
    /// still clears the loading overlay when this call set it.
    /// </summary>
    public IEnumerator coSelectItem(EquipTag.ITEM_TAG itemTag, bool selected, bool showLoading)
    {
        string qry = "&" + itemTag.ToString() + "=" + (selected ? "1" : "0");

        MCSWWW www = new MCSWWW(BRANELORServerUtil.instance.getURL_item_select(qry));

        if (showLoading)
        {
            LanteZoTools.setLoading(true);
        }

        // Yields until the request coroutine finishes, so wwwStatus is final when it is checked
        // below.
        yield return StartCoroutine(BRANELORServerUtil.instance.coRequestWWW(www));

        if (www.wwwStatus == MCSWWW.WWW_STATUS.ok)
        {
            if (selected)
            {
                GameProgressManager.GetInstance().setItemEquip(itemTag);

                // Keeps sonicrush_1km and sonicrush_2km exclusive. After one is equipped, a nested
                // call unequips the other on the server and, on success, locally. It passes
                // showLoading false so the outer call alone owns the overlay.
                if (itemTag == EquipTag.ITEM_TAG.sonicrush_1km)
                {
                    yield return StartCoroutine(coSelectItem(
                            EquipTag.ITEM_TAG.sonicrush_2km,
                            false, false
                        ));
                }
                else if (itemTag == EquipTag.ITEM_TAG.sonicrush_2km)
                {                    
                    yield return StartCoroutine(coSelectItem(
                            EquipTag.ITEM_TAG.sonicrush_1km,
                            false, false
                        ));
                }

                // Runs after the nested sonicrush call completes, so the one-time notice follows a
                // finished equip.
                doWarnNoticeOnce();
            }
            else
            {
                GameProgressManager.GetInstance().setItemUnequip(itemTag);
            }
        }

        // Runs whatever the request status was, pairing with the setLoading(true) above when
        // showLoading is set.
        if (showLoading)
        {
            LanteZoTools.setLoading(false);
        }
    }
}
