using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The helpers every builder shares: parts and their components, the buttons a scene's inspector
    /// would wire, the choices and decoration bars the steps offer, and the ingredient menu.
    /// </summary>
    public static partial class Scenes
    {
        static GameObject Of(Object part) => part as GameObject ?? ((Component)part).gameObject;

        /// <summary>The part's T, added if it has none.</summary>
        static T With<T>(Object part) where T : Component => Of(part).GetComponent<T>() ?? Of(part).AddComponent<T>();

        /// <summary>Gives each part a T.</summary>
        static void Give<T>(params Object[] parts) where T : Component
        {
            foreach (var part in parts) With<T>(part);
        }

        /// <summary>Pictures loaded by url, onto an Image unless the part has a renderer.</summary>
        static void Pictures(params Component[] parts)
        {
            foreach (var part in parts)
            {
                if (part.GetComponent<SpriteRenderer>() == null) With<Image>(part);
                With<DynamicAsset>(part);
            }
        }

        static void Hide(params Object[] parts)
        {
            foreach (var part in parts) Of(part).SetActive(false);
        }

        static void At(Component part, float x, float y) => part.transform.position = new Vector3(x, y, 0);

        /// <summary>A part of owner at world x, y; a drag gets its trigger point on itself, and a UI
        /// drag is one unit wide.</summary>
        static T Part<T>(SceneBuilder b, Component owner, string name, float x = 0, float y = 0) where T : Component
        {
            var part = b.Add<T>(name, owner.transform);
            At(part, x, y);
            if (part is UGUIDrag ui)
            {
                ((RectTransform)ui.transform).sizeDelta = new Vector2(1, 1);
                ui.triggerPos = Part<Transform>(b, ui, "triggerPos", x, y);
            }
            if (part is SpriteDrag sprite) sprite.triggerPos = Part<Transform>(b, sprite, "triggerPos", x, y);
            return part;
        }

        /// <summary>A view's own part of a type the scene otherwise shares, filled.</summary>
        static T Own<T>(SceneBuilder b, Component view) where T : Component
        {
            var part = b.Add<T>(typeof(T).Name, view.transform);
            b.Fill(part);
            return part;
        }

        /// <summary>A tappable part: its button calls the handler, as the scene's inspector wires it.</summary>
        static Button Tap(Object part, UnityAction handler)
        {
            var button = With<Button>(part);
            button.onClick.AddListener(handler);
            return button;
        }

        /// <summary>A new button under owner that calls the handler.</summary>
        static Button Tap(Component owner, string name, UnityAction handler)
        {
            var button = new GameObject(name).transform;
            button.SetParent(owner.transform, false);
            return Tap(button, handler);
        }

        /// <summary>Part i of the parts calls the handler with i.</summary>
        static void Taps(IEnumerable<Object> parts, Action<int> handler)
        {
            int i = 0;
            foreach (var part in parts)
            {
                int index = i++;
                Tap(part, () => handler(index));
            }
        }

        /// <summary>A button that pops in later (a next, play or eat-again button): hidden at scale
        /// zero, a tap calls the handler.</summary>
        static void Next(Component button, UnityAction handler)
        {
            Tap(button, handler);
            button.gameObject.SetActive(false);
            button.transform.localScale = Vector3.zero;
        }

        /// <summary>A choice named name + i under parent, locked under that name unless it is among
        /// the first free ones; filled.</summary>
        static T Choice<T>(SceneBuilder b, Transform parent, string name, int i, int free) where T : Component
        {
            var choice = b.Add<T>(name + i, parent);
            if (i >= free) choice.gameObject.AddComponent<UnlockItem>().id = name + i;
            b.Fill(choice);
            return choice;
        }

        /// <summary>The first lockers are free, the rest locked under ids named after the kind.</summary>
        static void Lock(UnlockItem[] locker, int free, string kind)
        {
            for (int i = 0; i < locker.Length; i++)
            {
                if (i >= free) locker[i].id = kind + i;
                else
                {
                    Object.Destroy(locker[i].gameObject);
                    locker[i] = null;
                }
            }
        }

        /// <summary>A decoration bar on scroll with count items, each tap choosing its item; items from
        /// free on are locked under the scroll's name. The caller names the view and the type.</summary>
        static CommonScrollBar Bar(SceneBuilder b, Transform scroll, int count, int free)
        {
            With<ScrollRect>(scroll);
            var bar = With<CommonScrollBar>(scroll);
            bar.scrollbuttons = new ScrollButton[count];
            for (int i = 0; i < count; i++)
            {
                var button = bar.scrollbuttons[i] = b.Add<ScrollButton>("item" + i, scroll);
                if (i >= free) button.gameObject.AddComponent<UnlockItem>().id = scroll.name + i;
                (button.scrollbar, button.index) = (bar, i);
                // The highlight behind the item takes no taps of its own.
                (button.bg = b.Add<Image>("bg", button.transform).transform).GetComponent<Image>().raycastTarget = false;
                Tap(button, button.Onclick);
            }
            return bar;
        }

        /// <summary>The ingredient menu under root, waiting at scale zero so its Awake runs: its panel
        /// first with a close button, its items' ticks hidden, and the root's menu button.</summary>
        static Ingredients Menu(SceneBuilder b, Component root, UnityAction show)
        {
            var menu = b.Add<Ingredients>("menu", root.transform);
            Tap(b.Add<Transform>("panel", menu.transform), "btnClose", menu.OnClose);
            b.Fill(menu);
            foreach (var item in menu.Items) b.Add<Transform>("tick", item).gameObject.SetActive(false);
            menu.transform.localScale = Vector3.zero;
            Tap(root, "btnMenu", show);
            return menu;
        }
    }
}
