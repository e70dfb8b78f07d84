/*
 * Keeps a stack of inactive copies of one prefab for reuse. Awake creates size copies up front,
 * GetObject pops the last one and activates it, and ReleaseObject deactivates an object and pushes
 * it back. When the stack is empty, GetObject instantiates one more, so the pool grows instead of
 * failing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletPool : MonoBehaviour
{
    private static BulletPool instance;
    public static BulletPool Instance => instance;

    [SerializeField] private GameObject obj;
    [SerializeField] private int size;

    [SerializeField] private List<GameObject> objs;

    private GameObject currentBullet;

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

    public void ReleaseObject(GameObject bullet)
    {
        bullet.gameObject.SetActive(false);
        objs.Add(bullet);
    }

    private void AddObject()
    {
        currentBullet = Instantiate(obj);
        // Fresh copies start at the pool's own position and inactive, so they stay hidden until
        // handed out.
        currentBullet.transform.position = transform.position;
        currentBullet.gameObject.SetActive(false);
        objs.Add(currentBullet);
    }

    private GameObject AllocateObject()
    {
        // Taking from the end avoids shifting the list; the most recently released object is the
        // next one returned.
        GameObject outObj = objs[^1];
        objs.RemoveAt(objs.Count - 1);
        outObj.gameObject.SetActive(true);
        return outObj;
    }
}
