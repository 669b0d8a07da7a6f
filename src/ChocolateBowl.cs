/*
 * Runs the tap-to-break chocolate bowl. Init resets the tap count and shows the whole bar. Update
 * turns a click on this bowl's collider into view.OnClick, which calls touchChocolate. Each tap
 * swaps the bar's chunk image and spawns chocolateCount pieces at the pos markers. After 0.6
 * seconds the pieces are hidden and the next mixed image is loaded onto chocolates, and
 * _isDropping blocks taps until that load finishes. ChocolateView polls getTouchTime and moves on
 * once the count reaches 4.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ChocolateBowl : MonoBehaviour
{
    public int _chocolateIndex;
    public Transform chocolate;
    public BoxCollider2D collider;
    public ChocolateView view;
    public Transform chocolateParent;
    public Transform[] pos;   
    public Transform chocolates;

    /// <summary>
    /// Pieces are placed at pos[0] to pos[chocolateCount-1], so this must not exceed pos.Length.
    /// </summary>
    [Tooltip("Max 7")]
    public int chocolateCount;
    public bool canTouch;
    private int _touchedTime;
    private bool _isDropping;
    /// <summary>
    /// Starts at -1 so the first nonzero step passed to SetMixStep always loads.
    /// </summary>
    private int _curStep = -1;
    
    
    
	void Start () 
    {
	}

    private void DestoryAllChocolatePrefabs()
    {
        int count = chocolates.childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject.Destroy(chocolates.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Step 0 does nothing. Any other step first destroys the child objects of chocolates, then
    /// loads chocolate{index}_{step}.png only when the step differs from the last one loaded, so
    /// repeating a step clears the children without reloading.
    /// </summary>
    public void SetMixStep(int StepIndex)
    {
        if(StepIndex != 0) {
            if(chocolates.childCount > 0) {
                DestoryAllChocolatePrefabs();
            }
            if(_curStep != StepIndex){
                _curStep = StepIndex;
                StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "chocolate/mix/chocolate" + _chocolateIndex + "_" + StepIndex + ".png", chocolates.gameObject));
            }
        }
    }
    
    public int getTouchTime()
    {
        return _touchedTime;
    }

    public void hidePlate()
    {
        transform.DOMoveX(10f, 1f);
    }
    
    /// <summary>
    /// Before the first tap the bar shows chunk image _1. Tap 1 sets it to _2, tap 2 to _3 and tap
    /// 3 to _4, and tap 4 hides the bar. After each tap the mix image chocolate{index}_{taps}.png
    /// is loaded, and every second tap also plays the praise voice.
    /// </summary>
    public void touchChocolate()
    {
        if (_isDropping)
        {
            return;
        }
        // Set before anything else so taps during the 0.6 second delay and the texture load are
        // ignored; only the load callback clears it.
        _isDropping = true;
        _touchedTime++;
        AudioManager.Instance.PlaySoundEffect("Sounds/Click button");
        if (_touchedTime % 2 == 0)
        {
            AudioManager.Instance.PlaySoundEffect("VO/Well done");
        }
        if (_touchedTime <= 3)
        {
            DynamicAsset content = chocolate.gameObject.GetComponent<DynamicAsset>();
            content.url = "chocolate/chunk/" + _chocolateIndex + "_" + (_touchedTime + 1) + ".png";
        }
        else
        {
            chocolate.gameObject.SetActive(false);
        }
        GameObject[] goChocolates = new GameObject[chocolateCount];
        for (int i = 0; i < chocolateCount; i++)
        {
            goChocolates[i] = CreateChocolate(i);
        }
        StartCoroutine(OnChangeChocolate(goChocolates));
    }

    IEnumerator OnChangeChocolate(GameObject[] goChocolate)
    {
        // Leaves the spawned pieces on screen for 0.6 seconds before hiding them.
        yield return new WaitForSeconds(0.6f);
        foreach (GameObject go in goChocolate)
        {
            go.SetActive(false);
        }
        StartCoroutine(SpriteLoader.LoadTexture(SpriteLoader.ResourceType.StreamingAssets, "chocolate/mix/chocolate" + _chocolateIndex + "_" + _touchedTime + ".png", chocolates.gameObject,
            ()=>
            {
                _isDropping = false;
                // The renderer was disabled in Init, so the mixed image first appears once its
                // texture has loaded.
                chocolates.GetComponent<SpriteRenderer>().enabled = true;
            }));
    }
    

    

    /// <summary>
    /// Removes only the Rigidbody2D components from the children of chocolates and keeps the
    /// objects; ChocolateView hands this method to the spoon as a callback.
    /// </summary>
    public void DestoryAllRigidBody()
    {
        int count = chocolates.childCount;
        for (int i = 0; i < count; i++)
        {
            UnityEngine.Object.Destroy(chocolates.GetChild(i).gameObject.GetComponent<Rigidbody2D>());
        }
    }

    public Transform GetPosByIndex(int index)
    {
        return pos[index];
    }
    
    /// <summary>
    /// Loads the prefab from Resources on each call, parents it to chocolateParent at the world
    /// position of pos[index], and points its DynamicAsset at chunk image _0.
    /// </summary>
    public GameObject CreateChocolate(int index)
    {
        GameObject chocolatePre = Resources.Load("Prefabs/OneChocolate", typeof(GameObject)) as GameObject;
        GameObject choSprite = GameObject.Instantiate(chocolatePre);
        choSprite.transform.parent = chocolateParent;
        choSprite.transform.position = GetPosByIndex(index).position;
        DynamicAsset content = choSprite.GetComponent<DynamicAsset>();
        content.url = "chocolate/chunk/" + _chocolateIndex + "_" + 0 + ".png";
        return choSprite;
    }

    public void Init(int chocolateIndex)
    {
        _chocolateIndex = chocolateIndex;
        chocolate.gameObject.SetActive(true);
        DynamicAsset content = chocolate.gameObject.GetComponent<DynamicAsset>();
        content.url = "chocolate/chunk/" + chocolateIndex + "_" + 1 + ".png";
        _touchedTime = 0;
        // Stays hidden until the first tap's mixed image loads in OnChangeChocolate.
        chocolates.gameObject.GetComponent<SpriteRenderer>().enabled = false;
    }
    
	void Update ()
    {
	    if (canTouch)
	    {
	        if (Input.GetMouseButtonDown(0))
	        {
	            // A zero-direction cast acts as a point test at the cursor's world position; only
	            // the collider it reports is compared with this bowl's.
	            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
                if (hit.collider != null)
	            {
	                if (hit.collider == collider)
	                {
	                    view.OnClick();
	                }
	            }
	        }
        }
	}
}
