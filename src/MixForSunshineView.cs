/*
 * Runs a mixing step where three draggable ingredients are dropped onto a bowl collider in any
 * order. Start keeps the drags disabled until a banner slides in, then enables them and plays
 * voice prompts. Update watches for a held mouse button with an ingredient's trigger point over
 * col, disables every drag and dispatches through DoDrop to that ingredient's tween chain. Each
 * chain ends by re-enabling the drags, marking the item in menu and setting its own finished flag.
 * When all three flags are set, Update sets isFinished. Index 0, 1 and 2 of drags, pos and
 * mixInbowl must be sugar, orange and lemon respectively.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class MixForSunshineView : MonoBehaviour
{
    public UGUIDrag[] drags;
    public Transform[] pos;
    /// <summary>
    /// Images in the bowl, one per ingredient; each chain tweens its image's colour to opaque
    /// white.
    /// </summary>
    public Transform[] mixInbowl;
    public BoxCollider2D col;
    public Transform banner;
    public Transform bannerPos;
    public Image juice;
    public Image lemonDrop;
    public ParticleSystem ps;
    public Ingredients menu;
    /// <summary>
    /// True while the orange pour runs. During that time Update skips drop detection and animates
    /// the juice stream sprites instead.
    /// </summary>
    private bool _isStartOrange;
    private int _step;
    private float _duration;
    /// <summary>
    /// One flag per ingredient, each set only at the very end of that ingredient's chain.
    /// </summary>
    private bool _isOrangeFinished;
    private bool _isSugarFinished;
    private bool _isLemonFinished;
    public bool isFinished;
    public Button btnNext;
    public Transform UI;

    public void Show()
    {
        gameObject.SetActive(true);
        UI.gameObject.SetActive(true);
    }
    public void ShowNextButton()
    {
        if (!btnNext.gameObject.activeSelf)
        {
            btnNext.gameObject.SetActive(true);
            btnNext.transform.DOScale(Vector3.one, 0.5f);
        }
    }
    public void hide()
    {
        btnNext.gameObject.SetActive(false);
        btnNext.transform.localScale = Vector3.zero;
        gameObject.SetActive(false);
        UI.gameObject.SetActive(false);
    }
    // Use this for initialization
    void Start()
    {
        // Drags stay disabled until the banner arrives, so nothing can be dropped while it is
        // still sliding in.
        for (int i = 0; i < drags.Length; i++)
        {
            drags[i].enabled = false;
        }
        AudioManager.Instance.PlaySoundEffect("Sounds/Tools slide in and out");
        banner.DOMove(bannerPos.position, 1f).OnComplete(() =>
        {
            for (int i = 0; i < drags.Length; i++)
            {
                drags[i].enabled = true;
            }
            AudioManager.Instance.PlaySoundEffect("VO/Now add 50-mililiter orange juice");
            AudioManager.Instance.PlaySoundEffect("VO/2-drops of lemon and 5-gram sugar into the bowl", 1f, 4f);
        });
    }

    /// <summary>
    /// 0 maps to sugar and 1 to orange; any other index, in practice 2, maps to lemon.
    /// </summary>
    private void DoDrop(int index)
    {
        if (index == 0)
        {
            DoSugar();
        }
        else if (index == 1)
        {
            DoOrange();
        }
        else {
            DoLemon();
        }
    }
    private void DoOrange()
    {
        GameObject goOrange = drags[1].gameObject;
        Transform position = pos[1];
        // This flag is set before the 2 s move and rotate, so drop detection stops at once. Update
        // starts stepping sprites on the still-inactive juice image.
        _isStartOrange = true;
        goOrange.transform.DOMove(position.position, 1f).OnComplete(() =>
        {
            goOrange.transform.DORotateQuaternion(position.rotation, 1f).OnComplete(() =>
            {
                // Resetting the counters restarts the frame cycle at index 2 just as the juice
                // stream becomes visible.
                _duration = 0;
                _step = 0;
                juice.gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("Sounds/Pouring juice");
                // The pour lasts as long as this 3 s colour tween on the bowl's orange layer.
                mixInbowl[1].gameObject.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 3f).OnComplete(() =>
                {
                    juice.gameObject.SetActive(false);
                    // The flag is cleared before the slide-out, so Update resumes drop checks. The
                    // drags stay disabled until the slide finishes.
                    _isStartOrange = false;
                    goOrange.transform.DOMoveX(10f, 1f).OnComplete(() =>
                    {
                        for (int i = 0; i < drags.Length; i++)
                        {
                            drags[i].enabled = true;
                        }
                        AudioManager.Instance.PlaySoundEffect("VO/Sweet");
                        menu.SetItemFinished(SunshineJuiceIngredients.OrangeJuice, true);
                        _isOrangeFinished = true;
                    });
                });
            });
        });
    }

    private void DoSugar()
    {
        GameObject goSugar = drags[0].gameObject;
        Transform position = pos[0];
        goSugar.transform.DOMove(position.position, 1f).OnComplete(() =>
        {
            goSugar.transform.DORotateQuaternion(position.rotation, 1f).OnComplete(() =>
            {
                ps.Play();
                // The shake is four 0.2 s moves inserted at 0, 0.2, 0.4 and 0.6 s. Each target is
                // computed before any of them starts, from the same resting position. For a
                // resting y of 1 the targets are 1.5, 0.5, 1.5 and 0.5, so the shaker bounces
                // rather than drifting.
                Sequence sequence = DOTween.Sequence();
                float time = 0f;
                AudioManager.Instance.PlaySoundEffect("Sounds/Shake");
                sequence.Insert(time, goSugar.transform.DOMove(new Vector3(goSugar.transform.position.x, goSugar.transform.position.y + 0.5f, goSugar.transform.position.z), 0.2f));
                time += 0.2f;
                sequence.Insert(time, goSugar.transform.DOMove(new Vector3(goSugar.transform.position.x, goSugar.transform.position.y - 0.5f, goSugar.transform.position.z), 0.2f));
                time += 0.2f;
                sequence.Insert(time, goSugar.transform.DOMove(new Vector3(goSugar.transform.position.x, goSugar.transform.position.y + 0.5f, goSugar.transform.position.z), 0.2f));
                time += 0.2f;
                // Insert returns the sequence itself, so this callback fires after the whole 0.8 s
                // shake, not after the last move.
                sequence.Insert(time, goSugar.transform.DOMove(new Vector3(goSugar.transform.position.x, goSugar.transform.position.y - 0.5f, goSugar.transform.position.z), 0.2f)).OnComplete(() =>
                     {
                         mixInbowl[0].gameObject.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f).OnComplete(() =>
                         {
                             goSugar.transform.DOMoveX(10f, 1f).OnComplete(() =>
                             {
                                 for (int i = 0; i < drags.Length; i++)
                                 {
                                     drags[i].enabled = true;
                                 }
                                 AudioManager.Instance.PlaySoundEffect("VO/Great");
                                 menu.SetItemFinished(SunshineJuiceIngredients.HalfACupOfSugar, true);
                                 _isSugarFinished = true;
                             });
                         });
                     });
            });
        });
    }

    private void DoLemon()
    {
        GameObject goLemon = drags[2].gameObject;
        Transform position = pos[2];
        goLemon.transform.DOMove(position.position, 1f).OnComplete(() =>
        {
            goLemon.transform.DORotateQuaternion(position.rotation, 1f).OnComplete(() =>
            {
                // The squeeze tweens the y scale to 0.8, 1, 0.6 and back to 1, each step taking
                // 0.2 s.
                Sequence sequence = DOTween.Sequence();
                float time = 0f;
                sequence.Insert(time, goLemon.transform.DOScale(new Vector3(1, 0.8f, 1), 0.2f));
                time += 0.2f;
                sequence.Insert(time, goLemon.transform.DOScale(new Vector3(1, 1f, 1), 0.2f));
                time += 0.2f;
                sequence.Insert(time, goLemon.transform.DOScale(new Vector3(1, 0.6f, 1), 0.2f));
                time += 0.2f;
                sequence.Insert(time, goLemon.transform.DOScale(new Vector3(1, 1f, 1), 0.2f)).OnComplete(() =>
                {
                    // The drop's start position is saved so the second drop can start from the
                    // same place, because the first one ends 2 units lower.
                    Vector3 dropPos = lemonDrop.transform.position;
                    lemonDrop.gameObject.SetActive(true);
                    // The drop fades to fully transparent over the same second in which it falls 2
                    // units.
                    lemonDrop.DOColor(new Color(1, 1, 1, 0), 1f);
                    AudioManager.Instance.PlaySoundEffect("Sounds/Water drop");
                    lemonDrop.transform.DOMove(new Vector3(lemonDrop.transform.position.x, lemonDrop.transform.position.y - 2f, lemonDrop.transform.position.z), 1f).OnComplete(() =>
                      {
                          lemonDrop.gameObject.SetActive(false);
                          mixInbowl[2].gameObject.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f).OnComplete(() =>
                          {
                              // Position and alpha are restored here because the first drop left
                              // the image lowered and invisible.
                              lemonDrop.transform.position = dropPos;
                              lemonDrop.color = new Color(1, 1, 1, 1);
                              lemonDrop.gameObject.SetActive(true);
                              lemonDrop.DOColor(new Color(1, 1, 1, 0), 1f);
                              AudioManager.Instance.PlaySoundEffect("Sounds/Water drop");
                              lemonDrop.transform.DOMove(new Vector3(lemonDrop.transform.position.x, lemonDrop.transform.position.y - 2f, lemonDrop.transform.position.z), 1f).OnComplete(() =>
                              {
                                  lemonDrop.gameObject.SetActive(false);
                                  // After the first drop the lemon layer is already opaque white,
                                  // so this tween changes nothing visible and acts as a 1 s pause
                                  // before the slide-out.
                                  mixInbowl[2].gameObject.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 1f).OnComplete(() =>
                                  {
                                      goLemon.transform.DOMoveX(10f, 1f).OnComplete(() =>
                                      {
                                          for (int i = 0; i < drags.Length; i++)
                                          {
                                              drags[i].enabled = true;
                                          }
                                          AudioManager.Instance.PlaySoundEffect("VO/Fabulous");
                                          menu.SetItemFinished(SunshineJuiceIngredients.TwoDropsOfLemon, true);
                                          _isLemonFinished = true;
                                      });
                                  });
                              });
                          });
                      });
                });
            });
        });
    }
    // Update is called once per frame
    void Update()
    {
        if (!isFinished)
        {
            if (!_isStartOrange)
            {
                if (Input.GetMouseButton(0))
                {
                    // The loop runs over a fixed 3 rather than drags.Length, so drags must hold at
                    // least three items. The break lets only the first matching ingredient be
                    // dropped in a frame.
                    for (int i = 0; i < 3; i++)
                    {
                        if (drags[i].isDragging && col.OverlapPoint(drags[i].triggerPos.position))
                        {
                            drags[i].OnEndDrag(null);
                            // Every drag is disabled, not only the dropped one, so no second
                            // ingredient can start while a chain is running.
                            for (int j = 0; j < drags.Length; j++)
                            {
                                drags[j].enabled = false;
                            }
                            DoDrop(i);
                            break;
                        }

                    }
                }
            }
            else if (_isStartOrange)
            {
                _duration += Time.deltaTime;
                // This follows the same pacing as the mould pour: frames 2, 3, 1 every 0.2 s. Each
                // frame is loaded from Resources as "mixForCarrot/orage_drop" plus the index.
                if (_duration >= _step * 0.2)
                {
                    _step++;
                    int index = _step % 3 + 1;
                    juice.overrideSprite = Resources.Load("mixForCarrot/orage_drop" + index, typeof(Sprite)) as Sprite;
                }
            }
        }

        // This check sits outside the isFinished guard, but its own !isFinished test makes it take
        // effect only once, on the first frame after all three chains end.
        if (_isLemonFinished && _isOrangeFinished && _isSugarFinished && !isFinished)
        {
            isFinished = true;
        }
    }
}
