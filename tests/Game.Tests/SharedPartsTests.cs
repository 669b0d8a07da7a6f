/*
 * Plays the parts that recipes share on a freshly loaded lolly scene, entering each step by
 * calling the scene's start methods rather than playing the steps before it. PickChocolate opens
 * the chocolate step and gets the spoon ready, Decorate builds on it by melting the chocolate and
 * opening the decoration, and Eat draws and opens the eat view over whatever decoration is in
 * place, so these helpers run in that order. The assertions read painter canvas alpha, progress
 * values, components found under objects, sprite names and heard sounds. Two tests load other
 * scenes, one for the UI drag and one for the eat models.
 */
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    /// <summary>The parts every recipe shares, played in the Fruity ice lolly pen scene: the
    /// chocolate, the decoration, eating, the ingredient menu and the picture loader.</summary>
    public class SharedPartsTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new test class for each test, so each test gets its own scene load here.
        /// </summary>
        readonly FruityIceLollyPenScene _root;

        public SharedPartsTests()
        {
            _root = Load<FruityIceLollyPenScene>("FruityIceLollyPenScene");
        }

        /// <summary>
        /// True while any pixel of the painter's canvas has alpha above zero; the tests use false
        /// to mean a bite erased the whole visible layer.
        /// </summary>
        static bool Opaque(RenderTexturePainter painter) => painter.canvas.GetPixels().Any(c => c.a > 0);

        /// <summary>The T components on the objects below t.</summary>
        static T[] Under<T>(Transform t) where T : Component =>
            t.Cast<Transform>().SelectMany(c => Under<T>(c).Prepend(c.GetComponent<T>())).Where(c => c != null).ToArray();

        /// <summary>Picks the first chocolate and taps the bowl four times: the spoon comes.</summary>
        ChocolateView PickChocolate()
        {
            _root.startChocolate();
            var chocolate = _root.chocolateView;
            Run(1.1f);
            Click(chocolate.scroll.GetChild(0));
            // Waits on canTouch rather than a fixed time, so the bowl taps start only once the
            // bowl accepts them.
            Until(() => chocolate.bowl.canTouch);
            for (int i = 0; i < 4; i++)
            {
                // The spoon is checked to be hidden before each of the four taps, so it can only
                // appear after the fourth.
                Assert.False(chocolate.spoon.gameObject.activeSelf);
                Tap(chocolate.bowl.transform.position);
                Run(0.8f);
            }
            Until(() => chocolate.spoon.drag.enabled);
            return chocolate;
        }

        /// <summary>Melts the chocolate, then opens the decoration with the first item of a bar.</summary>
        DecorateView Decorate(CommonScrollBar.DecorateType type)
        {
            var spoon = PickChocolate().spoon.drag.transform.position;
            // A short drag that keeps the pointer down keeps the spoon stirring; Next is pressed
            // while it is still held, and only then is the pointer released.
            Drag(spoon, spoon + new Vector3(0.1f, 0, 0), 3, false);
            Next(_root.btnNextOnChocolate);
            Release();
            _root.startDecorate();
            var decorate = _root.decorateView;
            Run(1.1f);
            // Any type other than sprinkles goes to the candy tab and bar.
            bool sprinkles = type == CommonScrollBar.DecorateType.sprinkles;
            Click(Child(_root.decorateUI, sprinkles ? "btnSprinkle" : "btnCandy"));
            Run(1.1f);
            Click((sprinkles ? decorate.scrollSprinkles : decorate.scrollCandies).GetChild(0));
            return decorate;
        }

        EatView Eat()
        {
            // startDraw runs before StartEat, and the 1.1 s wait lets the eat view open.
            _root.startDraw();
            _root.StartEat();
            Run(1.1f);
            return _root.eatView;
        }

        [Fact]
        public void ChocolateMeltsOnlyWhileTheSpoonStirsInThePot()
        {
            var chocolate = PickChocolate();
            var spoon = chocolate.spoon.drag.transform;
            var start = spoon.position;
            // A drag 3 units right takes the spoon off the pot: progress stays at 0.
            Drag(start, start + new Vector3(3, 0, 0), 5, false);
            Run(1f);
            Assert.Equal(0f, chocolate.spoon.pb.getProccess());
            Drag(spoon.position, start, 5, false);
            Run(1f);
            Release();
            // The drag back over the pot stirs to between 0.3 and 0.5. After release, the spoon
            // returns to its start within 0.5 s and progress holds, so melting advances only while
            // the spoon stirs.
            float stirred = chocolate.spoon.pb.getProccess();
            Assert.InRange(stirred, 0.3f, 0.5f);
            Run(0.5f);
            Assert.Equal(start, spoon.position);
            Assert.Equal(stirred, chocolate.spoon.pb.getProccess());
            Drag(start, start + new Vector3(0.1f, 0, 0), 3, false);
            Until(() => chocolate.isFinished);
            Assert.True(Heard("Sounds/Ding"));
            // Once melted, the bowl shows frame 7 of the first chocolate's mix pictures.
            Assert.Equal("chocolate/mix/chocolate1_7.png", chocolate.bowl.chocolates.GetComponent<SpriteRenderer>().sprite.name);
        }

        [Fact]
        public void SprinklesStickOnTheTreatAndBitingThemRevealsThePlainLayerToEat()
        {
            var decorate = Decorate(CommonScrollBar.DecorateType.sprinkles);
            // One tap places three sprinkles, each with every rigidbody constraint frozen and
            // resting between y 2.5 and 2.7 on the treat.
            Tap(new Vector3(0.5f, 2.8f, 0));
            Run(1f);
            var sprinkles = Under<DecorateItem>(decorate.decorateParent);
            Assert.Equal(3, sprinkles.Length);
            Assert.All(sprinkles, s => Assert.Equal(RigidbodyConstraints2D.FreezeAll, s.rigidBody.constraints));
            Assert.All(sprinkles, s => Assert.InRange(s.transform.position.y, 2.5f, 2.7f));

            var eat = Eat();
            // A tap at (5, 4), off the treat, bites nothing; one bite on the sprinkles then clears
            // every visible pixel of the decorated painter and starts at least two particle
            // systems.
            Tap(new Vector3(5, 4, 0));
            Assert.True(Opaque(eat.painter));
            Tap(new Vector3(0.5f, 2.6f, 0));
            Assert.False(Opaque(eat.painter));
            Assert.True(Heard("Sounds/BITE"));
            Assert.True(Under<ParticleSystem>(eat.transform).Length >= 2);

            // x takes -0.25, 0.25, 0.75 and 1.25 and y takes six values from 1.25 to 3.75, so at
            // most 24 bites; progress stays below 0.7 before each bite and is at least 0.7 once
            // finished, which marks 0.7 as the finishing point.
            for (float x = -0.25f; x < 1.5f && !eat.isFinished; x += 0.5f)
                for (float y = 1.25f; y < 4f && !eat.isFinished; y += 0.5f)
                {
                    Assert.True(eat.checkerWithOutDecorate.Progress < 0.7f);
                    Tap(new Vector3(x, y, 0));
                }
            Assert.True(eat.isFinished);
            Assert.True(eat.checkerWithOutDecorate.Progress >= 0.7f);
            Assert.False(Opaque(eat.painterWithOutDecorate));

            // Eating again makes both painters opaque, sets the plain layer's progress to 0, and
            // lets the first bite clear the decorated layer again.
            Next(_root.btnEatAgain);
            Assert.False(eat.isFinished);
            Assert.True(Opaque(eat.painter) && Opaque(eat.painterWithOutDecorate));
            Assert.Equal(0f, eat.checkerWithOutDecorate.Progress);
            Tap(new Vector3(0.5f, 2.6f, 0));
            Assert.False(Opaque(eat.painter));
        }

        [Fact]
        public void CandyIsPlacedOnlyWhereTheTreatIsTappedAndItsBiteCounts()
        {
            var decorate = Decorate(CommonScrollBar.DecorateType.candies);
            // A tap off the treat places nothing and leaves the step unfinished.
            Tap(new Vector3(4, 3, 0));
            Assert.Empty(Under<DecorateItem>(decorate.decorateParent));
            Assert.False(decorate.isFinished);
            Tap(new Vector3(0.7f, 2.8f, 0));
            Run(0.5f);
            var candy = Under<DecorateItem>(decorate.decorateParent).Single();
            // The candy sits exactly at the tapped point at scale 0.7, and this one candy finishes
            // the step.
            Assert.Equal(new Vector3(0.7f, 2.8f, 0), candy.transform.position);
            Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), candy.transform.localScale);
            Assert.True(decorate.isFinished);

            var eat = Eat();
            Tap(new Vector3(0.7f, 2.8f, 0));
            // A bite on the candy's spot clears the decorated painter.
            Assert.False(Opaque(eat.painter));
        }

        [Fact]
        public void ACandyOnTheLowerHalfOfTheTreatStillLetsItBeEatenToTheEnd()
        {
            Decorate(CommonScrollBar.DecorateType.candies);
            // The candy goes at y 2.1, below the bite grid's centre at 2.5, and the treat can
            // still be eaten to the end.
            Tap(new Vector3(0.5f, 2.1f, 0));
            var eat = Eat();
            FruityIceLollyPenSceneTests.Eat(eat);
            Assert.True(eat.isFinished);
        }

        [Fact]
        public void AUIDragFollowsThePointerUntilDisabledOrReleased()
        {
            var scene = Load<SunshineLollyScene>("SunshineLollyScene");
            scene.OnStartMixForSunshine();
            Run(1.1f);
            var drag = scene.mixForSunshineView.drags[0];
            var start = drag.transform.position;
            int ended = 0;
            drag.OnEndDragAction += (d, e) => ended++;
            // Dragging with the pointer kept down moves the object. Disabling the component ends
            // the drag, so later pointer moves and the release neither move it nor fire
            // OnEndDragAction.
            Drag(start, start + new Vector3(1, 0, 0), 5, false);
            Assert.True(drag.isDragging);
            var held = drag.transform.position;
            Assert.True(held.x > start.x);
            drag.enabled = false;
            Assert.False(drag.isDragging);
            PointAt(start + new Vector3(2, 0, 0));
            Host.Step(Frame);
            Release();
            Assert.Equal(held, drag.transform.position);
            Assert.Equal(0, ended);

            drag.enabled = true;
            // Once enabled again, a full drag with release moves it up and fires the end action
            // exactly once.
            Drag(held, held + new Vector3(0, 1, 0), 5);
            Assert.False(drag.isDragging);
            Assert.Equal(1, ended);
            Assert.True(drag.transform.position.y > held.y);
        }

        [Fact]
        public void EatModelsBeyondThePathsGivenAreHidden()
        {
            var eat = Load<YogurtScene>("YogurtScene").eatView;
            // One path is given, so model 0 takes that sprite and models 1 and 2 are hidden.
            eat.SetModelImg(new[] { "Cup/cup1_1" });
            Assert.Equal("Cup/cup1_1", eat.Model[0].GetComponent<SpriteRenderer>().sprite.name);
            Assert.False(eat.Model[1].gameObject.activeSelf);
            Assert.False(eat.Model[2].gameObject.activeSelf);
        }

        [Fact]
        public void MenuAppearsTicksWhatIsDoneAndCloses()
        {
            var menu = _root.menu;
            menu.SetItemFinished(1);
            Click(Child(_root, "btnMenu"));
            Run(0.6f);
            Assert.True(menu.gameObject.activeSelf);
            Assert.Equal(Vector3.one, menu.transform.GetChild(0).localScale);
            // Only item 1 was marked finished, so of the three items only the second shows its
            // tick; the panel reaches full scale within 0.6 s.
            Assert.Equal(new[] { false, true, false }, menu.Items.Select(i => i.GetChild(0).gameObject.activeSelf));
            Click(Child(menu.transform.GetChild(0), "btnClose"));
            Run(0.6f);
            Assert.False(menu.gameObject.activeSelf);
        }

        [Fact]
        public void PicturesLoadAFrameLaterFromTheirFileOrBlankAndCallBackEither()
        {
            var file = Path.Combine(Application.streamingAssetsPath, "chocolate", "chunk", "1_1.png");
            // Writes a small picture file under the streaming assets path for the loader to read;
            // the test expects it to load as a 3 by 2 texture.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 3, 0, 0, 0, 2 });
            _root.startChocolate();
            Run(1.1f);
            var chocolate = _root.chocolateView.bowl.chocolate.GetComponent<DynamicAsset>();
            int shown = 0;
            chocolate.onInited.AddListener(() => shown++);
            // Clicks through EventSystem without stepping a frame, so the listener has not been
            // called yet and loading is seen to wait for the next frame.
            EventSystem.Click(_root.chocolateView.scroll.GetChild(0).gameObject);
            Assert.Equal(0, shown);
            Host.Step(Frame);
            var sprite = chocolate.GetComponent<SpriteRenderer>().sprite;
            Assert.Equal(1, shown);
            Assert.Equal((3, 2), (sprite.texture.width, sprite.texture.height));

            // A url with no file behind it still calls back on the next frame and gives a sprite
            // named after the url.
            chocolate.url = "chocolate/chunk/none.png";
            Host.Step(Frame);
            Assert.Equal(2, shown);
            Assert.Equal("chocolate/chunk/none.png", chocolate.GetComponent<SpriteRenderer>().sprite.name);
        }
    }
}
