/*
 * Tests the home scene and the recipe chooser through GameTest's input. They cover the home intro
 * and its buttons, the title voice, escape with its exit box, the chooser's first-arrival pan, ads
 * on later arrivals, water sounds, each booth's jump into its recipe, and the rate popup. Most
 * checks read event strings from Host.Events, PlayerPrefs, Host.ActiveScene and the previous scene
 * name held by CommonDef. The GameTest constructor resets that name and ChooseScene.isShowScene
 * before each test.
 */
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HomeAndChooserTests : GameTest
    {
        [Fact]
        public void HomeIntroShowsPlayThenPlayLoadsTheChooser()
        {
            var home = Load<HomeScript>("HomeScene");
            Assert.False(home.btnPlay.gameObject.activeSelf);
            // The play button appears after 1.6 seconds of intro, at full scale.
            Run(1.6f);
            Assert.True(home.btnPlay.gameObject.activeSelf);
            Assert.Equal(Vector3.one, home.btnPlay.localScale);

            // Play shows the mask and particles; 1.6 seconds later the chooser is loaded with
            // HomeScene as the previous scene.
            Click(home.btnPlay);
            Assert.True(home.mask.gameObject.activeSelf);
            Assert.True(home.ps.isPlaying);
            Run(1.6f);
            Assert.Equal("ChooseScene", Host.ActiveScene);
            Assert.Equal("HomeScene", CommonDef.GetInstance().getPreSceneName());
        }

        [Fact]
        public void TitleVoiceReplaysOnlyOnceItHasFinished()
        {
            var home = Load<HomeScript>("HomeScene");
            Click(home.logo);
            Assert.Equal(1, Count("sound vo"));
            // Waits until the voice has played to its end plus 0.1 seconds; of the next two taps
            // only one replays it, because a tap while the voice plays is ignored.
            Run(home.vo.length + 0.1f);
            Click(home.logo);
            Click(home.logo);
            Assert.Equal(2, Count("sound vo"));
        }

        [Fact]
        public void HomeButtonsOpenPrivacyStoreRateAndExit()
        {
            var home = Load<HomeScript>("HomeScene");
            Click(Child(home, "btnPrivacy"));
            Assert.Contains("open https://www.studio.example/privacy/", Host.Events);

            // The store opens after 1 second; its close button removes it after another second.
            Click(Child(home, "btnStore"));
            Run(1f);
            var store = home.GetComponentInChildren<MiniStore>();
            Click(Child(store.bg, "btnClose"));
            Run(1f);
            Assert.Null(home.GetComponentInChildren<MiniStore>());

            Click(Child(home, "btnRateUs"));
            Run(1f);
            Assert.True(home.mask.gameObject.activeSelf);
            var rate = home.GetComponentInChildren<RateUsManager>();
            // Later swaps the first button panel for the second after 1.1 seconds; closing that
            // panel hides the mask and removes the popup.
            Click(Child(rate.goButton[0].transform, "btnLater"));
            Run(1.1f);
            Assert.True(rate.goButton[1].activeSelf);
            Click(Child(rate.goButton[1].transform, "btnClose"));
            Run(1f);
            Assert.False(home.mask.gameObject.activeSelf);
            Assert.Null(home.GetComponentInChildren<RateUsManager>());

            // Escape opens the exit box and No closes it; after a second escape and a 0.6 second
            // wait, Yes requests quit.
            Escape();
            Assert.True(home.exitBox.gameObject.activeSelf);
            Click(Child(home.exitBox.bg, "btnNo"));
            Run(1f);
            Assert.False(home.exitBox.gameObject.activeSelf);
            Escape();
            Run(0.6f);
            Click(Child(home.exitBox.bg, "btnYes"));
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void EscapeDoesNotOpenTheExitBoxWhileLoading()
        {
            var home = Load<HomeScript>("HomeScene");
            // While the loading prefab is active, escape is ignored.
            home.loadingPrefab.gameObject.SetActive(true);
            Escape();
            Assert.False(home.exitBox.gameObject.activeSelf);
        }

        static void Escape()
        {
            // The key is down for one frame and up on the next, so it reads as a single press.
            Input.SetKey(KeyCode.Escape, true);
            Host.Step(Frame);
            Input.SetKey(KeyCode.Escape, false);
            Host.Step(Frame);
        }

        [Fact]
        public void FirstArrivalPansTheChooserWithInputBlocked()
        {
            // isShowScene is false here, so this is a first arrival: the scroll is blocked by the
            // mask for about 3.2 seconds, ends at the left edge and shows no ad.
            var choose = Load<ChooseScene>("ChooseScene");
            Assert.False(choose.scroll.enabled);
            Assert.True(choose.mask.gameObject.activeSelf);
            Run(3.2f);
            Assert.True(choose.scroll.enabled);
            Assert.False(choose.mask.gameObject.activeSelf);
            Assert.Equal(0f, choose.scroll.horizontalNormalizedPosition);
            Assert.DoesNotContain(Host.Events, e => e.StartsWith("ad "));
        }

        [Fact]
        public void LaterArrivalsShowAnAdUnlessAdsWereRemoved()
        {
            // Setting isShowScene makes this a later arrival, which asks for an ad.
            ChooseScene.isShowScene = true;
            Load<ChooseScene>("ChooseScene");
            Assert.Contains("ad 2722: not shown", Host.Events);

            // With ads removed, no ad event appears; the events are cleared first so the earlier
            // entry does not count.
            PluginManager.Instance.IsAdRemovedByIAP = true;
            Host.Events.Clear();
            Load<ChooseScene>("ChooseScene");
            Assert.DoesNotContain(Host.Events, e => e.StartsWith("ad "));
        }

        [Fact]
        public void WaterSoundsAlternateEveryFiveSeconds()
        {
            Load<ChooseScene>("ChooseScene");
            // No sound at 4.9 seconds; lake 1 is heard by 5.1, lake 2 by 10.1, and lake 1 a second
            // time by 15.1.
            Run(4.9f);
            Assert.False(Heard("Sounds/Water lake 1"));
            Run(0.2f);
            Assert.True(Heard("Sounds/Water lake 1"));
            Run(5f);
            Assert.True(Heard("Sounds/Water lake 2"));
            Run(5f);
            Assert.Equal(2, Count("sound Sounds/Water lake 1"));
        }

        [Theory]
        [InlineData(0, "VO/Sunshine lolly", "SunshineLollyScene")]
        [InlineData(1, "VO/Fruity ice lolly pen", "FruityIceLollyPenScene")]
        [InlineData(2, "VO/Fruity Neapolitan ice lolly loaf", "FruityNeapolitanLollyLoafScene")]
        [InlineData(3, "VO/Yogurt swirl", "YogurtScene")]
        [InlineData(4, "VO/Rainbow popsicle", "RainbowPopsicleScene")]
        public void EachBoothRingsJumpsAndLoadsItsScene(int booth, string voice, string scene)
        {
            var choose = Load<ChooseScene>("ChooseScene");
            // A click rings the bell, plays the voice and the particles, and scales the booth
            // mid-jump; 2.5 seconds later its scene is active with ChooseScene as the previous
            // scene.
            Click(choose.jump[booth]);
            Assert.True(Heard("Sounds/Shop door bell"));
            Assert.True(Heard(voice));
            Assert.True(choose.ps[booth].isPlaying);
            Assert.NotEqual(Vector3.one, choose.jump[booth].transform.localScale);
            Run(2.5f);
            Assert.Equal(scene, Host.ActiveScene);
            Assert.Equal("ChooseScene", CommonDef.GetInstance().getPreSceneName());
        }

        [Fact]
        public void BackReturnsHome()
        {
            var choose = Load<ChooseScene>("ChooseScene");
            Click(Child(choose, "btnBack"));
            Run(0.6f);
            Assert.Equal("HomeScene", Host.ActiveScene);
        }

        [Fact]
        public void RatePopupAsksOnArrivalFromTheLoafSceneUntilRated()
        {
            // Arriving from scene index 1 shows no popup; arriving from index 2 does.
            CommonDef.GetInstance().setPreSceneName(CommonDef.GetInstance().getSceneName(1));
            var choose = Load<ChooseScene>("ChooseScene");
            Assert.Null(choose.GetComponentInChildren<RateUsManager>());

            CommonDef.GetInstance().setPreSceneName(CommonDef.GetInstance().getSceneName(2));
            choose = Load<ChooseScene>("ChooseScene");
            var rate = choose.GetComponentInChildren<RateUsManager>();
            Assert.NotNull(rate);

            Run(1f);
            // Yes, clicked once the popup is open, stores isGotoRateus = 1, opens the store page
            // and marks the game as rated.
            Click(Child(rate.goButton[0].transform, "btnYes"));
            Run(1f);
            Assert.Equal(1, PlayerPrefs.GetInt("isGotoRateus"));
            Assert.Contains("rate us: store page", Host.Events);
            Assert.True(PluginManager.Instance.HasRated());
            Assert.Null(choose.GetComponentInChildren<RateUsManager>());

            // Once rated, reloading the chooser shows no popup.
            choose = Load<ChooseScene>("ChooseScene");
            Assert.Null(choose.GetComponentInChildren<RateUsManager>());
        }

        [Fact]
        public void RatePopupIgnoresClicksUntilOpenAndRunsItsCallbackOnce()
        {
            var home = Load<HomeScript>("HomeScene");
            int calls = 0;
            CommonDef.GetInstance().RateUs(home.transform, () => calls++);
            Host.Step(Frame);
            var rate = home.GetComponentInChildren<RateUsManager>();
            var later = Child(rate.goButton[0].transform, "btnLater");
            // Later, clicked while the popup is still opening, is ignored, so the second panel
            // stays hidden until Later is clicked again.
            Click(later);
            Run(1.1f);
            Assert.False(rate.goButton[1].activeSelf);
            Click(later);
            Run(1.1f);
            var close = Child(rate.goButton[1].transform, "btnClose");
            // Two clicks on close remove the popup but run the callback only once, and leave the
            // game unrated.
            Click(close);
            Click(close);
            Run(1f);
            Assert.Null(home.GetComponentInChildren<RateUsManager>());
            Assert.Equal(1, calls);
            Assert.False(PluginManager.Instance.HasRated());
        }
    }
}
