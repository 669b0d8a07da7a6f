/*
 * Shows a fruit as a set of image pieces. Init picks how many pieces the fruit type uses, loads
 * their sprites from Resources and deactivates the rest; Reset makes every piece transparent and
 * active again; DOAppear fades the used pieces to opaque over 2 s. Reset undoes both the alpha and
 * the deactivation that Init leaves, and DOAppear reads the index that Init stores.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 水果模型展示类
/// </summary>
public class FruitModelForYogurt : MonoBehaviour
{
    #region 成员变量
    public Transform[] bodies;
    #endregion

    #region 公有方法
    #region 模型的出现动画
    /// <summary>
    /// The piece count must match Init: Two shows 3 pieces, Three shows 4, and all other types
    /// show 6. Init must run first, because _iceCreamIndex is set there.
    /// </summary>
    public void DOAppear()
    {
        //按数量出现动画
        int pieceCount = 6;
        CommonDef.FruitTypeForYogurt fruitType = CommonDef.GetInstance().getFruitTypeByindex(_iceCreamIndex);
        if (fruitType == CommonDef.FruitTypeForYogurt.Two)
        {
            pieceCount = 3;
        }
        else if(fruitType == CommonDef.FruitTypeForYogurt.Three)
        {
            pieceCount = 4;
        }
        for (int i = 0; i < bodies.Length; i++)
        {
            if(i < pieceCount)
            {
                // Only the used pieces fade; the rest keep alpha 0 and stay inactive from Init.
                bodies[i].gameObject.GetComponent<UnityEngine.UI.Image>().DOColor(new Color(1f, 1f, 1f, 1f), 2.0f);
            }
            
        }
    }
    #endregion
    #region 重置
    public void Reset()
    {
        for (int i = 0; i < bodies.Length; i++)
        {
            bodies[i].gameObject.GetComponent<UnityEngine.UI.Image>().color = (new Color(1f, 1f, 1f, 0f));
            bodies[i].gameObject.SetActive(true);
        }
    }
    #endregion
    #region 初始化
    private int _iceCreamIndex;
    public void Init(int iceCreamIndex)
    {
        _iceCreamIndex = iceCreamIndex;
        //按数量显示
		int pieceCount = 6;
		CommonDef.FruitTypeForYogurt fruitType = CommonDef.GetInstance().getFruitTypeByindex(iceCreamIndex);
        string fruitName = CommonDef.GetInstance().getFruitNameByIndex(iceCreamIndex);
        if (fruitType == CommonDef.FruitTypeForYogurt.Two)
        {
			pieceCount = 3;
		}
		else if (fruitType == CommonDef.FruitTypeForYogurt.Three)
		{
			pieceCount = 4;
		}
		for (int i = 0; i < bodies.Length; i++)
        {
			// Type One alternates between two sprites, so a fruit named X loads X0, X1, X0, X1 and
			// so on; other types load X0 up to X(n-1).
			int spriteIndex = i;
			if (fruitType == CommonDef.FruitTypeForYogurt.One)
			{
				spriteIndex = i % 2;
			}
			if (i < pieceCount)
            {
                bodies[i].gameObject.GetComponent<UnityEngine.UI.Image>().overrideSprite = Resources.Load("fruit/fruitForYogurt/" + fruitName + spriteIndex, typeof(UnityEngine.Sprite)) as UnityEngine.Sprite;
            }
            else
            {
                // Hidden pieces stay inactive until Reset turns them back on.
                bodies[i].gameObject.SetActive(false);
            }
           
        }
    }
    #endregion
    #endregion

    #region 生命周期
    // Use this for initialization
    void Start()
    {

    }
	#endregion

	#region 更新每一帧
	// Update is called once per frame
	void Update()
    {

    }
	#endregion
}
