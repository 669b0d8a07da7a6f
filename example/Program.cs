using System;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The start: loads a scene (HomeScene unless named), runs it for a few seconds, then calls each
    /// named public handler of the scene's root in turn with time between, printing what a player
    /// would see and hear.
    /// </summary>
    public static class Program
    {
        const float Seconds = 4f;

        public static int Main(string[] args)
        {
            string scene = args.Length > 0 ? args[0] : "HomeScene";
            Host.Reset(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FrozenDesserts"));
            Host.Output = Console.Out;
            Scenes.RegisterAll();
            Host.LoadScene(scene);
            if (Host.ActiveScene == null) return 1;
            Host.Run(Seconds);
            PrintViews();
            foreach (var handler in args.Skip(1))
            {
                if (Host.QuitRequested) break;
                var root = Host.Find(Scenes.Roots[Host.ActiveScene]);
                var method = root.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance, Type.EmptyTypes);
                if (method == null)
                {
                    Console.Error.WriteLine($"{root.GetType().Name} has no public handler {handler}()");
                    return 2;
                }
                Console.WriteLine($"> {handler}");
                method.Invoke(root, null);
                Host.Run(Seconds);
                PrintViews();
            }
            return Host.Errors.Count == 0 ? 0 : 1;
        }

        /// <summary>The root's own parts (its views, popups and buttons) that are on screen.</summary>
        static void PrintViews()
        {
            if (Host.ActiveScene == null || !Scenes.Roots.TryGetValue(Host.ActiveScene, out var type)) return;
            var root = Host.Find(type);
            var shown = root.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.GetValue(root) is Component part && part && part.gameObject.activeInHierarchy && part.transform.lossyScale.x != 0 && !(part is Camera))
                .Select(f => f.Name);
            Console.WriteLine($"{Host.ActiveScene} shows: {string.Join(", ", shown)}");
        }
    }
}
