using System;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class FruityIceLollyPenSceneTests : GameTest
    {
        const string Scene = "FruityIceLollyPenScene";

        /// <summary>
        /// Uses activeInHierarchy, so an object counts as hidden when any parent is inactive, even
        /// if its own flag is on.
        /// </summary>
        static bool Shown(Component c) => c.gameObject.activeInHierarchy;

        /// <summary>The painter's canvas where the given world point shows.</summary>
        static Color PixelAt(RenderTexturePainter painter, Vector3 world)
        {
            // The screen point is scaled into canvas pixels: with a screen 1000 pixels wide and a
            // canvas 500 wide, a screen x of 400 reads canvas column 200; y is scaled the same way
            // by the heights.
            var screen = Camera.main.WorldToScreenPoint(world);
            return painter.canvas.GetPixel((int)(screen.x * painter.canvasWidth / Screen.width), (int)(screen.y * painter.canvasHeight / Screen.height));
        }

        /// <summary>Bites over the lolly, row by row, until the eat step is done.</summary>
        internal static void Eat(EatView eat)
        {
            // The outer x loop steps through -0.25, 0.25, 0.75 and 1.25, and for each x the y loop
            // bites upward at 1.25 to 3.75 in 0.5 steps. That is up to 24 bites a round and 72 in
            // all. Once isFinished turns true, the y loop stops at once, and any x values left
            // make no bites.
            for (int round = 0; round < 3 && !eat.isFinished; round++)
                for (float x = -0.25f; x < 1.5f; x += 0.5f)
                    for (float y = 1.25f; y < 4f && !eat.isFinished; y += 0.5f) Bite(eat, new Vector3(x, y, 0));
        }

        [Fact]
        public void WholeRecipePlaysFromTheIntroToEatingAndBackToTheChooser()
        {
            var root = Load<FruityIceLollyPenScene>(Scene);
            Until(() => Shown(root.showFood.btnPlay));
            Click(root.showFood.btnPlay);
            Until(() => Shown(root.JuiceView));

            // Bottle index 1; the mix step later expects its cup sprite "juiceincup/1.0.png".
            Click(root.transJuice.GetChild(1));
            Until(() => Shown(root.btnNext));
            Click(root.btnNext);
            var cut = root.CutView;
            Until(() => Shown(cut));

            // Run(1.6f) is longer than Animation.Length and ParticleSystem.Duration, both one
            // second in the stub.
            Run(1.6f);
            // Fruit child 1; the check after the cuts shows it is the strawberry.
            Click(cut.fruitScroll.GetChild(1));
            Run(0.6f);
            Click(cut.btnNext);
            Run(1.1f);
            var knife = cut.cutController;
            // The strawberry's three cut lines, in order: for each one, wait until the knife's
            // drag is enabled and the line shows, then drag the knife onto it.
            foreach (var line in new[] { knife._line1, knife._line2, knife._line3 })
            {
                Until(() => knife._drag.enabled && Shown(line));
                Drag(knife.transform.position, line.position);
            }
            Until(() => Shown(root.btnNextStep2));
            Assert.Equal(Fruit.FruitIndex.strawberry, cut.Index);
            Click(root.btnNextStep2);

            var mix = root.mixView;
            Run(1.1f);
            Assert.Equal("juiceincup/1.0.png", mix.srJuice.sprite.name);
            // A swipe up through the middle of the screen; once the cap shows and its drag is on,
            // the cup must hold three children.
            Drag(new Vector3(0, -2, 0), new Vector3(0, 2, 0));
            Until(() => Shown(mix.cap) && mix.srdrag.enabled);
            Assert.Equal(3, mix.inCupParent.childCount);
            // Drags the cap one unit straight down.
            Drag(mix.cap.position, mix.cap.position + new Vector3(0, -1, 0));
            Until(() => Shown(root.btnNextStep3));
            Click(root.btnNextStep3);

            var ice = root.iceBoxView;
            var power = ice.button.GetComponent<UnityEngine.UI.Button>();
            // The ice box shows the strawberry chosen in the cut step.
            Assert.Equal("fruit/strawberry1", ice.fruitModel.fruit1.GetComponent<UnityEngine.UI.Image>().overrideSprite.name);
            // Swipe left to right, then press power twice, waiting each time for it to be enabled;
            // the over-freeze test shows what a late second press does.
            Drag(new Vector3(-2, 0, 0), new Vector3(2, 0, 0));
            Until(() => power.enabled);
            Click(power);
            Until(() => power.enabled);
            Click(power);
            Until(() => Shown(ice.btnNext));
            Click(ice.btnNext);

            var chocolate = root.chocolateView;
            Run(1.1f);
            // Chocolate child 0; the dipping sprite and the doodle pen colour checked later both
            // follow from it.
            Click(chocolate.scroll.GetChild(0));
            Until(() => chocolate.bowl.canTouch);
            // Four taps on the bowl with Run(0.8f) between them.
            for (int i = 0; i < 4; i++)
            {
                Tap(chocolate.bowl.transform.position);
                Run(0.8f);
            }
            Until(() => chocolate.spoon.drag.enabled);
            Drag(chocolate.spoon.drag.transform.position, chocolate.spoon.drag.transform.position + new Vector3(0.1f, 0, 0), 3, false);
            Until(() => Shown(root.btnNextOnChocolate));
            Release();
            Click(root.btnNextOnChocolate);

            var dipping = root.dippingView;
            Run(1.1f);
            Assert.Equal("chocolate/icecream/p1", dipping.chocolate.GetComponent<SpriteRenderer>().sprite.name);
            // Swipes down to clear the mould, which the dipping test shows must happen before the
            // lolly can be dragged onto the chocolate.
            Drag(new Vector3(0, 2, 0), new Vector3(0, -2, 0));
            Until(() => dipping.food.GetComponent<SpriteDrag>().enabled);
            Drag(dipping.food.transform.position, dipping.col.transform.position);
            Until(() => Shown(root.btnNextOnDipping));
            Click(root.btnNextOnDipping);

            var decorate = root.decorateView;
            Run(0.6f);
            // Each decoration tab is opened once, then the first candy is chosen and tapped onto
            // the lolly at (0.5, 2.8).
            foreach (var tab in new[] { "btnSprinkle", "btnFruit", "btnCandy" }) Click(Child(root.decorateUI, tab));
            Run(1.1f);
            Click(decorate.scrollCandies.GetChild(0));
            Tap(new Vector3(0.5f, 2.8f, 0));
            Next(root.btnNextOnDecorate);

            var doodle = root.doodleView;
            Run(1.1f);
            // The pen colour follows chocolate 0, picked in the chocolate step.
            Assert.Equal(CommonDef.GetInstance().getColorByChocolateIndex(0), doodle.painter.penColor);
            Click(doodle.btnPaper);
            // scrollbuttons[1] picks paper2 and scrollbuttons[0] below picks stiker1, so file
            // numbers run one past the index.
            Click(doodle.scrollPaper.scrollbuttons[1]);
            Assert.Equal("paper/paper2.png", doodle.goBg.GetComponent<DynamicAsset>().url);
            Click(doodle.btnStiker);
            Run(1.6f);
            Click(doodle.scrollStiker.scrollbuttons[0]);
            // Places the sticker; the first DynamicAsset found under doodle.parent is expected to
            // be that sticker.
            Tap(new Vector3(0.5f, 2.5f, 0));
            Assert.Equal("stiker/stiker1.png", doodle.parent.GetComponentInChildren<DynamicAsset>().url);
            Click(doodle.btnBack);
            Drag(doodle.pen.position, doodle.pen.position + new Vector3(0, 1, 0));
            Click(root.btnNextOnDoodle);

            var eat = root.eatView;
            Run(1.1f);
            // Eat, then EatAgain must leave the step unfinished with its next button hidden, and a
            // second Eat must bring the button back.
            Eat(eat);
            Until(() => Shown(root.btnNextOnEat));
            EatAgain(eat);
            Assert.False(eat.isFinished || Shown(root.btnNextOnEat));
            Eat(eat);
            Until(() => Shown(root.btnNextOnEat));
            Click(Child(root, "btnMenu"));
            Run(0.6f);
            // Every menu item's first child must be active once the menu has opened.
            Assert.All(root.menu.Items, item => Assert.True(item.GetChild(0).gameObject.activeSelf));
            Click(root.btnNextOnEat);
            Run(0.1f);
            AssertBackInTheChooserFrom(Scene);
        }

        [Fact]
        public void LockedChoicesOpenTheMiniStoreInsteadOfBeingChosen()
        {
            var root = Load<FruityIceLollyPenScene>(Scene);
            // Each step is started directly, and its third choice (index 2) is clicked; each such
            // click is expected to open a MiniStore instead of choosing.
            root.startMake();
            Click(root.transJuice.GetChild(2));
            root.startCutfruit();
            Run(1.1f);
            Click(root.CutView.fruitScroll.GetChild(2));
            root.startDecorate();
            Click(root.decorateView.scrollCandies.GetChild(2));
            root.setChocolateIndex(1);
            root.startDraw();
            Click(root.doodleView.scrollStiker.scrollbuttons[2]);
            // Four MiniStores under the UI root, one for each locked click: juice, fruit, candy
            // and sticker.
            Assert.Equal(4, root.UI.transform.Cast<Transform>().Count(t => t.GetComponent<MiniStore>() != null));
            // Nothing was chosen: the juice index stays 0, no cut pieces show, no decoration is
            // chosen, and no purchase event was recorded.
            Assert.Equal(0, root.juice.chooseIndex);
            Assert.False(root.CutView.fruitThree.gameObject.activeSelf || root.CutView.fruitOne1.gameObject.activeSelf);
            Assert.False(root.decorateView.isDecorateChoose);
            Assert.DoesNotContain(Host.Events, e => e.StartsWith("purchase"));
        }

        [Fact]
        public void APouredJuiceTappedAgainDoesNotPourAgain()
        {
            var root = Load<FruityIceLollyPenScene>(Scene);
            root.startMake();
            // Bottle 1, tapped a second time after its pour has finished.
            var bottle = root.transJuice.GetChild(1).GetComponent<Juice>();
            Click(bottle);
            Until(() => bottle.isFinished);
            Assert.Equal(1, root.juice.chooseIndex);
            Click(bottle);
            Run(7);
            // The pour is reported as "music ...", which the stub AudioSource gives for a looping
            // clip; finding it once across Run(7) means the second tap started no new pour.
            Assert.Equal(1, Count("music Sounds/Pouring juice"));
            Assert.False(bottle.imgFallingJuice.gameObject.activeSelf);
        }

        [Fact]
        public void EachCutDropsTheKnifeOneAndAHalfUnitsAndAdvancesItsOwnPiece()
        {
            var root = Load<FruityIceLollyPenScene>(Scene);
            var cut = root.CutView;
            // The knife's parent sits off the origin, so a local move would miss the mark.
            cut.transform.position = new Vector3(0, 1, 0);
            root.startCutfruit();
            Run(2.7f);
            Click(cut.fruitScroll.GetChild(1));
            Run(0.6f);
            Click(cut.btnNext);
            Run(1.1f);
            var knife = cut.cutController;
            // The second piece's line lies over the first, so one move cuts both.
            knife._line2.position = knife._line1.position;
            knife._line2.gameObject.SetActive(true);
            // Read before the drag, as the reference height for the knife's drop.
            float lineY = knife._line1.position.y;
            Drag(knife.transform.position, knife._line1.position);
            float lowest = lineY;
            // Samples the knife's height each frame for 60 frames to catch the bottom of its drop;
            // with the line at y 2, the lowest point must be 0.5 to two decimal places.
            for (int i = 0; i < 60; i++, Host.Step(Frame)) lowest = Math.Min(lowest, knife.transform.position.y);
            Assert.Equal(lineY - 1.5f, lowest, 2);
            // The one drop cuts both stacked pieces, and the third piece stays whole.
            Assert.True(cut.fruitOne1.isCutFinished());
            Assert.True(cut.fruitOne2.isCutFinished());
            Assert.False(cut.fruitOne3.isCutFinished());
        }

        [Fact]
        public void AnOverFrozenLollyRepeatsTheIceBoxStep()
        {
            var root = Load<FruityIceLollyPenScene>(Scene);
            root.startFrozen();
            var ice = root.iceBoxView;
            var power = ice.button.GetComponent<UnityEngine.UI.Button>();
            // One frame lets the step set up before the swipe.
            Host.Step(Frame);
            Drag(new Vector3(-2, 0, 0), new Vector3(2, 0, 0));
            Until(() => power.enabled);
            Click(power);
            // The switch answers only once the lolly is frozen enough; left on, it over-freezes.
            Run(3);
            // A press after Run(3) comes too early to give a Ding.
            Click(power);
            Assert.Equal(0, Count("sound Sounds/Ding"));
            // Left on through Run(8), the lolly over-freezes: after the next press and Run(6.1f),
            // the cracking sound is heard, the next button stays hidden and power is disabled.
            Run(8);
            Click(power);
            Run(6.1f);
            Assert.True(Heard("Sounds/Ice craking"));
            Assert.False(ice.btnNext.gameObject.activeSelf);
            Assert.False(power.enabled);

            // Redoing the swipe with timely presses reaches the next button.
            Drag(new Vector3(-2, 0, 0), new Vector3(2, 0, 0));
            Until(() => power.enabled);
            Click(power);
            Until(() => power.enabled);
            Click(power);
            Until(() => ice.btnNext.gameObject.activeSelf);
        }

        [Fact]
        public void DippingFinishesOnceWhenTheDipAnimationEnds()
        {
            var root = Load<FruityIceLollyPenScene>(Scene);
            var dipping = root.dippingView;
            root.startDipping();
            Run(1.1f);
            var food = dipping.food.GetComponent<SpriteDrag>();
            // The lolly stays put until the mould is swiped away.
            Drag(food.transform.position, dipping.col.transform.position);
            Assert.True(dipping.food.activeSelf);
            Drag(new Vector3(0, 2, 0), new Vector3(0, -2, 0));
            Until(() => food.enabled);
            Drag(food.transform.position, dipping.col.transform.position);
            // The dip animation is playing, but the step is not finished until later.
            Assert.True(dipping.animPlayer.isPlaying);
            Assert.False(dipping.isFinished);
            Until(() => dipping.isFinished);
            // The finish check closes its once-guard.
            Assert.True((bool)typeof(DippingView).GetField("_isAnimationPlayed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(dipping));
        }

        [Fact]
        public void DoodleToolsKeepTheirModesThroughTapsStrokesAndSwitches()
        {
            var root = Load<FruityIceLollyPenScene>(Scene);
            var doodle = root.doodleView;
            root.setChocolateIndex(1);
            root.startDraw();
            // One frame starts the pen sliding in, so the first tap comes during the slide.
            Host.Step(Frame);
            // A tap while the pen slides in keeps the pen, so the next tap paints where it lands.
            Tap(new Vector3(-3, 2, 0));
            Run(1.1f);
            Tap(new Vector3(-3, 2, 0));
            var painter = doodle.painter;
            // The canvas pixel under the pen's position holds the pen colour.
            Assert.Equal(painter.penColor, PixelAt(painter, doodle.pen.position));

            // Leaving the eraser for stickers frees the pen to be dragged again.
            Click(doodle.btnEraser);
            Click(doodle.btnStiker);
            Assert.False(painter.isErase);
            var from = doodle.drag.transform.position;
            Drag(from, from + new Vector3(1, 0, 0));
            Assert.NotEqual(from, doodle.drag.transform.position);

            // A stroke of the eraser begun in eraser mode leaves no sauce at its tip.
            Click(doodle.btnBack);
            Click(doodle.btnEraser);
            var eraser = doodle.dragForEraser.transform.position;
            Drag(eraser, eraser + new Vector3(1, 0, 0));
            Tap(new Vector3(-3, 2, 0));
            // Reads the canvas at the eraser's triggerPos after the stroke and the tap.
            Assert.NotEqual(painter.penColor, PixelAt(painter, doodle.dragForEraser.triggerPos.position));
        }

        [Fact]
        public void ATapAfterTheListsKeepsThePenAndTheChosenEraserLasts()
        {
            var root = Load<FruityIceLollyPenScene>(Scene);
            var doodle = root.doodleView;
            root.setChocolateIndex(1);
            root.startDraw();
            Run(1.1f);
            var painter = doodle.painter;

            // A pen stroke begun with the stickers open goes back to them; after Back a tap keeps
            // the pen, so sauce wiped off its tip by an eraser stroke comes back at the next tap.
            Click(doodle.btnStiker);
            Drag(doodle.pen.position, doodle.pen.position + new Vector3(0, 1, 0));
            Click(doodle.btnBack);
            Tap(new Vector3(-3, 2, 0));
            var tip = doodle.pen.position;
            var eraser = doodle.dragForEraser.transform.position;
            // Drags the eraser past the pen tip by a fifth of the distance between them, so its
            // stroke crosses the tip.
            Drag(eraser, tip + (tip - eraser) * 0.2f);
            Assert.NotEqual(painter.penColor, PixelAt(painter, tip));
            Tap(new Vector3(-3, 2, 0));
            // The tap after Back paints again with the pen at the same tip.
            Assert.Equal(painter.penColor, PixelAt(painter, tip));

            // The eraser chosen by its button stays through a tap and a stroke of its own.
            Click(doodle.btnEraser);
            Tap(new Vector3(-3, 2, 0));
            Assert.True(painter.isErase);
            eraser = doodle.dragForEraser.transform.position;
            Drag(eraser, eraser + new Vector3(1, 0, 0));
            Assert.True(painter.isErase);
            // The eraser button keeps its highlighted sprite.
            Assert.Equal("EraserButton/btn_eraser_h", doodle.btnEraser.GetComponent<UnityEngine.UI.Image>().overrideSprite.name);
        }

        [Fact]
        public void EveryCutOfAThreeCutFruitDrawsTheKnifeAtTheSameOrder()
        {
            var root = Load<FruityIceLollyPenScene>(Scene);
            var cut = root.CutView;
            root.startCutfruit();
            Run(2.7f);
            Click(cut.fruitScroll.GetChild(0));
            Run(0.6f);
            Click(cut.btnNext);
            Run(1.1f);
            // The watermelon is cut three times; each drop draws the knife at its own order, and 20 in between.
            var knife = cut.cutController;
            // A set, so each order counts once however many frames show it; it is sorted before
            // the comparison.
            var orders = new System.Collections.Generic.HashSet<int>();
            foreach (var line in new[] { knife._lineThree1, knife._lineThree2, knife._lineThree3 })
            {
                Until(() => knife._drag.enabled && Shown(line));
                Drag(knife.transform.position, line.position);
                for (int i = 0; i < 60; i++, Host.Step(Frame)) orders.Add(knife.GetComponent<SpriteRenderer>().sortingOrder);
            }
            // Across all three drops only the orders 0 and 20 appear.
            Assert.Equal(new[] { 0, 20 }, orders.OrderBy(o => o));
        }
    }
}
