using System.Collections.Generic;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The yogurt swirl scene: the intro, then cup, flavour (a new one is made: pour, cut, drop,
        /// blend, assemble the maker, pour, freeze), decoration and eating. Views start hidden until
        /// shown; the drags, knife, bowls and lines are laid out apart from each other; cups 1-2 and
        /// dispensers 3, 5, 7, 9 are locked, as is the blender.
        /// </summary>
        static void Yogurt()
        {
            var b = new SceneBuilder(new Dictionary<string, int>
            {
                ["ShowFood.audio"] = 2, ["Ingredients.Items"] = 4, ["ChooseCupView.gobuttons"] = 3, ["ChooseCupView.locker"] = 3,
                ["ChooseIceCreamView.imgCreamMaker"] = 10, ["ChooseIceCreamView.imgButton"] = 10, ["ChooseIceCreamView.iceCreamMaker"] = 10,
                ["ChooseIceCreamView.locker"] = 10, ["ChooseIceCreamView.IceCreamInCup"] = 5, ["ChooseIceCreamView.cup"] = 2,
                ["ChoppingBoardForFall.pos"] = 3, ["FruitModelForYogurt.bodies"] = 6, ["TwoCutLineFruit.lineCol"] = 2,
                ["ThreeCutLineFruit.lineCol"] = 3, ["IceCreamMakerMake.shadow"] = 4, ["IceCreamMakerMake.handFormMaker"] = 3,
                ["DecorationForYogurtView.iceCream"] = 5, ["DecorationForYogurtView.collider"] = 5, ["DecorationForYogurtView.cup"] = 2,
                ["EatView.Model"] = 3,
            });
            var scene = b.Add<YogurtScene>("YogurtScene", null);
            b.Add<Transform>("panel", b.Add<Ingredients>("menu", scene.transform).transform);
            var v = b.Add<YogurtView>("yogurtView", scene.transform);
            v.dragForSpoon = Drag(b, "spoon", v.transform, 0, 0);
            v.dragForCream = Drag(b, "cream", v.transform, 0, 0);
            v.dragForSugar = Drag(b, "sugar", v.transform, 0, 0);
            v.dragForKnife = b.Add<SpriteDrag>("knife", v.transform);
            v.dragForKnife.gameObject.AddComponent<SpriteRenderer>();
            v.fruitOnePlane = b.Add<Transform>("fruitOnePlane", v.transform);
            v.oneFruit = new OneCutLineFruit[3];
            v.fruitOne = new Transform[3];
            for (int i = 0; i < 3; i++) v.fruitOne[i] = Pieces(v.oneFruit[i] = b.Add<OneCutLineFruit>("oneFruit" + i, v.fruitOnePlane), 2, 3 - 3 * i);
            v.fruitTwo = Pieces(v.twoFruit = b.Add<TwoCutLineFruit>("twoFruit", b.Add<Transform>("fruitTwoPlane", v.transform)), 3, 0);
            v.fruitThree = Pieces(v.threeFruit = b.Add<ThreeCutLineFruit>("threeFruit", b.Add<Transform>("fruitThreePlane", v.transform)), 4, 0);
            v.fruitTwoPlane = v.fruitTwo.parent;
            v.fruitThreePlane = v.fruitThree.parent;
            v.oneFruit[0].type = v.oneFruit[1].type = v.oneFruit[2].type = v.twoFruit.type = v.threeFruit.type = 1;
            var bl = b.Add<BlenderForYogurtView>("blenderview", scene.transform);
            bl.spade = Drag(b, "spade", bl.transform, -5, 0);
            bl.blender = Drag(b, "blender", bl.transform, 5, 0);
            b.Add<Image>("blade", bl.blender.transform);
            bl.blender.gameObject.AddComponent<UnlockItem>().id = "yogurt_blender";
            var mk = b.Add<IceCreamMakerMake>("maker", scene.transform);
            mk.maker1 = Drag(b, "maker1", mk.transform, -6, 2);
            mk.maker2 = Drag(b, "maker2", mk.transform, -6, -2);
            mk.maker3 = Drag(b, "maker3", mk.transform, 6, 2);
            var fl = b.Add<FallLiquidView>("fallView", scene.transform);
            fl.bowl = Drag(b, "bowl", fl.transform, -8, 0);
            var eat = EatView(b, scene.transform);
            ((RectTransform)eat.checker.transform).sizeDelta = ((RectTransform)eat.checkerWithOutDecorate.transform).sizeDelta = new Vector2(2, 2);
            b.Fill(scene);

            scene.UI.tag = "UITag";
            scene.menu.transform.localScale = Vector3.zero;
            foreach (var item in scene.menu.Items) b.Add<Transform>("tick", item);
            var food = scene.showFood;
            food.btnPlay.onClick.AddListener(food.OnPlayClick);
            food.btnPlay.gameObject.SetActive(false);
            food.btnPlay.transform.localScale = Vector3.zero;

            var cups = scene.chooseCupView;
            cups.btnNext.onClick.AddListener(scene.OnIceCreamChoose);
            foreach (var mark in cups.gobuttons) mark.SetActive(false);
            cups.locker[0] = null;
            cups.locker[1].id = "yogurt_cup1";
            cups.locker[2].id = "yogurt_cup2";

            var ice = scene.chooseIceCreamView;
            ice.btnNext.onClick.AddListener(scene.OnDecorate);
            for (int i = 0; i < 10; i++)
            {
                int index = i;
                ice.imgButton[i].gameObject.AddComponent<Button>().onClick.AddListener(() => ice.OnMakerButtonClick(index));
                ((RectTransform)ice.imgButton[i].transform).sizeDelta = new Vector2(1, 1);
                ice.imgButton[i].transform.localPosition = new Vector3(i - 4.5f, -3);
                Pictures(ice.imgButton[i], ice.imgCreamMaker[i]);
                if (i % 2 == 0 || i == 1) ice.locker[i] = null;
                else ice.locker[i].id = "yogurt_flavor" + i;
            }
            Pictures(ice.IceCreamInCup);
            Pictures(ice.littleIceCream, ice.liquid, ice.iceInBox);
            ice.scroll.gameObject.AddComponent<ScrollRect>();
            Hide(ice.IceCreamInCup);
            Hide(ice.littleIceCream, ice.liquid, ice.maker, ice.btnReset);

            v.btnNext.onClick.AddListener(v.OnNextClick);
            v.spoonPos.position = new Vector3(-6, 2);
            v.creamPos.position = new Vector3(6, 2);
            v.sugarPos.position = new Vector3(-6, -2);
            v.triggerPosForSpoon = v.dragForSpoon.triggerPos;
            v.triggerPosForCream = v.dragForCream.triggerPos;
            v.triggerPosForSuger = v.dragForSugar.triggerPos;
            v.col.transform.position = new Vector3(0, -2);
            v.col.size = new Vector2(4, 2);
            v.fallPos.position = new Vector3(0, 1.5f);
            v.creamFallPos.position = new Vector3(1.5f, 1.5f);
            v.bowlHidePos.position = new Vector3(-10, -2);
            v.dragForKnife.transform.position = new Vector3(8, 3);
            v.knifePos.position = new Vector3(5, 3);
            Images(v.liquid, v.liquidForCream, v.liquidForSugar, v.yogurInBowl, v.sugarInBowl, v.creamInBowl);
            Images(v.model.bodies);
            var (knife, tip) = (v.dragForKnife.transform, v.dragForKnife.triggerPos);
            foreach (var fruit in v.oneFruit) (fruit.knife, fruit.knifeTriggerPos, fruit.knifePos) = (knife, tip, v.knifePos);
            (v.twoFruit.knife, v.twoFruit.knifeTriggerPos, v.twoFruit.knifePos) = (knife, tip, v.knifePos);
            (v.threeFruit.knife, v.threeFruit.knifeTriggerPos, v.threeFruit.knifePos) = (knife, tip, v.knifePos);
            for (int i = 0; i < 2; i++) v.twoFruit.lineCol[i].transform.localPosition = new Vector3(2 * i - 1, 0);
            for (int i = 0; i < 3; i++) v.threeFruit.lineCol[i].transform.localPosition = new Vector3(2 * i - 2, 0);

            bl.btnNext.onClick.AddListener(bl.OnIceCreamMakerMake);
            bl.col.transform.position = new Vector3(0, -2);
            bl.col.size = new Vector2(3, 2);
            bl.pb.successProccess = 0.8f;
            Pictures(bl.yogurtInBowl);

            mk.btnNext.onClick.AddListener(mk.OnStartFallLiquid);
            mk.col.transform.position = mk.maker0.position = new Vector3(0, -2);
            mk.col.size = new Vector2(2, 2);

            fl.btnNext.onClick.AddListener(fl.OnStartFrozen);
            fl.bowlIntoPos.position = new Vector3(-4, 0);
            fl.bowlPos.position = new Vector3(4, 2.5f);
            fl.col.transform.position = new Vector3(4, 0);
            fl.col.size = new Vector2(2, 2);
            Pictures(fl.imgLiquidInBowl, fl.iceInBox, fl.liquid);

            var fr = fl.frozenView;
            fr.btnNext.onClick.AddListener(fr.OnNextButton);
            fr.ps.loop = fr.ps2.loop = true;
            Pictures(fr.imgIce);

            var dec = scene.decorateView;
            dec.btnNext.onClick.AddListener(scene.OnStartEat);
            dec.col.size = new Vector2(18, 10);
            Pictures(dec.iceCream);
            Images(dec.cup);
            Images(dec.asset);
            ScrollBar(b, dec, dec.scrollSprinkles, CommonScrollBar.DecorateType.sprinkles);
            ScrollBar(b, dec, dec.scrollCandies, CommonScrollBar.DecorateType.candies);
            ScrollBar(b, dec, dec.scrollFruits, CommonScrollBar.DecorateType.fruits);
            ScrollBar(b, dec, dec.scrollSyrup, CommonScrollBar.DecorateType.syrup);
            ScrollBar(b, dec, dec.scrollSpoon, CommonScrollBar.DecorateType.spoon);

            eat.btnNext.onClick.AddListener(scene.BackToChooseScene);
            eat.btnEatAgain.gameObject.AddComponent<TapToEat>();
            foreach (var model in eat.Model) model.gameObject.AddComponent<SpriteRenderer>();
            Pictures(eat.Model[2]);
            Hide(cups, ice, v, bl, mk, fl, fr, dec, eat);
        }

        /// <summary>The pieces a cut fruit moves and Init paints, as its first children, at x, -1.</summary>
        static Transform Pieces(Component fruit, int count, float x)
        {
            fruit.transform.position = new Vector3(x, -1);
            for (int i = 0; i < count; i++) new GameObject("piece" + i, typeof(SpriteRenderer)).transform.SetParent(fruit.transform, false);
            return fruit.transform;
        }

        /// <summary>A UI drag of one world unit at x, y in its parent.</summary>
        static UGUIDrag Drag(SceneBuilder b, string name, Transform parent, float x, float y)
        {
            var drag = b.Add<UGUIDrag>(name, parent);
            drag.transform.localPosition = new Vector3(x, y);
            ((RectTransform)drag.transform).sizeDelta = new Vector2(1, 1);
            return drag;
        }

        /// <summary>Two free items of the given type that the decoration view receives.</summary>
        static void ScrollBar(SceneBuilder b, DecorationForYogurtView view, Transform scroll, CommonScrollBar.DecorateType type)
        {
            scroll.gameObject.AddComponent<ScrollRect>();
            var bar = scroll.gameObject.AddComponent<CommonScrollBar>();
            bar.viewEx = view;
            bar.typeEx = type;
            bar.scrollbuttons = new ScrollButton[2];
            for (int i = 0; i < 2; i++)
            {
                var button = bar.scrollbuttons[i] = b.Add<ScrollButton>("item" + i, scroll);
                button.scrollbar = bar;
                button.index = i;
                button.bg = b.Add<Image>("bg", button.transform).transform;
            }
        }

        static void Images(params Component[] parts)
        {
            foreach (var part in parts) part.gameObject.AddComponent<Image>();
        }

        /// <summary>The pieces that fall into the yogurt bowl.</summary>
        static void YogurtPrefabs()
        {
            for (int i = 0; i < 10; i++) Host.RegisterPrefab("Prefabs/" + CommonDef.GetInstance().getPrefabeNameByIndex(i), FallingFruit);
        }

        /// <summary>A fruit piece: four fading bodies, the most any fruit type fades.</summary>
        static GameObject FallingFruit()
        {
            var builder = new SceneBuilder(new Dictionary<string, int> { ["OneFruitToFall.bodies"] = 4 });
            foreach (var body in builder.Build<OneFruitToFall>().bodies) body.gameObject.AddComponent<SpriteRenderer>();
            return builder.Root;
        }
    }
}
