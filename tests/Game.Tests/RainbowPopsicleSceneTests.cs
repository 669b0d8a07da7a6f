using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class RainbowPopsicleSceneTests : GameTest
    {
        /// <summary>Loads the scene and plays its intro; the mould view is then on screen.</summary>
        static RainbowPopsicleScene Intro()
        {
            var scene = Load<RainbowPopsicleScene>("RainbowPopsicleScene");
            Run(2.1f);
            Click(scene.showfood.btnPlay);
            Run(1.1f);
            return scene;
        }

        /// <summary>Mould 1, then the given fruit: the cut view is then on screen.</summary>
        static RainbowPopsicleScene ToCut(int fruit)
        {
            var scene = Intro();
            scene.OnShowMenu();
            Run(0.6f);
            scene.menu.OnClose();
            scene.chooseMouldView.OnClick(1);
            Next(scene.chooseMouldView.btnNext);
            Run(4.7f);
            scene.chooseFruitView.OnFruitClick(fruit);
            Next(scene.chooseFruitView.btnNext);
            return scene;
        }

        /// <summary>Drags the knife from its rest onto the fruit's lines, one cut at a time.</summary>
        static void Cut(CutFruitForRainbowView cut, int cuts)
        {
            Run(1.1f);
            for (int i = 0; i < cuts; i++)
            {
                Drag(cut.knifePos.position, Vector3.zero);
                Run(3.2f);
            }
        }

        static Juice JuiceOf(JuiceController view, int index) =>
            view.transform.Cast<Transform>().Select(t => t.GetComponent<Juice>()).First(j => j && j.Index == index);

        static void Pour(JuiceController view, int juice)
        {
            Run(1.1f);
            JuiceOf(view, juice).OnClick();
            Run(6.5f);
            Next(view.btnNext);
        }

        /// <summary>Banana cut, juice 1 and stick 1: the first freeze is then on screen.</summary>
        static RainbowPopsicleScene ToFreeze()
        {
            var scene = ToCut(0);
            Cut(scene.cutFruitView, 3);
            Run(5.5f);
            Next(scene.cutFruitView.btnNext);
            Pour(scene.juiceView, 1);
            Run(1.1f);
            scene.chooseStickView.OnstickClick(1);
            Run(1.1f);
            Next(scene.chooseStickView.btnNext);
            return scene;
        }

        /// <summary>Swipes the door shut, switches on, waits the given seconds and switches off.</summary>
        static void Freeze(IceBoxForRainbow ice, float seconds)
        {
            Run(0.2f);
            Drag(new Vector3(-3, 0, 0), Vector3.zero);
            Run(1.1f);
            Click(ice.button);
            Run(seconds);
            Click(ice.button);
            Run(6.2f);
        }

        static string Shown(Image image) => image.overrideSprite.name;

        static int Stores(RainbowPopsicleScene scene) => scene.UI.transform.Cast<Transform>().Count(t => t.GetComponent<MiniStore>());

        [Fact]
        public void TheWholeRecipePlaysFromTheIntroToEatingAndBackToTheChooser()
        {
            var scene = ToFreeze();
            Assert.Equal(1, scene.modelIndex);
            Assert.Equal("mould/model1", scene.cutFruitView.sprMould.sprite.name);
            Assert.Equal("RainbowIce/1.0", Shown(scene.chooseStickView.juiceInCup));
            var ice = scene.iceBoxVew;
            Assert.Equal("mould/stick/1", Shown(ice.imgStick));
            Freeze(ice, 5.2f);
            Assert.Equal("RainbowIce/p1.0", Shown(ice.imgJuice[0]));
            Next(ice.btnNext);

            Run(1.1f);
            scene.chooseFlowerView.Onclick(2);
            Next(scene.chooseFlowerView.btnNext);
            var drop = scene.dropFlowerView;
            Assert.Equal("flower2(Clone)", drop.flower.gameObject.name);
            Run(1.1f);
            for (int i = 0; i < 3; i++)
            {
                Tap(drop.parent.position);
                Run(0.2f);
            }
            Run(1.1f);
            Next(drop.btnNext);

            Pour(scene.juiceTwoView, 0);
            Assert.Equal("RainbowIce/0.0", Shown(ice.imgJuice[1]));
            Assert.Equal("flower/flower2.png", ice.model.GetComponent<DynamicAsset>().url);
            Freeze(ice, 5.2f);
            Next(ice.btnNext);

            var gummy = scene.chooseGummyView;
            Run(1.1f);
            gummy.OnClick(2);
            Run(1.1f);
            var candy = gummy.parent.Cast<Transform>().Single(t => t.GetComponent<gummy>()).GetComponent<gummy>();
            Drag(gummy.parent.position, new Vector3(0, 3, 0), 30);
            Run(0.6f);
            Assert.False(gummy.isFinished);
            Assert.Equal(candy.dropPos, candy.transform.position);
            Drag(gummy.parent.position, gummy.col.transform.position, 30);
            Next(gummy.btnNext);

            Pour(scene.juiceThreeView, 1);
            Assert.Equal(new[] { 1, 0, 1 }, scene.juiceIndex);
            Assert.Equal("gummycandies/coating2", Shown(ice.gummyModel.gummies[0].GetComponent<Image>()));
            Freeze(ice, 5.2f);
            Next(ice.btnNext);

            var chocolate = scene.chocolateView;
            Run(1.6f);
            chocolate.chocolateScroll.GetChild(0).GetComponent<ChocolateButton>().OnClick();
            Run(2.1f);
            for (int i = 0; i < 4; i++)
            {
                Tap(chocolate.bowl.transform.position);
                Run(0.8f);
            }
            Run(1.1f);
            Drag(chocolate.spoon.goSpoonCollider.transform.position, chocolate.spoon.goPotCollider.transform.position, 10, false);
            Run(4.2f);
            Release();
            Run(1.1f);
            Next(chocolate.btnNext);

            var dip = scene.dippingView;
            Assert.Equal("chocolate/dipping/0", Shown(dip.chocolateInBowl));
            Assert.Equal("mould/stick/1", Shown(dip.stick));
            Run(1.1f);
            Drag(Vector3.zero, new Vector3(0, -1, 0));
            Run(1.1f);
            Drag(dip.foodPos.position, dip.col.transform.position, 30);
            Run(1.1f);
            Next(dip.btnNext);

            scene.OnShowMenu();
            Assert.True(scene.menu.gameObject.activeSelf);
            Assert.All(scene.menu.Items, item => Assert.True(item.GetChild(0).gameObject.activeSelf));
            var decorate = scene.decorateView;
            decorate.OnShowCandyScroll();
            Run(1.1f);
            decorate.OnDecorateChoose(0, CommonScrollBar.DecorateType.candies);
            Tap(Vector3.zero);
            Next(decorate.btnNext);

            Assert.Equal("mould/stick/1", scene.eatView.Model[0].GetComponent<SpriteRenderer>().sprite.name);
            for (int i = 0; i < 2; i++)
            {
                Tap(Vector3.zero);
                Run(0.2f);
            }
            Assert.True(Heard("Sounds/BITE"));
            Next(scene.eatView.btnNext);
            Run(0.5f);
            AssertBackInTheChooserFrom("RainbowPopsicleScene");
        }

        [Fact]
        public void LockedChoicesOpenTheMiniStoreInsteadOfBeingChosen()
        {
            var scene = Intro();
            scene.chooseMouldView.OnClick(2);
            scene.chooseFruitView.OnFruitClick(6);
            scene.chooseStickView.OnstickClick(2);
            scene.chooseFlowerView.Onclick(3);
            scene.chooseGummyView.OnClick(3);
            JuiceOf(scene.juiceView, 2).OnClick();
            scene.chocolateView.chocolateScroll.GetChild(1).GetComponent<ChocolateButton>().OnClick();
            Host.Step(Frame);
            Assert.Equal(7, Stores(scene));
            Assert.Equal(0, scene.chooseMouldView.mouldIndex);
            Assert.False(scene.chooseMouldView.okBtns[2].gameObject.activeSelf);
            Assert.False(scene.chooseFruitView.isFinished);
            Assert.Equal(0, scene.chooseStickView.stickIndex);
            Assert.Equal(0, scene.chooseFlowerView.flowerIndex);
            Assert.Equal(0, scene.chooseGummyView._gummyIndex);
            Assert.False(Heard("Sounds/loading_1"));
            Assert.False(scene.chocolateView.bowl.gameObject.activeSelf);
            Assert.False(UnlockManager.instance.GetUnlockItem("fruit6"));
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void TheMouldNextButtonWaitsForTheIntroThenGrowsIn()
        {
            var scene = Load<RainbowPopsicleScene>("RainbowPopsicleScene");
            Run(2.1f);
            Assert.False(scene.chooseMouldView.btnNext.gameObject.activeSelf);
            Click(scene.showfood.btnPlay);
            Run(1.1f);
            Assert.True(scene.chooseMouldView.btnNext.gameObject.activeSelf);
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
            Assert.False(ice.pb.gameObject.activeSelf);

            Drag(new Vector3(-3, 0, 0), Vector3.zero);
            Run(1.1f);
            Click(ice.button);
            Run(2f);
            Click(ice.button);
            Assert.True(ice.pb.gameObject.activeSelf);
            Run(8.2f);
            Click(ice.button);
            Assert.True(ice.ice.gameObject.activeSelf);
            Assert.True(Heard("Sounds/Ice craking"));
            Run(6.2f);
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
            scene.chooseFlowerView.Onclick(1);
            Next(scene.chooseFlowerView.btnNext);
            var drop = scene.dropFlowerView;
            Run(1.1f);
            Tap(new Vector3(3, 3, 0));
            Assert.Equal(2, drop.flower.flowerChunkLeft);
            int praised = Count("sound VO/Great");
            for (int i = 0; i < 3; i++)
            {
                Tap(drop.parent.position);
                Run(0.2f);
            }
            Assert.Equal(-1, drop.flower.flowerChunkLeft);
            Assert.Equal(praised + 1, Count("sound VO/Great"));
            Run(0.9f);
            Assert.Equal(10f, drop.flower.transform.position.x, 3);
            Assert.True(drop.isFinished);
        }
    }
}
