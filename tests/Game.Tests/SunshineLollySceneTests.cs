/*
 * Plays the Sunshine lolly scene in xUnit facts using simulated pointer drags, taps, clicks and
 * timed waits. One fact walks every step in order, from the intro through cutting, heating,
 * blending, moulding, freezing, chocolate, dipping, decorating and eating twice, back to the
 * chooser. The other facts call one scene entry method, such as OnChooseMould or OniceBox, to jump
 * straight to a step and check a single behaviour there. Small static helpers turn each gesture
 * into its drag and waits, and all of them aim at the shared Target and Treat positions.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Sunshine lolly played through the stand-in's input. The scene keeps the spots tools are
    /// dragged onto at the origin (the kettle lid's above it) and the tools' resting places away;
    /// the decorated treat and the eat view sit at Treat.
    /// </summary>
    public class SunshineLollySceneTests : GameTest
    {
        static readonly Vector3 Target = Vector3.zero;
        /// <summary>
        /// Eat bites around this point and Decorate taps here to place an item.
        /// </summary>
        static readonly Vector3 Treat = new Vector3(0.5f, 2.5f, 0);

        /// <summary>Drags a tool so that it lands on to: the pointer overshoots by the one step the
        /// drag takes to begin.</summary>
        static void DragTo(Component tool, Vector3 to, bool release = true, int frames = 10)
        {
            // DragTo reads the tool's position when it is called, so a tool still moving back from
            // a previous drag starts the next drag from wherever it is.
            var from = tool.transform.position;
            // With the default 10 frames, from (2,0,0) and to (0,0,0), the overshoot is
            // (-2,0,0)/9, so the pointer ends near (-0.22,0,0). With 2 frames the overshoot is a
            // whole from-to length, and the pointer ends at to + (to - from). Frames must be at
            // least 2, because 1 divides by zero.
            Drag(from, to + (to - from) / (frames - 1), frames, release);
        }

        /// <summary>
        /// A five-frame drag that always releases. It is used to sweep across the ice box and
        /// before dipping, where no tool has to land on an exact spot.
        /// </summary>
        static void Swipe(Vector3 from, Vector3 to) => Drag(from, to, 5);

        /// <summary>
        /// The seconds between the two button presses set how long the freezer runs. The facts use
        /// 6.5 s to finish the step and 10.2 s to go past the window and crack the ice. The final
        /// 6.2 s lets that outcome play out before callers assert.
        /// </summary>
        static void FreezeFor(IceBoxForSunshine ice, float seconds)
        {
            var button = ice.button.GetComponent<Button>();
            Swipe(new Vector3(-2, 0, 0), new Vector3(2, 0, 0));
            Run(1.1f);
            Click(button);
            Run(seconds);
            Click(button);
            Run(6.2f);
        }

        /// <summary>
        /// Reads the address a DynamicAsset loads. The dip and decorate checks compare it with the
        /// chocolate picked for the second mould.
        /// </summary>
        static string Url(Component c) => c.GetComponent<DynamicAsset>().url;

        /// <summary>Opens a decoration bar by its tab, chooses its first item and puts it on the treat.</summary>
        static void Decorate(DecorateForSunshineView view, string tab, Transform bar)
        {
            Click(Child(view.UIInfo, tab));
            Run(1.1f);
            // Takes the first ScrollButton found anywhere under the bar.
            Click(bar.GetComponentInChildren<ScrollButton>());
            Tap(Treat);
            Run(0.6f);
        }

        /// <summary>Bites all over the treat.</summary>
        static void Eat(EatView eat)
        {
            // Bites the centre first, then walks a 5 by 5 grid from -0.8 to 0.8 in steps of 0.4.
            // The inner loop stops biting once isFinished is set, but the outer loop still runs
            // through its remaining columns.
            Bite(eat, Treat);
            for (float x = -0.8f; x < 0.9f; x += 0.4f)
                for (float y = -0.8f; y < 0.9f && !eat.isFinished; y += 0.4f)
                    Bite(eat, Treat + new Vector3(x, y, 0));
        }

        [Fact]
        public void WholeRecipePlaysFromTheIntroToEatingAndBackToTheChooser()
        {
            var r = Load<SunshineLollyScene>("SunshineLollyScene");
            var menu = Child(r, "btnMenu");
            // The menu is opened and closed here before play, so the same button can be reused at
            // the end to check the menu items.
            Click(menu);
            Run(0.6f);
            Click(Child(r.menu.transform.GetChild(0), "btnClose"));
            Next(r.showfood.btnPlay);
            Run(1.1f);
            // Pressing play hides the intro view.
            Assert.False(r.showfood.gameObject.activeSelf);

            var cut = r.cutCarrotView;
            Run(0.6f);
            // Five knife cuts, with 1.6 s each so the knife settles before DragTo reads its
            // position again.
            for (int i = 0; i < 5; i++)
            {
                DragTo(cut.drag, Target);
                Run(1.6f);
            }
            // The extra 4.5 s lets the last cut finish before the next button is pressed.
            Run(4.5f);
            Next(cut.btnNext);

            var water = r.getWaterView;
            Run(1.1f);
            Click(water.tap);
            Run(3.4f);
            Next(water.btnNext);

            var heat = r.heatWaterView;
            Run(1.1f);
            // The heat step aims at its collider's position rather than at Target.
            DragTo(heat.drag, heat.col.transform.position);
            Run(11.2f);
            Next(heat.btnNext);

            var fall = r.fallHotWaterView;
            Run(1.1f);
            DragTo(fall.drag, Target);
            Run(7.2f);
            Next(fall.btnNext);

            // The cool-down step takes no input; waiting 11.2 s is enough before its next button.
            Run(11.2f);
            Next(r.coolDownView.btnNext);

            var blend = r.carrotBlendView;
            Run(1.1f);
            // Passing release false keeps the blender held over the bowl for 5.2 s; Release then
            // lets go.
            DragTo(blend.drag, Target, false);
            Run(5.2f);
            Release();
            Run(1.8f);
            Next(blend.btnNext);

            var pour = r.fallMixView;
            Run(1.1f);
            DragTo(pour.drag, Target);
            Run(5.2f);
            Next(pour.btnNext);

            var mash = r.hitFilterView;
            Run(1.1f);
            for (int i = 0; i < 5; i++)
            {
                DragTo(mash.drag, Target);
                Run(2.2f);
            }
            Next(mash.btnNext);

            var mix = r.mixForSunshineView;
            Run(1.1f);
            // Each ingredient is dragged in turn, with 7.5 s for its pour to finish before the
            // next one.
            foreach (var ingredient in mix.drags)
            {
                DragTo(ingredient, Target);
                Run(7.5f);
            }
            Next(mix.btnNext);

            var stir = r.blendForStepTwoView;
            Run(1.1f);
            DragTo(stir.drag, Target, false);
            Run(5.2f);
            Release();
            Run(1.8f);
            Next(stir.btnNext);

            var mould = r.chooseMouldForSunshineView;
            Run(1.1f);
            // Picks the mould at index 1; the sprite and URL checks that follow all expect names
            // for the second mould.
            Click(mould.goMould[1].GetComponent<Button>());
            Next(mould.btnNext);

            var into = r.intoMouldView;
            Run(4.1f);
            Assert.Equal("mould/mold2", into.up.GetComponent<Image>().overrideSprite.name);
            DragTo(into.drag, Target);
            Run(6.2f);
            Next(into.btnNext);

            var cap = r.capView;
            Run(1.1f);
            Assert.Equal("mould/d2", cap.drag.GetComponent<Image>().overrideSprite.name);
            DragTo(cap.drag, Target);
            Run(1.2f);
            Next(cap.btnNext);

            var ice = r.iceboxView;
            Run(0.2f);
            // 6.5 s stays inside the freezing window, so the ice goes away and the step can move
            // on.
            FreezeFor(ice, 6.5f);
            Assert.False(ice.ice.gameObject.activeSelf);
            Next(ice.btnNext);

            var chocolate = r.chocolateView;
            Run(1.6f);
            Click(Child(chocolate.scroll, "chocolate1"));
            Run(2.1f);
            // Four taps on the bowl's collider come before stirring with the spoon.
            for (int i = 0; i < 4; i++)
            {
                Tap(chocolate.bowl.collider.transform.position);
                Run(0.7f);
            }
            Run(1.1f);
            Press(chocolate.spoon.goSpoonCollider.transform.position);
            // Stirs by holding the spoon and moving the pointer one frame at a time round a circle
            // of radius 0.2 at the origin. The angle is i radians, so 100 frames go round about 16
            // times.
            for (int i = 0; i < 100; i++)
            {
                PointAt(new Vector3(0.2f * Mathf.Sin(i), 0.2f * Mathf.Cos(i), 0));
                Host.Step(Frame);
            }
            Release();
            Run(1.1f);
            Next(chocolate.btnNext.GetComponent<Button>());

            var dip = r.dippingView;
            Assert.Equal("chocolate/mold2/2.png", Url(dip.sprChocolateOnIceCream));
            Run(1.1f);
            // Swipes down from (0,2,0) to the origin before the treat is dragged in.
            Swipe(new Vector3(0, 2, 0), Target);
            Run(1.1f);
            DragTo(dip.drag, Target);
            Run(1.2f);
            Next(dip.btnNext);

            var decorate = r.decorateView;
            Assert.Equal("chocolate/mold2/2.png", Url(decorate.iceCream[1]));
            Run(0.2f);
            Decorate(decorate, "btnSprinkle", decorate.scrollSprinkles);
            Decorate(decorate, "btnCandy", decorate.scrollCandies);
            // The remaining tabs are only opened, not used.
            foreach (var tab in new[] { "btnFruit", "btnSyrup", "btnSpoon" })
            {
                Click(Child(decorate.UIInfo, tab));
                Run(1.1f);
            }
            Next(decorate.btnNext);

            var eat = r.eatView;
            // The eat view shows the second mould's lolly, and its decorated and undecorated
            // painters each hold a different source texture.
            Assert.Equal("mould/d2", eat.Model[0].GetComponent<SpriteRenderer>().sprite.name);
            Assert.NotNull(eat.painter.sourceTexture);
            Assert.NotNull(eat.painterWithOutDecorate.sourceTexture);
            Assert.NotSame(eat.painter.sourceTexture, eat.painterWithOutDecorate.sourceTexture);
            Run(1.1f);
            Eat(eat);
            Assert.True(eat.isFinished);

            Click(menu);
            // After eating, the menu shows the first child of every item.
            Assert.All(r.menu.Items, item => Assert.True(item.GetChild(0).gameObject.activeSelf));
            EatAgain(eat);
            // After EatAgain the meal is unfinished and its next button is hidden until the treat
            // is eaten again.
            Assert.False(eat.isFinished);
            Assert.False(eat.btnNext.gameObject.activeSelf);
            Eat(eat);
            Assert.True(eat.isFinished);
            Next(eat.btnNext);
            AssertBackInTheChooserFrom("SunshineLollyScene");
        }

        [Fact]
        public void LockedMouldOpensTheMiniStoreInsteadOfBeingChosen()
        {
            var r = Load<SunshineLollyScene>("SunshineLollyScene");
            // Enters the mould step directly, without playing the steps before it.
            r.OnChooseMould();
            var mould = r.chooseMouldForSunshineView;
            Run(1.1f);
            Click(mould.goMould[2].GetComponent<Button>());
            Assert.NotNull(r.UI.GetComponentInChildren<MiniStore>());
            Assert.False(mould.isFinished);
            // Clicking a locked mould opens the store but does not unlock it; the free mould at
            // index 1 still completes the step afterwards.
            Assert.False(UnlockManager.instance.GetUnlockItem(mould.locker[2].id));

            Click(mould.goMould[1].GetComponent<Button>());
            Assert.True(mould.isFinished);
            Assert.Equal(1, mould.mouldIndex);
            Assert.True(mould.btnNext.gameObject.activeSelf);
        }

        [Fact]
        public void FreezingPastTheWindowCracksTheIceAndTheFreezerStartsOver()
        {
            var r = Load<SunshineLollyScene>("SunshineLollyScene");
            r.OniceBox();
            var ice = r.iceboxView;
            Run(0.2f);
            // 10.2 s of freezing passes the window, so the ice cracks, progress resets to 0 and
            // next stays hidden.
            FreezeFor(ice, 10.2f);
            Assert.True(Heard("Sounds/Ice craking"));
            Assert.False(ice.ice.gameObject.activeSelf);
            Assert.Equal(0f, ice.pb.getProccess());
            Assert.False(ice.btnNext.gameObject.activeSelf);

            Click(ice.button.GetComponent<Button>());
            // Pressing the button again starts the freezer; at this point exactly one
            // freezer-running sound is counted.
            Assert.Equal(1, Count("sound Sounds/Freezer running"));
            FreezeFor(ice, 6.5f);
            Assert.True(ice.btnNext.gameObject.activeSelf);
        }

        [Fact]
        public void KnifeDrawsAtItsOwnLayerOnEveryCut()
        {
            var r = Load<SunshineLollyScene>("SunshineLollyScene");
            r.OnStart();
            var cut = r.cutCarrotView;
            var knife = cut.drag.GetComponent<SpriteRenderer>();
            Run(0.6f);
            var layers = new List<int>();
            for (int i = 0; i < 5; i++)
            {
                DragTo(cut.drag, Target);
                // The sorting order is read straight after each drag, while the knife is on the
                // board, and must stay 0 on all five cuts.
                layers.Add(knife.sortingOrder);
                Run(1.6f);
            }
            Assert.Equal(new[] { 0, 0, 0, 0, 0 }, layers);
        }

        [Fact]
        public void BlenderHeldOverTheBowlLeavesOnce()
        {
            var r = Load<SunshineLollyScene>("SunshineLollyScene");
            r.OnMixCarrot();
            var blend = r.carrotBlendView;
            Run(1.1f);
            // Held on the bowl's left side, the blender crosses the bowl as it leaves to the right.
            DragTo(blend.drag, new Vector3(-0.4f, 0, 0), false);
            Run(6f);
            Release();
            Run(2f);
            Assert.True(blend.isFinished);
            // Exactly one Good voice line, and the jump's y scale back at 1 to three decimals,
            // show the finish ran once.
            Assert.Equal(1, Count("sound VO/Good"));
            Assert.Equal(1f, blend.jump.transform.localScale.y, 3);
        }

        [Fact]
        public void KettleHeldOverTheBowlPoursOnce()
        {
            var r = Load<SunshineLollyScene>("SunshineLollyScene");
            r.OnFallHotWater();
            var fall = r.fallHotWaterView;
            Run(1.1f);
            // A quick drag lands the kettle on the bowl's far side; it crosses the bowl going back.
            DragTo(fall.drag, new Vector3(0.4f, 0, 0), false, 2);
            Run(0.5f);
            // Each pour that starts sends the kettle back to its place with a tween of its own.
            Assert.Equal(1, DOTween.Kill(fall.kettle));
        }

        [Fact]
        public void IngredientHeldOverTheBowlPoursOnce()
        {
            var r = Load<SunshineLollyScene>("SunshineLollyScene");
            r.OnStartMixForSunshine();
            var mix = r.mixForSunshineView;
            Run(1.1f);
            // The ingredient is held over the bowl for 0.5 s before release, yet it must pour only
            // once: one shake sound and one Great line.
            DragTo(mix.drags[0], Target, false);
            Run(0.5f);
            Release();
            Run(5.5f);
            Assert.Equal(1, Count("sound Sounds/Shake"));
            Assert.Equal(1, Count("sound VO/Great"));
        }
    }
}
