/*
 * Spawns the fruit pieces for a flavor and reports when they have all disappeared. Init loads a
 * prefab named by CommonDef and creates three pieces when that name is "blueberry1", otherwise
 * one. Each piece is initialized and kept in _fruitList. DODisappear tells every piece to
 * disappear, then Update polls them until all report finished and raises isDisappearFinished.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChoppingBoardForFall : MonoBehaviour {

    public Transform[] pos;

    public Transform parent;

    public EdgeCollider2D col;

    /// <summary>
    /// Init appends to this list and only Reset empties it.
    /// </summary>
    List<GameObject> _fruitList = new List<GameObject>();

    public bool isDisappearFinished = false;

    public bool isDOingDisappear = false;

    public void Init(int iceCreamIndex)
    {
        CommonDef.FruitTypeForYogurt fruitType = CommonDef.GetInstance().getFruitTypeByindex(iceCreamIndex);
        string prefabName = CommonDef.GetInstance().getPrefabeNameByIndex(iceCreamIndex);
        GameObject prefab = Resources.Load("Prefabs/" + prefabName, typeof(GameObject)) as GameObject;

        if (prefabName == "blueberry1")
        {
            // This branch needs pos to hold at least three transforms.
            for (int i = 0; i < 3; i++)
            {
                GameObject piece= GameObject.Instantiate<GameObject>(prefab);
                piece.SetActive(true);
                piece.GetComponent<OneFruitToFall>().Init(iceCreamIndex);
                piece.transform.position = pos[i].position;
                // World position is set before parenting; scale is then forced to 1 under the new
                // parent.
                piece.transform.SetParent(parent);
                piece.transform.localScale = new Vector3(1,1,1);
            
                _fruitList.Add(piece);
            }
        }
        else
        {
            GameObject piece = GameObject.Instantiate<GameObject>(prefab);
            piece.SetActive(true);
            piece.GetComponent<OneFruitToFall>().Init(iceCreamIndex);
            piece.transform.position = pos[0].position;
            piece.transform.SetParent(parent);
            piece.transform.localScale = new Vector3(1,1,1);
            _fruitList.Add(piece);
        }
        
    }

    // Use this for initialization
    void Start()
    {
    }

    public void Reset()
    {
        // Only empties the list; pieces already spawned are not destroyed here.
        _fruitList.Clear();
    }

    public void DODisappear()
    {
        isDOingDisappear = true;    
        foreach (GameObject piece in _fruitList)
        {
            piece.GetComponent<OneFruitToFall>().DoDisappear();
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (isDOingDisappear)
        {
            bool isFinished=false;
            // The loop stops at the first unfinished piece, so isFinished ends true only when
            // every piece is done; with an empty list it stays false.
            foreach (GameObject piece in _fruitList)
            {
                isFinished=piece.GetComponent<OneFruitToFall>().isDisappearFinished;
                if (isFinished == false)
                {
                    break;
                }
            }
            if (isFinished)
            {
                isDisappearFinished = true;
                // Stops the polling; isDisappearFinished is never cleared in this class.
                isDOingDisappear = false;
            }
        }
    }
}
