using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// The Fruity ice lolly pen recipe: intro, juice, cut, mix, ice box, chocolate, dipping,
        /// decorate, doodle and eat, each view hidden until its step. Parts a view shows and hides
        /// with it sit under it; the choices carry their buttons, the last of each locked.
        /// </summary>
        static void FruityIceLollyPen()
        {
            var b = new SceneBuilder(new Dictionary<string, int> { ["ShowFood.audio"] = 2, ["Ingredients.Items"] = 3 });
            b.Empty.UnionWith(new[] { "JuiceController.fruitModel", "CommonScrollBar.viewEx", "CommonScrollBar.viewEx1" });
            var root = b.Add<FruityIceLollyPenScene>("FruityIceLollyPenScene", null);
            root.JuiceView = b.Add<JuiceController>("JuiceView", root.transform).transform;
            var menu = b.Add<Ingredients>("menu", root.transform);
            new GameObject("panel").transform.SetParent(menu.transform, false);
            var cut = b.Add<CutViewController>("CutView", root.transform);
            var knife = b.Add<CutController>("cutController", cut.transform);
            knife.gameObject.AddComponent<SpriteRenderer>();
            knife._drag = knife.gameObject.AddComponent<SpriteDrag>();
            cut.fruitOne1 = knife._fruit1 = b.Add<Fruit>("fruitOne1", cut.transform);
            cut.fruitOne2 = knife._fruit2 = b.Add<Fruit>("fruitOne2", cut.transform);
            cut.fruitOne3 = knife._fruit3 = b.Add<Fruit>("fruitOne3", cut.transform);
            cut.fruitThree = knife._fruitThree = b.Add<Fruit>("fruitThree", cut.transform);
            b.Add<ChoppingBoardDrop>("choppingBoardDrop", cut.transform);
            var mix = b.Add<MixView>("mixView", root.transform);
            mix.srdrag = b.Add<SpriteDragV>("cap", mix.transform);
            mix.cap = mix.srdrag.transform;
            var chocolate = b.Add<ChocolateView>("chocolateView", root.transform);
            var spoon = b.Add<Spoon>("spoon", chocolate.transform);
            spoon.drag = new GameObject("goSpoonCollider", typeof(SpriteRenderer), typeof(SpriteDrag)).GetComponent<SpriteDrag>();
            spoon.drag.transform.SetParent(spoon.transform, false);
            spoon.goSpoonCollider = spoon.drag.gameObject;
            spoon.mixTime = 3;
            b.Add<ChocolateBowl>("bowl", chocolate.transform);
            var decorate = b.Add<DecorateView>("decorateView", root.transform);
            decorate.scrollSprinkles = Bar(b, decorate.transform, "scrollSprinkles", 3).transform;
            decorate.scrollCandies = Bar(b, decorate.transform, "scrollCandies", 3).transform;
            decorate.scrollFruits = Bar(b, decorate.transform, "scrollFruits", 3).transform;
            var doodle = b.Add<DoodleView>("doodleView", root.transform);
            doodle.scrollStiker = Bar(b, doodle.transform, "scrollStiker", 3);
            doodle.scrollPaper = Bar(b, doodle.transform, "scrollPaper", 3);
            doodle.drag = b.Add<UGUIDrag>("pen", doodle.transform);
            doodle.dragForEraser = b.Add<UGUIDrag>("eraser", doodle.transform);
            doodle.painter = b.Add<RenderTexturePainter>("painter", doodle.transform);
            var eat = EatView(b, root.transform);
            b.Fill(root);

            foreach (var bar in new[] { decorate.scrollSprinkles, decorate.scrollCandies, decorate.scrollFruits }) b.Fill(bar.GetComponent<CommonScrollBar>());
            root.UI.tag = "UITag";
            menu.transform.localScale = Vector3.zero;
            foreach (var item in menu.Items) new GameObject("tick").transform.SetParent(item, false);
            for (int i = 0; i < 3; i++)
            {
                var bottle = Choice<Juice>(b, root.transJuice, "juice", i);
                bottle.Index = i;
                var fruit = Choice<FruitButton>(b, cut.fruitScroll, "fruit", i);
                fruit._index = (Fruit.FruitIndex)i;
                Choice<ChocolateButton>(b, chocolate.scroll, "chocolate", i).chocolateIndex = i + 1;
            }
            cut.fruitScroll.gameObject.AddComponent<ScrollRect>();
            cut.choppingBoardDrop.bowl = cut.bowl;
            foreach (var part in new[] { decorate.fruitModel.fruit1, decorate.fruitModel.fruit2, decorate.fruitModel.fruit3, decorate.fruitModel.fruit4, decorate.fruitModel.fruit5, decorate.fruitModel.fruit6 })
                part.gameObject.AddComponent<Image>();
            var sprites = root.dippingView.fruit;
            foreach (var part in new[] { sprites.fruit1, sprites.fruit2, sprites.fruit3, sprites.fruit4, sprites.fruit5, sprites.fruit6 })
                part.gameObject.AddComponent<SpriteRenderer>();
            knife._pos.SetParent(cut.transform);
            knife._pos.position = new Vector3(0, 3, 0);
            knife._line1 = cut.fruitOne1._line1;
            knife._line2 = cut.fruitOne2._line1;
            knife._line3 = cut.fruitOne3._line1;
            knife._lineThree1 = cut.fruitThree._line1;
            knife._lineThree2 = cut.fruitThree._line2;
            knife._lineThree3 = cut.fruitThree._line3;
            var lines = new[] { knife._line1, knife._line2, knife._line3, knife._lineThree1, knife._lineThree2, knife._lineThree3 };
            knife.cols = System.Array.ConvertAll(lines, line => line.gameObject.AddComponent<BoxCollider2D>());
            for (int i = 0; i < 3; i++) lines[i].parent.position = new Vector3(3 * i - 3, 0, 0);
            foreach (var fruit in new[] { cut.fruitOne1, cut.fruitOne2, cut.fruitOne3, cut.fruitThree })
                foreach (var part in new[] { fruit._part1, fruit._part2, fruit._part3, fruit._part4 }) part.gameObject.AddComponent<SpriteRenderer>();
            root.iceBoxView.button.gameObject.AddComponent<Button>().onClick.AddListener(root.iceBoxView.turnOnOrOff);
            root.iceBoxView.button.gameObject.AddComponent<SpriteRenderer>();
            root.iceBoxView.button.gameObject.AddComponent<DynamicAsset>();
            root.iceBoxView.doo2.gameObject.AddComponent<Image>();
            root.iceBoxView.pb.successProccess = 0.6f;
            chocolate.scroll.gameObject.AddComponent<ScrollRect>();
            chocolate.bowl.chocolate.gameObject.AddComponent<DynamicAsset>();
            chocolate.bowl.chocolate.gameObject.AddComponent<SpriteRenderer>();
            chocolate.bowl.chocolates.gameObject.AddComponent<SpriteRenderer>();
            spoon.goPotCollider.AddComponent<BoxCollider2D>();
            spoon.TriggerPos = spoon.drag.triggerPos;
            b.Fill(root.dippingView.food.AddComponent<SpriteDrag>());
            foreach (var part in new[] { root.dippingView.iceCream, root.dippingView.iceCreamAnim, root.dippingView.chocolate, root.dippingView.chocolateAnim, root.dippingView.littleChocolateAnim, root.dippingView.chocolateInBowl })
                part.gameObject.AddComponent<SpriteRenderer>();
            decorate.col.enabled = false;
            decorate.goJuice.AddComponent<Image>();
            decorate.goChocolate.AddComponent<Image>();
            doodle.pen = doodle.drag.triggerPos;
            doodle.drag.transform.position = new Vector3(6, -3, 0);
            ((RectTransform)doodle.drag.transform).sizeDelta = new Vector2(1, 2);
            doodle.dragForEraser.transform.position = new Vector3(-6, -3, 0);
            ((RectTransform)doodle.dragForEraser.transform).sizeDelta = new Vector2(1, 1);
            doodle.btnEraser.gameObject.AddComponent<Image>().raycastTarget = false;
            doodle.goBg.AddComponent<BoxCollider2D>();
            doodle.goBg.AddComponent<SpriteRenderer>();
            doodle.goBg.AddComponent<DynamicAsset>();
            doodle.btnNext = root.btnNextOnDoodle;
            eat.btnEatAgain = root.btnEatAgain;
            eat.btnNext = root.btnNextOnEat;
            root.btnEatAgain.gameObject.AddComponent<TapToEat>();
            ((RectTransform)eat.checker.transform).sizeDelta = ((RectTransform)eat.checkerWithOutDecorate.transform).sizeDelta = new Vector2(2, 3);
            decorate.scrollSprinkles.GetComponent<CommonScrollBar>().type = CommonScrollBar.DecorateType.sprinkles;
            decorate.scrollCandies.GetComponent<CommonScrollBar>().type = CommonScrollBar.DecorateType.candies;
            decorate.scrollFruits.GetComponent<CommonScrollBar>().type = CommonScrollBar.DecorateType.fruits;
            doodle.scrollStiker.doodleType = CommonScrollBar.DoodleType.stiker;
            doodle.scrollPaper.doodleType = CommonScrollBar.DoodleType.paper;

            foreach (var part in new Component[] { root.JuiceView, mix, root.iceBoxView, chocolate, root.dippingView, root.dippingUI,
                decorate, root.decorateUI, doodle, root.doodleUI, eat, root.eatUI, knife, cut.fruitOne1, cut.fruitOne2, cut.fruitOne3,
                cut.fruitThree, cut.choppingBoardDrop, cut.bowl, mix.cap, root.dippingView.goAnimPlayer.transform, chocolate.bowl, spoon })
                part.gameObject.SetActive(false);
            foreach (var button in new[] { root.showFood.btnPlay, root.btnNextStep3, root.btnNextOnChocolate, root.btnNextOnDipping,
                root.btnNextOnDecorate, root.btnNextOnDoodle, root.btnEatAgain, root.btnNextOnEat })
            {
                button.gameObject.SetActive(false);
                button.transform.localScale = Vector3.zero;
            }
            root.showFood.btnPlay.onClick.AddListener(root.showFood.OnPlayClick);
            cut.btnNext.onClick.AddListener(cut.startCut);
            root.btnNext.onClick.AddListener(root.startCutfruit);
            root.btnNextStep2.onClick.AddListener(root.startMix);
            root.btnNextStep3.onClick.AddListener(root.startFrozen);
            root.iceBoxView.btnNext.onClick.AddListener(root.startChocolate);
            root.btnNextOnChocolate.onClick.AddListener(root.startDipping);
            root.btnNextOnDipping.onClick.AddListener(root.startDecorate);
            root.btnNextOnDecorate.onClick.AddListener(root.startDraw);
            root.btnNextOnDoodle.onClick.AddListener(root.StartEat);
            root.btnEatAgain.onClick.AddListener(root.ReEat);
            root.btnNextOnEat.onClick.AddListener(root.BackToChooseScene);
        }

        /// <summary>A choice of the recipe under parent; the third is locked.</summary>
        static T Choice<T>(SceneBuilder b, Transform parent, string name, int i) where T : Component
        {
            var choice = b.Add<T>(name + i, parent);
            if (i == 2) choice.gameObject.AddComponent<UnlockItem>().id = name + i;
            b.Fill(choice);
            return choice;
        }

        /// <summary>A scroll bar of count buttons; the last is locked.</summary>
        static CommonScrollBar Bar(SceneBuilder b, Transform parent, string name, int count)
        {
            var bar = b.Add<CommonScrollBar>(name, parent);
            bar.gameObject.AddComponent<ScrollRect>();
            bar.scrollbuttons = new ScrollButton[count];
            for (int i = 0; i < count; i++)
            {
                var button = bar.scrollbuttons[i] = b.Add<ScrollButton>("item" + i, bar.transform);
                button.scrollbar = bar;
                button.index = i;
                button.bg = new GameObject("bg", typeof(Image)).transform;
                button.bg.SetParent(button.transform, false);
                if (i == count - 1) button.gameObject.AddComponent<UnlockItem>().id = name + i;
            }
            return bar;
        }
    }
}
