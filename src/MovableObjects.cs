/*
 * Pushes the attached Rigidbody in a random horizontal direction every two seconds.
 */
using UnityEngine;

public class MovableObjects : MonoBehaviour
{
    public float punchForce;
    Rigidbody m_Rigidbody;

    const float TIME_TO_PUNCH = 2;
    float timerPunch;

    void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (Time.time > timerPunch)
        {
            Punch();
        }
    }

    void Punch()
    {
        // Adding to the previous due time keeps punches on a two-second grid counted from time
        // zero, rather than from when the last punch ran.
        timerPunch += TIME_TO_PUNCH;
        float randomX = Random.Range(-1f, 1f);
        float randomZ = Random.Range(-1f, 1f);
        Vector3 direction = new Vector3(randomX, 0, randomZ).normalized;
        // Acceleration mode makes the push ignore the body's mass.
        m_Rigidbody.AddForce(direction * punchForce, ForceMode.Acceleration);
    }
}
