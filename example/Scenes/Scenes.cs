using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The scenes and prefabs the game loads by name, each built as Unity would load it, and the
    /// script at the root of each scene.
    /// </summary>
    public static partial class Scenes
    {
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

        static void Register<T>(string name, Action build)
        {
            Roots[name] = typeof(T);
            Host.RegisterScene(name, build);
        }

        static void Home()
        {
            var home = new SceneBuilder().Build<HomeScript>();
            home.mask.gameObject.SetActive(false);
            home.exitBox.gameObject.SetActive(false);
        }

        static void Choose()
        {
            var choose = new SceneBuilder(new Dictionary<string, int>
            {
                ["ChooseScene.cloud"] = 2, ["ChooseScene.cloudPos"] = 2, ["ChooseScene.water"] = 2,
                ["ChooseScene.waterPos"] = 2, ["ChooseScene.ps"] = 5, ["ChooseScene.jump"] = 5,
            }).Build<ChooseScene>();
            choose.mask.gameObject.SetActive(false);
        }

        /// <summary>The rate popup: the second text and button show only after closeSecondText.</summary>
        static GameObject RateUs()
        {
            var builder = new SceneBuilder(new Dictionary<string, int> { ["RateUsManager.goText"] = 2, ["RateUsManager.goButton"] = 2 });
            var rate = builder.Build<RateUsManager>();
            rate.goText[1].SetActive(false);
            rate.goButton[1].SetActive(false);
            return builder.Root;
        }

        /// <summary>The mini store shows the one button Init names; the store shows them all.</summary>
        static GameObject Store(bool all)
        {
            var builder = new SceneBuilder(new Dictionary<string, int> { ["MiniStore.goButton"] = 4 });
            var store = builder.Build<MiniStore>();
            foreach (var button in store.goButton) button.SetActive(all);
            return builder.Root;
        }
    }
}
