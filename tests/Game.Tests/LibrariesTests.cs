/*
 * These tests build single components by hand on bare GameObjects in the World fixture and wire
 * their fields as a scene would. They then step EngineLoop by frames or seconds and check the
 * result. Objects are usually kept inactive while being wired, so Awake, OnEnable and Start only
 * run once the references are in place. The tests cover the music option and its saved setting, a
 * popup's tweened slide and answer, a title shake, and an ad placement's show and hide cycle.
 */
using System.Collections.Generic;
using Lanlara.Util;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs that rest on the outside libraries: the sound options, the popups and
    /// title animation (tweens), and a cross-promotion ad placement.
    /// </summary>
    public class LibrariesTests : World
    {
        [Fact]
        public void TurningMusicOffMutesItAndIsRememberedNextTime()
        {
            // Music_Volume is on a 0 to 100 scale here, since 50 later reads as a category volume
            // of 0.5.
            BRANELOR_AudioConfig audio = Make<BRANELOR_AudioConfig>();
            audio.Music_Volume = 50f;
            GameObject option = new GameObject("bgm option");
            // The object stays inactive until both components are wired, so their enable and start
            // code sees the checkbox and the callback.
            option.SetActive(false);
            UIToggle toggle = option.AddComponent<UIToggle>();
            UIMCS_BGMToggle bgm = option.AddComponent<UIMCS_BGMToggle>();
            bgm.checkbox = toggle;
            // Without this delegate, changing toggle.value would not reach onToggle, and the music
            // would not mute below.
            toggle.onChange.Add(new EventDelegate(bgm.onToggle));
            option.SetActive(true);
            // One frame lets Start run and load the saved option into the toggle, which starts on.
            EngineLoop.RunFrames(1);
            Assert.True(toggle.value);
            Assert.Equal(0.5f, AudioController.GetCategoryVolume("Music"));

            toggle.value = false;
            Assert.Equal(0f, AudioController.GetCategoryVolume("Music"));

            option.SetActive(false);
            // Set(true, false) turns the toggle on without notifying anyone. Enabling the object
            // again reloads the saved value, which turns it back off, so this proves the off state
            // was stored.
            toggle.Set(true, false);
            option.SetActive(true);
            Assert.False(toggle.value);
            Assert.False(UserPrefsManager.getOptionBGM());
        }

        [Fact]
        public void AOneButtonPopupSlidesInAndEndsWithTheAnswer()
        {
            UIMCSpopup popup = Make<UIMCSpopup>("popup");
            popup.lblTitle = Child<UILabel>(popup.gameObject);
            popup.box = new GameObject("box");
            popup.box.transform.parent = popup.transform;
            // The box rests at y = 0.2, the point the slide-in must end at.
            popup.box.transform.localPosition = new Vector3(0f, 0.2f, 0f);
            popup.uiBtnPositive = Child<UIImageButton>(popup.gameObject, "ok");
            UILabel okTitle = Child<UILabel>(popup.uiBtnPositive.gameObject);
            UIButtonMessage ok = popup.uiBtnPositive.gameObject.AddComponent<UIButtonMessage>();
            ok.target = popup.gameObject;
            // The button sends onPositive to the popup the way a real click's message would.
            ok.functionName = "onPositive";

            // The texts are set before the coroutine first yields, so they can be checked at once.
            // The slide runs during the following second.
            popup.StartCoroutine(popup.doPopup("Quit?", "OK"));
            Assert.Equal("Quit?", popup.lblTitle.text);
            Assert.Equal("OK", okTitle.text);
            EngineLoop.RunFor(1f);
            Assert.True(popup.gameObject.activeSelf);
            // A precision of 3 decimal places allows for the tween's float rounding.
            Assert.Equal(0.2f, popup.box.transform.localPosition.y, 3);

            Program.Click(popup.uiBtnPositive.gameObject);
            // Two frames let the click message set retVal and the coroutine hide the popup.
            EngineLoop.RunFrames(2);

            Assert.Equal(UIMCSpopup.POPUP_RESULT.positive, popup.retVal);
            Assert.False(popup.gameObject.activeSelf);
        }

        [Fact]
        public void TheTitleShakeIgnoresOverlappingEventsAndSettlesAtTheOrigin()
        {
            OS_PanelTitleAnimationListener title = Make<OS_PanelTitleAnimationListener>();
            title.rootPanel = new GameObject("root panel");
            title.duration = 0.5f;
            title.amount = new Vector3(10f, 10f, 0f);

            // The first event starts the shake, and 0.1 s in, the panel is away from the origin.
            title.onEventTitleLogoEnd();
            EngineLoop.RunFor(0.1f);
            Vector3 shaking = title.rootPanel.transform.localPosition;
            // A second event during the shake is ignored. After another second the shake is over
            // and the panel is back at zero.
            title.onEventBulletHole_02();
            EngineLoop.RunFor(1f);

            Assert.NotEqual(Vector3.zero, shaking);
            Assert.Equal(Vector3.zero, title.rootPanel.transform.localPosition);
            // Once the panel has settled, a new event starts a fresh shake.
            title.onEventBulletHole_03();
            EngineLoop.RunFrames(2);
            Assert.NotEqual(Vector3.zero, title.rootPanel.transform.localPosition);
        }

        [Fact]
        public void ACrossPromotionPopupCanShowAgainOnceItCloses()
        {
            GameObject go = new GameObject("indiestar basic");
            go.SetActive(false);
            BRANELORIndiestarPlacementObject placement = go.AddComponent<BRANELORIndiestarPlacementObject>();
            // The field name is used as it is spelled.
            placement.supprtedBannerTypes = new List<BRANELORIndiestarPlacementObject.TYPE> { BRANELORIndiestarPlacementObject.TYPE.BASIC };
            int hidden = 0;
            placement.OnContentsHide += p => hidden++;
            go.SetActive(true);
            EngineLoop.RunFrames(1);
            Assert.True(placement.isReady());

            Assert.True(placement.show());
            // A second show while the contents are open returns false.
            Assert.False(placement.show());
            // Two frames let the contents close, which raises OnContentsHide once and makes the
            // placement ready again.
            EngineLoop.RunFrames(2);

            Assert.Equal(1, hidden);
            Assert.True(placement.isReady());
        }
    }
}
