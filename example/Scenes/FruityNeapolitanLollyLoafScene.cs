using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The lolly loaf: every step view starts hidden until its handler shows it; the views used
        /// twice (peach, then raspberry) and every drag, knife, bar and painter are their own objects,
        /// placed where the drags and taps of their step meet the colliders.
        /// </summary>
        static void Loaf()
        {
            var b = new SceneBuilder(new Dictionary<string, int>
            {
                ["ShowFood.audio"] = 2, ["Ingredients.Items"] = 6, ["MixViewForLoaf.peaches"] = 3,
                ["CutControllerForPeach.fruits"] = 10, ["CutControllerForPeach.lines"] = 5, ["CutControllerForPeach.positions"] = 5,
                ["JuiceChooseView.imgStick"] = 5, ["IceBoxForMouldView.imgStick"] = 5, ["IceCreamMoveOutView.imgStick"] = 5,
                ["TearOffPlasticFilmView.imgStick"] = 5, ["CutIceCreamView.imgStick"] = 5, ["CutIceCreamView.collider"] = 5,
                ["CutIceCreamView.lineCol"] = 4, ["ChooseStickView.sticks"] = 5, ["ChooseStickView.sticksTemp"] = 5,
                ["ChocolateBowl.pos"] = 3, ["DippingForloafView.sprChocolateOnIce"] = 3, ["DecorateView.imgChocolate"] = 3,
                ["EatView.Model"] = 2,
            });
            b.Empty.Add("DecorateView.doodleView");
            var root = b.Add<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene", null);
            T View<T>(string name) where T : Component => b.Add<T>(name, root.transform);
            T Part<T>(Component owner, string name, float x = 0, float y = 0) where T : Component
            {
                var part = b.Add<T>(name, owner.transform);
                part.transform.position = new Vector3(x, y, 0);
                if (part is UGUIDrag ui)
                {
                    ((RectTransform)ui.transform).sizeDelta = new Vector2(1, 1);
                    ui.triggerPos = Part<Transform>(ui, "triggerPos", x, y);
                }
                if (part is SpriteDrag sprite) sprite.triggerPos = Part<Transform>(sprite, "triggerPos", x, y);
                return part;
            }
            // A tappable part: its button calls the handler, as the scene's inspector wires it.
            void Tap(Component c, UnityAction handler) => With<Button>(c).onClick.AddListener(handler);
            // A button that pops in later: hidden at scale zero.
            void Hidden(Component c)
            {
                c.gameObject.SetActive(false);
                c.transform.localScale = Vector3.zero;
            }
            // A piece that falls once the code gives it gravity: a collider and a body at rest.
            Transform Body(Transform t)
            {
                t.gameObject.AddComponent<PolygonCollider2D>();
                t.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
                return t;
            }
            T With<T>(Component c) where T : Component => c.GetComponent<T>() ?? c.gameObject.AddComponent<T>();
            void At(Component c, float x, float y) => c.transform.position = new Vector3(x, y, 0);

            var skin = root.skinView = View<SkinView>("skinView");
            skin.sword = Part<Sword>(skin, "sword");
            var cut = root.cutView = View<CutView>("cutView");
            var peach = cut.controller = Part<CutControllerForPeach>(cut, "controller");
            peach.dragV = Part<SpriteDrag>(peach, "knifeV", 6, 3);
            peach.dragH = Part<SpriteDrag>(peach, "knifeH", -5, -1);
            peach.knifeV = peach.dragV.transform;
            peach.knifeH = peach.dragH.transform;
            var mixes = new[] { root.mixView = View<MixViewForLoaf>("mixView"), root.mixForBerryView = View<MixViewForLoaf>("mixForBerryView") };
            foreach (var mix in mixes)
            {
                mix.drag = Part<SpriteDrag>(mix, "bowl", -8, 0);
                mix.bowl = mix.drag.transform;
                mix.TriggerPos = mix.drag.triggerPos;
                mix.peaches = new Transform[3];
                for (int i = 0; i < 3; i++) mix.peaches[i] = Body(Part<Transform>(mix.bowl, "peach" + i));
            }
            var waters = new[] { root.waterView = View<WaterView>("waterView"), root.waterForBerryView = View<WaterView>("waterForBerryView") };
            foreach (var water in waters)
            {
                water.drag = Part<UGUIDrag>(water, "waterCup", 8, 0);
                water.waterCup = water.drag.transform;
                water.triggerPos = water.drag.triggerPos;
            }
            var blends = new[] { root.blendView = View<BlendView>("blendView"), root.blendForBerryView = View<BlendView>("blendForBerryView") };
            foreach (var blend in blends)
            {
                blend.proccess = Part<ProccessBar>(blend, "proccess");
                blend.proccess.successProccess = 1;
                blend.blendTime = 3;
            }
            root.blendForBerryView.isRaspBerry = true;
            root.chooseBlenderView = View<ChooseBlenderView>("chooseBlenderView");
            root.chooseBlenderForBerryView = View<ChooseBlenderView>("chooseBlenderForBerryView");

            var berry = root.cutViewForResBerry = View<CutViewController>("cutViewForResBerry");
            var fruits = new[] { berry.fruitOne1 = Part<Fruit>(berry, "fruitOne1", -3), berry.fruitOne2 = Part<Fruit>(berry, "fruitOne2"),
                berry.fruitOne3 = Part<Fruit>(berry, "fruitOne3", 3), berry.fruitThree = Part<Fruit>(berry, "fruitThree") };
            foreach (var fruit in fruits) b.Fill(fruit);
            var knife = berry.cutController = Part<CutController>(berry, "cutController");
            knife.gameObject.AddComponent<SpriteRenderer>();
            knife._drag = knife.gameObject.AddComponent<SpriteDrag>();
            knife._pos = Part<Transform>(berry, "knifePos", 5, 3);
            (knife._fruit1, knife._fruit2, knife._fruit3, knife._fruitThree) = (fruits[0], fruits[1], fruits[2], fruits[3]);
            (knife._line1, knife._line2, knife._line3) = (fruits[0]._line1, fruits[1]._line1, fruits[2]._line1);
            knife.cols = new[] { knife._line1, knife._line2, knife._line3 }.Select(l => l.gameObject.AddComponent<BoxCollider2D>()).ToArray();
            berry.choppingBoardDrop = Part<ChoppingBoardDrop>(berry, "choppingBoardDrop");

            var milk = root.milkView = View<MilkView>("milkView");
            milk.Items = Part<Transform>(milk, "Items");
            milk.dragForMilk = Part<UGUIDrag>(milk.Items, "milk", -3, 0);
            milk.dragForCream = Part<UGUIDrag>(milk.Items, "cream", 0, 0);
            milk.dragForVanilla = Part<UGUIDrag>(milk.Items, "vanilla", 3, 0);
            (milk.milk, milk.cream, milk.vanilla) = (milk.dragForMilk.transform, milk.dragForCream.transform, milk.dragForVanilla.transform);
            (milk.triggerPosForMilk, milk.triggerPosForCream, milk.triggerPosForVanilla) = (milk.dragForMilk.triggerPos, milk.dragForCream.triggerPos, milk.dragForVanilla.triggerPos);

            var mould = root.mouldForRaspBerryView = View<JuiceChooseView>("mouldForRaspBerryView");
            mould.dragForRaspBerry = Part<UGUIDrag>(mould, "raspBerryJuice", -6, 4);
            mould.dragForPeach = Part<UGUIDrag>(mould, "peachJuice", -6, 4);
            mould.dragForMilk = Part<UGUIDrag>(mould, "milk", -6, 4);
            mould.dragForKnife = Part<UGUIDrag>(mould, "knife", -6, 4);
            (mould.raspBerryJuice, mould.peachJuice, mould.milk, mould.knife) = (mould.dragForRaspBerry.transform, mould.dragForPeach.transform, mould.dragForMilk.transform, mould.dragForKnife.transform);
            (mould.triggerPosForRaspBerry, mould.triggerPosForPeach, mould.triggerPosForMilk, mould.triggerPosForKnife) = (mould.dragForRaspBerry.triggerPos, mould.dragForPeach.triggerPos, mould.dragForMilk.triggerPos, mould.dragForKnife.triggerPos);

            var ice = root.iceBoxView = View<IceBoxForMouldView>("iceBoxView");
            ice.pb = Part<ProccessBar>(ice, "pb");
            ice.pb.successProccess = 0.5f;

            var move = root.iceCreamMoveOutView = View<IceCreamMoveOutView>("iceCreamMoveOutView");
            move.drag = Part<UGUIDrag>(move, "mould", -6, 0);
            (move.mould, move.triggerPos) = (move.drag.transform, move.drag.triggerPos);
            move.iceCream = Part<Transform>(move.mould, "iceCream", -6, 0);

            var cutIce = root.cutIceCreamView = View<CutIceCreamView>("cutIceCreamView");
            cutIce.drag = Part<UGUIDrag>(cutIce, "knife", 0, 6);
            cutIce.triggerPos = cutIce.drag.triggerPos;

            var choc = root.chocolateView = View<ChocolateView>("chocolateView");
            choc.bowl = Part<ChocolateBowl>(choc, "bowl", -8, 0);
            choc.bowl.chocolateCount = 3;
            choc.spoon = Part<Spoon>(choc, "spoon");
            choc.spoon.drag = Part<SpriteDrag>(choc.spoon, "goSpoonCollider", 4, 1);
            (choc.spoon.goSpoonCollider, choc.spoon.TriggerPos) = (choc.spoon.drag.gameObject, choc.spoon.drag.triggerPos);
            choc.spoon.mixTime = 3;

            var dip = root.dippingView = View<DippingForloafView>("dippingView");
            dip.drag = Part<SpriteDrag>(dip, "iceCream", 6, 2);
            dip.triggerPos = dip.drag.triggerPos;

            var eat = root.eatView = View<EatView>("eatView");
            eat.painter = Part<RenderTexturePainter>(eat, "painter");
            eat.painterWithOutDecorate = Part<RenderTexturePainter>(eat, "painterWithOutDecorate");
            eat.checker = Part<PaintCompleteChecker>(eat, "checker", 0, 0.3f);
            eat.checkerWithOutDecorate = Part<PaintCompleteChecker>(eat, "checkerWithOutDecorate", 0, 0.3f);
            b.Fill(root);

            root.UI.tag = "UITag";
            Hidden(root.showFood.btnPlay);
            Tap(root.showFood.btnPlay, root.showFood.OnPlayClick);
            root.menu.transform.localScale = Vector3.zero;
            foreach (var item in root.menu.Items) Part<Transform>(item, "tick").gameObject.SetActive(false);

            peach.gameObject.AddComponent<EdgeCollider2D>();
            With<SpriteRenderer>(peach.dragV);
            With<SpriteRenderer>(peach.dragH).gameObject.SetActive(false);
            for (int i = 0; i < 5; i++)
            {
                float x = -3 + 1.5f * i;
                At(peach.positions[i], i < 4 ? x : -5, i < 4 ? 1.5f : -1);
                At(With<BoxCollider2D>(peach.lines[i]), i < 4 ? x : 0, -1);
                At(Body(peach.fruits[2 * i]), x, -1.5f);
                At(Body(peach.fruits[2 * i + 1]), x, -0.5f);
            }
            foreach (var mix in mixes)
            {
                At(With<BoxCollider2D>(mix.redBlender), 3, 0);
                At(With<BoxCollider2D>(mix.purpleBlender), 3, 0);
            }
            foreach (var water in waters)
            {
                At(water.colliderRed, -3, 0);
                At(water.colliderPurple, -3, 0);
                With<Image>(water.water);
            }
            foreach (var blend in blends)
            {
                Tap(With<Image>(blend.buttonRed), blend.OnRedClick);
                Tap(With<Image>(blend.buttonPurple), blend.OnPurpleClick);
                With<DynamicAsset>(With<Image>(blend.goInCupRed.transform));
                With<DynamicAsset>(With<Image>(blend.goInCupPurple.transform));
            }
            foreach (var choose in new[] { root.chooseBlenderView, root.chooseBlenderForBerryView })
            {
                Tap(choose.blender1, choose.OnRedBlenderChoosing);
                Tap(choose.blender2, choose.OnPurpleBlenderChoosing);
                With<UnlockItem>(choose.blender2).id = "purple_blender";
            }

            With<ScrollRect>(berry.fruitScroll);
            foreach (var fruit in fruits)
                foreach (var part in new[] { fruit._part1, fruit._part2, fruit._part3, fruit._part4 }) With<SpriteRenderer>(part);
            knife.gameObject.SetActive(false);
            berry.choppingBoardDrop.gameObject.SetActive(false);
            Hidden(berry.btnNextStep);

            With<Image>(milk.liquid);
            At(milk.collider, 0, -2);
            Tap(With<Image>(root.blendMilkView.button), root.blendMilkView.OnButtonClick);
            With<SpriteRenderer>(root.plasticFilmView.plasticFilm);

            With<Image>(mould.liquid);
            At(mould.collider, 0, -2);
            At(mould.showPos, 4, 1);
            At(mould.hidePos, 12, 1);
            mould.knife.gameObject.SetActive(false);

            Tap(With<DynamicAsset>(With<Image>(ice.button)), ice.turnOnOrOff);
            With<Image>(ice.doo2);

            var stick = root.chooseStickView;
            stick.locker = new UnlockItem[10];
            for (int i = 0; i < 10; i++)
            {
                int index = i;
                var button = Part<Button>(stick.scroll, "stick" + i);
                button.onClick.AddListener(() => stick.OnChooseStick(index));
                if (i >= 5) (stick.locker[i] = button.gameObject.AddComponent<UnlockItem>()).id = "stick" + i;
            }
            foreach (var slot in stick.sticks.Concat(stick.sticksTemp)) slot.AddComponent<Image>();
            stick.mask.gameObject.SetActive(false);

            At(move.colliderForPlate, 3, 0);
            At(move.mouldPos, -3, 0);
            for (int i = 0; i < 5; i++) At(cutIce.collider[i], -4 + 2 * i, -1);
            for (int i = 0; i < 4; i++) At(cutIce.lineCol[i], -3 + 2 * i, -1);

            With<ScrollRect>(choc.scroll);
            for (int i = 1; i <= 3; i++)
            {
                var button = Part<ChocolateButton>(choc.scroll, "chocolate" + i);
                (button.chocolateIndex, button.chocolateView) = (i, choc);
                Tap(button, button.OnClick);
            }
            Hidden(choc.btnNext);
            choc.bowl.gameObject.SetActive(false);
            With<DynamicAsset>(With<SpriteRenderer>(choc.bowl.chocolate));
            With<SpriteRenderer>(choc.bowl.chocolates);
            choc.spoon.gameObject.SetActive(false);
            With<SpriteRenderer>(choc.spoon.drag);
            At(With<BoxCollider2D>(choc.spoon.goPotCollider.transform), 0, 1);
            choc.spoon.goPotCollider.SetActive(false);

            At(dip.col, 0, -2);

            var decorate = root.decorateView;
            At(decorate.collider, 0, 0.3f);
            decorate.col.enabled = false;
            With<ScrollRect>(decorate.scrollCandies);
            var candies = With<CommonScrollBar>(decorate.scrollCandies);
            (candies.type, candies.view) = (CommonScrollBar.DecorateType.candies, decorate);
            candies.scrollbuttons = new ScrollButton[2];
            for (int i = 0; i < 2; i++)
            {
                var button = candies.scrollbuttons[i] = Part<ScrollButton>(candies, "candy" + i);
                (button.index, button.scrollbar, button.bg) = (i, candies, Part<Image>(button, "bg").transform);
                Tap(button, button.Onclick);
            }
            Tap(Part<Transform>(decorate.UI, "btnCandy"), decorate.OnShowCandyScroll);

            With<BoxCollider2D>(eat);
            foreach (var model in eat.Model) With<SpriteRenderer>(model);
            foreach (var checker in new[] { eat.checker, eat.checkerWithOutDecorate }) ((RectTransform)checker.transform).sizeDelta = new Vector2(2, 2);
            With<TapToEat>(eat.btnEatAgain);
            Hidden(eat.btnEatAgain);

            foreach (var view in new Component[] { skin, cut, root.chooseBlenderView, mixes[0], waters[0], blends[0], berry,
                root.chooseBlenderForBerryView, mixes[1], waters[1], blends[1], milk, root.blendMilkView, root.plasticFilmView, mould,
                ice, stick, move, root.tearOffPlasticFilmView, cutIce, choc, dip, decorate, eat })
                view.gameObject.SetActive(false);
            foreach (var (button, handler) in new (Component, UnityAction)[] {
                (skin.btnNext, root.OnCutStart), (cut.btnNext, root.OnChooseBlender), (root.chooseBlenderView.btnNext, root.OnMixStart),
                (mixes[0].btnNext, root.OnWaterStart), (waters[0].btnNext, root.OnBlend), (blends[0].btnNext, root.OnCutResBerry),
                (berry.btnNextStep, root.OnChooseBlenderForBerry), (root.chooseBlenderForBerryView.btnNext, root.OnMixForBerryStart),
                (mixes[1].btnNext, root.OnWaterForBerryStart), (waters[1].btnNext, root.OnBlendForBerry), (blends[1].btnNext, root.OnMilkStart),
                (milk.btnNext, root.OnMixForMilk), (root.blendMilkView.btnNext, root.OnPlasticFilmOnMould), (root.plasticFilmView.btnNext, root.OnChooseJuice),
                (mould.btnNext, root.OnIceBoxForRaspBerry), (ice.btnNext, root.OnIceBoxNextButton), (stick.btnNext, root.OnChooseJuiceForMilk),
                (move.btnNext, root.OnTearOutPlasticFilm), (root.tearOffPlasticFilmView.btnNext, root.OnCutIceCream), (cutIce.btnNext, root.OnChocolateChoose),
                (choc.btnNext, root.OnDipping), (dip.btnNext, root.OnDecorate), (decorate.btnNext, root.OnStartEat),
                (eat.btnNext, root.BackToChooseScene), (eat.btnEatAgain, root.ReEat) })
                Tap(button, handler);
        }
    }
}
