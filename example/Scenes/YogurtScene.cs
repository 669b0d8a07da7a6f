using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The yogurt swirl scene: the intro, then cup, flavour (a new one is made: pour, cut, drop,
        /// blend, assemble the maker, pour, freeze), decoration and eating. Views start hidden until
        /// shown; the drags, knife, bowls and lines are laid out apart from each other; cups 1-2,
        /// dispensers 3, 5, 7, 9, the blender and the last item of each decoration bar are locked.
        /// The decorated treat and the eat view stand where the decoration's PaintChecker grid lies.
        /// </summary>
        static void Yogurt()
        {
            // The loops below index these arrays up to these counts: imgButton, imgCreamMaker and
            // locker to 9, iceCream and collider to 4, twoFruit's lineCol to 1 and threeFruit's to
            // 2. Each count must stay at least that large.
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
            Menu(b, scene, scene.OnShowMenu);
            var v = b.Add<YogurtView>("yogurtView", scene.transform);
            v.dragForSpoon = Part<UGUIDrag>(b, v, "spoon");
            v.dragForCream = Part<UGUIDrag>(b, v, "cream");
            v.dragForSugar = Part<UGUIDrag>(b, v, "sugar");
            v.dragForKnife = b.Add<SpriteDrag>("knife", v.transform);
            v.dragForKnife.gameObject.AddComponent<SpriteRenderer>();
            v.fruitOnePlane = b.Add<Transform>("fruitOnePlane", v.transform);
            v.oneFruit = new OneCutLineFruit[3];
            v.fruitOne = new Transform[3];
            // Each one-cut fruit gets two pieces and stands at x 3 - 3*i: 3, 0 and -3. It is
            // stored in oneFruit before Pieces runs, so fruitOne[i] is that same fruit's
            // transform.
            for (int i = 0; i < 3; i++) v.fruitOne[i] = Pieces(v.oneFruit[i] = b.Add<OneCutLineFruit>("oneFruit" + i, v.fruitOnePlane), 2, 3 - 3 * i);
            // One piece more than cut lines: three for the two lineCol entries here, four for the
            // three below.
            v.fruitTwo = Pieces(v.twoFruit = b.Add<TwoCutLineFruit>("twoFruit", b.Add<Transform>("fruitTwoPlane", v.transform)), 3, 0);
            v.fruitThree = Pieces(v.threeFruit = b.Add<ThreeCutLineFruit>("threeFruit", b.Add<Transform>("fruitThreePlane", v.transform)), 4, 0);
            // Pieces returns the fruit itself, so its parent is the plane made inline above.
            v.fruitTwoPlane = v.fruitTwo.parent;
            v.fruitThreePlane = v.fruitThree.parent;
            v.oneFruit[0].type = v.oneFruit[1].type = v.oneFruit[2].type = v.twoFruit.type = v.threeFruit.type = 1;
            var bl = b.Add<BlenderForYogurtView>("blenderview", scene.transform);
            bl.spade = Part<UGUIDrag>(b, bl, "spade", -5, 0);
            bl.blender = Part<UGUIDrag>(b, bl, "blender", 5, 0);
            // The blade is the blender's first child, which the view turns and shows.
            b.Add<Image>("blade", bl.blender.transform).transform.SetSiblingIndex(0);
            bl.blender.gameObject.AddComponent<UnlockItem>().id = "yogurt_blender";
            var mk = b.Add<IceCreamMakerMake>("maker", scene.transform);
            mk.maker1 = Part<UGUIDrag>(b, mk, "maker1", -6, 2);
            mk.maker2 = Part<UGUIDrag>(b, mk, "maker2", -6, -2);
            mk.maker3 = Part<UGUIDrag>(b, mk, "maker3", 6, 2);
            var fl = b.Add<FallLiquidView>("fallView", scene.transform);
            fl.bowl = Part<UGUIDrag>(b, fl, "bowl", -8, 0);
            var eat = EatView(b, scene.transform, new Vector2(2, 4));
            At(eat, 0.5f, 2.5f);
            b.Fill(scene);

            scene.UI.tag = "UITag";
            var food = scene.showFood;
            Next(food.btnPlay, food.OnPlayClick);

            var cups = scene.chooseCupView;
            Tap(cups.btnNext, scene.OnIceCreamChoose);
            Taps(Enumerable.Range(0, 3).Select(i => Part<Image>(b, cups.Scroll, "cup" + i, 2 * i - 2, 0)), cups.OnChoosing);
            Hide(cups.gobuttons);
            Lock(cups.locker, 1, "yogurt_cup");

            var ice = scene.chooseIceCreamView;
            Tap(ice.btnNext, scene.OnDecorate);
            Taps(ice.imgButton, ice.OnMakerButtonClick);
            for (int i = 0; i < 10; i++)
            {
                ((RectTransform)ice.imgButton[i].transform).sizeDelta = new Vector2(1, 1);
                // Ten buttons one unit apart, x -4.5 to 4.5 and centred on 0, in a row at y -3.
                ice.imgButton[i].transform.localPosition = new Vector3(i - 4.5f, -3);
                Pictures(ice.imgButton[i], ice.imgCreamMaker[i]);
                // Only 3, 5, 7 and 9 keep a locker, with ids yogurt_flavor3 to yogurt_flavor9; the
                // other slots are set to null.
                if (i % 2 == 0 || i == 1) ice.locker[i] = null;
                else ice.locker[i].id = "yogurt_flavor" + i;
            }
            Pictures(ice.IceCreamInCup);
            Pictures(ice.littleIceCream, ice.liquid, ice.iceInBox);
            Give<ScrollRect>(ice.scroll);
            Hide(ice.IceCreamInCup);
            Hide(ice.littleIceCream, ice.liquid, ice.maker);
            Next(ice.btnReset, ice.Reset);

            Tap(v.btnNext, v.OnNextClick);
            Tap(v.goBtnMenu, scene.OnShowMenu);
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
            Give<Image>(v.liquid, v.liquidForCream, v.liquidForSugar, v.yogurInBowl, v.sugarInBowl, v.creamInBowl);
            Give<Image>(v.model.bodies);
            var (knife, tip) = (v.dragForKnife.transform, v.dragForKnife.triggerPos);
            // Every fruit shares the one knife, its trigger point and the knifePos rest point set
            // above.
            foreach (var fruit in v.oneFruit) (fruit.knife, fruit.knifeTriggerPos, fruit.knifePos) = (knife, tip, v.knifePos);
            (v.twoFruit.knife, v.twoFruit.knifeTriggerPos, v.twoFruit.knifePos) = (knife, tip, v.knifePos);
            (v.threeFruit.knife, v.threeFruit.knifeTriggerPos, v.threeFruit.knifePos) = (knife, tip, v.knifePos);
            // Cut lines two units apart and centred on the fruit: x -1 and 1 here, -2, 0 and 2
            // below.
            for (int i = 0; i < 2; i++) v.twoFruit.lineCol[i].transform.localPosition = new Vector3(2 * i - 1, 0);
            for (int i = 0; i < 3; i++) v.threeFruit.lineCol[i].transform.localPosition = new Vector3(2 * i - 2, 0);

            Tap(bl.btnNext, bl.OnIceCreamMakerMake);
            bl.col.transform.position = new Vector3(0, -2);
            bl.col.size = new Vector2(3, 2);
            bl.pb.successProccess = 0.8f;
            Pictures(bl.yogurtInBowl);

            Tap(mk.btnNext, mk.OnStartFallLiquid);
            // The maker's rest point and its drop collider share one place, (0, -2).
            mk.col.transform.position = mk.maker0.position = new Vector3(0, -2);
            mk.col.size = new Vector2(2, 2);

            Tap(fl.btnNext, fl.OnStartFrozen);
            fl.bowlIntoPos.position = new Vector3(-4, 0);
            fl.bowlPos.position = new Vector3(4, 2.5f);
            fl.col.transform.position = new Vector3(4, 0);
            fl.col.size = new Vector2(2, 2);
            Pictures(fl.imgLiquidInBowl, fl.iceInBox, fl.liquid);

            var fr = fl.frozenView;
            Tap(fr.btnNext, fr.OnNextButton);
            Tap(fr.imgButton, fr.OnStartFrozen);
            fr.ps.loop = fr.ps2.loop = true;
            Pictures(fr.imgIce);

            var dec = scene.decorateView;
            Tap(dec.btnNext, scene.OnStartEat);
            // The cup under a stack of five creams, one unit wide at x 0.5, on the background.
            At(dec.col, 0.5f, 2.7f);
            // Centred at 2.7, a height of 5.4 spans y 0 to 5.4, covering the cup at 1 and the top
            // cream at 4.4.
            dec.col.size = new Vector2(3, 5.4f);
            foreach (var cup in dec.cup) At(cup, 0.5f, 1);
            for (int i = 0; i < 5; i++)
            {
                // Creams stack 0.6 apart, at y 2, 2.6, 3.2, 3.8 and 4.4, each collider on its
                // cream.
                At(dec.iceCream[i], 0.5f, 2 + 0.6f * i);
                At(dec.collider[i], 0.5f, 2 + 0.6f * i);
            }
            Pictures(dec.iceCream);
            Give<Image>(dec.cup);
            Give<Image>(dec.asset);
            // The tabs in the DecorateType order of their bars.
            var tabs = new UnityAction[] { dec.OnShowSprinkleScroll, dec.OnShowCandyScroll, dec.OnShowFruitScroll, dec.OnShowSyrupScroll, dec.OnShowSpoonScroll };
            var scrolls = new[] { dec.scrollSprinkles, dec.scrollCandies, dec.scrollFruits, dec.scrollSyrup, dec.scrollSpoon };
            for (int i = 0; i < tabs.Length; i++)
            {
                Tap(dec.UIInfo, "tab" + i, tabs[i]);
                var bar = Bar(b, scrolls[i], 3, 2);
                (bar.viewEx, bar.typeEx) = (dec, (CommonScrollBar.DecorateType)i);
            }

            Tap(eat.btnNext, scene.BackToChooseScene);
            Give<TapToEat>(eat.btnEatAgain);
            Next(eat.btnEatAgain, eat.Reset);
            Give<SpriteRenderer>(eat.Model);
            Pictures(eat.Model[2]);
            Hide(cups, ice, v, bl, mk, fl, fr, dec, eat);
        }

        /// <summary>The pieces a cut fruit moves and Init paints, as its first children, at x, -1.</summary>
        static Transform Pieces(Component fruit, int count, float x)
        {
            fruit.transform.position = new Vector3(x, -1);
            // With worldPositionStays false each piece keeps a zero local position, so it starts
            // on the fruit itself.
            for (int i = 0; i < count; i++) new GameObject("piece" + i, typeof(SpriteRenderer)).transform.SetParent(fruit.transform, false);
            return fruit.transform;
        }

        /// <summary>The pieces that fall into the yogurt bowl.</summary>
        static void YogurtPrefabs()
        {
            // All ten names, index 0 to 9, share one builder, so every falling piece is built
            // alike.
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
