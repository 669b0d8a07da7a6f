/*
 * Fills Roots and the Host's registries so the game can load each scene or prefab by name.
 * RegisterAll pairs every scene name with its root script type and build action through Register,
 * then adds the popup and store prefabs and calls the shared, yogurt and rainbow prefab
 * registrations. Home and Choose build their scenes with a SceneBuilder, hide the parts that start
 * closed, and wire the root script's handlers to buttons through Tap. RateUs and Store build a
 * prefab the same way and return the builder's root object.
 */
using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.Events;

namespace Example
{
    /// <summary>
    /// The scenes and prefabs the game loads by name, each built as Unity would load it, and the
    /// script at the root of each scene.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Maps each registered scene name to the type of its root script; Register writes it with
        /// the indexer, so registering a name again replaces its type.
        /// </summary>
        public static readonly Dictionary<string, Type> Roots = new Dictionary<string, Type>();

        public static void RegisterAll()
        {
            Register<HomeScript>("HomeScene", Home);
            Register<ChooseScene>("ChooseScene", Choose);
            Register<SunshineLollyScene>("SunshineLollyScene", SunshineLolly);
            Register<FruityIceLollyPenScene>("FruityIceLollyPenScene", FruityIceLollyPen);
            Register<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene", Loaf);
            Register<YogurtScene>("YogurtScene", Yogurt);
            Register<RainbowPopsicleScene>("RainbowPopsicleScene", Rainbow);
            Host.RegisterPrefab("Prefabs/RateUs", RateUs);
            Host.RegisterPrefab("Prefabs/MiniStore", () => Store(false));
            Host.RegisterPrefab("Prefabs/Store", () => Store(true));
            Host.RegisterPrefab("Prefabs/stiker", () => new GameObject("stiker", typeof(SpriteRenderer), typeof(DynamicAsset)));
            SharedPrefabs();
            YogurtPrefabs();
            RainbowPrefabs();
        }

        /// <summary>
        /// T is used only for its type, which is recorded against the name before the build action
        /// goes to the Host.
        /// </summary>
        static void Register<T>(string name, Action build)
        {
            Roots[name] = typeof(T);
            Host.RegisterScene(name, build);
        }

        static void Home()
        {
            var home = new SceneBuilder().Build<HomeScript>();
            // The mask and the exit box both start inactive.
            home.mask.gameObject.SetActive(false);
            home.exitBox.gameObject.SetActive(false);
            Tap(home.btnPlay, home.OnGameStart);
            Tap(home.logo, home.OnTittleClick);
            // Each Tap with a name creates a new child button under home, so these three buttons
            // need no existing part.
            Tap(home, "btnPrivacy", home.OnClickPrivacy);
            Tap(home, "btnStore", home.OnStore);
            Tap(home, "btnRateUs", home.OnClickRateUs);
            // The exit box's yes and no buttons are new children of its bg, not of the box itself.
            Tap(home.exitBox.bg, "btnYes", home.exitBox.OnYesClick);
            Tap(home.exitBox.bg, "btnNo", home.exitBox.OnNoClick);
        }

        static void Choose()
        {
            // jump is given five entries, one for each of the five booths below, since the loop
            // indexes jump by booth and fewer entries would go out of range.
            var choose = new SceneBuilder(new Dictionary<string, int>
            {
                ["ChooseScene.cloud"] = 2, ["ChooseScene.cloudPos"] = 2, ["ChooseScene.water"] = 2,
                ["ChooseScene.waterPos"] = 2, ["ChooseScene.ps"] = 5, ["ChooseScene.jump"] = 5,
            }).Build<ChooseScene>();
            choose.mask.gameObject.SetActive(false);
            // The booths in the order of the scenes they load.
            var booths = new UnityAction[] { choose.OnSunshineLollyClick, choose.OnFruityIceLollyPenClick,
                choose.OnFruityNeapolitanIceLollyLoafClick, choose.OnYogurtSwirlClick, choose.OnRainbowPopsicleClick };
            // Booth i's jump part calls handler i; for example, jump[4] opens the rainbow
            // popsicle.
            for (int i = 0; i < booths.Length; i++) Tap(choose.jump[i], booths[i]);
            Tap(choose, "btnBack", choose.OnBackHome);
        }

        /// <summary>The rate popup: the second text and button show only after closeSecondText.</summary>
        static GameObject RateUs()
        {
            // goText and goButton get two entries each: index 0 is shown first, and index 1 is
            // hidden below.
            var builder = new SceneBuilder(new Dictionary<string, int> { ["RateUsManager.goText"] = 2, ["RateUsManager.goButton"] = 2 });
            var rate = builder.Build<RateUsManager>();
            rate.goText[1].SetActive(false);
            rate.goButton[1].SetActive(false);
            // Yes and Later are new buttons under the first button group; Close goes under the
            // second, which starts hidden.
            Tap(rate.goButton[0].transform, "btnYes", rate.yesClick);
            Tap(rate.goButton[0].transform, "btnLater", rate.closeSecondText);
            Tap(rate.goButton[1].transform, "btnClose", rate.closeClick);
            return builder.Root;
        }

        /// <summary>The mini store shows the one button Init names; the store shows them all.</summary>
        static GameObject Store(bool all)
        {
            // Four buttons, because the loop below indexes goButton once for each of the four buy
            // handlers.
            var builder = new SceneBuilder(new Dictionary<string, int> { ["MiniStore.goButton"] = 4 });
            var store = builder.Build<MiniStore>();
            // With all false, as for the mini store, every buy button starts inactive; the full
            // store starts with all four active.
            foreach (var button in store.goButton) button.SetActive(all);
            // The buy buttons in the StoreType order that Init indexes.
            var buys = new UnityAction[] { store.OnClickGetFood, store.OnClickGetDecorate, store.OnClickGetFullVersion, store.OnClickGetNoAds };
            for (int i = 0; i < buys.Length; i++) Tap(store.goButton[i], buys[i]);
            // The video, restore, store and close buttons are new children of bg, not entries of
            // goButton.
            Tap(store.bg, "btnVideo", store.OnClickVideo);
            Tap(store.bg, "btnRestore", store.OnClickRestore);
            Tap(store.bg, "btnStore", store.OnClickStore);
            Tap(store.bg, "btnClose", store.closeClick);
            return builder.Root;
        }
    }
}
