using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The rainbow popsicle: every step view waits hidden until the scene shows it, and
        /// each next button calls the handler of the step after it; each choice, decoration tab and
        /// bar item is a button. The juice step runs three times on three views; the cut view's
        /// fruits share its knife, whose tip is their trigger point.</summary>
        static void Rainbow()
        {
            var b = new SceneBuilder(new Dictionary<string, int>
            {
                ["RainbowPopsicleScene.bg"] = 2, ["ShowFood.audio"] = 2, ["Ingredients.Items"] = 5,
                ["ChooseMouldView.okBtns"] = 3, ["ChooseMouldView.moulds"] = 3, ["ChooseMouldView.locker"] = 3,
                ["ChooseFruitView.locker"] = 12, ["ThreeCutLineFruit.lineCol"] = 3, ["TwoCutLineFruit.lineCol"] = 2,
                ["mouldwithFruit.fruits"] = 6, ["FruitModelForUI.fruits"] = 6, ["JuiceController.juice"] = 2,
                ["ChooseStickForRainBowView.locker"] = 4, ["IceBoxForRainbow.imgJuice"] = 3,
                ["IceBoxForRainbow.imgJuiceUp"] = 3, ["ChooseFlowerView.locker"] = 4, ["ChooseGummyView.locker"] = 4,
                ["ChooseGummyView.imgJuice"] = 2, ["ChooseGummyView.imgJuiceUp"] = 2, ["GummyModel.gummies"] = 1,
                ["ChocolateBowl.pos"] = 3, ["DippingForRainbowView.chocolate"] = 3, ["DippingForRainbowView.ices"] = 3,
                ["DippingForRainbowView.iceMasks"] = 2, ["DecorateForSunshineView.collider"] = 3,
                ["DecorateForSunshineView.chocolate"] = 1, ["DecorateForSunshineView.ices"] = 3, ["EatView.Model"] = 2,
            });
            // The flower comes from its prefab when the drop step starts.
            b.Empty.Add("DropFlowerView.flower");
            var root = b.Add<RainbowPopsicleScene>("RainbowPopsicleScene", null);
            Menu(b, root, root.OnShowMenu);
            root.juiceView = JuiceView("juiceView");
            root.juiceTwoView = JuiceView("juiceTwoView");
            root.juiceThreeView = JuiceView("juiceThreeView");
            var cut = root.cutFruitView = b.Add<CutFruitForRainbowView>("cutFruitView", root.transform);
            cut.knife = b.Add<SpriteDrag>("knife", cut.transform).transform;
            cut.knife.gameObject.AddComponent<SpriteRenderer>();
            (cut.knifePos = b.Add<Transform>("knifePos", cut.transform)).position = new Vector3(3, 2, 0);
            var tip = b.Add<Transform>("knifeTriggerPos", cut.knife);
            cut.oneFruit = new[] { Fruit<OneCutLineFruit>(tip, 2), Fruit<OneCutLineFruit>(tip, 2), Fruit<OneCutLineFruit>(tip, 2) };
            cut.twoFruit = Fruit<TwoCutLineFruit>(tip, 3);
            cut.threeFruit = Fruit<ThreeCutLineFruit>(tip, 4);
            cut.mould = b.Add<mouldwithFruit>("mould", cut.transform);
            var drop = root.dropFlowerView = b.Add<DropFlowerView>("dropFlowerView", root.transform);
            drop.fuitModel = b.Add<mouldwithFruit>("fuitModel", drop.transform);
            var dip = root.dippingView = b.Add<DippingForRainbowView>("dippingView", root.transform);
            ((RectTransform)(dip.drag = b.Add<UGUIDrag>("drag", dip.transform)).transform).sizeDelta = new Vector2(2, 2);
            var eat = root.eatView = EatView(b, root.transform, new Vector2(1, 1));
            b.Fill(root);

            root.UI.tag = "UITag";
            root.showfood.UI = root.UI.transform;
            Lock(root.chooseMouldView.locker, 2, "mould");
            Lock(root.chooseFruitView.locker, 6, "fruit");
            Lock(root.chooseStickView.locker, 2, "stick");
            Lock(root.chooseFlowerView.locker, 2, "flower");
            Lock(root.chooseGummyView.locker, 2, "gummy");
            // Each choice's button sits beside its locker; flowers and gummies are counted from one.
            Taps(root.chooseMouldView.moulds, root.chooseMouldView.OnClick);
            Taps(Buttons(root.chooseFruitView.scroll, "fruit", 12), root.chooseFruitView.OnFruitClick);
            Taps(Buttons(root.chooseStickView.scroll, "stick", 4), root.chooseStickView.OnstickClick);
            Taps(Buttons(root.chooseFlowerView.scroll, "flower", 4), i => root.chooseFlowerView.Onclick(i + 1));
            Taps(Buttons(root.chooseGummyView.scroll, "gummy", 4), i => root.chooseGummyView.OnClick(i + 1));
            var ice = root.iceBoxVew;
            // The freeze is done from half the bar until it is full.
            ice.pb.successProccess = 0.5f;
            Tap(ice.button, ice.turnOnOrOff);
            Give<DynamicAsset>(ice.button, root.chooseFlowerView.flower, root.chocolateView.bowl.chocolate);
            Give<Image>(ice.button, ice.doo2, ice.goJuicemask, ice.goJuiceUpmask, root.chooseStickView.goMask,
                root.chooseStickView.stick, root.chooseFlowerView.flower, drop.goMouldDown, drop.gojuiceInCup, drop.goMask,
                root.chooseGummyView.mould, root.chooseGummyView.mouldShadow, root.chooseGummyView.mouldUpShadow,
                dip.mouldDown, dip.mouldShadow, dip.mouldMaskShadow, dip.chocolateShadow, dip.chocolate[0], dip.chocolate[1],
                dip.chocolate[2], root.decorateView.mouldDown, root.decorateView.chocolate[0]);
            Give<Image>(ice.gummyModel.gummies);
            Give<ScrollRect>(root.chooseFruitView.scroll, root.chocolateView.scroll);
            Give<SpriteRenderer>(drop.goStick, root.chocolateView.bowl.chocolate, root.chocolateView.bowl.chocolates,
                eat.Model[0], eat.Model[1]);
            Give<TapToEat>(eat.btnEatAgain);
            // Drop targets lie away from where their piece is taken. The decorated treat and the eat
            // view sit inside the painted grid, the sprinkle floor below them.
            At(root.chooseGummyView.col, 2, 0);
            At(dip.col, 0, -2);
            At(root.decorateView, 0.5f, 2.5f);
            At(eat, 0.5f, 2.5f);
            At(root.decorateView.col, 0, -4);
            foreach (var c in root.decorateView.collider) c.gameObject.SetActive(false);
            foreach (var ok in root.chooseMouldView.okBtns) ok.gameObject.SetActive(false);

            var choc = root.chocolateView;
            choc.bowl.chocolateCount = 3;
            var spoon = choc.spoon;
            spoon.drag = spoon.goSpoonCollider.AddComponent<SpriteDrag>();
            Give<SpriteRenderer>(spoon.goSpoonCollider);
            Give<BoxCollider2D>(spoon.goPotCollider);
            spoon.TriggerPos.SetParent(spoon.goSpoonCollider.transform, false);
            At(spoon.goSpoonCollider.transform, 5, 2);
            At(spoon.goPotCollider.transform, 0, -2);
            spoon.mixTime = 4;
            Chocolates(b, choc.chocolateScroll);

            // The bars wait hidden until their tabs open them.
            var deco = root.decorateView;
            Hide(DecorationBars(b, deco));

            Next(root.showfood.btnPlay, root.showfood.OnPlayClick);
            Next(root.chooseMouldView.btnNext, root.OnChooseFruit);
            Next(root.chooseFruitView.btnNext, root.OnCutFruit);
            Next(cut.btnNext, root.OnChooseJuice);
            Next(root.juiceView.btnNext, root.OnChooseStick);
            Next(root.chooseStickView.btnNext, root.OnIceBox);
            Next(ice.btnNext, root.OnIceOver);
            Next(root.chooseFlowerView.btnNext, root.OnDropFlower);
            Next(drop.btnNext, root.OnChooseJuiceTwo);
            Next(root.juiceTwoView.btnNext, root.OnIceBoxTwo);
            Next(root.chooseGummyView.btnNext, root.OnChooseJuiceThree);
            Next(root.juiceThreeView.btnNext, root.OnIceBoxThree);
            Next(choc.btnNext, root.OnDipping);
            Next(dip.btnNext, root.OnDecorate);
            Next(deco.btnNext, root.OnStartEat);
            Next(eat.btnNext, root.BackToChooseScene);
            // The rainbow has no ReEat of its own: eating again starts the eat view over.
            Next(eat.btnEatAgain, eat.Reset);
            Hide(root.UI, root.chooseMouldView, root.chooseFruitView, cut, root.juiceView, root.juiceTwoView, root.juiceThreeView,
                root.chooseStickView, ice, root.chooseFlowerView, drop, root.chooseGummyView, choc, choc.bowl, spoon,
                spoon.goPotCollider, dip, deco, eat);

            // A juice view, filled, with three juices to pour that tap it; the last one is locked.
            JuiceController JuiceView(string name)
            {
                var view = b.Add<JuiceController>(name, root.transform);
                b.Fill(view);
                for (int i = 0; i < 3; i++)
                {
                    var juice = Choice<Juice>(b, view.transform, "juice", i, 2);
                    (juice.Index, juice.Controller) = (i, view);
                    Tap(juice, juice.OnClick);
                }
                Give<Image>(view.goMask, view.goMask2, view.goMask3, view.stick, view.juice[0], view.juice[1]);
                return view;
            }

            // New buttons under a scroll, named after the kind.
            Transform[] Buttons(Transform scroll, string kind, int count) =>
                Enumerable.Range(0, count).Select(i => b.Add<Transform>(kind + i, scroll)).ToArray();

            // A fruit to cut, hidden until the cut view starts it: its first children are its pieces,
            // and it cuts with the view's knife.
            T Fruit<T>(Transform tip, int pieces) where T : Component
            {
                var fruit = b.Add<T>(typeof(T).Name, cut.transform);
                for (int i = 0; i < pieces; i++) b.Add<SpriteRenderer>("piece" + i, fruit.transform);
                typeof(T).GetField("knife").SetValue(fruit, cut.knife);
                typeof(T).GetField("knifePos").SetValue(fruit, cut.knifePos);
                typeof(T).GetField("knifeTriggerPos").SetValue(fruit, tip);
                fruit.gameObject.SetActive(false);
                return fruit;
            }
        }

        static void RainbowPrefabs()
        {
            for (int i = 1; i <= 4; i++)
            {
                Host.RegisterPrefab("Prefabs/flower" + i, RainbowFlower);
                Host.RegisterPrefab("Prefabs/gummy" + i, RainbowGummy);
            }
        }

        /// <summary>A flower of three chunks, each with its collider; the last chunk drops first.</summary>
        static GameObject RainbowFlower()
        {
            var builder = new SceneBuilder(new Dictionary<string, int> { ["Flower.flowerChunk"] = 3 });
            var flower = builder.Build<Flower>();
            foreach (var chunk in flower.flowerChunk) chunk.AddComponent<PolygonCollider2D>();
            flower.flowerChunkLeft = 2;
            return builder.Root;
        }

        /// <summary>A gummy the size of one world unit, to drag.</summary>
        static GameObject RainbowGummy()
        {
            var builder = new SceneBuilder();
            ((RectTransform)builder.Build<gummy>().transform).sizeDelta = new Vector2(1, 1);
            return builder.Root;
        }
    }
}
