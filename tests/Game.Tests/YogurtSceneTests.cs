/*
 * Plays the yogurt scene in xUnit facts using clicks, drags and timed waits. Open gets past the
 * intro and the free first cup. ToFreezer chains Pour, Cut, Blend, the three maker parts and the
 * fall into the freezer, and Make then freezes the flavour. The facts use these helpers to check a
 * whole recipe, how made flavours are saved to localInfo.txt and read back, re-cutting a
 * three-line fruit, the sugar stream's drop, the order of maker parts with seeded praise, and
 * locked items opening the mini store. Most facts end by asserting that Host.Errors is empty.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class YogurtSceneTests : GameTest
    {
        [Fact]
        public void WholeRecipeMakesANewFlavourDecoratesEatsAndGoesBack()
        {
            var scene = Open();
            var ice = scene.chooseIceCreamView;
            var v = ice.yogurtView;
            Make(scene, 2);
            // Making flavour 2 marks it in localinfo.isMade.
            Assert.True(scene.localinfo.isMade[2]);
            Assert.Equal(3, v.bowl_down.childCount);
            Click(Child(scene, "btnMenu"));
            Run(0.6f);
            // The menu's first panel must have reached full scale after 0.6 s.
            Assert.Equal(Vector3.one, scene.menu.transform.GetChild(0).localScale);
            Click(Child(scene.menu.transform.GetChild(0), "btnClose"));
            Run(0.6f);
            Assert.False(scene.menu.gameObject.activeSelf);
            // Each click on a made flavour fills the next free slot in choseIceCream, so two
            // clicks give [2, 2, -1, -1, -1].
            Click(ice.imgButton[2]);
            Run(3.1f);
            Click(ice.imgButton[2]);
            Run(3.1f);
            Assert.Equal(new[] { 2, 2, -1, -1, -1 }, ice.choseIceCream);
            Click(ice.btnNext);

            var dec = scene.decorateView;
            Run(0.6f);
            Assert.Equal("IceCream/cup_cream2.png", dec.iceCream[1].GetComponent<DynamicAsset>().url);
            Assert.False(dec.iceCream[2].gameObject.activeSelf);
            // The decorations come back after the spoon-only shot, which the UI stays out of.
            var back = dec.decorateParent.gameObject.AddComponent<UIOnAtEnable>();
            // Each tab in turn opens its bar, whose second item goes on a cream.
            var bars = new[] { dec.scrollSprinkles, dec.scrollCandies, dec.scrollFruits, dec.scrollSyrup, dec.scrollSpoon };
            // Tab i is child i of UIInfo and bars[i] is its bar. The taps alternate between
            // collider 0 and collider 1 through i % 2, so items go on both creams.
            for (int i = 0; i < bars.Length; i++)
            {
                Click(dec.UIInfo.GetChild(i));
                Run(1.1f);
                Click(bars[i].GetComponent<CommonScrollBar>().scrollbuttons[1]);
                Tap(At(dec.collider[i % 2]));
                Run(0.6f);
            }
            Click(dec.btnNext);
            // back.on is false, which shows the UI root was off when decorateParent was last
            // enabled.
            Assert.False(back.on);

            var eat = scene.eatView;
            Run(1.1f);
            // The eat view models show the first cup and the spoon chosen from the spoon bar.
            Assert.Equal("Cup/cup0_1", eat.Model[0].GetComponent<SpriteRenderer>().sprite.name);
            Assert.Equal("dec_game/spoon/spoon1.png", eat.Model[2].GetComponent<DynamicAsset>().url);
            Eat(eat);
            Assert.True(Heard("Sounds/BITE"));
            EatAgain(eat);
            // After EatAgain, neither the finished flag nor the next button may be set.
            Assert.False(eat.isFinished || eat.btnNext.gameObject.activeSelf);
            Eat(eat);
            Run(0.6f);
            Click(eat.btnNext);
            AssertBackInTheChooserFrom("YogurtScene");
        }

        [Fact]
        public void AFlavourIsSavedOnceFrozenAndStaysMadeWhenTheSceneLoadsAgain()
        {
            var scene = Open();
            // ToFreezer for flavour 4 leaves one child under bowl_down before freezing.
            var fr = ToFreezer(scene, 4);
            Assert.Equal(1, scene.chooseIceCreamView.yogurtView.bowl_down.childCount);
            // The same button starts and stops the freezer after 13.2 s; its sound is recorded
            // once, as music.
            Click(fr.imgButton);
            Run(13.2f);
            Click(fr.imgButton);
            Run(1f);
            Assert.Equal(1, Count("music Sounds/Freezer running"));
            Click(fr.btnNext);
            Run(9f);
            // Checks the saved JSON only up to the first five isMade entries: only index 4 is
            // true.
            Assert.Contains("\"isMade\":[false,false,false,false,true", File.ReadAllText(Path.Combine(Application.persistentDataPath, "localInfo.txt")));

            // Opening a fresh scene reads the file back, so flavour 4 goes straight into the first
            // slot without showing the yogurt view.
            scene = Open();
            Assert.True(scene.localinfo.isMade[4]);
            Click(scene.chooseIceCreamView.imgButton[4]);
            Run(3.1f);
            Assert.Equal(4, scene.chooseIceCreamView.choseIceCream[0]);
            Assert.False(scene.chooseIceCreamView.yogurtView.gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ASecondThreeLineFlavourIsCutAfresh()
        {
            var scene = Open();
            var v = scene.chooseIceCreamView.yogurtView;
            Make(scene, 1);
            // Flavour 8, chosen after flavour 1 is made, must cut its three lines again: after
            // pouring, threeFruit and the view are unfinished until Cut runs.
            Click(scene.chooseIceCreamView.imgButton[8]);
            Run(1.2f);
            Pour(v);
            Assert.False(v.threeFruit.isFinished);
            Assert.False(v.isFinished);
            Cut(v, v.threeFruit.lineCol);
            Assert.True(v.btnNext.gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void EachPourTicksItsIngredientAndTheSugarStreamDropsFromItsOwnHeight()
        {
            var scene = Open();
            var v = scene.chooseIceCreamView.yogurtView;
            Click(scene.chooseIceCreamView.imgButton[0]);
            Run(1.2f);
            // Raises the main liquid and puts the sugar stream at the origin, so its drop can be
            // measured from 0.
            v.liquid.position = new Vector3(0, 3);
            v.liquidForSugar.position = Vector3.zero;
            float low = 0;
            foreach (var drag in new[] { v.dragForSpoon, v.dragForCream, v.dragForSugar })
            {
                Drag(At(drag), At(v.col));
                // For 186 frames per pour, low keeps the lowest y the sugar stream reaches; the
                // update sits in the loop's increment so it runs after each step.
                for (int i = 0; i < 186; i++, low = Mathf.Min(low, v.liquidForSugar.position.y)) Host.Step(Frame);
            }
            // The stream must dip to between -2.01 and -1.8 and end back at the origin.
            Assert.InRange(low, -2.01f, -1.8f);
            Assert.Equal(Vector3.zero, v.liquidForSugar.position);
            Assert.True(v.btnNext.gameObject.activeSelf);
            Click(v.goBtnMenu.transform);
            // Once everything is poured, the menu shows the first three items' ticks but not the
            // fourth.
            Assert.Equal(new[] { true, true, true, false }, scene.menu.Items.Select(item => item.GetChild(0).gameObject.activeSelf));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void MakerPartsGoOnOnlyInOrderAndEveryLandingIsPraised()
        {
            var scene = Open();
            var v = scene.chooseIceCreamView.yogurtView;
            var mk = v.blenderview.maker;
            Click(scene.chooseIceCreamView.imgButton[0]);
            Run(1.2f);
            Pour(v);
            Cut(v, Lines(v, 0));
            Click(v.btnNext);
            Blend(v.blenderview);
            Run(0.2f);
            // Part 2 dropped first, out of order, plays a hit sound and stays enabled, so it can
            // still be placed later.
            Drag(At(mk.maker2), At(mk.col));
            Run(2.6f);
            Assert.True(Heard("Sounds/Hit"));
            Assert.True(mk.maker2.enabled);

            int wow = Count("sound VO/Wow! You are so talented");
            // Seeding before the landing fixes which praise line plays; with 7 the Wow line count
            // rises by one.
            Seed(7);
            Drag(At(mk.maker1), At(mk.col));
            Run(2.6f);
            Assert.Equal(wow + 1, Count("sound VO/Wow! You are so talented"));
            // Part 2 is only moved half a unit aside, not dropped on col.
            Drag(At(mk.maker2), At(mk.maker2) + new Vector3(0.5f, 0));
            Run(2.6f);
            int wellDone = Count("sound VO/Well done");
            // With seed 0, landing part 3 adds one Well done line, and the maker's next button
            // appears.
            Seed(0);
            Drag(At(mk.maker3), At(mk.col));
            Run(2.6f);
            Assert.Equal(wellDone + 1, Count("sound VO/Well done"));
            Assert.True(mk.btnNext.gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void LockedCupsDispensersAndTheBlenderOpenTheMiniStoreInsteadOfBeingChosen()
        {
            var scene = Load<YogurtScene>("YogurtScene");
            Run(2.1f);
            Click(scene.showFood.btnPlay);
            Run(1.1f);
            var cups = scene.chooseCupView;
            // The cup at index 1 is locked, so clicking it opens the store instead of finishing
            // the step.
            Click(cups.Scroll.GetChild(1));
            Run(1f);
            var store = scene.UI.GetComponentInChildren<MiniStore>();
            Assert.False(cups.isFinished);
            Assert.False(cups.btnNext.gameObject.activeSelf);
            // The decorate button asks to buy all_content and the video button finds no reward ad.
            // Both are recorded in Host.Events; neither unlocks the cup, and closing leaves the UI
            // root empty.
            Click(store.goButton[(int)MiniStore.StoreType.decorate].transform);
            Click(Child(store.bg, "btnVideo"));
            Click(Child(store.bg, "btnClose"));
            Run(1f);
            Assert.Contains("purchase all_content: not paid", Host.Events);
            Assert.Contains("reward ad: none ready", Host.Events);
            Assert.Equal(0, scene.UI.transform.childCount);
            Assert.False(UnlockManager.instance.GetUnlockItem(cups.locker[1].id));
            Click(cups.Scroll.GetChild(0));
            Run(0.6f);
            Click(cups.btnNext);
            Run(1.1f);

            var ice = scene.chooseIceCreamView;
            // Flavour 3 opens one store under the UI, with no new-flavour voice line, and the
            // chooser stays on.
            Click(ice.imgButton[3]);
            Run(1.2f);
            Assert.Equal(1, scene.UI.transform.childCount);
            Assert.False(Heard("VO/Time to make a new flavor"));
            Assert.True(ice.gameObject.activeSelf);

            var v = ice.yogurtView;
            Click(ice.imgButton[0]);
            Run(1.2f);
            Pour(v);
            Cut(v, Lines(v, 0));
            Click(v.btnNext);
            Run(1.1f);
            var bl = v.blenderview;
            // Unlike the spade that Blend uses, the blender is locked: holding it adds a second
            // store and leaves the progress bar hidden.
            Drag(At(bl.blender), At(bl.col), 10, false);
            Run(1f);
            Release();
            Assert.Equal(2, scene.UI.transform.childCount);
            Assert.False(bl.pb.gameObject.activeSelf);
            Assert.False(UnlockManager.instance.GetToolUnlockItem("yogurt_blender"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void ALockedDispenserIsChosenOnceAllLevelsArePurchased()
        {
            var scene = Open();
            var ice = scene.chooseIceCreamView;
            Click(ice.imgButton[7]);
            Run(1f);
            var store = scene.UI.GetComponentInChildren<MiniStore>();
            // Dispenser 7's store asks to buy all_level, and the dispenser stays locked until that
            // purchase succeeds.
            Click(store.goButton[(int)MiniStore.StoreType.food].transform);
            Assert.Contains("purchase all_level: not paid", Host.Events);
            Assert.False(UnlockManager.instance.GetToolUnlockItem(ice.locker[7].id));

            // A successful all_level purchase closes the store, and dispenser 7 then starts a new
            // flavour.
            PluginManager.Instance.OnPurchaseSuccessEvent(UnlockManager.all_level);
            Run(1f);
            Assert.Null(scene.UI.GetComponentInChildren<MiniStore>());
            Click(ice.imgButton[7]);
            Run(1.2f);
            Assert.True(Heard("VO/Time to make a new flavor"));
            Assert.True(ice.yogurtView.gameObject.activeSelf);
            Assert.Empty(Host.Errors);
        }

        /// <summary>Loads the scene, plays the intro and takes the free first cup on to the flavours.</summary>
        static YogurtScene Open()
        {
            var scene = Load<YogurtScene>("YogurtScene");
            Run(2.1f);
            Click(scene.showFood.btnPlay);
            Run(1.1f);
            Click(scene.chooseCupView.Scroll.GetChild(0));
            Run(0.6f);
            Click(scene.chooseCupView.btnNext);
            Run(1.1f);
            return scene;
        }

        /// <summary>
        /// World position of a component, used for every drag and tap.
        /// </summary>
        static Vector3 At(Component c) => c.transform.position;

        /// <summary>Notes whether the scene's UI root was on when its object last came on.</summary>
        class UIOnAtEnable : MonoBehaviour
        {
            public bool on;
            /// <summary>
            /// OnEnable runs each time the object is enabled, so on holds the value from the latest
            /// enabling.
            /// </summary>
            void OnEnable() => on = Host.Find<YogurtScene>().UI.activeSelf;
        }

        /// <summary>Bites all over the treat, at most twice round, until the meal is eaten.</summary>
        static void Eat(EatView eat)
        {
            // x is -0.3 + 0.4 * (i % 5) and y is 0.7 + 0.4 * (i / 5 % 10). For example, i = 7
            // bites at (0.5, 1.1). The 50-point grid repeats once within the 100-bite cap.
            for (int i = 0; i < 100 && !eat.isFinished; i++) Bite(eat, new Vector3(-0.3f + 0.4f * (i % 5), 0.7f + 0.4f * (i / 5 % 10)));
            Assert.True(eat.isFinished);
        }

        /// <summary>Seeds the random numbers so that the next draw of eight is the wanted one.</summary>
        static void Seed(int wanted)
        {
            int seed = 0;
            // Tries seeds 0, 1, 2 and so on until a fresh state's Random.Range(0, 8) returns
            // wanted, then sets that seed again so the next draw repeats it. Range excludes 8, so
            // wanted must be from 0 to 7, or the loop never ends.
            for (Random.InitState(seed); Random.Range(0, 8) != wanted; Random.InitState(++seed)) { }
            Random.InitState(seed);
        }

        /// <summary>Makes a flavour not made yet, through every step, until it is poured and saved.</summary>
        static void Make(YogurtScene scene, int flavour)
        {
            var fr = ToFreezer(scene, flavour);
            Click(fr.imgButton);
            Run(13.2f);
            Click(fr.btnNext);
            // The 9 s after next is long enough for the flavour to be saved, as the save fact
            // checks.
            Run(9f);
        }

        /// <summary>Starts a flavour not made yet and takes it through every step up to the freezer.</summary>
        static FrozenView ToFreezer(YogurtScene scene, int flavour)
        {
            var v = scene.chooseIceCreamView.yogurtView;
            Click(scene.chooseIceCreamView.imgButton[flavour]);
            Run(1.2f);
            Pour(v);
            Cut(v, Lines(v, flavour));
            Click(v.btnNext);
            Blend(v.blenderview);
            var mk = v.blenderview.maker;
            Run(0.2f);
            // Maker parts go on in the order 1, 2, 3, each onto col.
            foreach (var part in new[] { mk.maker1, mk.maker2, mk.maker3 })
            {
                Drag(At(part), At(mk.col));
                Run(2.6f);
            }
            Click(mk.btnNext);
            var fl = mk.fallView;
            Run(1.1f);
            // Dragging the bowl onto col pours the mix before the freezer.
            Drag(At(fl.bowl), At(fl.col));
            Run(4.2f);
            Click(fl.btnNext);
            return fl.frozenView;
        }

        /// <summary>Pours the yogurt, the cream and the sugar into the bowl, then starts cutting.</summary>
        static void Pour(YogurtView v)
        {
            foreach (var drag in new[] { v.dragForSpoon, v.dragForCream, v.dragForSugar })
            {
                Drag(At(drag), At(v.col));
                // Each pour gets 6.2 s before the next drag.
                Run(6.2f);
            }
            Click(v.btnNext);
            Run(3.1f);
        }

        static Component[] Lines(YogurtView v, int flavour)
        {
            // The flavour's fruit type picks the lines. One-fruit flavours take each fruit's
            // single lineCol, two-fruit flavours use twoFruit's lines, and any other type uses
            // threeFruit's lines.
            var type = CommonDef.GetInstance().getFruitTypeByindex(flavour);
            if (type == CommonDef.FruitTypeForYogurt.One) return v.oneFruit.Select(f => (Component)f.lineCol).ToArray();
            return type == CommonDef.FruitTypeForYogurt.Two ? v.twoFruit.lineCol : v.threeFruit.lineCol;
        }

        /// <summary>Cuts the lines in turn with the knife, then lets the pieces fall into the bowl.</summary>
        static void Cut(YogurtView v, Component[] lines)
        {
            foreach (var line in lines)
            {
                // The knife is dragged from its current position onto each line.
                Drag(At(v.dragForKnife), At(line));
                Run(3.2f);
            }
            Run(4.6f);
        }

        /// <summary>Stirs with the spade, which is free, until the bar is full, then goes on.</summary>
        static void Blend(BlenderForYogurtView bl)
        {
            Run(1.1f);
            // The spade is held on col for 8.2 s to fill the bar, and next is clicked right after
            // release.
            Drag(At(bl.spade), At(bl.col), 10, false);
            Run(8.2f);
            Release();
            Click(bl.btnNext);
        }
    }
}
