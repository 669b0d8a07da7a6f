/*
 * Opens the store and mini store on the home scene, and triggers purchase, restore and reward
 * results by calling PluginManager's event handlers directly. Results are read from UnlockManager,
 * PluginManager flags, the Host event log and the _closed counter. OpenMiniStore passes a callback
 * that increments _closed, so tests count how often a store closes, while OpenStore opens the
 * store through the home button. BuildLevelLock builds a LevelLock while the host is suspended and
 * sets its id and menu before the first frame, so the lock's start logic sees the id it is given.
 */
using System;
using Example;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests : GameTest
    {
        readonly HomeScript _home;
        int _closed;

        public StoreTests()
        {
            _home = Load<HomeScript>("HomeScene");
        }

        MiniStore OpenMiniStore(MiniStore.StoreType type, string id, MiniStore.StoreType showType = MiniStore.StoreType.store)
        {
            // type and id name the item being offered, and showType picks which purchase button
            // appears; with decorate and food, only the food button is active.
            CommonDef.GetInstance().ShowMiniStore(_home.transform, type, id, showType, () => _closed++);
            Run(1f);
            return _home.GetComponentInChildren<MiniStore>();
        }

        /// <summary>The store with every button, as the home screen's store button opens it.</summary>
        MiniStore OpenStore()
        {
            Click(Child(_home, "btnStore"));
            Run(1f);
            return _home.GetComponentInChildren<MiniStore>();
        }

        static void ClickOn(MiniStore store, string button) => Click(Child(store.bg, button));

        [Fact]
        public void MiniStoreAndStoreOpenAnimatedAndCloseWithTheirCallback()
        {
            var store = OpenMiniStore(MiniStore.StoreType.decorate, "7", MiniStore.StoreType.food);
            Assert.Equal(Vector3.one, store.bg.localScale);
            Assert.False(store.goButton[(int)MiniStore.StoreType.decorate].activeSelf);
            Assert.True(store.goButton[(int)MiniStore.StoreType.food].activeSelf);
            ClickOn(store, "btnClose");
            // btnClose is clicked twice, yet the callback counts one close and the store is gone
            // after 1 s.
            ClickOn(store, "btnClose");
            Run(1f);
            Assert.Equal(1, _closed);
            Assert.Null(_home.GetComponentInChildren<MiniStore>());

            CommonDef.GetInstance().ShowStore(_home.transform, () => _closed++);
            Host.Step(Frame);
            store = _home.GetComponentInChildren<MiniStore>();
            // A store opened with ShowStore is still open 1 s after the first close click; only
            // the second click closes it, bringing the count to 2.
            ClickOn(store, "btnClose");
            Run(1f);
            Assert.NotNull(_home.GetComponentInChildren<MiniStore>());
            ClickOn(store, "btnClose");
            Run(1f);
            Assert.Equal(2, _closed);
        }

        [Fact]
        public void PurchasesAnswerUnpaidAndUnlockNothing()
        {
            var store = OpenStore();
            // Every purchase button and restore are tried: each purchase is logged as not paid,
            // restore finds nothing, nothing unlocks and the store stays open.
            foreach (var buy in store.goButton) Click(buy.transform);
            ClickOn(store, "btnRestore");
            Run(1f);
            foreach (var id in new[] { UnlockManager.all_level, UnlockManager.full_version, UnlockManager.all_content, UnlockManager.no_ads })
                Assert.Contains($"purchase {id}: not paid", Host.Events);
            Assert.Contains("restore: nothing found", Host.Events);
            Assert.False(UnlockManager.instance.GetUnlockItem("7"));
            Assert.False(UnlockManager.instance.GetMapSceneUnlockStatus("7"));
            Assert.False(PluginManager.Instance.IsAdRemovedByIAP);
            Assert.NotNull(_home.GetComponentInChildren<MiniStore>());
        }

        [Theory]
        [InlineData("full_version", true, true, true, true)]
        [InlineData("all_content", true, true, false, false)]
        [InlineData("all_level", false, true, true, false)]
        [InlineData("no_ads", false, false, false, true)]
        public void ReportedPurchaseSavesItsRecordAndCloses(string product, bool itemFree, bool toolFree, bool sceneFree, bool adsRemoved)
        {
            OpenMiniStore(MiniStore.StoreType.decorate, "7");
            // The rows map products to unlocks: full_version unlocks all four checks, all_content
            // the item and tool, all_level the tool and scene, and no_ads only ad removal; each
            // success closes the store once.
            PluginManager.Instance.OnPurchaseSuccessEvent(product);
            Run(1f);
            Assert.Equal(itemFree, UnlockManager.instance.GetUnlockItem("7"));
            Assert.Equal(toolFree, UnlockManager.instance.GetToolUnlockItem("8"));
            Assert.Equal(sceneFree, UnlockManager.instance.GetMapSceneUnlockStatus("2"));
            Assert.Equal(adsRemoved, PluginManager.Instance.IsAdRemovedByIAP);
            Assert.Equal(1, _closed);
        }

        [Fact]
        public void RestoreSavesEveryRecordFoundAndClosesEvenWhenEmpty()
        {
            OpenMiniStore(MiniStore.StoreType.food, "2");
            // Restoring all_level and no_ads unlocks scene 2 and removes ads but leaves item 7
            // locked.
            PluginManager.Instance.OnRestoreQuerySuccessEvent(new[] { UnlockManager.all_level, UnlockManager.no_ads });
            Run(1f);
            Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus("2"));
            Assert.False(UnlockManager.instance.GetUnlockItem("7"));
            Assert.True(PluginManager.Instance.IsAdRemovedByIAP);

            OpenMiniStore(MiniStore.StoreType.food, "2");
            // An empty restore still closes the second store, bringing the close count to 2.
            PluginManager.Instance.OnRestoreQuerySuccessEvent(new string[0]);
            Run(1f);
            Assert.Equal(2, _closed);
        }

        [Fact]
        public void AlreadyPurchasedAlertsInsteadOfBuying()
        {
            var store = OpenStore();
            UnlockManager.instance.SaveUnlockAllContent();
            UnlockManager.instance.SaveUnlockAllLevel();
            PluginManager.Instance.IsAdRemovedByIAP = true;
            // With content, levels and ad removal already owned, each of the three buttons raises
            // the one-item alert; once the full version is saved, the store button and restore
            // raise the all-items alert, and no purchase or restore is ever started.
            foreach (var type in new[] { MiniStore.StoreType.decorate, MiniStore.StoreType.food, MiniStore.StoreType.noads })
                Click(store.goButton[(int)type].transform);
            Assert.Equal(3, Count("alert You've already purchased this item."));
            UnlockManager.instance.SaveUnlockFullVersion();
            Click(store.goButton[(int)MiniStore.StoreType.store].transform);
            ClickOn(store, "btnRestore");
            Assert.Equal(2, Count("alert You've already purchased all items."));
            Assert.DoesNotContain(Host.Events, e => e.StartsWith("purchase ") || e.StartsWith("restore"));
        }

        [Fact]
        public void VideoUnlocksTheItemOnlyWhenItsRewardComes()
        {
            ClickOn(OpenMiniStore(MiniStore.StoreType.decorate, "7"), "btnVideo");
            // With no reward ad ready, the handler may be unset, and invoking it if present
            // unlocks nothing.
            PluginManager.Instance.OnAdsRewardHandler?.Invoke("reward", 1, false);
            Assert.False(UnlockManager.instance.GetUnlockItem("7"));

            PluginManager.Instance.RewardAdReady = true;
            ClickOn(OpenMiniStore(MiniStore.StoreType.decorate, "7"), "btnVideo");
            // With an ad ready, the reward unlocks item 7, clears the handler and closes the store
            // once.
            PluginManager.Instance.OnAdsRewardHandler("reward", 1, false);
            Run(1f);
            Assert.True(UnlockManager.instance.GetUnlockItem("7"));
            Assert.Null(PluginManager.Instance.OnAdsRewardHandler);
            Assert.Equal(1, _closed);
        }

        LevelLock BuildLevelLock(string id)
        {
            LevelLock lockView = null;
            // The host is suspended while the lock is built, so none of its logic runs before the
            // id and menu are set.
            Host.Suspended(() => lockView = new SceneBuilder().Build<LevelLock>());
            lockView.id = id;
            lockView.menu.SetActive(false);
            Host.Step(Frame);
            return lockView;
        }

        [Fact]
        public void LockedLevelOpensTheMiniStoreAndStartsOnceUnlocked()
        {
            var lockView = BuildLevelLock("3");
            Assert.True(lockView.ui.activeSelf);
            Assert.False(lockView.menu.activeSelf);
            Run(1.1f);
            // 1.1 s after a locked level starts, a mini store with the food button opens on the
            // lock.
            var store = lockView.GetComponentInChildren<MiniStore>();
            Assert.True(store.goButton[(int)MiniStore.StoreType.food].activeSelf);

            PluginManager.Instance.RewardAdReady = true;
            ClickOn(store, "btnVideo");
            // The reward unlocks scene 3; within 1.5 s the lock shows goShowFood and the menu,
            // hides its ui and hides itself.
            PluginManager.Instance.OnAdsRewardHandler("reward", 1, false);
            Run(1.5f);
            Assert.True(UnlockManager.instance.GetMapSceneUnlockStatus("3"));
            Assert.True(lockView.goShowFood.activeSelf);
            Assert.True(lockView.menu.activeSelf);
            Assert.False(lockView.ui.activeSelf);
            Assert.False(lockView.gameObject.activeSelf);
        }

        [Fact]
        public void UnlockedLevelStartsAtOnce()
        {
            UnlockManager.instance.SaveMapSceneUnlocked("3");
            var lockView = BuildLevelLock("3");
            // A level already saved as unlocked shows the menu and hides the lock at once, and no
            // mini store opens afterwards.
            Assert.True(lockView.menu.activeSelf);
            Assert.False(lockView.gameObject.activeSelf);
            Run(1.1f);
            Assert.Null(Host.Find<MiniStore>());
        }
    }
}
