/*
 * Plays the lolly loaf scene from start to finish, and also one step at a time, using only
 * GameTest's simulated frames, pointer and clicks, then checks the scene's public fields. Each
 * private helper plays one step. Before acting, it waits with Until for that view's own sign of
 * readiness, such as a flag, a position or an enabled drag, so the helpers must be called in the
 * order the scene shows its views. The long test chains the helpers together. The shorter tests
 * jump straight to one step by calling the scene's handler through Call, then check what that step
 * takes from earlier choices, which sounds were reported and, in most of them, that Host recorded
 * no errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The lolly loaf recipe, played through the stand-in's input: peach and raspberry mixtures,
    /// the milk layer, three pours into the mould with a freeze after each, then cutting, dipping,
    /// decorating and eating.
    /// </summary>
    public class FruityNeapolitanLollyLoafSceneTests : GameTest
    {
        /// <summary>Loads the scene and plays its intro: the play button appears, a click starts the
        /// first step.</summary>
        static FruityNeapolitanLollyLoafScene Intro()
        {
            var s = Load<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene");
            // Lets the intro run for 2.1 seconds, 63 frames of 1/30 s, before the play button is
            // clicked; the first step counts as started once the skin view is active.
            Run(2.1f);
            Click(s.showFood.btnPlay);
            Until(() => s.skinView.gameObject.activeSelf);
            return s;
        }

        /// <summary>Calls a scene handler as the button wired to it would, then a frame.</summary>
        static void Call(Action handler)
        {
            handler();
            Host.Step(Frame);
        }

        /// <summary>
        /// Counts only the direct children of the scene's UI that carry a MiniStore; each click on
        /// a locked item adds one, so the locked-item test expects 1, 2 and then 3.
        /// </summary>
        static int Stores(FruityNeapolitanLollyLoafScene s) => s.UI.transform.Cast<Transform>().Count(t => t.GetComponent<MiniStore>() != null);

        static void Peel(SkinView skin)
        {
            // Four vertical strokes of 2 units, down when i is even and up when it is odd, each
            // starting from wherever the sword was left; the step ends on isFinished, not on the
            // stroke count.
            for (int i = 0; i < 4; i++)
                Drag(skin.sword.transform.position, skin.sword.transform.position + new Vector3(0, i % 2 == 0 ? -2 : 2, 0));
            Until(() => skin.isFinished);
        }

        static void CutPeach(CutView view)
        {
            var cut = view.controller;
            for (int i = 0; i < 4; i++)
            {
                Until(() => cut.dragV.enabled);
                Drag(cut.knifeV.position, cut.lines[i].position);
            }
            // The fifth cut is horizontal: knifeH onto lines[4], once knifeH is shown and dragV is
            // enabled again.
            Until(() => cut.knifeH.gameObject.activeSelf && cut.dragV.enabled);
            Drag(cut.knifeH.position, cut.lines[4].position);
            Until(() => view.isFinished);
        }

        /// <summary>The four steps each fruit goes through: the red blender, the fruit poured into
        /// it, the water, and the blending itself.</summary>
        static void Blend(ChooseBlenderView choose, MixViewForLoaf mix, WaterView water, BlendView blend)
        {
            // blender1 is the red blender, the one that can be chosen; blender2 is locked, as the
            // locked-item test shows.
            Click(choose.blender1.GetComponent<Button>());
            Next(choose.btnNext);
            // The drag starts from the bowl's position at the moment it is read, so it waits until
            // the bowl has stopped at bowlPos.
            Until(() => mix.bowl.position == mix.bowlPos.position);
            Drag(mix.bowl.position, mix.redBlender.position);
            Next(mix.btnNext);
            Until(() => water.drag.enabled);
            // The water goes onto the red blender's collider, matching the red blender picked
            // above.
            Drag(water.waterCup.position, water.colliderRed.transform.position);
            Next(water.btnNext);
            Click(blend.buttonRed.GetComponent<Button>());
            Next(blend.btnNext);
        }

        static void CutRaspberry(CutViewController view)
        {
            var knife = view.cutController;
            // Each of the three raspberries is cut once, along its own _line1.
            var fruits = new[] { view.fruitOne1, view.fruitOne2, view.fruitOne3 };
            Until(() => knife.gameObject.activeSelf);
            // After the knife appears, another 1.1 seconds pass before the first cut.
            Run(1.1f);
            foreach (var fruit in fruits)
            {
                // Each cut waits for both the knife's drag and this fruit's line to be enabled.
                Until(() => knife._drag.enabled && fruit._line1.gameObject.activeSelf);
                Drag(knife.transform.position, fruit._line1.position);
            }
            Next(view.btnNextStep);
        }

        static void Milk(MilkView milk)
        {
            // The ingredients are dragged only once the items have slid into ItemPos.
            Until(() => milk.Items.position == milk.ItemPos.position);
            // Milk, cream and vanilla go in that order onto the same collider, and each waits for
            // its own drag to be enabled.
            foreach (var drag in new[] { milk.dragForMilk, milk.dragForCream, milk.dragForVanilla })
            {
                Until(() => drag.enabled);
                Drag(drag.transform.position, milk.collider.transform.position);
            }
            Next(milk.btnNext);
        }

        static void Pour(JuiceChooseView mould, UGUIDrag cup)
        {
            // Pour does not press next, because the milk pour needs a knife drag before the step
            // can end.
            Until(() => cup.transform.position == mould.showPos.position);
            Drag(cup.transform.position, mould.collider.transform.position);
        }

        /// <summary>Closes the door with a swipe to the right and turns the freezer on.</summary>
        static Button TurnOn(IceBoxForMouldView ice)
        {
            var button = ice.button.GetComponent<Button>();
            Until(() => ice.gameObject.activeSelf);
            Run(0.2f);
            // A swipe from x = -2 to x = 2 in world space closes the door.
            Drag(new Vector3(-2, 0, 0), new Vector3(2, 0, 0));
            Until(() => button.enabled);
            Click(button);
            return button;
        }

        /// <summary>Runs the freezer until its switch comes back, then stops it.</summary>
        static void Freeze(IceBoxForMouldView ice)
        {
            var button = TurnOn(ice);
            // The switch is disabled while the freezer runs; clicking it as soon as it is enabled
            // again stops the freeze.
            Until(() => button.enabled);
            Click(button);
            Next(ice.btnNext);
        }

        /// <summary>Fills the five slots with the given sticks, each once its roll has ended.</summary>
        static void ChooseSticks(ChooseStickView stick, params int[] sticks)
        {
            foreach (int i in sticks)
            {
                // Each index is a child of the scroll; the next pick waits until the roll
                // animation has stopped and the mask is hidden.
                Click(stick.scroll.GetChild(i).GetComponent<Button>());
                Until(() => !stick.anim.isPlaying && !stick.mask.gameObject.activeSelf);
            }
            Next(stick.btnNext);
        }

        /// <summary>Makes the four cuts in order, then picks a piece.</summary>
        static void CutIceCream(CutIceCreamView cut, int piece)
        {
            foreach (var line in cut.lineCol)
            {
                Until(() => cut.drag.enabled);
                Drag(cut.drag.transform.position, line.transform.position);
            }
            // Pieces are tapped only after the knife has moved off to x >= 10.
            Until(() => cut.drag.transform.position.x >= 10);
            // The piece index selects a collider, and the scene stores that index as
            // choseIceCream.
            Tap(cut.collider[piece].transform.position);
            Next(cut.btnNext);
        }

        /// <summary>Opens a decoration bar by its tab, picks its first item once the bar is up and
        /// places it at the point.</summary>
        static void Decorate(DecorateView view, string tab, Transform bar, Vector3 at)
        {
            // Single throws unless exactly one child of view.UI has this name.
            Click(Child(view.UI, tab));
            // Waits 1.1 seconds for the bar to come up before picking from it.
            Run(1.1f);
            Click(bar.GetChild(0));
            Tap(at);
        }

        [Fact]
        public void TheWholeRecipePlaysFromTheIntroToEatingAndBackToTheChooser()
        {
            var s = Intro();
            Peel(s.skinView);
            Next(s.skinView.btnNext);
            CutPeach(s.cutView);
            Next(s.cutView.btnNext);
            Blend(s.chooseBlenderView, s.mixView, s.waterView, s.blendView);
            CutRaspberry(s.cutViewForResBerry);
            Blend(s.chooseBlenderForBerryView, s.mixForBerryView, s.waterForBerryView, s.blendForBerryView);
            Milk(s.milkView);
            Click(s.blendMilkView.button);
            Next(s.blendMilkView.btnNext);
            Run(1.1f);
            // After 1.1 seconds, three downward swipes from y = 2 to y = -2 wrap the plastic film.
            for (int i = 0; i < 3; i++) Drag(new Vector3(0, 2, 0), new Vector3(0, -2, 0));
            Next(s.plasticFilmView.btnNext);

            // One mould view takes all three pours: raspberry, then milk with a knife drag, then
            // peach, with a freeze after each.
            var mould = s.mouldForRaspBerryView;
            Pour(mould, mould.dragForRaspBerry);
            Next(mould.btnNext);
            Freeze(s.iceBoxView);
            // The sticks are chosen after the first freeze, slots 0 to 4 in order, and this is
            // checked once the pours are done.
            ChooseSticks(s.chooseStickView, 0, 1, 2, 3, 4);
            Pour(mould, mould.dragForMilk);
            // The milk layer also needs a knife drag, once the knife is shown and has stopped at
            // showPos.
            Until(() => mould.knife.gameObject.activeSelf && mould.knife.position == mould.showPos.position);
            Drag(mould.knife.position, mould.collider.transform.position);
            Next(mould.btnNext);
            Freeze(s.iceBoxView);
            Pour(mould, mould.dragForPeach);
            Next(mould.btnNext);
            Freeze(s.iceBoxView);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, s.choseStick);

            var move = s.iceCreamMoveOutView;
            Until(() => move.mould.position == move.mouldPos.position);
            // This drag takes 30 frames instead of the default 10.
            Drag(move.mould.position, move.colliderForPlate.transform.position, 30);
            Next(move.btnNext);
            var tear = s.tearOffPlasticFilmView;
            // The film is torn off with five taps on its collider.
            for (int i = 0; i < 5; i++) Tap(tear.collider.transform.position);
            Next(tear.btnNext);

            CutIceCream(s.cutIceCreamView, 2);
            Assert.Equal(2, s.choseIceCream);

            var choc = s.chocolateView;
            // Chocolate 0 is chosen; its bowl takes four taps 0.8 seconds apart, then the spoon is
            // held for mixTime plus 0.5 seconds.
            Click(choc.scroll.GetChild(0).GetComponent<Button>());
            Until(() => choc.bowl.canTouch);
            for (int i = 0; i < 4; i++)
            {
                Tap(choc.bowl.collider.transform.position);
                Run(0.8f);
            }
            Until(() => choc.spoon.drag.enabled);
            Press(choc.spoon.drag.transform.position);
            Run(choc.spoon.mixTime + 0.5f);
            Release();
            Next(choc.btnNext.GetComponent<Button>());
            // The stored index is one above the child picked: child 0 gives chocolateIndex 1.
            Assert.Equal(1, s.chocolateIndex);
            Click(Child(s, "btnMenu"));
            // Every menu item shows its first child; clicking the first item's first child closes
            // the menu.
            Assert.All(s.menu.Items, item => Assert.True(item.GetChild(0).gameObject.activeSelf));
            Click(s.menu.transform.GetChild(0).GetChild(0));
            Until(() => !s.menu.gameObject.activeSelf);

            var dip = s.dippingView;
            Until(() => dip.drag.enabled);
            // The lolly is held inside col for 0.2 seconds before being released, so the dip
            // happens while it is held.
            Drag(dip.drag.transform.position, dip.col.transform.position, release: false);
            Run(0.2f);
            Release();
            Next(dip.btnNext);

            // A candy on the treat's lower half, sprinkles on its upper half, which settle 0.2 lower.
            var decorate = s.decorateView;
            var treat = decorate.collider.transform.position;
            var (candy, sprinkles) = (treat + new Vector3(0, -0.6f, 0), treat + new Vector3(0, 0.6f, 0));
            // The fruit tab is opened, but nothing is placed from it.
            Click(Child(decorate.UI, "btnFruit"));
            Decorate(decorate, "btnCandy", decorate.scrollCandies, candy);
            Decorate(decorate, "btnSprinkle", decorate.scrollSprinkles, sprinkles);
            // A candy and sprinkles are enough to finish the decoration.
            Assert.True(decorate.isFinished);
            Run(0.5f);
            Next(decorate.btnNext);

            // Each meal bites the decorations off, then the plain lolly quarter by quarter.
            var eat = s.eatView;
            for (int meal = 0; meal < 2; meal++)
            {
                Bite(eat, candy);
                Bite(eat, sprinkles + new Vector3(0, -0.2f, 0));
                // Three quarters of the lolly leave the step unfinished; the fourth quarter, at
                // (0.5, 0.5), ends it.
                foreach (var (x, y) in new[] { (-0.5f, -0.5f), (0.5f, -0.5f), (-0.5f, 0.5f) })
                    Bite(eat, treat + new Vector3(x, y, 0));
                Assert.False(eat.isFinished);
                Bite(eat, treat + new Vector3(0.5f, 0.5f, 0));
                Assert.True(eat.isFinished);
                // Eat again is used only after the first meal, so the second meal ends on next.
                if (meal == 0) EatAgain(eat);
            }
            Next(eat.btnNext);
            // One more frame lets the chooser load before the final checks.
            Host.Step(Frame);
            AssertBackInTheChooserFrom("FruityNeapolitanLollyLoafScene");
        }

        [Fact]
        public void LockedBlenderStickAndChocolateOpenTheMiniStoreInsteadOfBeingChosen()
        {
            var s = Load<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene");
            // Opens the blender step directly, with no intro.
            Call(s.OnChooseBlender);
            var choose = s.chooseBlenderView;
            // blender2 is locked: clicking it opens a store, and the type stays none.
            Click(choose.blender2.GetComponent<Button>());
            Assert.Equal(1, Stores(s));
            Assert.False(choose.isFinished);
            Assert.Equal(ChooseBlenderView.BlenderType.none, choose.Type);
            Click(choose.blender1.GetComponent<Button>());
            Assert.Equal(ChooseBlenderView.BlenderType.red, choose.Type);
            Assert.True(choose.isFinished);

            Call(s.OnChooseStick);
            var stick = s.chooseStickView;
            // Stick 7 is locked: clicking it opens a second store and starts no roll.
            Click(stick.scroll.GetChild(7).GetComponent<Button>());
            Assert.Equal(2, Stores(s));
            Assert.False(stick.anim.isPlaying);
            // Stick 3 can be chosen; it starts the roll and fills slot 0 with 3.
            Click(stick.scroll.GetChild(3).GetComponent<Button>());
            Assert.True(stick.anim.isPlaying);
            Assert.Equal(3, stick.stickindex[0]);

            Call(s.OnChocolateChoose);
            // Chocolate 2 is locked: clicking it opens a third store and the bowl stays hidden.
            Click(s.chocolateView.scroll.GetChild(2));
            Assert.Equal(3, Stores(s));
            Assert.False(s.chocolateView.bowl.gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AFreezeLeftPastTheMarkCracksAndTheIceBoxStepRepeats()
        {
            var s = Load<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene");
            Call(s.OnIceBoxForRaspBerry);
            var ice = s.iceBoxView;
            // Turning the freezer on disables the switch.
            var button = TurnOn(ice);
            Assert.False(button.enabled);
            // Waits up to 12 seconds for the progress to reach failProccess before the switch is
            // clicked.
            Until(() => ice.pb.getProccess() >= ice.pb.failProccess, 12);
            Click(button);
            // 6.5 seconds lets the crack play and the step reset.
            Run(6.5f);
            Assert.True(Heard("Sounds/Ice craking"));
            Assert.False(ice.btnNext.gameObject.activeSelf);
            // Progress is back to 0 and next stays hidden, so the freeze has to be played again.
            Assert.Equal(0, ice.pb.getProccess());
            Assert.False(button.enabled);

            // The second freeze, stopped as soon as it can be, hides the freezer and moves on to
            // choosing sticks.
            Freeze(ice);
            Assert.False(ice.gameObject.activeSelf);
            Assert.True(s.chooseStickView.gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheChosenSticksPieceAndChocolateReachTheLaterSteps()
        {
            var s = Load<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene");
            Call(s.OnChooseStick);
            // Slot i gets stick choseStick[i]; for example, slot 0 holds stick 4, so Stick(0) is
            // "mould/stick/4".
            ChooseSticks(s.chooseStickView, 4, 0, 3, 1, 2);
            Assert.Equal(new[] { 4, 0, 3, 1, 2 }, s.choseStick);
            string Stick(int i) => "mould/stick/" + s.choseStick[i];
            // The mould shows the five stick sprites in slot order.
            Assert.Equal(Enumerable.Range(0, 5).Select(Stick), s.mouldForRaspBerryView.imgStick.Select(img => img.overrideSprite.name));

            Call(s.OnCutIceCream);
            Assert.Equal(Enumerable.Range(0, 5).Select(Stick), s.cutIceCreamView.imgStick.Select(img => img.overrideSprite.name));
            // Piece 3 is picked, so the later views show Stick(3): choseStick[3] is 1, giving
            // "mould/stick/1".
            CutIceCream(s.cutIceCreamView, 3);
            Assert.Equal(3, s.choseIceCream);

            // Chocolate child 1 gives "chocolate/dipping/2" in the bowl and "p2_0" on the
            // decorated lolly.
            Click(s.chocolateView.scroll.GetChild(1).GetComponent<Button>());
            Call(s.OnDipping);
            Assert.Equal(Stick(3), s.dippingView.sprStick.sprite.name);
            Assert.Equal("chocolate/dipping/2", s.dippingView.sprChocolateInBowl.sprite.name);
            Call(s.OnDecorate);
            Assert.Equal(Stick(3), s.decorateView.stick.overrideSprite.name);
            Assert.Equal("chocolate/dipping/p2_0", s.decorateView.imgChocolate[0].overrideSprite.name);
            // Waits 0.6 seconds before the eating step starts.
            Run(0.6f);
            Call(s.OnStartEat);
            Assert.Equal(Stick(3), s.eatView.Model[0].GetComponent<SpriteRenderer>().sprite.name);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ThePeachPourAnimatesItsStreamAndFillsOverItsOwnTime()
        {
            var s = Load<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene");
            Call(s.OnChooseJuice);
            var mould = s.mouldForRaspBerryView;
            Pour(mould, mould.dragForRaspBerry);
            Until(() => mould.isRaspBerryFinished);
            // Sets the peach fill time to 6 seconds before the peach handler runs.
            mould.timeForPeach = 6;
            Call(s.OnChooseJuiceForPeach);
            Pour(mould, mould.dragForPeach);
            var liquid = mould.liquid.GetComponent<Image>();
            Until(() => liquid.gameObject.activeSelf);
            var frames = new HashSet<string>();
            // Records every stream sprite over 3 seconds, which is 90 frames.
            for (float t = 0; t < 3; t += Frame)
            {
                Host.Step(Frame);
                frames.Add(liquid.sprite.name);
            }
            // The stream alternates between exactly two frames, sorted here by name length.
            Assert.Equal(new[] { "fall/4.png", "fall/4-1.png" }, frames.OrderBy(f => f.Length));
            // After 3 of the 6 seconds the fill is about half, within 0.45 to 0.55.
            Assert.InRange(mould.peachInMould.fillAmount, 0.45f, 0.55f);
            Assert.False(mould.isPeachFinished);
            // The rest of the fill finishes within another 3.2 seconds.
            Until(() => mould.isPeachFinished, 3.2f);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void DippingPlaysTheDragSoundWhenTheLollyIsTaken()
        {
            var s = Load<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene");
            var dip = s.dippingView;
            // Sets up and shows the dipping view directly, without going through the scene's
            // handler.
            dip.Init(1, 0);
            dip.Show();
            Until(() => dip.drag.enabled);
            // Moving the lolly 1 unit left counts as taking it.
            Drag(dip.drag.transform.position, dip.drag.transform.position + new Vector3(-1, 0, 0));
            Assert.True(Heard("Sounds/Drag corn"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ThePeachKnifeKeepsItsDepthAndEachCutSplitsItsOwnColumn()
        {
            var s = Load<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene");
            Call(s.OnCutStart);
            var cut = s.cutView.controller;
            // Records each fruit's height before the first cut.
            var heights = cut.fruits.Select(f => f.position.y).ToArray();
            Until(() => cut.dragV.enabled);
            Drag(cut.knifeV.position, cut.lines[0].position);
            Run(0.6f);
            // 0.6 seconds into the cut, the knife has the line's z.
            Assert.Equal(cut.lines[0].position.z, cut.knifeV.position.z);
            Run(1f);
            // After one more second, no fruit has changed height.
            Assert.Equal(heights, cut.fruits.Select(f => f.position.y));
            Assert.True(cut.fruits[0].position.x > cut.lines[0].position.x);
            Assert.Equal(cut.fruits[0].position.x, cut.fruits[1].position.x);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TapsWhileTheBlenderFinishesNeitherStopTheStepNorRestartTheMotor()
        {
            var s = Load<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene");
            Call(s.OnBlend);
            var blend = s.blendView;
            var button = blend.buttonPurple.GetComponent<Button>();
            Click(button);
            // Taps once the finishing animation plays are ignored: the step ends and the motor is heard once.
            Until(() => blend.animPurple.isPlaying);
            Click(button);
            Click(button);
            Until(() => blend.isFinished, 2);
            Assert.Equal(1, Count("music Sounds/Food blender running"));
        }

        [Fact]
        public void EveryPeachCutDrawsTheKnifeAtTheSameOrder()
        {
            var s = Load<FruityNeapolitanLollyLoafScene>("FruityNeapolitanLollyLoafScene");
            Call(s.OnCutStart);
            var cut = s.cutView.controller;
            var orders = new HashSet<int>();
            for (int i = 0; i < 4; i++)
            {
                Until(() => cut.dragV.enabled);
                Drag(cut.knifeV.position, cut.lines[i].position);
                // Records dragV's sorting order on each of 30 frames after every cut.
                for (int f = 0; f < 30; f++, Host.Step(Frame)) orders.Add(cut.dragV.GetComponent<SpriteRenderer>().sortingOrder);
            }
            // Across all four cuts only the orders 0 and 20 appear.
            Assert.Equal(new[] { 0, 20 }, orders.OrderBy(o => o));
        }
    }
}
