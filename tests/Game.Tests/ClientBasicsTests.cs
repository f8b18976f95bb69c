/*
 * Each test builds only the objects it needs, with Make or new GameObjects, and moves time itself
 * through EngineLoop. The label and message box tests add components to an inactive object and
 * activate it only after their fields are wired, so the components' start-up code sees the
 * references. The clock test passes a server-style Hashtable to syncWorld, then reads the result
 * from the world, from the time manager's singleton and from a fresh daily counter. The last test
 * encrypts a string and decrypts its URL-escaped form.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the game's own base classes: texts in the player's language, the message box,
    /// the server clock and the daily counters that follow it, and the names sent encrypted.
    /// </summary>
    public class ClientBasicsTests : World
    {
        [Fact]
        public void ALabelShowsTheTextOfItsKeyInEnglish()
        {
            Make<TextManager>();
            GameObject go = new GameObject("title");
            // Unity delays Awake and OnEnable of components on an inactive object, so the label
            // starts only after text_ids is assigned.
            go.SetActive(false);
            go.AddComponent<BRANELORLocalizedText>().text_ids = new[] { "UNREGISTER_CONFIRM_TITLE" };
            go.SetActive(true);

            // The test never adds a UILabel itself; it expects the localized component to supply
            // one and fill it with the key's English text.
            Assert.Equal("Unregister", go.GetComponent<UILabel>().text);
        }

        [Fact]
        public void AMessageBoxShowsItsTextsAndEndsWithTheButtonPressed()
        {
            Make<TextManager>();
            new GameObject("gui root").tag = "TAG_GUI_ROOT_ANCHOR";
            GameObject go = new GameObject("box");
            go.SetActive(false);
            UIMCSMessageBox box = go.AddComponent<UIMCSMessageBox>();
            box.lblTitle = Child<UILabel>(go);
            box.pnlMessageBox = Child<UIPanel>(go);
            box.btnPositive = Child<UIButton>(go, "yes");
            box.btnNegative = Child<UIButton>(go, "no");
            UILabel yes = Child<UILabel>(box.btnPositive.gameObject);
            // Only the negative button is wired to a handler, so clicking it calls the box's
            // onClickBtnNegative.
            UIButtonMessage click = box.btnNegative.gameObject.AddComponent<UIButtonMessage>();
            click.target = go;
            click.functionName = "onClickBtnNegative";
            box.sfx_open = box.sfx_close = "";
            go.SetActive(true);

            box.setText("UNREGISTER_CONFIRM_TITLE", "UNREGISTER_CONFIRM_BODY", "YES", "NO");
            // One second of frames lets the show coroutine advance until the panel's alpha reads
            // 1.
            Coroutine shown = box.StartCoroutine(box.show());
            EngineLoop.RunFor(1f);
            Assert.Equal("Unregister", box.lblTitle.text);
            Assert.Equal("YES", yes.text);
            Assert.Equal(1f, box.pnlMessageBox.alpha);

            Program.Click(box.btnNegative.gameObject);
            // A single frame after the click is enough for dialogResult to be set.
            EngineLoop.RunFrames(1);
            Assert.Equal(UIMCSMessageBox.UIMCS_MESSAGEBOX_RESULT.negative, box.dialogResult);
            box.close();
            EngineLoop.RunFor(1f);
            // Unity's == reports a destroyed object as null, so this checks that close destroyed
            // the box within a second.
            Assert.True(box == null);
        }

        [Fact]
        public void TheServerClockComesWithTheWorldAndADailyCounterResetsOnItsNextDay()
        {
            // The time manager is made first so its instance exists when syncWorld hands it the
            // server time.
            Make<OSTimeManager>();
            OS_World world = Make<OS_World>();
            BRANELORDailyPersistentInt plays = new BRANELORDailyPersistentInt();
            plays.val = 3;
            Assert.Equal(3, plays.val);

            // One day ahead of now; for example, a now of 1,000,000 seconds gives 1,086,400.
            long tomorrow = DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeSeconds();
            world.syncWorld(new Hashtable { { "register_restriction_time_after_unregister", "3600" }, { "current_time", tomorrow } });

            Assert.Equal(3600f, world.register_restriction_time_after_unregister);
            // The five-second window allows for the time taken between reading the clock and this
            // check.
            Assert.InRange(long.Parse(OSTimeManager.instance.CurrentTime), tomorrow - 5, tomorrow + 5);
            // A new counter reads 0 because the clock now falls on the next day, while the 3 was
            // stored under the earlier day.
            Assert.Equal(0, new BRANELORDailyPersistentInt().val);
        }

        [Fact]
        public void ANameSentToTheServerIsEncryptedWithTheAppsKeyAndComesBack()
        {
            string sent = BRANELORCryptography.Encrypt("Commander Kim");

            Assert.NotEqual("Commander Kim", sent);
            // Decrypt gets the URL-escaped text and the flag true, as a value arriving in a
            // request would look.
            Assert.Equal("Commander Kim", BRANELORCryptography.Decrypt(WWW.EscapeURL(sent), true));
        }
    }
}
