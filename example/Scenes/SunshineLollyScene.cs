/*
 * Builds the Sunshine lolly scene from a SceneBuilder whose counts size the arrays the steps
 * index. The eat view and menu are added under the root before Fill fills it, and each step view
 * is then taken from the root, its parts adjusted and its next button wired to the root handler
 * for the following step. Several views get their own drag or progress bar through Own, and some
 * shared parts are moved under the view that uses them. At the end, the tools' rest spots are
 * placed and every step view is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The Sunshine lolly: the intro, then the step views, each hidden until shown, each next
        /// button calling the root's handler for the following step. The parts the builder would
        /// share scene-wide (drags, progress bars, the eat view's painters and checkers) are each
        /// view's own, the first user keeping the scene's one. Tools rest away from the spot they
        /// are dragged onto, which stays at the origin; the decorated treat and the eat view sit at
        /// (0.5, 2.5), inside the decoration checker's grid.
        /// </summary>
        static void SunshineLolly()
        {
            // These counts match the indexing below: three mix drags for the loop over i from 0 to
            // 2, one eat model, two ice creams and one cup.
            var b = new SceneBuilder(new Dictionary<string, int>
            {
                ["ShowFood.audio"] = 2, ["Ingredients.Items"] = 6, ["CutCarrotView.cols"] = 5,
                ["MixForSunshineView.drags"] = 3, ["MixForSunshineView.pos"] = 3, ["MixForSunshineView.mixInbowl"] = 3,
                ["ChooseMouldForSunshineView.btnOK"] = 3, ["ChooseMouldForSunshineView.goMould"] = 3,
                ["ChooseMouldForSunshineView.locker"] = 3, ["DecorateForSunshineView.collider"] = 3,
                ["DecorateForSunshineView.iceCream"] = 2, ["DecorateForSunshineView.cup"] = 1, ["EatView.Model"] = 1,
            });
            // The decorate view's reference to the rainbow scene's root stays empty here.
            b.Empty.Add("DecorateForSunshineView.scene");
            // A null parent makes the scene script the top object, which every view is added
            // under.
            var r = b.Add<SunshineLollyScene>("SunshineLollyScene", null);
            // With a 2 by 2 treat, the eat view's collider and both of its checkers are sized (2,
            // 2).
            var eat = r.eatView = EatView(b, r.transform, new Vector2(2, 2));
            Menu(b, r, r.OnShowMenu);
            b.Fill(r);
            // The UI object is tagged "UITag".
            r.UI.tag = "UITag";
            // Next hides the play button at scale zero; its tap runs the intro's OnPlayClick.
            Next(r.showfood.btnPlay, r.showfood.OnPlayClick);

            var cut = r.cutCarrotView;
            // Reparenting with worldPositionStays false keeps the drag's local placement and puts
            // it under the cut view, so hiding that view at the end also hides the drag.
            cut.drag.transform.SetParent(cut.transform, false);
            Give<SpriteRenderer>(cut.drag);
            Tap(cut.btnNext, r.OnGetWater);

            var water = r.getWaterView;
            // The kettle starts empty, with fillAmount 0.
            water.waterInKettle.fillAmount = 0;
            Give<Image>(water.fallWater, water.tap);
            Tap(water.tap, water.Ontap);
            Tap(water.btnNext, r.OnHeatWater);

            var heat = r.heatWaterView;
            // The drag and the progress bar move under the heat view for the same reason as the
            // cut view's drag.
            heat.drag.transform.SetParent(heat.transform, false);
            heat.pb.transform.SetParent(heat.transform, false);
            heat.ps.loop = true;
            Give<Image>(heat.btnHeat);
            // The heat target sits at (0, 3), away from the origin.
            At(heat.col, 0, 3);
            Tap(heat.btnNext, r.OnFallHotWater);

            var fall = r.fallHotWaterView;
            // Own adds a child named after the type and fills it, so this view drags its own
            // UGUIDrag rather than one the scene shares.
            fall.drag = Own<UGUIDrag>(b, fall);
            // The kettle is the drag's own transform, so dragging moves the kettle.
            fall.kettle = fall.drag.transform;
            Give<Image>(fall.waterFall);
            fall.waterInBowl.fillAmount = 0;
            Tap(fall.btnNext, r.OnCoolDown);

            var cool = r.coolDownView;
            cool.hourGlass.totalTime = 10;
            Tap(cool.btnNext, r.OnMixCarrot);

            var blend = r.carrotBlendView;
            blend.drag = Own<UGUIDrag>(b, blend);
            blend.pb = Own<ProccessBar>(b, blend);
            Tap(blend.btnNext, r.OnFilter);

            var pour = r.fallMixView;
            pour.drag = Own<UGUIDrag>(b, pour);
            Give<Image>(pour.fallingWater);
            Tap(pour.btnNext, r.OnHitFilter);

            var mash = r.hitFilterView;
            mash.drag = Own<UGUIDrag>(b, mash);
            Tap(mash.btnNext, r.OnStartMixForSunshine);

            var mix = r.mixForSunshineView;
            // Drag i goes to x = 2i - 2, so the three drags sit at -2, 0 and 2 on y = -3, each one
            // unit square.
            for (int i = 0; i < 3; i++)
            {
                At(mix.drags[i], 2 * i - 2, -3);
                ((RectTransform)mix.drags[i].transform).sizeDelta = new Vector2(1, 1);
            }
            Give<Image>(mix.mixInbowl);
            Tap(mix.btnNext, r.OnBlendForStepTwo);

            var stir = r.blendForStepTwoView;
            stir.drag = Own<UGUIDrag>(b, stir);
            stir.pb = Own<ProccessBar>(b, stir);
            Give<Image>(stir.mixInBowl);
            Tap(stir.btnNext, r.OnChooseMould);

            var mould = r.chooseMouldForSunshineView;
            // Mould i calls OnMouldClick with i.
            Taps(mould.goMould, mould.OnMouldClick);
            // With three lockers and two free, lockers 0 and 1 are destroyed and nulled, and
            // locker 2 gets the id "sunshine_mould2".
            Lock(mould.locker, 2, "sunshine_mould");
            Tap(mould.btnNext, r.OnFallIntoMould);

            var into = r.intoMouldView;
            into.drag = Own<UGUIDrag>(b, into);
            // The bowl is the drag's transform, so dragging tips the bowl.
            into.bowl = into.drag.transform;
            Give<Image>(into.up, into.down);
            // The liquid gets an Image unless it has a SpriteRenderer, plus a DynamicAsset.
            Pictures(into.liquid);
            Tap(into.btnNext, r.OnCap);

            var cap = r.capView;
            cap.drag = Own<UGUIDrag>(b, cap);
            Tap(cap.btnNext, r.OniceBox);

            var ice = r.iceboxView;
            ice.pb = Own<ProccessBar>(b, ice);
            // The freeze succeeds from 0.6 of the bar, while the rainbow scene uses 0.5.
            ice.pb.successProccess = 0.6f;
            Give<Image>(ice.doo2, ice.up, ice.down);
            Pictures(ice.button);
            Tap(ice.button, ice.turnOnOrOff);
            // The over-frozen ice shows only when a freeze fails.
            Hide(ice.ice);
            Tap(ice.btnNext, r.OnChocolate);

            var choc = r.chocolateView;
            Give<ScrollRect>(choc.scroll);
            // Adds three chocolate buttons under the scroll with chocolateIndex 1 to 3; the third
            // is locked as "chocolate2".
            Chocolates(b, choc.scroll);
            Hide(choc.bowl);
            Give<DynamicAsset>(choc.bowl.chocolate);
            Give<SpriteRenderer>(choc.bowl.chocolate, choc.bowl.chocolates);
            // The spoon and its pot stay at the origin once stirred, so they leave with the view.
            var spoon = choc.spoon;
            spoon.transform.SetParent(choc.transform, false);
            Hide(spoon);
            // With reuses a SpriteDrag already on the spoon collider, or adds one if there is
            // none.
            spoon.drag = With<SpriteDrag>(spoon.goSpoonCollider);
            Give<SpriteRenderer>(spoon.goSpoonCollider);
            Give<BoxCollider2D>(spoon.goPotCollider);
            // The spoon collider itself is the trigger point, so no separate child is needed.
            spoon.TriggerPos = spoon.goSpoonCollider.transform;
            spoon.pb = Own<ProccessBar>(b, spoon);
            spoon.mixTime = 3;
            // The chocolate's next button waits hidden at scale zero until it pops in.
            Next(choc.btnNext, r.OnDipping);

            var dip = r.dippingView;
            dip.drag = Own<SpriteDrag>(b, dip);
            // The food is the drag's transform, so dragging carries the treat.
            dip.food = dip.drag.transform;
            Give<DynamicAsset>(dip.sprChocolateOnIceCream);
            Give<SpriteRenderer>(dip.up, dip.down);
            Tap(dip.btnNext, r.OnDecorate);

            var deco = r.decorateView;
            Hide(deco.collider);
            // The colliders, both ice creams and the cup all go to (0.5, 2.5), the spot the eat
            // view also takes.
            foreach (var part in deco.collider.Concat<Component>(deco.iceCream).Concat(deco.cup)) At(part, 0.5f, 2.5f);
            Give<Image>(deco.iceCream[0], deco.cup[0]);
            Pictures(deco.iceCream[1]);
            // Builds five bars of three items each, one for each decorate type, with the third
            // item locked under its scroll's name plus 2 and a tab under UIInfo; the bars are not
            // hidden here.
            DecorationBars(b, deco);
            Tap(deco.btnNext, r.OnEat);

            At(eat, 0.5f, 2.5f);
            Give<TapToEat>(eat.btnEatAgain);
            // TapToEat is given first; Next then hides the eat-again button at scale zero, and a
            // tap on it resets the eat view.
            Next(eat.btnEatAgain, eat.Reset);
            Give<SpriteRenderer>(eat.Model[0]);
            Tap(eat.btnNext, r.BackToChooseScene);

            // Each tool's rest spot is at (-4, 0), away from the drop spot at the origin.
            foreach (var t in new[] { cut.knifePos, fall.kettlePos, blend.blenderPos, pour.bowlPos, mash.blenderPos,
                         stir.blenderPos, into.bowlPos, cap.showCapPos, dip.foodPos })
                At(t, -4, 0);
            // showfood is not in this list and stays active, so the intro shows first and each
            // step view waits inactive until shown.
            Hide(cut, water, heat, fall, cool, blend, pour, mash, mix, stir, mould, into, cap, ice, choc, dip, deco, eat);
        }
    }
}
