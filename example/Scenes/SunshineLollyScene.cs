using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The Sunshine lolly: the intro, then the step views, each hidden until shown, each next
        /// button calling the root's handler for the following step. The parts the builder would
        /// share scene-wide (drags, progress bars, the eat view's second painter and checker) are
        /// each view's own, the first user keeping the scene's one. Tools rest away from the spot
        /// they are dragged onto, which stays at the origin.
        /// </summary>
        static void SunshineLolly()
        {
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
            var r = b.Add<SunshineLollyScene>("SunshineLollyScene", null);
            var menu = b.Add<Ingredients>("menu", r.transform);
            b.Add<Transform>("panel", menu.transform);
            b.Fill(r);
            r.UI.tag = "UITag";
            menu.transform.localScale = Vector3.zero;
            foreach (var item in menu.Items) b.Add<Transform>("tick", item).gameObject.SetActive(false);

            var intro = r.showfood;
            intro.btnPlay.gameObject.SetActive(false);
            intro.btnPlay.transform.localScale = Vector3.zero;
            intro.btnPlay.onClick.AddListener(intro.OnPlayClick);

            var cut = r.cutCarrotView;
            cut.drag.transform.SetParent(cut.transform, false);
            cut.drag.gameObject.AddComponent<SpriteRenderer>();
            cut.btnNext.onClick.AddListener(r.OnGetWater);

            var water = r.getWaterView;
            water.waterInKettle.fillAmount = 0;
            water.fallWater.gameObject.AddComponent<Image>();
            water.tap.gameObject.AddComponent<Image>();
            water.tap.gameObject.AddComponent<Button>().onClick.AddListener(water.Ontap);
            water.btnNext.onClick.AddListener(r.OnHeatWater);

            var heat = r.heatWaterView;
            heat.drag.transform.SetParent(heat.transform, false);
            heat.pb.transform.SetParent(heat.transform, false);
            heat.ps.loop = true;
            heat.btnHeat.gameObject.AddComponent<Image>();
            heat.col.transform.position = new Vector3(0, 3, 0);
            heat.btnNext.onClick.AddListener(r.OnFallHotWater);

            var fall = r.fallHotWaterView;
            fall.drag = Own<UGUIDrag>(b, fall);
            fall.kettle = fall.drag.transform;
            fall.waterFall.gameObject.AddComponent<Image>();
            fall.waterInBowl.fillAmount = 0;
            fall.btnNext.onClick.AddListener(r.OnCoolDown);

            var cool = r.coolDownView;
            cool.hourGlass.totalTime = 10;
            cool.btnNext.onClick.AddListener(r.OnMixCarrot);

            var blend = r.carrotBlendView;
            blend.drag = Own<UGUIDrag>(b, blend);
            blend.pb = Own<ProccessBar>(b, blend);
            blend.btnNext.onClick.AddListener(r.OnFilter);

            var pour = r.fallMixView;
            pour.drag = Own<UGUIDrag>(b, pour);
            pour.fallingWater.gameObject.AddComponent<Image>();
            pour.btnNext.onClick.AddListener(r.OnHitFilter);

            var mash = r.hitFilterView;
            mash.drag = Own<UGUIDrag>(b, mash);
            mash.btnNext.onClick.AddListener(r.OnStartMixForSunshine);

            var mix = r.mixForSunshineView;
            for (int i = 0; i < 3; i++)
            {
                mix.drags[i].transform.position = new Vector3(2 * i - 2, -3, 0);
                ((RectTransform)mix.drags[i].transform).sizeDelta = new Vector2(1, 1);
                mix.mixInbowl[i].gameObject.AddComponent<Image>();
            }
            mix.btnNext.onClick.AddListener(r.OnBlendForStepTwo);

            var stir = r.blendForStepTwoView;
            stir.drag = Own<UGUIDrag>(b, stir);
            stir.pb = Own<ProccessBar>(b, stir);
            stir.mixInBowl.gameObject.AddComponent<Image>();
            stir.btnNext.onClick.AddListener(r.OnChooseMould);

            var mould = r.chooseMouldForSunshineView;
            for (int i = 0; i < 3; i++)
            {
                int index = i;
                mould.goMould[i].AddComponent<Button>().onClick.AddListener(() => mould.OnMouldClick(index));
            }
            mould.locker[0] = mould.locker[1] = null;
            mould.locker[2].id = "sunshine_mould3";
            mould.btnNext.onClick.AddListener(r.OnFallIntoMould);

            var into = r.intoMouldView;
            into.drag = Own<UGUIDrag>(b, into);
            into.bowl = into.drag.transform;
            foreach (var part in new[] { into.up, into.down, into.liquid }) part.gameObject.AddComponent<Image>();
            into.liquid.gameObject.AddComponent<DynamicAsset>();
            into.btnNext.onClick.AddListener(r.OnCap);

            var cap = r.capView;
            cap.drag = Own<UGUIDrag>(b, cap);
            cap.btnNext.onClick.AddListener(r.OniceBox);

            var ice = r.iceboxView;
            ice.pb = Own<ProccessBar>(b, ice);
            ice.pb.successProccess = 0.6f;
            foreach (var part in new[] { ice.button, ice.doo2, ice.up, ice.down }) part.gameObject.AddComponent<Image>();
            ice.button.gameObject.AddComponent<DynamicAsset>();
            ice.button.gameObject.AddComponent<Button>().onClick.AddListener(ice.turnOnOrOff);
            ice.btnNext.onClick.AddListener(r.OnChocolate);

            var choc = r.chocolateView;
            choc.scroll.gameObject.AddComponent<ScrollRect>();
            choc.bowl.gameObject.SetActive(false);
            choc.bowl.chocolate.gameObject.AddComponent<DynamicAsset>();
            choc.bowl.chocolate.gameObject.AddComponent<SpriteRenderer>();
            choc.bowl.chocolates.gameObject.AddComponent<SpriteRenderer>();
            // The spoon and its pot stay at the origin once stirred, so they leave with the view.
            var spoon = choc.spoon;
            spoon.transform.SetParent(choc.transform, false);
            spoon.gameObject.SetActive(false);
            spoon.drag = spoon.goSpoonCollider.AddComponent<SpriteDrag>();
            spoon.goSpoonCollider.AddComponent<SpriteRenderer>();
            spoon.goPotCollider.AddComponent<BoxCollider2D>();
            spoon.TriggerPos = spoon.goSpoonCollider.transform;
            spoon.pb = Own<ProccessBar>(b, spoon);
            spoon.mixTime = 3;
            var free = b.Add<ChocolateButton>("chocolate2", choc.scroll);
            free.chocolateIndex = 2;
            free.chocolateView = choc;
            free.gameObject.AddComponent<Button>().onClick.AddListener(free.OnClick);
            choc.btnNext.gameObject.SetActive(false);
            choc.btnNext.localScale = Vector3.zero;
            choc.btnNext.gameObject.AddComponent<Button>().onClick.AddListener(r.OnDipping);

            var dip = r.dippingView;
            dip.drag = Own<SpriteDrag>(b, dip);
            dip.food = dip.drag.transform;
            dip.sprChocolateOnIceCream.gameObject.AddComponent<DynamicAsset>();
            dip.up.gameObject.AddComponent<SpriteRenderer>();
            dip.down.gameObject.AddComponent<SpriteRenderer>();
            dip.btnNext.onClick.AddListener(r.OnDecorate);

            var deco = r.decorateView;
            foreach (var treat in deco.collider) treat.gameObject.SetActive(false);
            deco.iceCream[0].gameObject.AddComponent<Image>();
            deco.iceCream[1].gameObject.AddComponent<Image>();
            deco.iceCream[1].gameObject.AddComponent<DynamicAsset>();
            deco.cup[0].gameObject.AddComponent<Image>();
            // The candy bar by hand: filling a scroll bar would build the other scenes' decorate views.
            deco.scrollCandies.gameObject.AddComponent<ScrollRect>();
            var bar = deco.scrollCandies.gameObject.AddComponent<CommonScrollBar>();
            bar.typeEx = CommonScrollBar.DecorateType.candies;
            bar.viewEx1 = deco;
            var candy = new GameObject("candy1", typeof(Image), typeof(Button), typeof(ScrollButton)).GetComponent<ScrollButton>();
            candy.transform.SetParent(deco.scrollCandies, false);
            candy.GetComponent<Image>().raycastTarget = false;
            candy.scrollbar = bar;
            candy.bg = candy.transform;
            candy.GetComponent<Button>().onClick.AddListener(candy.Onclick);
            bar.scrollbuttons = new[] { candy };
            deco.btnNext.onClick.AddListener(r.OnEat);

            var eat = r.eatView;
            eat.painterWithOutDecorate = Own<RenderTexturePainter>(b, eat);
            eat.checkerWithOutDecorate = Own<PaintCompleteChecker>(b, eat);
            ((RectTransform)eat.checkerWithOutDecorate.transform).sizeDelta = new Vector2(2, 2);
            eat.gameObject.AddComponent<BoxCollider2D>();
            eat.btnEatAgain.gameObject.AddComponent<TapToEat>();
            eat.Model[0].gameObject.AddComponent<SpriteRenderer>();
            eat.btnNext.onClick.AddListener(r.BackToChooseScene);

            foreach (var t in new[] { cut.knifePos, fall.kettlePos, blend.blenderPos, pour.bowlPos, mash.blenderPos,
                         stir.blenderPos, into.bowlPos, cap.showCapPos, dip.foodPos })
                t.position = new Vector3(-4, 0, 0);
            foreach (var view in new Component[] { cut, water, heat, fall, cool, blend, pour, mash, mix, stir, mould, into,
                         cap, ice, choc, dip, deco, eat })
                view.gameObject.SetActive(false);
        }
    }
}
