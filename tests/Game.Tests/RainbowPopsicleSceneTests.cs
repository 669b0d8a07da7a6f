/*
 * Drives the rainbow popsicle scene with simulated clicks, drags, taps and timed waits, then
 * asserts on view state, shown sprite names, heard sounds and the number of open mini stores. The
 * static helpers chain into one another: Intro plays the intro, ToCut builds on it to reach the
 * cut view, and ToFreeze builds on ToCut to reach the first freeze, using Cut and Pour along the
 * way. Freeze and Eat each finish a step that is already on screen. Every helper expects the view
 * left by the one before it, and the Run waits between actions give animations time to end before
 * the next input. The long test plays the whole recipe, and the shorter tests each check a single
 * rule.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RainbowPopsicleSceneTests : GameTest
    {
        /// <summary>Where the decorated treat and the eat view sit, inside the painted grid.</summary>
        static readonly Vector3 Treat = new Vector3(0.5f, 2.5f, 0);

        /// <summary>Loads the scene and plays its intro; the mould view is then on screen.</summary>
        static RainbowPopsicleScene Intro()
        {
            var scene = Load<RainbowPopsicleScene>("RainbowPopsicleScene");
            // The mould view's Next button stays hidden through this wait and only appears after
            // btnPlay, as TheMouldNextButtonWaitsForTheIntroThenGrowsIn checks.
            Run(2.1f);
            Click(scene.showfood.btnPlay);
            Run(1.1f);
            return scene;
        }

        /// <summary>Mould 1, then the given fruit: the cut view is then on screen.</summary>
        static RainbowPopsicleScene ToCut(int fruit)
        {
            var scene = Intro();
            // Opens the ingredient menu, waits 0.6 s for it to appear, then closes it without a
            // wait before the first choice.
            Click(Child(scene, "btnMenu"));
            Run(0.6f);
            Click(Child(scene.menu.transform.GetChild(0), "btnClose"));
            // Mould 1 is chosen; mouldIndex starts at 0, and mould 2 is locked.
            Click(scene.chooseMouldView.moulds[1]);
            Next(scene.chooseMouldView.btnNext);
            // The 4.7 s wait covers the move to the fruit view, so its scroll can be tapped.
            Run(4.7f);
            Locked(Child(scene.chooseFruitView.scroll, "fruit6"));
            Click(Child(scene.chooseFruitView.scroll, "fruit" + fruit));
            Next(scene.chooseFruitView.btnNext);
            return scene;
        }

        /// <summary>Drags the knife from its rest onto the fruit's lines, one cut at a time.</summary>
        static void Cut(CutFruitForRainbowView cut, int cuts)
        {
            Run(1.1f);
            for (int i = 0; i < cuts; i++)
            {
                // Each drag runs from the knife's rest to the world origin, and the 3.2 s after it
                // lets that cut end before the next one starts.
                Drag(cut.knifePos.position, Vector3.zero);
                Run(3.2f);
            }
        }

        /// <summary>Taps a locked choice: a mini store opens instead.</summary>
        static void Locked(Component choice)
        {
            // Compares store counts before and after the tap rather than checking for any store,
            // so stores left open by earlier Locked calls cannot make the check pass.
            int stores = Stores();
            Click(choice);
            Assert.Equal(stores + 1, Stores());
        }

        /// <summary>
        /// Looks only at direct children of the view, and the truthiness test skips children with
        /// no Juice; First throws when no child has the index, which fails the test at once.
        /// </summary>
        static Juice JuiceOf(JuiceController view, int index) =>
            view.transform.Cast<Transform>().Select(t => t.GetComponent<Juice>()).First(j => j && j.Index == index);

        static void Pour(JuiceController view, int juice)
        {
            Run(1.1f);
            // Juice 2 is locked in every pour step; after the chosen juice is tapped, 6.5 s lets
            // the pour finish before Next.
            Locked(JuiceOf(view, 2));
            Click(JuiceOf(view, juice));
            Run(6.5f);
            Next(view.btnNext);
        }

        /// <summary>Banana cut, juice 1 and stick 1: the first freeze is then on screen.</summary>
        static RainbowPopsicleScene ToFreeze()
        {
            // Fruit 0 gets three cuts here, and the 5.5 s afterwards is the same wait the cut test
            // uses before it finds the step finished and Next shown.
            var scene = ToCut(0);
            Cut(scene.cutFruitView, 3);
            Run(5.5f);
            Next(scene.cutFruitView.btnNext);
            Pour(scene.juiceView, 1);
            Run(1.1f);
            Locked(Child(scene.chooseStickView.scroll, "stick2"));
            Click(Child(scene.chooseStickView.scroll, "stick1"));
            Run(1.1f);
            Next(scene.chooseStickView.btnNext);
            return scene;
        }

        /// <summary>Swipes the door shut, switches on, waits the given seconds and switches off.</summary>
        static void Freeze(IceBoxForRainbow ice, float seconds)
        {
            Run(0.2f);
            // Swipes from x = -3 to the origin to shut the door; the failed-freeze test shows that
            // the button does not start the bar before this swipe.
            Drag(new Vector3(-3, 0, 0), Vector3.zero);
            Run(1.1f);
            Click(ice.button);
            // 5.2 s keeps the freeze short of a failure: in
            // AFreezeLeftOnUntilTheBarIsFullFailsAndStartsOver, clicks 2 s and then 8.2 s apart
            // end in cracked ice.
            Run(seconds);
            Click(ice.button);
            Run(6.2f);
        }

        /// <summary>
        /// Reads overrideSprite, not sprite, because the recipe's images show their current picture
        /// through the override; this throws when no override is set.
        /// </summary>
        static string Shown(Image image) => image.overrideSprite.name;

        /// <summary>
        /// Counts the direct children of the scene's UI that carry a MiniStore; Unity's bool
        /// conversion of a component drops the children without one.
        /// </summary>
        static int Stores() => Host.Find<RainbowPopsicleScene>().UI.transform.Cast<Transform>().Count(t => t.GetComponent<MiniStore>());

        /// <summary>Bites across the treat until it is eaten.</summary>
        static void Eat(EatView eat)
        {
            // i % 3 and i / 3 % 3 each give -1, 0 or 1, so every nine bites cover the grid once,
            // e.g. i = 5 bites at (0.8, 2.5); up to three passes run, and the loop stops as soon
            // as the view reports the treat eaten.
            for (int i = 0; i < 27 && !eat.isFinished; i++)
                Bite(eat, Treat + new Vector3(0.3f * (i % 3 - 1), 0.3f * (i / 3 % 3 - 1), 0));
            Assert.True(eat.isFinished);
        }

        [Fact]
        public void TheWholeRecipePlaysFromTheIntroToEatingAndBackToTheChooser()
        {
            var scene = ToFreeze();
            // Shows that the choices made by ToFreeze, mould 1 and juice 1, reach the model index,
            // the mould sprite on the cut view and the juice in the stick view's cup.
            Assert.Equal(1, scene.modelIndex);
            Assert.Equal("mould/model1", scene.cutFruitView.sprMould.sprite.name);
            Assert.Equal("RainbowIce/1.0", Shown(scene.chooseStickView.juiceInCup));
            var ice = scene.iceBoxVew;
            Assert.Equal("mould/stick/1", Shown(ice.imgStick));
            Freeze(ice, 5.2f);
            // Once frozen, the first juice layer shows a different picture from the one in the
            // cup.
            Assert.Equal("RainbowIce/p1.0", Shown(ice.imgJuice[0]));
            Next(ice.btnNext);

            Run(1.1f);
            Locked(Child(scene.chooseFlowerView.scroll, "flower2"));
            Click(Child(scene.chooseFlowerView.scroll, "flower1"));
            Next(scene.chooseFlowerView.btnNext);
            var drop = scene.dropFlowerView;
            // Tapping flower1 drops an object named flower2(Clone), and the model later loads
            // flower2.png, so the test pins the step from the scroll child's name to the flower
            // used.
            Assert.Equal("flower2(Clone)", drop.flower.gameObject.name);
            Run(1.1f);
            // Three taps drop the flower's chunks; the flower test shows that these three taps
            // take flowerChunkLeft from 2 to -1.
            for (int i = 0; i < 3; i++)
            {
                Tap(drop.parent.position);
                Run(0.2f);
            }
            Run(1.1f);
            Next(drop.btnNext);

            Pour(scene.juiceTwoView, 0);
            // The second pour fills layer 1 with juice 0, and the model now carries the dropped
            // flower's picture.
            Assert.Equal("RainbowIce/0.0", Shown(ice.imgJuice[1]));
            Assert.Equal("flower/flower2.png", ice.model.GetComponent<DynamicAsset>().url);
            Freeze(ice, 5.2f);
            Next(ice.btnNext);

            var gummy = scene.chooseGummyView;
            Run(1.1f);
            Locked(Child(gummy.scroll, "gummy2"));
            Click(Child(gummy.scroll, "gummy1"));
            Run(1.1f);
            // Single fails unless exactly one candy with a gummy component sits under the parent
            // after the tap.
            var candy = gummy.parent.Cast<Transform>().Single(t => t.GetComponent<gummy>()).GetComponent<gummy>();
            // A drag that ends at (0, 3, 0), away from col, does not finish the step, and 0.6 s
            // later the candy is back at its dropPos; only the next drag, onto col, finishes it.
            Drag(gummy.parent.position, new Vector3(0, 3, 0), 30);
            Run(0.6f);
            Assert.False(gummy.isFinished);
            Assert.Equal(candy.dropPos, candy.transform.position);
            Drag(gummy.parent.position, gummy.col.transform.position, 30);
            Next(gummy.btnNext);

            Pour(scene.juiceThreeView, 1);
            // juiceIndex keeps one entry per layer in pour order: 1, 0 and then 1.
            Assert.Equal(new[] { 1, 0, 1 }, scene.juiceIndex);
            Assert.Equal("gummycandies/coating2", Shown(ice.gummyModel.gummies[0].GetComponent<Image>()));
            Freeze(ice, 5.2f);
            Next(ice.btnNext);

            var chocolate = scene.chocolateView;
            Run(1.6f);
            // Chocolate 2 is locked, and the bowl stays hidden until a chocolate is picked.
            Locked(chocolate.chocolateScroll.GetChild(2));
            Assert.False(chocolate.bowl.gameObject.activeSelf);
            Click(chocolate.chocolateScroll.GetChild(0));
            Run(2.1f);
            for (int i = 0; i < 4; i++)
            {
                Tap(chocolate.bowl.transform.position);
                Run(0.8f);
            }
            Run(1.1f);
            // The final false keeps the pointer down after the drag, so the spoon is held over the
            // pot for the 4.2 s wait until Release.
            Drag(chocolate.spoon.goSpoonCollider.transform.position, chocolate.spoon.goPotCollider.transform.position, 10, false);
            Run(4.2f);
            Release();
            Run(1.1f);
            Next(chocolate.btnNext);

            var dip = scene.dippingView;
            Assert.Equal("chocolate/dipping/1", Shown(dip.chocolateInBowl));
            Assert.Equal("mould/stick/1", Shown(dip.stick));
            Run(1.1f);
            // A drag that does not start at foodPos is not a dip: the drag sound is not heard
            // until the drag from foodPos, and the dip ends by pointing at col and releasing.
            Drag(Vector3.zero, new Vector3(0, -1, 0));
            Run(1.1f);
            Assert.False(Heard("Sounds/Drag corn"));
            Drag(dip.foodPos.position, dip.foodPos.position - new Vector3(0, 1, 0), 3, false);
            Assert.True(Heard("Sounds/Drag corn"));
            PointAt(dip.col.transform.position);
            Run(0.2f);
            Release();
            Run(1.1f);
            Next(dip.btnNext);

            Click(Child(scene, "btnMenu"));
            Assert.True(scene.menu.gameObject.activeSelf);
            // After dipping, every menu item shows its tick, the item's child 0.
            Assert.All(scene.menu.Items, item => Assert.True(item.GetChild(0).gameObject.activeSelf));
            Click(Child(scene.menu.transform.GetChild(0), "btnClose"));
            var decorate = scene.decorateView;
            // For each tab, opens it, waits for its bar, picks the bar's first button and taps the
            // treat, so all five kinds of decoration are placed.
            foreach (var (tab, bar) in new[] { ("btnSyrup", decorate.scrollSyrup), ("btnSpoon", decorate.scrollSpoon),
                ("btnFruit", decorate.scrollFruits), ("btnSprinkle", decorate.scrollSprinkles), ("btnCandy", decorate.scrollCandies) })
            {
                Click(Child(decorate.UIInfo, tab));
                Run(1.1f);
                Click(bar.GetComponent<CommonScrollBar>().scrollbuttons[0]);
                Tap(Treat);
            }
            Next(decorate.btnNext);

            var eat = scene.eatView;
            Assert.Equal("mould/stick/1", eat.Model[0].GetComponent<SpriteRenderer>().sprite.name);
            Eat(eat);
            Assert.True(Heard("Sounds/BITE"));
            // Eating again clears isFinished and hides Next until the treat is eaten a second
            // time.
            EatAgain(eat);
            Assert.False(eat.isFinished);
            Assert.False(eat.btnNext.gameObject.activeSelf);
            Eat(eat);
            Next(eat.btnNext);
            Run(0.5f);
            AssertBackInTheChooserFrom("RainbowPopsicleScene");
        }

        /// <summary>The other steps' locked choices are tapped on the way through the recipe.</summary>
        [Fact]
        public void ALockedMouldOpensTheMiniStoreInsteadOfBeingChosen()
        {
            var scene = Intro();
            Locked(scene.chooseMouldView.moulds[2]);
            // The locked tap leaves mouldIndex at its start value of 0 and keeps mould 2's OK
            // button hidden.
            Assert.Equal(0, scene.chooseMouldView.mouldIndex);
            Assert.False(scene.chooseMouldView.okBtns[2].gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheMouldNextButtonWaitsForTheIntroThenGrowsIn()
        {
            var scene = Load<RainbowPopsicleScene>("RainbowPopsicleScene");
            Run(2.1f);
            // Even after the 2.1 s intro, the button stays hidden until btnPlay is pressed.
            Assert.False(scene.chooseMouldView.btnNext.gameObject.activeSelf);
            Click(scene.showfood.btnPlay);
            Run(1.1f);
            Assert.True(scene.chooseMouldView.btnNext.gameObject.activeSelf);
            // 1.1 s after the click the button is shown but still growing, and 0.5 s later it has
            // reached full scale.
            Assert.True(scene.chooseMouldView.btnNext.transform.localScale.x < 1);
            Run(0.5f);
            Assert.Equal(Vector3.one, scene.chooseMouldView.btnNext.transform.localScale);
        }

        [Theory]
        [InlineData(1, 3)]
        [InlineData(2, 2)]
        public void EachFruitDropsIntoTheMouldOnlyAfterItsLastCut(int fruit, int cuts)
        {
            var scene = ToCut(fruit);
            var cut = scene.cutFruitView;
            // Makes all but the last cut and then waits 6 s, longer than the 5.5 s that a finished
            // fruit needs, so the drop waits on the last cut and not on time.
            Cut(cut, cuts - 1);
            Run(6f);
            Assert.False(cut.isFinished);
            Cut(cut, 1);
            Run(5.5f);
            Assert.True(cut.isFinished);
            Assert.True(scene.cutFruitView.btnNext.gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void AFreezeLeftOnUntilTheBarIsFullFailsAndStartsOver()
        {
            var scene = ToFreeze();
            var ice = scene.iceBoxVew;
            Run(0.2f);
            Click(ice.button);
            // Pressing the button before the door is swiped shut does not show the progress bar.
            Assert.False(ice.pb.gameObject.activeSelf);

            Drag(new Vector3(-3, 0, 0), Vector3.zero);
            Run(1.1f);
            Click(ice.button);
            Run(2f);
            Click(ice.button);
            Assert.True(ice.pb.gameObject.activeSelf);
            Run(8.2f);
            // After clicks 2 s and then 8.2 s apart, this click shows the ice and plays the
            // cracking sound.
            Click(ice.button);
            Assert.True(ice.ice.gameObject.activeSelf);
            Assert.True(Heard("Sounds/Ice craking"));
            Run(6.2f);
            // 6.2 s later the ice is gone, Next stays hidden and the bar is back at 0, so the
            // freeze has to be done again, which a normal 5.2 s freeze then finishes.
            Assert.False(ice.ice.gameObject.activeSelf);
            Assert.False(ice.btnNext.gameObject.activeSelf);
            Assert.Equal(0f, ice.pb.getProccess());

            Freeze(ice, 5.2f);
            Assert.True(ice.btnNext.gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheFlowerLeavesInOneMoveOnceItsLastChunkHasFallen()
        {
            var scene = ToFreeze();
            Freeze(scene.iceBoxVew, 5.2f);
            Next(scene.iceBoxVew.btnNext);
            Run(1.1f);
            Click(Child(scene.chooseFlowerView.scroll, "flower0"));
            Next(scene.chooseFlowerView.btnNext);
            var drop = scene.dropFlowerView;
            Run(1.1f);
            // A tap at (3, 3), off the flower, drops no chunk: flowerChunkLeft stays at 2.
            Tap(new Vector3(3, 3, 0));
            Assert.Equal(2, drop.flower.flowerChunkLeft);
            int praised = Count("sound VO/Great");
            for (int i = 0; i < 3; i++)
            {
                Tap(drop.parent.position);
                Run(0.2f);
            }
            // Three taps on the flower take flowerChunkLeft through 1 and 0 to -1, and the praise
            // line is heard exactly once.
            Assert.Equal(-1, drop.flower.flowerChunkLeft);
            Assert.Equal(praised + 1, Count("sound VO/Great"));
            Run(0.9f);
            // 0.9 s after the last chunk, the flower is at x = 10 to three decimals.
            Assert.Equal(10f, drop.flower.transform.position.x, 3);
            Assert.True(drop.isFinished);
        }
    }
}
