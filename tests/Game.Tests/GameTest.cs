using System;
using System.IO;
using System.Linq;
using Example;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts the game afresh, with the start's scenes and prefabs and its own data
    /// folder, and plays it through the stand-in's frames and input.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected const float Frame = 1f / 30;
        readonly string _data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Host.Reset(_data);
            Scenes.RegisterAll();
            ChooseScene.isShowScene = false;
            CommonDef.GetInstance().setPreSceneName(null);
        }

        public void Dispose()
        {
            Host.Reset(_data);
            Directory.Delete(_data, true);
        }

        protected static T Load<T>(string scene)
        {
            Host.LoadScene(scene);
            Host.Step(Frame);
            return Host.Find<T>();
        }

        protected static void Run(float seconds) => Host.Run(seconds, Frame);

        protected static bool Heard(string sound) => Host.Events.Contains("sound " + sound);

        protected static int Count(string e) => Host.Events.Count(x => x == e);

        /// <summary>Steps frames until the condition holds, failing after the given seconds.</summary>
        protected static void Until(Func<bool> done, float seconds = 30)
        {
            for (float t = 0; t < seconds && !done(); t += Frame) Host.Step(Frame);
            Assert.True(done());
        }

        /// <summary>Waits for a step's next button to show, then taps it.</summary>
        protected static void Next(Component button)
        {
            Until(() => button.gameObject.activeInHierarchy);
            Click(button);
        }

        /// <summary>A bite inside the eat view's collider, which is heard.</summary>
        protected static void Bite(EatView eat, Vector3 world)
        {
            Assert.True(eat.GetComponent<BoxCollider2D>().OverlapPoint(world));
            int heard = Count("sound Sounds/BITE");
            Tap(world);
            Assert.Equal(heard + 1, Count("sound Sounds/BITE"));
        }

        /// <summary>Waits for the eat-again button to grow to its full size, then taps it.</summary>
        protected static void EatAgain(EatView eat)
        {
            Until(() => eat.btnEatAgain.transform.localScale.x >= 1);
            Click(eat.btnEatAgain);
        }

        /// <summary>The end of a recipe: the chooser is loaded with the recipe recorded as the previous
        /// scene, and nothing the game ran threw.</summary>
        protected static void AssertBackInTheChooserFrom(string recipe)
        {
            Assert.Equal("ChooseScene", Host.ActiveScene);
            Assert.Equal(recipe, CommonDef.GetInstance().getPreSceneName());
            Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
        }

        /// <summary>A tap on a button, as the pointer over it gives, then a frame.</summary>
        protected static void Click(Component button)
        {
            EventSystem.Click(button.gameObject);
            Host.Step(Frame);
        }

        /// <summary>The child of owner with the given name, such as a button the builder added.</summary>
        protected static Transform Child(Component owner, string name) => owner.transform.Cast<Transform>().Single(t => t.gameObject.name == name);

        protected static void PointAt(Vector3 world)
        {
            var screen = Camera.main.WorldToScreenPoint(world);
            Input.mousePosition = new Vector3(screen.x, screen.y, 0);
        }

        protected static void Press(Vector3 world)
        {
            PointAt(world);
            Input.SetMouseButton(0, true);
            Host.Step(Frame);
        }

        protected static void Release()
        {
            Input.SetMouseButton(0, false);
            Host.Step(Frame);
        }

        protected static void Tap(Vector3 world)
        {
            Press(world);
            Release();
        }

        /// <summary>Presses at from, moves to to over the given frames, and holds there unless
        /// release is false.</summary>
        protected static void Drag(Vector3 from, Vector3 to, int frames = 10, bool release = true)
        {
            Press(from);
            for (int i = 1; i <= frames; i++)
            {
                PointAt(Vector3.Lerp(from, to, (float)i / frames));
                Host.Step(Frame);
            }
            if (release) Release();
        }
    }
}
