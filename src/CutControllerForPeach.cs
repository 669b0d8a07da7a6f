/*
 * Runs the peach-cutting step. A vertical knife is dragged onto four guide lines in turn, then a
 * horizontal knife onto a fifth. Each hit raises _step, stops the drag, plays the knife's cut
 * through DoKnifeMove and starts OnCutFinish to separate the pieces. _step is shared as an index
 * into lines, positions and fruits, so these need at least 5, 5 and 10 entries. After the
 * horizontal cut, OnDropFruit drops the pieces into the bowl by physics, carries the board away
 * and sets isFinished.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 桃子切割 ver 0.2 
/// </summary>
public class CutControllerForPeach : MonoBehaviour
{

    #region field

    public SpriteDrag dragV;           //垂直方向上的拖拽
    public SpriteDrag dragH;           //水平方向上的拖拽
    /// <summary>
    /// Counts finished cuts: 0 to 3 belong to the vertical knife, 4 to the horizontal one, and 5
    /// means all cuts are done.
    /// </summary>
    private int _step = 0;             //输入的刀应该放置的行数(满足条件后 _step都自加一)

    public Transform knifeV;           //垂直的刀
    public Transform knifeH;           //水平的刀

    public Transform bowl;             //装桃子的碗
    public Transform bowlPos;          //桃子装的碗最终放置的位置
    public Transform choppingBoardPos; //砧板要方向的位置
    public Transform fruitPanel;       //碗的盖子用于将桃子从砧板上倒入碗中 

    public bool isFinished = false;    //流程是否完成

    public Transform[] fruits;         //用于存放所有的水果实体

    public Transform[] lines;          //上面的拖拽条用于检测刀是否放到了相应的位置

    public Transform[] positions;      //将刀放到桃子上的特定位置

    public ParticleSystem ps;

    /// <summary>
    /// Holds the knife's resting order plus 3, so that subtracting 3 restores it for the cut.
    /// </summary>
    private int _sortingOrder;         //刀的sortingOrder 用于设置层级

    /// <summary>
    /// Start position of the vertical knife; the horizontal knife returns here after the last cut.
    /// </summary>
    private Vector3 knifePos;
    #endregion

    #region method

    private void moveEndY(SpriteDrag drag)
    {

    }
    private void OnMoveY(SpriteDrag drag)//垂直方向上的刀拖拽
    {
        // Projects the pointer into world space at the knife's depth and tests it against the
        // current line's collider.
        Vector3 p = dragV.rayCastCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, knifeV.position.z));
        
        if (lines[_step].GetComponent<BoxCollider2D>().OverlapPoint(p))
        {
            _step++;
            dragV.OnStopDrag();
            
            //刀的回归路线（碗在底下刀不能放下去）
            DoKnifeMove();
            StartCoroutine(OnCutFinish());
        }
    }

    private void OntouchDownY(SpriteDrag drag)
    {

    }
    private void moveEndH(SpriteDrag drag)
    {

    }
    private void OnMoveH(SpriteDrag drag)
    {

        // The horizontal knife is tested by its trigger point rather than the pointer.
        if (lines[_step].GetComponent<BoxCollider2D>().OverlapPoint(dragH.triggerPos.position))
        {
            _step++;
            dragH.OnStopDrag();
            //刀的回归路线
            DoKnifeMove();
            StartCoroutine(OnCutFinish());
        }
    }

    private void OntouchDownH(SpriteDrag drag)
    {

    }

    public void DoKnifeMove()//每次检测到刀切下以后 都让刀再水平方向上移动
    {
        if (_step <= 3)
        {
            // Drag stays off until the tween chain ends, so a new cut cannot start mid-animation.
            dragV.enabled = false;//把刀固定以后再它移动的过程中不能进行触摸
            dragV.GetComponent<SpriteRenderer>().sortingOrder = _sortingOrder;
            // Sorting goes back to the stored order minus 3 for the cut, then to 20 while the
            // knife travels to the next position; the order is stored with its +3 again, so every
            // cut draws at the same order.
            dragV.GetComponent<SpriteRenderer>().sortingOrder -= 3;
            // Moves onto the line just cut, 0.5 left of it, drops 2.5 to make the cut, then goes
            // to the start position for the next cut.
            knifeV.DOMove(new Vector3(lines[_step - 1].position.x - 0.5f/*有一个误差值再修正一下*/, lines[_step - 1].position.y, lines[_step - 1].position.z), 0.5f).OnComplete(delegate
            {
                knifeV.DOMoveY(knifeV.position.y - 2.5f, 0.5f).OnComplete(delegate
                {
                    _sortingOrder = dragV.GetComponent<SpriteRenderer>().sortingOrder + 3;
                    dragV.GetComponent<SpriteRenderer>().sortingOrder = 20;
                    knifeV.DOMove(positions[_step].position, 0.5f).OnComplete(delegate
                    {

                        dragV.enabled = true;
                    });
                });
            });
            //水果切割时的提示线变换
            foreach (Transform t in lines)
            {
                t.gameObject.SetActive(false);
            }
            // Only the next target line stays visible as a guide.
            lines[_step].gameObject.SetActive(true);
        }
        else if (_step == 4)
        {

            dragV.enabled = false;//把刀固定以后再它移动的过程中不能进行触摸
            dragV.GetComponent<SpriteRenderer>().sortingOrder = _sortingOrder;
            dragV.GetComponent<SpriteRenderer>().sortingOrder -= 3;
            knifeV.DOMove(new Vector3(lines[_step - 1].position.x - 0.5f/*有一个误差值再修正一下*/, lines[_step - 1].position.y, lines[_step - 1].position.z), 0.5f).OnComplete(delegate
            {
                knifeV.DOMoveY(knifeV.position.y - 2.5f, 0.5f).OnComplete(delegate//将刀垂直插到砧板下方然后旋转
                {
                    _sortingOrder = dragV.GetComponent<SpriteRenderer>().sortingOrder + 3;
                    dragV.GetComponent<SpriteRenderer>().sortingOrder = 20;
                    knifeV.DOMove(positions[_step].position, 0.5f).OnComplete(delegate
                    {
                        // After the fourth cut the knife turns to the pose at positions[4], then
                        // is swapped for the horizontal knife.
                        knifeV.DOLocalRotateQuaternion(positions[_step].localRotation, 0.5f).OnComplete(delegate
                        {
                            dragV.GetComponent<SpriteRenderer>().sortingOrder = _sortingOrder;
                            dragV.GetComponent<SpriteRenderer>().sortingOrder -= 3;
                            knifeH.gameObject.SetActive(true);
                            knifeV.gameObject.SetActive(false);
                            dragV.enabled = true;
                        });
                    });
                });
            });
            //水果切割时的提示线变换
            foreach (Transform t in lines)
            {
                t.gameObject.SetActive(false);
            }
            lines[_step].gameObject.SetActive(true);
        }
        else
        {
            foreach (Transform t in lines)//将所有线条隐藏
            {
                t.gameObject.SetActive(false);
            }
            dragH.enabled = false;
            dragH.GetComponent<SpriteRenderer>().sortingOrder = 20;
            // Sweeps the horizontal knife across positions[4] and 5 units right, then sends it
            // back to knifePos.
            knifeH.DOMove(positions[4].position, 0.5f).OnComplete(delegate
            {
                knifeH.DOMoveX(knifeH.position.x + 5, 0.5f).OnComplete(delegate
                {
                    knifeH.DOMove(knifePos, 1f).OnComplete(delegate
                    {
                        knifeH.gameObject.SetActive(false);
                        dragH.enabled = true;
                        OnDropFruit();
                    });
                });
            });
        }
    }

    public void OnDropFruit()//切完水果将水果掉到碗里
    {
        bowl.gameObject.SetActive(true);
        bowl.DOMove(bowlPos.position, 1f).OnComplete(delegate
         {
             this.transform.DOMove(choppingBoardPos.position, 0.5f).OnComplete(delegate
              {
                  // Gives each piece a collider and gravity so it can fall, and shrinks it to 0.6.
                  for (int i = 0; i < fruits.Length; i++)
                  {
                      fruits[i].gameObject.GetComponent<PolygonCollider2D>().enabled = true;
                      fruits[i].gameObject.GetComponent<Rigidbody2D>().gravityScale = 1.5f;
                      fruits[i].DOScale(new Vector3(0.6f, 0.6f, 0.6f), 0.2f);
                  }
                  AudioManager.Instance.PlaySoundEffect("Sounds/Fall down");
                  // Turns off the board's own edge so the pieces can slide off it when it tilts.
                  this.transform.gameObject.GetComponent<EdgeCollider2D>().enabled = false;
                  // Parenting the panel to the bowl makes it follow the bowl's later moves and
                  // scaling.
                  fruitPanel.SetParent(bowl);
                  this.transform.DORotateQuaternion(choppingBoardPos.localRotation, 2f).OnComplete(delegate
                   {
                       this.transform.DOMoveX(10f, 1f).OnComplete(delegate
                        {
                            bowl.DOMoveY(bowl.transform.position.y + 1f, 1f).OnComplete(delegate
                             {
                                 // The particle effect is optional; without it the bowl still
                                 // scales and the step still ends.
                                 if (ps != null)
                                 {
                                     ps.Play();
                                 }
                                 bowl.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 1f).OnComplete(delegate
                                 {
                                     
                                     isFinished = true;
                                     
                                 });
                             });
                        });
                   });
              });

         });
    }

    /// <summary>
    /// 切割完成之后的视觉反馈
    /// </summary>
    /// <returns></returns>
    IEnumerator OnCutFinish()
    {
        // The one-second wait matches the knife's first two 0.5-second tweens, so the sound and
        // the split follow the blade.
        yield return new WaitForSeconds(1);
        AudioManager.Instance.PlaySoundEffect("Sounds/Cut food");
        AudioManager.Instance.PlaySoundEffect("VO/Nice");
        /*切开后两块水果分离移动到合适的位置*/
        if (_step <= 4)
        {
            // Each cut separates one pair: _step 1 uses pieces 0 and 1, and _step 4 uses 6 and 7.
            int fstIndex = 2 * _step - 2;
            int sndIndex = 2 * _step - 1;
            // The gap shrinks with each cut: _step 1 adds 0.2*4 + 0.3 = 1.1, and _step 4 adds
            // 0.2*1 + 0.3 = 0.5.
            float x = fruits[fstIndex].position.x + 0.2f * (4 - (_step - 1)) + 0.3f/*水果之间的距离*/;

            fruits[fstIndex].DOMove(new Vector3(x, fruits[fstIndex].position.y, fruits[fstIndex].position.z), 0.5f);
            fruits[sndIndex].DOMove(new Vector3(x, fruits[sndIndex].position.y, fruits[sndIndex].position.z), 0.5f);
        }
        else {
            // The horizontal cut lifts the odd pieces 1, 3, 5, 7 and 9 by 0.3 each.
            for (int i= 0; i < 5; i++)
            {
                int index = i * 2 + 1;
                fruits[index].DOMove(new Vector3(fruits[index].position.x, fruits[index].position.y + 0.3f,
                   fruits[index].position.z), 0.5f);
            }
        }

    }
    #endregion

    #region unity method

    // Use this for initialization
    void Start()
    {
        // The begin and end handlers are empty; only the drag callbacks check for a hit.
        dragV.OnBeginDragAction += OntouchDownY;
        dragV.OnDragAction += OnMoveY;
        dragV.OnEndDragAction += moveEndY;

        dragH.OnBeginDragAction += OntouchDownH;
        dragH.OnDragAction += OnMoveH;
        dragH.OnEndDragAction += moveEndH;
        knifePos = knifeV.position;
        //初始化入场动画
        dragV.enabled = false;
        // Stores the resting order plus 3 and lifts the knife to order 20 while it slides in; drag
        // is enabled only once the tween completes.
        _sortingOrder = dragV.GetComponent<SpriteRenderer>().sortingOrder + 3;
        dragV.GetComponent<SpriteRenderer>().sortingOrder = 20;
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        knifeV.DOMove(positions[0].position, 0.5f).OnComplete(delegate
        {
            dragV.enabled = true;
        });
    }

    // Update is called once per frame
    void Update()
    {
    }
    #endregion

}
