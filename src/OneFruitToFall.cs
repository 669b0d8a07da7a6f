/*
 * Fades out the first two, three or four bodies after DoDisappear, with the count set by the fruit
 * type of the index given to Init. Each frame lowers every fading body's alpha by 0.03. A body at
 * zero or below is hidden and restored to opaque white, and the fade stops.
 */
using UnityEngine;

public class OneFruitToFall : MonoBehaviour
{
    public Transform[] bodies;

    public bool isDisappear;

    int _iceCreamIndex;

    public bool isDisappearFinished = true;

    // Use this for initialization
    void Start()
    {

    }

    public void Init(int iceCreamIndex)
    {
        _iceCreamIndex = iceCreamIndex;
    }

    public void DoDisappear()
    {
        isDisappear = true;
    }

    // Update is called once per frame
    void Update()
    {

        if (isDisappear)
        {

            CommonDef.FruitTypeForYogurt fruitType = CommonDef.GetInstance().getFruitTypeByindex(_iceCreamIndex);

            // Two bodies for One and for any other type, three for Two and four for Three; bodies
            // needs at least that many entries.
            int count = 2;

            if (fruitType == CommonDef.FruitTypeForYogurt.One)
            {
                count = 2;
            }
            else if (fruitType == CommonDef.FruitTypeForYogurt.Two)
            {
                count = 3;
            }
            else if (fruitType == CommonDef.FruitTypeForYogurt.Three)
            {
                count = 4;
            }

            for (int i = 0; i < count; i++)
            {
                float alpha = bodies[i].gameObject.GetComponent<SpriteRenderer>().color.a;

                // From alpha 1, 34 frames take it to -0.02, which is caught on the next frame. The
                // loop still finishes this pass, so bodies fading together all hide on the same
                // frame.
                if (alpha <= 0)
                {
                    isDisappear = false;
                    bodies[i].gameObject.SetActive(false);
                    bodies[i].gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
                    isDisappearFinished = true;
                }
                else
                {
                    bodies[i].gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, alpha - 0.03f);
                }
            }

        }



    }
}
