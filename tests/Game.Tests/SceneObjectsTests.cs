/*
 * These tests drive single scene scripts on hand-made GameObjects with only the engine and NGUI.
 * They wire fields while the object is inactive, activate it, and step frames as needed. The areas
 * covered are loading notices, drop rates from the scene and the server, platform-only objects,
 * panel alpha, grid refresh and a cached name image.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Jobs of the scene scripts that need only the engine and NGUI: the loading notices, the drop
    /// rates the server sends, the platform-only objects, panels and grids.
    /// </summary>
    public class SceneObjectsTests : World
    {
        [Fact]
        public void LoadingNoticeNeverShowsTheSameNoticeTwiceInARow()
        {
            BRANELOR_LoadingNotice notices = Make<BRANELOR_LoadingNotice>();
            Assert.Same(notices, BRANELOR_LoadingNotice.instance);
            // Before syncData there are no notices, and get_notice returns null.
            Assert.Null(notices.get_notice());

            notices.syncData(new ArrayList { "first", "second" });
            string last = notices.get_notice();
            // With only two notices, never repeating means strict alternation, and 20 draws check
            // each neighbouring pair.
            for (int i = 0; i < 20; i++)
            {
                string next = notices.get_notice();
                Assert.NotEqual(last, next);
                last = next;
            }
        }

        [Fact]
        public void DropRatesComeFromTheSceneAndTheServerReplacesThem()
        {
            GameObject go = new GameObject("drops");
            // The object stays inactive so the items are in place before the manager starts and
            // registers as instance.
            go.SetActive(false);
            OS_PickupDropChanceManager drops = go.AddComponent<OS_PickupDropChanceManager>();
            drops.items = new List<OS_ItemDrop> { new OS_ItemDrop { item = "coin", drop_rate = 0.5f }, new OS_ItemDrop { item = "box", drop_rate = 0.1f } };
            go.SetActive(true);

            // Server values come as strings. "box" is replaced with 0.25, while "coin" keeps its
            // scene value because the table does not name it.
            drops.syncData(new Hashtable { { "box", "0.25" } });

            Assert.Same(drops, OS_PickupDropChanceManager.instance);
            Assert.Equal(0.5f, drops.getDropRate("coin"));
            Assert.Equal(0.25f, drops.getDropRate("box"));
            // An item in neither list gives 0.
            Assert.Equal(0f, drops.getDropRate("unknown"));
        }

        [Fact]
        public void OnAndroidOnlyTheIosObjectsHide()
        {
            GameObject android = new GameObject("android");
            GameObject ios = new GameObject("ios");
            android.SetActive(false);
            ios.SetActive(false);
            // Each os is set before activation, so the check that hides the object already sees
            // it. Running as Android, only the iOS object hides.
            android.AddComponent<ActiveSelectiveNativePlatform>().os = ActiveSelectiveNativePlatform.OS.android;
            ios.AddComponent<ActiveSelectiveNativePlatform>().os = ActiveSelectiveNativePlatform.OS.ios;

            android.SetActive(true);
            ios.SetActive(true);

            Assert.True(android.activeSelf);
            Assert.False(ios.activeSelf);
        }

        [Fact]
        public void TogglingAPanelOffAndOnRestoresEachWidgetsAlpha()
        {
            GameObject panel = new GameObject("panel");
            panel.SetActive(false);
            UILabel label = Child<UILabel>(panel);
            UISprite sprite = Child<UISprite>(panel);
            label.alpha = 0.5f;
            sprite.alpha = 1f;
            // Added while inactive, the component sees both widgets when the panel is enabled.
            // Turning it off zeroes each alpha, and turning it on restores each widget's own
            // value, so 0.5 and 1.
            UIMCS_TogglablePanel togglable = panel.AddComponent<UIMCS_TogglablePanel>();
            panel.SetActive(true);

            togglable.SetToggle(false);
            Assert.Equal(0f, label.alpha);
            Assert.Equal(0f, sprite.alpha);

            togglable.SetToggle(true);
            Assert.Equal(0.5f, label.alpha);
            Assert.Equal(1f, sprite.alpha);
        }

        [Fact]
        public void AGridThatRefreshesItselfLaysOutCellsAddedAfterItStarted()
        {
            UIGrid grid = Make<UIGrid>();
            grid.cellWidth = 100f;
            // The grid starts during this frame, before any cells exist, so its own layout never
            // places them.
            EngineLoop.RunFrames(1);
            Transform[] cells = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                cells[i] = new GameObject("cell" + i).transform;
                cells[i].parent = grid.transform;
            }
            // Cell 2 is moved far off so the check shows that the refresh placed it.
            cells[2].localPosition = new Vector3(999f, 999f, 0f);

            grid.gameObject.AddComponent<BRANELOR_UIGrid_ForceRefresh>();
            EngineLoop.RunFrames(2);

            // The cell at index 2 × cellWidth 100 gives x = 200 on the first row.
            Assert.Equal(new Vector3(200f, 0f, 0f), cells[2].localPosition);
        }

        [Fact]
        public void ANameImageIsDownloadedOnceThenReadFromTheCache()
        {
            string source = Path.Combine(Application.persistentDataPath, "name.png");
            string cache = Path.Combine(Application.persistentDataPath, "name-cache.png");
            // A 256×64 PNG is written to disk to serve as the download source.
            File.WriteAllBytes(source, new Texture2D(256, 64).EncodeToPNG());
            KKNameImgLoader loader = Make<KKNameImgLoader>();
            UITexture target = Child<UITexture>(loader.gameObject);

            // The first load reads the file URL through WWW, sets the texture, and writes the
            // cache file.
            loader.StartCoroutine(loader.loadTextureFromCacheOrWWW(cache, "file://" + source, target));
            EngineLoop.RunFrames(3);
            Assert.True(File.Exists(cache));
            Assert.Equal(256, target.material.mainTexture.width);

            // Once the source is deleted and the material cleared, a texture can only come from
            // the cache.
            File.Delete(source);
            target.material = null;
            loader.StartCoroutine(loader.loadTextureFromCacheOrWWW(cache, "file://" + source, target));
            EngineLoop.RunFrames(3);
            Assert.NotNull(target.material);
            Assert.Equal(256, target.material.mainTexture.width);
        }
    }
}
