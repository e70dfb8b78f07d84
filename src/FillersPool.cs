/*
 * Object pool for filler prefabs, kept as a stack of inactive copies. Awake pre-creates size
 * copies, GetObject takes the last one and activates it, and ReleaseObject deactivates a filler
 * and puts it back. An empty stack makes GetObject instantiate a new copy, so callers always
 * receive an object.
 */
using System.Collections.Generic;
using UnityEngine;

public class FillersPool : MonoBehaviour
{
    private static FillersPool instance;
    public static FillersPool Instance => instance;

    [SerializeField] private GameObject obj;
    [SerializeField] private int size;

    [SerializeField] private List<GameObject> objs;

    private GameObject currentFiller;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            PrepareObject();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void PrepareObject()
    {
        objs = new List<GameObject>();
        for (int i = 0; i < size; i++)
        {
            AddObject();
        }
    }

    public GameObject GetObject()
    {
        if (objs.Count == 0)
        {
            AddObject();
        }
        return AllocateObject();
    }

    public void ReleaseObject(GameObject filler)
    {
        filler.gameObject.SetActive(false);
        objs.Add(filler);
    }

    private void AddObject()
    {
        currentFiller = Instantiate(obj);
        // New copies are placed at the pool's position and deactivated until a caller takes them.
        currentFiller.transform.position = transform.position;
        currentFiller.gameObject.SetActive(false);
        objs.Add(currentFiller);
    }

    private GameObject AllocateObject()
    {
        // Removing from the end keeps the operation cheap and returns the most recently released
        // filler first.
        GameObject outObj = objs[^1];
        objs.RemoveAt(objs.Count - 1);
        outObj.gameObject.SetActive(true);
        return outObj;
    }
}
