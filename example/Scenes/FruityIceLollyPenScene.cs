/*
 * Assembles the ice lolly pen scene in three phases. First, parts whose wiring matters are added
 * by hand and linked under the root. Then one Fill creates every other serialized reference. Last,
 * the code adjusts what Fill made: placements, colliders, extra components, taps and shared
 * buttons. Parts added before Fill claim the builder's one shared object of their game type, so
 * any other field of that type that Fill fills points at them. The final steps hide the later
 * steps' views and tie each next button to the handler that starts the following step.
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
        /// The Fruity ice lolly pen recipe: intro, juice, cut, mix, ice box, chocolate, dipping,
        /// decorate, doodle and eat, each view hidden until its step. Parts a view shows and hides
        /// with it sit under it; the choices, tabs and tools carry their buttons, the third of each
        /// choice locked.
        /// </summary>
        static void FruityIceLollyPen()
        {
            // These are the array fields Fill sizes when they are empty: the food display gets two
            // audio entries and the ingredients get three. Any other array that Fill creates has
            // length zero.
            var b = new SceneBuilder(new Dictionary<string, int> { ["ShowFood.audio"] = 2, ["Ingredients.Items"] = 3 });
            // Fill leaves these three fields null. The two doodle bars are built by hand after
            // Fill, and the juice controller's fruit model stays unset.
            b.Empty.UnionWith(new[] { "JuiceController.fruitModel", "DoodleView.scrollStiker", "DoodleView.scrollPaper" });
            // Added first, so it becomes the builder's Root, the parent of every scene-wide object
            // Fill makes.
            var root = b.Add<FruityIceLollyPenScene>("FruityIceLollyPenScene", null);
            // Made before Fill, so any other empty JuiceController field in the scene gets this
            // same object.
            root.JuiceView = b.Add<JuiceController>("JuiceView", root.transform).transform;
            Menu(b, root, root.OnShowMenu);
            var cut = b.Add<CutViewController>("CutView", root.transform);
            var knife = b.Add<CutController>("cutController", cut.transform);
            Give<SpriteRenderer>(knife);
            knife._drag = With<SpriteDrag>(knife);
            // One Fruit object serves both the view and the knife. Because fruitOne1 is the first
            // Fruit added, Fill also gives it to any other empty Fruit field.
            cut.fruitOne1 = knife._fruit1 = b.Add<Fruit>("fruitOne1", cut.transform);
            cut.fruitOne2 = knife._fruit2 = b.Add<Fruit>("fruitOne2", cut.transform);
            cut.fruitOne3 = knife._fruit3 = b.Add<Fruit>("fruitOne3", cut.transform);
            cut.fruitThree = knife._fruitThree = b.Add<Fruit>("fruitThree", cut.transform);
            b.Add<ChoppingBoardDrop>("choppingBoardDrop", cut.transform);
            var mix = b.Add<MixView>("mixView", root.transform);
            mix.srdrag = b.Add<SpriteDragV>("cap", mix.transform);
            mix.cap = mix.srdrag.transform;
            var chocolate = b.Add<ChocolateView>("chocolateView", root.transform);
            var spoon = b.Add<Spoon>("spoon", chocolate.transform);
            spoon.drag = Part<SpriteDrag>(b, spoon, "goSpoonCollider");
            Give<SpriteRenderer>(spoon.drag);
            spoon.goSpoonCollider = spoon.drag.gameObject;
            spoon.mixTime = 3;
            b.Add<ChocolateBowl>("bowl", chocolate.transform);
            var decorate = b.Add<DecorateView>("decorateView", root.transform);
            var doodle = b.Add<DoodleView>("doodleView", root.transform);
            doodle.drag = Part<UGUIDrag>(b, doodle, "pen", 6, -3);
            ((RectTransform)doodle.drag.transform).sizeDelta = new Vector2(1, 2);
            doodle.dragForEraser = Part<UGUIDrag>(b, doodle, "eraser", -6, -3);
            doodle.painter = b.Add<RenderTexturePainter>("painter", doodle.transform);
            var eat = EatView(b, root.transform, new Vector2(2, 3));
            // Creates everything still null, breadth-first from the root, and keeps the non-null
            // fields set by hand above. Everything below reads objects this call creates, so it
            // must come after it.
            b.Fill(root);

            // root.UI is created by Fill, so its tag can only be set here.
            root.UI.tag = "UITag";
            // The treat with its colliders, its place in the doodle and the eat view lie inside the
            // paint checker's grid, so a decoration anywhere on the treat counts.
            foreach (var part in new Component[] { decorate.col, decorate.collider, decorate.decorateParent, doodle.decorateParent, doodle.goBg.transform, doodle.foodPos, eat })
                At(part, 0.5f, 2.5f);
            for (int i = 0; i < 3; i++)
            {
                var bottle = Choice<Juice>(b, root.transJuice, "juice", i, 2);
                bottle.Index = i;
                Tap(bottle, bottle.OnClick);
                // What a bottle pours shows in the cup, not on the bottle's button.
                foreach (var juice in new[] { bottle.imgJuice, bottle.imgJuiceMask, bottle.imgFallingJuice }) juice.transform.SetParent(root.transCup, false);
                var fruit = Choice<FruitButton>(b, cut.fruitScroll, "fruit", i, 2);
                // The loop index doubles as the fruit's enum value, so the three buttons map to
                // the FruitIndex members whose values are 0, 1 and 2.
                fruit._index = (Fruit.FruitIndex)i;
                Tap(fruit, fruit.ShowFruit);
            }
            Chocolates(b, chocolate.scroll);
            Give<ScrollRect>(cut.fruitScroll, chocolate.scroll);
            // Points the board's bowl at the cut view's bowl, replacing whatever Fill gave the
            // board's own field, so both act on one object.
            cut.choppingBoardDrop.bowl = cut.bowl;
            var fruits = decorate.fruitModel;
            Give<Image>(fruits.fruit1, fruits.fruit2, fruits.fruit3, fruits.fruit4, fruits.fruit5, fruits.fruit6);
            var dipping = root.dippingView;
            var sprites = dipping.fruit;
            Give<SpriteRenderer>(sprites.fruit1, sprites.fruit2, sprites.fruit3, sprites.fruit4, sprites.fruit5, sprites.fruit6);
            // SetParent keeps the world position by default. The object moves under the cut view
            // with its position unchanged until the next line sets it.
            knife._pos.SetParent(cut.transform);
            knife._pos.position = new Vector3(0, 3, 0);
            knife._line1 = cut.fruitOne1._line1;
            knife._line2 = cut.fruitOne2._line1;
            knife._line3 = cut.fruitOne3._line1;
            knife._lineThree1 = cut.fruitThree._line1;
            knife._lineThree2 = cut.fruitThree._line2;
            knife._lineThree3 = cut.fruitThree._line3;
            // The knife's lines in a fixed order: the first line of each single-cut fruit, then
            // the three of fruitThree. The colliders below follow the same order.
            var lines = new[] { knife._line1, knife._line2, knife._line3, knife._lineThree1, knife._lineThree2, knife._lineThree3 };
            // ConvertAll keeps index order, so cols[k] is the BoxCollider2D added to lines[k].
            knife.cols = System.Array.ConvertAll(lines, line => line.gameObject.AddComponent<BoxCollider2D>());
            // Spreads the objects holding the first three lines to x = -3, 0 and 3 (3 * i - 3 for
            // i = 0, 1, 2), so the single-cut fruits do not overlap.
            for (int i = 0; i < 3; i++) lines[i].parent.position = new Vector3(3 * i - 3, 0, 0);
            foreach (var fruit in new[] { cut.fruitOne1, cut.fruitOne2, cut.fruitOne3, cut.fruitThree })
                Give<SpriteRenderer>(fruit._part1, fruit._part2, fruit._part3, fruit._part4);
            var ice = root.iceBoxView;
            Give<SpriteRenderer>(ice.button);
            Pictures(ice.button);
            Tap(ice.button, ice.turnOnOrOff);
            Give<Image>(ice.doo2);
            ice.pb.successProccess = 0.6f;
            Give<SpriteRenderer>(chocolate.bowl.chocolate, chocolate.bowl.chocolates);
            Pictures(chocolate.bowl.chocolate);
            Give<BoxCollider2D>(spoon.goPotCollider);
            spoon.TriggerPos = spoon.drag.triggerPos;
            // Adds a SpriteDrag to the dipping food and fills its references. Components that Fill
            // has already handled are skipped, so this second call only fills new objects.
            b.Fill(dipping.food.AddComponent<SpriteDrag>());
            Give<SpriteRenderer>(dipping.iceCream, dipping.iceCreamAnim, dipping.chocolate, dipping.chocolateAnim, dipping.littleChocolateAnim, dipping.chocolateInBowl);
            decorate.col.enabled = false;
            Give<Image>(decorate.goJuice, decorate.goChocolate);
            // The decoration tabs, each opening its bar of three items.
            Tap(root.decorateUI, "btnSprinkle", decorate.OnShowSprinkleScroll);
            Tap(root.decorateUI, "btnCandy", decorate.OnShowCandyScroll);
            Tap(root.decorateUI, "btnFruit", decorate.OnShowFruitScroll);
            // The cast below pairs bar i with the DecorateType member of value i, so this array
            // must follow that enum's value order.
            var bars = new[] { decorate.scrollSprinkles, decorate.scrollCandies, decorate.scrollFruits }.Select(scroll => Bar(b, scroll, 3, 2)).ToArray();
            for (int i = 0; i < 3; i++) (bars[i].view, bars[i].type) = (decorate, (CommonScrollBar.DecorateType)i);
            // Empty kept these two fields out of Fill, so they are built here from their own
            // parts.
            doodle.scrollStiker = Bar(b, Part<Transform>(b, doodle, "scrollStiker"), 3, 2);
            doodle.scrollPaper = Bar(b, Part<Transform>(b, doodle, "scrollPaper"), 3, 2);
            (doodle.scrollStiker.doodleView, doodle.scrollStiker.doodleType) = (doodle, CommonScrollBar.DoodleType.stiker);
            (doodle.scrollPaper.doodleView, doodle.scrollPaper.doodleType) = (doodle, CommonScrollBar.DoodleType.paper);
            doodle.pen = doodle.drag.triggerPos;
            // The eraser's picture, which the view swaps, catches no press meant for the pen.
            With<Image>(doodle.btnEraser).raycastTarget = false;
            Tap(doodle.btnEraser, doodle.OnEraserClick);
            Tap(doodle.btnStiker, doodle.OnStikerClick);
            Tap(doodle.btnPaper, doodle.OnPaperClick);
            Tap(doodle.btnBack, doodle.OnBackClick);
            Give<BoxCollider2D>(doodle.goBg);
            Give<SpriteRenderer>(doodle.goBg);
            Pictures(doodle.goBg.transform);
            // These fields hold the root's buttons, so the view and the root refer to one button
            // object. The two eat buttons below are shared the same way.
            doodle.btnNext = root.btnNextOnDoodle;
            eat.btnEatAgain = root.btnEatAgain;
            eat.btnNext = root.btnNextOnEat;
            Give<TapToEat>(root.btnEatAgain);

            // The cut view itself is not in this list, only its knife, fruits, board and bowl. The
            // food display is not in it either.
            Hide(root.JuiceView, mix, ice, chocolate, dipping, root.dippingUI, decorate, root.decorateUI, doodle, root.doodleUI, eat, root.eatUI,
                knife, cut.fruitOne1, cut.fruitOne2, cut.fruitOne3, cut.fruitThree, cut.choppingBoardDrop, cut.bowl, mix.cap, dipping.goAnimPlayer, chocolate.bowl, spoon);
            // Next buttons in step order, each tied to the handler that opens the following step.
            // The doodle's next is the root button shared above.
            Next(root.showFood.btnPlay, root.showFood.OnPlayClick);
            Next(cut.btnNext, cut.startCut);
            Next(root.btnNext, root.startCutfruit);
            Next(root.btnNextStep2, root.startMix);
            Next(root.btnNextStep3, root.startFrozen);
            Next(ice.btnNext, root.startChocolate);
            Next(root.btnNextOnChocolate, root.startDipping);
            Next(root.btnNextOnDipping, root.startDecorate);
            Next(root.btnNextOnDecorate, root.startDraw);
            Next(root.btnNextOnDoodle, root.StartEat);
            Next(root.btnEatAgain, root.ReEat);
            Next(root.btnNextOnEat, root.BackToChooseScene);
        }
    }
}
