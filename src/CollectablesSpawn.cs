/*
 * Spawns collectable pickups, choosing at random between the balls and carbon prefabs and among
 * the spawn points. Start places three at once. After that, each successful SpawnCollectables call
 * adds one more, triggers the shout animation and sound, and starts a five-second cooldown that
 * Update turns into the canSpawn flag.
 */
using System;
using UnityEngine;

public class CollectablesSpawn : MonoBehaviour
{
    public CollectableComponent[] collectablesObjects;
    
    public GameObject[] spawnPoints;


    public CollectableComponent carbon;
    public CollectableComponent balls;

    
    private float SPAWN_DELAY= 5f;
    private int maxCollectableActive = 3;
    private Animator animatorSapoPerro;
    
    private float spawnTimer;

    private bool haveSpawn;
    private bool canSpawn;
    private int currentActivated;

    // Start is called before the first frame update
    void Start()
    {
        animatorSapoPerro = GetComponent<Animator>();
        InitCollectables();
    }

    void Update()
    {
        // spawnTimer starts at 0, so the first call is allowed as soon as the clock passes zero; a
        // call at t=12 sets the timer to 17 and blocks calls until t passes 17.
        if (Time.time > spawnTimer)
        {
            canSpawn = true;
        }
        else
        {
            canSpawn = false;
        }
        
    }

    private void InitCollectables()
    {      
        for (int i = 0; i < maxCollectableActive; i++)
        {
            ActiveCollectables();
        }
    }

    public void SpawnCollectables()
    {
        
        if (!canSpawn)
        {
            return;
        }

        spawnTimer = Time.time + SPAWN_DELAY;
        
        animatorSapoPerro.SetTrigger("grita");
        AudioManager.Instance.Play(AudioManager.SAPO_PERRO);

        ActiveCollectables();
    }

    private void ActiveCollectables()
    {
        // Integer Random.Range excludes the upper bound, so any spawn point can be picked and type
        // is 0 (balls) or 1 (carbon).
        GameObject point = spawnPoints[UnityEngine.Random.Range(0, spawnPoints.Length)];
        int type = UnityEngine.Random.Range(0, 2);
        
        CollectableComponent collectable;
        collectable = Instantiate(type == 0 ? balls : carbon);
        collectable.transform.position = point.transform.position;
        collectable.gameObject.SetActive(true);
        collectable.SetAvailableState(false);
        collectable.gameObject.transform.position = point.transform.position;

    }

}
