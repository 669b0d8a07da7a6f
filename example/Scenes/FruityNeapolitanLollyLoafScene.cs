/*
 * Builds the lolly loaf scene. The step views, drags, knives and bars are created by hand first.
 * That way, views of a type used twice (peach, then raspberry) stay two separate objects rather
 * than the one object per type that Fill shares. Each drag's transform and trigger point are
 * copied into the view that reads them. One Fill then creates every other serialized reference.
 * After it, the code places colliders and pieces, adds images, renderers, taps and locks to what
 * Fill made, hides the step views and ties each next button to the handler that starts the
 * following step.
 */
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
        /// placed where the drags and taps of their step meet the colliders. Each choice, tab and next
        /// button carries its button, the later choices locked.
        /// </summary>
        static void Loaf()
        {
            // Array lengths Fill uses when a listed array field is empty. For example, the peach
            // knife gets ten fruit pieces, two for each of its five lines and positions, and the
            // stick chooser gets ten lockers, matching the ten stick buttons added below.
            var b = new SceneBuilder(new Dictionary<string, int>
            {
                ["ShowFood.audio"] = 2, ["Ingredients.Items"] = 6, ["MixViewForLoaf.peaches"] = 3,
                ["CutControllerForPeach.fruits"] = 10, ["CutControllerForPeach.lines"] = 5, ["CutControllerForPeach.positions"] = 5,
                ["JuiceChooseView.imgStick"] = 5, ["IceBoxForMouldView.imgStick"] = 5, ["IceCreamMoveOutView.imgStick"] = 5,
                ["TearOffPlasticFilmView.imgStick"] = 5, ["CutIceCreamView.imgStick"] = 5, ["CutIceCreamView.collider"] = 5,
                ["CutIceCreamView.lineCol"] = 4, ["ChooseStickView.sticks"] = 5, ["ChooseStickView.sticksTemp"] = 5,
                ["ChocolateBowl.pos"] = 3, ["DippingForloafView.sprChocolateOnIce"] = 3, ["DecorateView.imgChocolate"] = 3,
                ["ChooseStickView.locker"] = 10, ["EatView.Model"] = 2,
            });
            // Fill leaves the decorate view's doodleView null, so no DoodleView object is created
            // for it.
            b.Empty.Add("DecorateView.doodleView");
            // Added first, so it becomes the builder's Root and the parent of every scene-wide
            // object.
            var root = b.Add<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene", null);
            // A piece that falls once the code gives it gravity: a collider and a body at rest.
            Transform Body(Transform t)
            {
                t.gameObject.AddComponent<PolygonCollider2D>();
                // A Rigidbody2D is dynamic by default, so a zero gravity scale is the only thing
                // holding the piece still. A nonzero scale is all it needs to fall.
                t.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0;
                return t;
            }

            var skin = root.skinView = Part<SkinView>(b, root, "skinView");
            skin.sword = Part<Sword>(b, skin, "sword");
            var cut = root.cutView = Part<CutView>(b, root, "cutView");
            var peach = cut.controller = Part<CutControllerForPeach>(b, cut, "controller");
            peach.dragV = Part<SpriteDrag>(b, peach, "knifeV", 6, 3);
            peach.dragH = Part<SpriteDrag>(b, peach, "knifeH", -5, -1);
            peach.knifeV = peach.dragV.transform;
            peach.knifeH = peach.dragH.transform;
            // There are two MixViewForLoaf fields, and Fill would give both the same shared
            // object, so each is built by hand. The water, blend and blender-choice pairs below
            // are built by hand for the same reason.
            var mixes = new[] { root.mixView = Part<MixViewForLoaf>(b, root, "mixView"), root.mixForBerryView = Part<MixViewForLoaf>(b, root, "mixForBerryView") };
            foreach (var mix in mixes)
            {
                mix.drag = Part<SpriteDrag>(b, mix, "bowl", -8, 0);
                mix.bowl = mix.drag.transform;
                mix.TriggerPos = mix.drag.triggerPos;
                // A new array of three falling peaches under the bowl. Because it is non-empty
                // before Fill, Fill keeps it.
                mix.peaches = new Transform[3];
                for (int i = 0; i < 3; i++) mix.peaches[i] = Body(Part<Transform>(b, mix.bowl, "peach" + i));
            }
            var waters = new[] { root.waterView = Part<WaterView>(b, root, "waterView"), root.waterForBerryView = Part<WaterView>(b, root, "waterForBerryView") };
            foreach (var water in waters)
            {
                water.drag = Part<UGUIDrag>(b, water, "waterCup", 8, 0);
                water.waterCup = water.drag.transform;
                water.triggerPos = water.drag.triggerPos;
            }
            var blends = new[] { root.blendView = Part<BlendView>(b, root, "blendView"), root.blendForBerryView = Part<BlendView>(b, root, "blendForBerryView") };
            foreach (var blend in blends)
            {
                blend.proccess = Part<ProccessBar>(b, blend, "proccess");
                blend.proccess.successProccess = 1;
                blend.blendTime = 3;
            }
            root.blendForBerryView.isRaspBerry = true;
            root.chooseBlenderView = Part<ChooseBlenderView>(b, root, "chooseBlenderView");
            root.chooseBlenderForBerryView = Part<ChooseBlenderView>(b, root, "chooseBlenderForBerryView");

            var berry = root.cutViewForResBerry = Part<CutViewController>(b, root, "cutViewForResBerry");
            var fruits = new[] { berry.fruitOne1 = Part<Fruit>(b, berry, "fruitOne1", -3), berry.fruitOne2 = Part<Fruit>(b, berry, "fruitOne2"),
                berry.fruitOne3 = Part<Fruit>(b, berry, "fruitOne3", 3), berry.fruitThree = Part<Fruit>(b, berry, "fruitThree") };
            // Each fruit is filled now so that its _line1 exists when the knife reads it below.
            // Without this call, those lines would still be null at that point.
            foreach (var fruit in fruits) b.Fill(fruit);
            var knife = berry.cutController = Part<CutController>(b, berry, "cutController");
            knife.gameObject.AddComponent<SpriteRenderer>();
            knife._drag = knife.gameObject.AddComponent<SpriteDrag>();
            knife._pos = Part<Transform>(b, berry, "knifePos", 5, 3);
            (knife._fruit1, knife._fruit2, knife._fruit3, knife._fruitThree) = (fruits[0], fruits[1], fruits[2], fruits[3]);
            (knife._line1, knife._line2, knife._line3) = (fruits[0]._line1, fruits[1]._line1, fruits[2]._line1);
            // One BoxCollider2D per line, in the knife's line order. fruitThree's lines get no
            // collider in this scene.
            knife.cols = new[] { knife._line1, knife._line2, knife._line3 }.Select(l => l.gameObject.AddComponent<BoxCollider2D>()).ToArray();
            berry.choppingBoardDrop = Part<ChoppingBoardDrop>(b, berry, "choppingBoardDrop");

            var milk = root.milkView = Part<MilkView>(b, root, "milkView");
            milk.Items = Part<Transform>(b, milk, "Items");
            milk.dragForMilk = Part<UGUIDrag>(b, milk.Items, "milk", -3, 0);
            milk.dragForCream = Part<UGUIDrag>(b, milk.Items, "cream", 0, 0);
            milk.dragForVanilla = Part<UGUIDrag>(b, milk.Items, "vanilla", 3, 0);
            (milk.milk, milk.cream, milk.vanilla) = (milk.dragForMilk.transform, milk.dragForCream.transform, milk.dragForVanilla.transform);
            (milk.triggerPosForMilk, milk.triggerPosForCream, milk.triggerPosForVanilla) = (milk.dragForMilk.triggerPos, milk.dragForCream.triggerPos, milk.dragForVanilla.triggerPos);

            var mould = root.mouldForRaspBerryView = Part<JuiceChooseView>(b, root, "mouldForRaspBerryView");
            mould.dragForRaspBerry = Part<UGUIDrag>(b, mould, "raspBerryJuice", -6, 4);
            mould.dragForPeach = Part<UGUIDrag>(b, mould, "peachJuice", -6, 4);
            mould.dragForMilk = Part<UGUIDrag>(b, mould, "milk", -6, 4);
            mould.dragForKnife = Part<UGUIDrag>(b, mould, "knife", -6, 4);
            (mould.raspBerryJuice, mould.peachJuice, mould.milk, mould.knife) = (mould.dragForRaspBerry.transform, mould.dragForPeach.transform, mould.dragForMilk.transform, mould.dragForKnife.transform);
            (mould.triggerPosForRaspBerry, mould.triggerPosForPeach, mould.triggerPosForMilk, mould.triggerPosForKnife) = (mould.dragForRaspBerry.triggerPos, mould.dragForPeach.triggerPos, mould.dragForMilk.triggerPos, mould.dragForKnife.triggerPos);

            var ice = root.iceBoxView = Part<IceBoxForMouldView>(b, root, "iceBoxView");
            ice.pb = Part<ProccessBar>(b, ice, "pb");
            ice.pb.successProccess = 0.5f;

            var move = root.iceCreamMoveOutView = Part<IceCreamMoveOutView>(b, root, "iceCreamMoveOutView");
            move.drag = Part<UGUIDrag>(b, move, "mould", -6, 0);
            (move.mould, move.triggerPos) = (move.drag.transform, move.drag.triggerPos);
            move.iceCream = Part<Transform>(b, move.mould, "iceCream", -6, 0);

            var cutIce = root.cutIceCreamView = Part<CutIceCreamView>(b, root, "cutIceCreamView");
            cutIce.drag = Part<UGUIDrag>(b, cutIce, "knife", 0, 6);
            cutIce.triggerPos = cutIce.drag.triggerPos;

            var choc = root.chocolateView = Part<ChocolateView>(b, root, "chocolateView");
            choc.bowl = Part<ChocolateBowl>(b, choc, "bowl", -8, 0);
            // Three chocolates, as many as the three ChocolateBowl.pos slots listed in the
            // lengths.
            choc.bowl.chocolateCount = 3;
            choc.spoon = Part<Spoon>(b, choc, "spoon");
            choc.spoon.drag = Part<SpriteDrag>(b, choc.spoon, "goSpoonCollider", 4, 1);
            (choc.spoon.goSpoonCollider, choc.spoon.TriggerPos) = (choc.spoon.drag.gameObject, choc.spoon.drag.triggerPos);
            choc.spoon.mixTime = 3;

            var dip = root.dippingView = Part<DippingForloafView>(b, root, "dippingView");
            dip.drag = Part<SpriteDrag>(b, dip, "iceCream", 6, 2);
            dip.triggerPos = dip.drag.triggerPos;

            var eat = root.eatView = EatView(b, root.transform, new Vector2(2, 2));
            Menu(b, root, root.OnShowMenu);
            // Creates every reference still null. The code below reads objects made here
            // (positions, lines, fruits, colliders, buttons), so it must follow this call.
            b.Fill(root);

            // root.UI is created by Fill, so the tag is set only after it.
            root.UI.tag = "UITag";

            peach.gameObject.AddComponent<EdgeCollider2D>();
            With<SpriteRenderer>(peach.dragV);
            // The horizontal knife starts inactive, while the vertical one keeps its object
            // active.
            With<SpriteRenderer>(peach.dragH).gameObject.SetActive(false);
            // With x = -3 + 1.5 * i, the first four positions and lines sit at x = -3, -1.5, 0 and
            // 1.5, the positions at y 1.5 and the lines at y -1. The fifth position goes to (-5,
            // -1) and the fifth line to (0, -1). Fruit pieces 2i and 2i+1 stack at y -1.5 and
            // -0.5, so the last pair lands at x = 3.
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
                // Both blenders get a collider and are placed at the same spot.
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
                Pictures(blend.goInCupRed.transform, blend.goInCupPurple.transform);
            }
            foreach (var choose in new[] { root.chooseBlenderView, root.chooseBlenderForBerryView })
            {
                Tap(choose.blender1, choose.OnRedBlenderChoosing);
                Tap(choose.blender2, choose.OnPurpleBlenderChoosing);
                // Of the two blenders, only the second carries an unlock id.
                With<UnlockItem>(choose.blender2).id = "purple_blender";
            }

            With<ScrollRect>(berry.fruitScroll);
            foreach (var fruit in fruits)
                foreach (var part in new[] { fruit._part1, fruit._part2, fruit._part3, fruit._part4 }) With<SpriteRenderer>(part);
            Hide(knife, berry.choppingBoardDrop);

            With<Image>(milk.liquid);
            At(milk.collider, 0, -2);
            Tap(With<Image>(root.blendMilkView.button), root.blendMilkView.OnButtonClick);
            With<SpriteRenderer>(root.plasticFilmView.plasticFilm);

            With<Image>(mould.liquid);
            At(mould.collider, 0, -2);
            At(mould.showPos, 4, 1);
            At(mould.hidePos, 12, 1);
            mould.knife.gameObject.SetActive(false);

            Pictures(ice.button);
            Tap(ice.button, ice.turnOnOrOff);
            With<Image>(ice.doo2);

            var stick = root.chooseStickView;
            // Ten stick buttons under the scroll, all tapped to the same OnChooseStick handler.
            Taps(Enumerable.Range(0, 10).Select(i => Part<Transform>(b, stick.scroll, "stick" + i)), stick.OnChooseStick);
            Lock(stick.locker, 5, "stick");
            // sticks and sticksTemp have five entries each from the lengths above, so ten slots
            // get an Image.
            foreach (var slot in stick.sticks.Concat(stick.sticksTemp)) slot.AddComponent<Image>();
            stick.mask.gameObject.SetActive(false);

            At(move.colliderForPlate, 3, 0);
            At(move.mouldPos, -3, 0);
            // Piece colliders sit at x = -4, -2, 0, 2 and 4, and line colliders at x = -3, -1, 1
            // and 3, all at y -1. Each line lies halfway between two neighbouring pieces.
            for (int i = 0; i < 5; i++) At(cutIce.collider[i], -4 + 2 * i, -1);
            for (int i = 0; i < 4; i++) At(cutIce.lineCol[i], -3 + 2 * i, -1);

            With<ScrollRect>(choc.scroll);
            Chocolates(b, choc.scroll);
            Hide(choc.bowl, choc.spoon);
            With<DynamicAsset>(With<SpriteRenderer>(choc.bowl.chocolate));
            With<SpriteRenderer>(choc.bowl.chocolates);
            With<SpriteRenderer>(choc.spoon.drag);
            At(With<BoxCollider2D>(choc.spoon.goPotCollider.transform), 0, 1);
            // The pot collider is placed at (0, 1) above, and then its object starts inactive.
            choc.spoon.goPotCollider.SetActive(false);

            At(dip.col, 0, -2);

            // The treat and the eat view share a 2x2 square inside the decorations' grid, the sprinkles'
            // catcher above it.
            var decorate = root.decorateView;
            // The collider is centred on (0.5, 2.5) and scaled 2 by 2. col is placed one unit
            // higher, sized 2 by 4, and starts disabled.
            At(decorate.collider, 0.5f, 2.5f);
            decorate.collider.transform.localScale = new Vector3(2, 2, 1);
            At(decorate.col, 0.5f, 3.5f);
            decorate.col.size = new Vector2(2, 4);
            decorate.col.enabled = false;
            // Each enum member is named here, so the list's order does not decide which type a bar
            // gets, unlike a cast from a loop index.
            var bars = new (Transform, CommonScrollBar.DecorateType, string, UnityAction)[] {
                (decorate.scrollSprinkles, CommonScrollBar.DecorateType.sprinkles, "btnSprinkle", decorate.OnShowSprinkleScroll),
                (decorate.scrollCandies, CommonScrollBar.DecorateType.candies, "btnCandy", decorate.OnShowCandyScroll),
                (decorate.scrollFruits, CommonScrollBar.DecorateType.fruits, "btnFruit", decorate.OnShowFruitScroll) };
            foreach (var (scroll, type, tab, show) in bars)
            {
                var bar = Bar(b, scroll, 3, 2);
                (bar.view, bar.type) = (decorate, type);
                Tap(decorate.UI, tab, show);
            }

            // The eat view takes the same (0.5, 2.5) as the treat's collider.
            At(eat, 0.5f, 2.5f);
            foreach (var model in eat.Model) With<SpriteRenderer>(model);
            With<TapToEat>(eat.btnEatAgain);

            // Every step view starts hidden, including the first one, the skin view. The food
            // display is not in the list.
            Hide(skin, cut, root.chooseBlenderView, mixes[0], waters[0], blends[0], berry, root.chooseBlenderForBerryView, mixes[1],
                waters[1], blends[1], milk, root.blendMilkView, root.plasticFilmView, mould, ice, stick, move, root.tearOffPlasticFilmView,
                cutIce, choc, dip, decorate, eat);
            // Pairs in step order, each next button opening the following step. After the peach
            // blend, the choose-blender, mix, water and blend steps repeat for raspberry, followed
            // by milk, mould, ice box, sticks, cutting, chocolate, dipping, decorating and eating.
            foreach (var (button, handler) in new (Component, UnityAction)[] { (root.showFood.btnPlay, root.showFood.OnPlayClick),
                (skin.btnNext, root.OnCutStart), (cut.btnNext, root.OnChooseBlender), (root.chooseBlenderView.btnNext, root.OnMixStart),
                (mixes[0].btnNext, root.OnWaterStart), (waters[0].btnNext, root.OnBlend), (blends[0].btnNext, root.OnCutResBerry),
                (berry.btnNextStep, root.OnChooseBlenderForBerry), (root.chooseBlenderForBerryView.btnNext, root.OnMixForBerryStart),
                (mixes[1].btnNext, root.OnWaterForBerryStart), (waters[1].btnNext, root.OnBlendForBerry), (blends[1].btnNext, root.OnMilkStart),
                (milk.btnNext, root.OnMixForMilk), (root.blendMilkView.btnNext, root.OnPlasticFilmOnMould), (root.plasticFilmView.btnNext, root.OnChooseJuice),
                (mould.btnNext, root.OnIceBoxForRaspBerry), (ice.btnNext, root.OnIceBoxNextButton), (stick.btnNext, root.OnChooseJuiceForMilk),
                (move.btnNext, root.OnTearOutPlasticFilm), (root.tearOffPlasticFilmView.btnNext, root.OnCutIceCream), (cutIce.btnNext, root.OnChocolateChoose),
                (choc.btnNext, root.OnDipping), (dip.btnNext, root.OnDecorate), (decorate.btnNext, root.OnStartEat),
                (eat.btnNext, root.BackToChooseScene), (eat.btnEatAgain, root.ReEat) })
                Next(button, handler);
        }
    }
}
