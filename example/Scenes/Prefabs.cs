using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>The prefabs more than one recipe loads: the fruits on the cutting board, a chunk of
        /// chocolate, the decorations (alone or three in a row, as sprinkles come) and a bite's crumbs.</summary>
        static void SharedPrefabs()
        {
            for (int i = 0; i < 12; i++)
                Host.RegisterPrefab("Prefabs/" + CommonDef.GetInstance().getFruitInfoByIndex(i)._fruitName, Fruit);
            Host.RegisterPrefab("Prefabs/OneChocolate", () => new GameObject("OneChocolate", typeof(SpriteRenderer), typeof(DynamicAsset)));
            Host.RegisterPrefab("Prefabs/DecorateItem", () => DecorateItem(new SceneBuilder(), null, 0).gameObject);
            Host.RegisterPrefab("Prefabs/MoreDecorate", () =>
            {
                var builder = new SceneBuilder();
                var more = builder.Add<MoreDecorateItems>("MoreDecorate", null);
                more.items = Row.Select(x => DecorateItem(builder, more.transform, x)).ToArray();
                return builder.Root;
            });
            Host.RegisterPrefab("Prefabs/DecorateItemEx", () => DecorateItemEx(new SceneBuilder(), null, 0).gameObject);
            Host.RegisterPrefab("Prefabs/MoreDecorateEx", () =>
            {
                var builder = new SceneBuilder();
                var more = builder.Add<MoreDecorateItemsEx>("MoreDecorateEx", null);
                more.items = Row.Select(x => DecorateItemEx(builder, more.transform, x)).ToArray();
                return builder.Root;
            });
            Host.RegisterPrefab("Prefabs/eatParticle", () => new GameObject("eatParticle", typeof(ParticleSystem)));
        }

        static readonly float[] Row = { -0.3f, 0f, 0.3f };

        /// <summary>An eat view with its own painters and checkers, which the scene would otherwise
        /// share with other views, and the collider its bites sound on; the collider and both checkers
        /// take the treat's size.</summary>
        static EatView EatView(SceneBuilder b, Transform parent, Vector2 treat)
        {
            var eat = b.Add<EatView>("eatView", parent);
            eat.gameObject.AddComponent<BoxCollider2D>().size = treat;
            eat.painter = b.Add<RenderTexturePainter>("painter", eat.transform);
            eat.painterWithOutDecorate = b.Add<RenderTexturePainter>("painterWithOutDecorate", eat.transform);
            eat.checker = b.Add<PaintCompleteChecker>("checker", eat.transform);
            eat.checkerWithOutDecorate = b.Add<PaintCompleteChecker>("checkerWithOutDecorate", eat.transform);
            ((RectTransform)eat.checker.transform).sizeDelta = ((RectTransform)eat.checkerWithOutDecorate.transform).sizeDelta = treat;
            return eat;
        }

        /// <summary>The three chocolates a chocolate view offers (1 to 3), the third locked, each tapped
        /// to choose it.</summary>
        static void Chocolates(SceneBuilder b, Transform scroll)
        {
            for (int i = 0; i < 3; i++)
            {
                var chocolate = Choice<ChocolateButton>(b, scroll, "chocolate", i, 2);
                chocolate.chocolateIndex = i + 1;
                Tap(chocolate, chocolate.OnClick);
            }
        }

        /// <summary>The five bars of a sunshine-style decoration view in DecorateType order, each with
        /// the tab under the view's UI that opens it.</summary>
        static Transform[] DecorationBars(SceneBuilder b, DecorateForSunshineView deco)
        {
            var scrolls = new[] { deco.scrollSprinkles, deco.scrollCandies, deco.scrollFruits, deco.scrollSyrup, deco.scrollSpoon };
            var tabs = new (string, UnityAction)[] { ("btnSprinkle", deco.OnShowSprinkleScroll), ("btnCandy", deco.OnShowCandyScroll),
                ("btnFruit", deco.OnShowFruitScroll), ("btnSyrup", deco.OnShowSyrupScroll), ("btnSpoon", deco.OnShowSpoonScroll) };
            for (int i = 0; i < scrolls.Length; i++)
            {
                var bar = Bar(b, scrolls[i], 3, 2);
                (bar.viewEx1, bar.typeEx) = (deco, (CommonScrollBar.DecorateType)i);
                Tap(deco.UIInfo, tabs[i].Item1, tabs[i].Item2);
            }
            return scrolls;
        }

        /// <summary>A fruit on the board: its four pieces.</summary>
        static GameObject Fruit()
        {
            var builder = new SceneBuilder();
            var icon = builder.Build<FruitIcon>();
            foreach (var part in new[] { icon._part1, icon._part2, icon._part3, icon._part4 }) part.gameObject.AddComponent<SpriteRenderer>();
            return builder.Root;
        }

        /// <summary>A decoration: its picture, body and collider on itself, at x in its row.</summary>
        static DecorateItem DecorateItem(SceneBuilder builder, Transform parent, float x)
        {
            builder.Empty.Add("DecorateItem.iceCreamCollider");
            var item = builder.Add<DecorateItem>("DecorateItem", parent);
            item.transform.localPosition = new Vector3(x, 0, 0);
            (item.img, item.rigidBody, item.collider) = (item.gameObject.AddComponent<Image>(), item.gameObject.AddComponent<Rigidbody2D>(), item.gameObject.AddComponent<BoxCollider2D>());
            builder.Fill(item);
            return item;
        }

        static DecorateItemEx DecorateItemEx(SceneBuilder builder, Transform parent, float x)
        {
            var item = builder.Add<DecorateItemEx>("DecorateItemEx", parent);
            item.transform.localPosition = new Vector3(x, 0, 0);
            (item.img, item.rigidBody, item.collider) = (item.gameObject.AddComponent<Image>(), item.gameObject.AddComponent<Rigidbody2D>(), item.gameObject.AddComponent<BoxCollider2D>());
            builder.Fill(item);
            return item;
        }
    }
}
