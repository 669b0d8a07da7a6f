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
            Run(1.6f);
            Assert.True(home.btnPlay.gameObject.activeSelf);
            Assert.Equal(Vector3.one, home.btnPlay.localScale);

            home.OnGameStart();
            Host.Step(Frame);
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
            home.OnTittleClick();
            Assert.Equal(1, Count("sound vo"));
            Run(home.vo.length + 0.1f);
            home.OnTittleClick();
            home.OnTittleClick();
            Assert.Equal(2, Count("sound vo"));
        }

        [Fact]
        public void HomeButtonsOpenPrivacyStoreRateAndExit()
        {
            var home = Load<HomeScript>("HomeScene");
            home.OnClickPrivacy();
            Assert.Contains("open https://www.studio.example/privacy/", Host.Events);

            home.OnStore();
            Host.Step(Frame);
            Assert.NotNull(home.GetComponentInChildren<MiniStore>());

            home.OnClickRateUs();
            Run(1f);
            Assert.True(home.mask.gameObject.activeSelf);
            home.GetComponentInChildren<RateUsManager>().closeClick();
            Run(1f);
            Assert.False(home.mask.gameObject.activeSelf);
            Assert.Null(home.GetComponentInChildren<RateUsManager>());

            Input.SetKey(KeyCode.Escape, true);
            Host.Step(Frame);
            Input.SetKey(KeyCode.Escape, false);
            Assert.True(home.exitBox.gameObject.activeSelf);
            home.exitBox.OnNoClick();
            Run(1f);
            Assert.False(home.exitBox.gameObject.activeSelf);
            home.exitBox.OnYesClick();
            Assert.True(Host.QuitRequested);
        }

        [Fact]
        public void EscapeDoesNotOpenTheExitBoxWhileLoading()
        {
            var home = Load<HomeScript>("HomeScene");
            home.loadingPrefab.gameObject.SetActive(true);
            Input.SetKey(KeyCode.Escape, true);
            Host.Step(Frame);
            Assert.False(home.exitBox.gameObject.activeSelf);
        }

        [Fact]
        public void FirstArrivalPansTheChooserWithInputBlocked()
        {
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
            ChooseScene.isShowScene = true;
            Load<ChooseScene>("ChooseScene");
            Assert.Contains("ad 2722: not shown", Host.Events);

            PluginManager.Instance.IsAdRemovedByIAP = true;
            Host.Events.Clear();
            Load<ChooseScene>("ChooseScene");
            Assert.DoesNotContain(Host.Events, e => e.StartsWith("ad "));
        }

        [Fact]
        public void WaterSoundsAlternateEveryFiveSeconds()
        {
            Load<ChooseScene>("ChooseScene");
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
        [InlineData("OnSunshineLollyClick", 0, "VO/Sunshine lolly", "SunshineLollyScene")]
        [InlineData("OnFruityIceLollyPenClick", 1, "VO/Fruity ice lolly pen", "FruityIceLollyPenScene")]
        [InlineData("OnFruityNeapolitanIceLollyLoafClick", 2, "VO/Fruity Neapolitan ice lolly loaf", "FruityNeapolitanLollyLoafScene")]
        [InlineData("OnYogurtSwirlClick", 3, "VO/Yogurt swirl", "YogurtScene")]
        [InlineData("OnRainbowPopsicleClick", 4, "VO/Rainbow popsicle", "RainbowPopsicleScene")]
        public void EachBoothRingsJumpsAndLoadsItsScene(string handler, int booth, string voice, string scene)
        {
            var choose = Load<ChooseScene>("ChooseScene");
            typeof(ChooseScene).GetMethod(handler).Invoke(choose, null);
            Host.Step(Frame);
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
            choose.OnBackHome();
            Run(0.6f);
            Assert.Equal("HomeScene", Host.ActiveScene);
        }

        [Fact]
        public void RatePopupAsksOnArrivalFromTheLoafSceneUntilRated()
        {
            CommonDef.GetInstance().setPreSceneName(CommonDef.GetInstance().getSceneName(1));
            var choose = Load<ChooseScene>("ChooseScene");
            Assert.Null(choose.GetComponentInChildren<RateUsManager>());

            CommonDef.GetInstance().setPreSceneName(CommonDef.GetInstance().getSceneName(2));
            choose = Load<ChooseScene>("ChooseScene");
            var rate = choose.GetComponentInChildren<RateUsManager>();
            Assert.NotNull(rate);

            Run(1f);
            rate.yesClick();
            Run(1f);
            Assert.Equal(1, PlayerPrefs.GetInt("isGotoRateus"));
            Assert.Contains("rate us: store page", Host.Events);
            Assert.True(PluginManager.Instance.HasRated());
            Assert.Null(choose.GetComponentInChildren<RateUsManager>());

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
            rate.closeClick();
            Run(1f);
            Assert.NotNull(home.GetComponentInChildren<RateUsManager>());
            rate.closeClick();
            rate.closeClick();
            Run(1f);
            Assert.Equal(1, calls);
            Assert.False(PluginManager.Instance.HasRated());
        }
    }
}
