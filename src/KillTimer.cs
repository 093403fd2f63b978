/*
 * Destroys its own GameObject once timeToDie seconds, four by default, have passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillTimer : MonoBehaviour
{
    private float timer;
    public float timeToDie = 4.0f;

    void Update()
    {
        if(timer >= timeToDie)
        {
            Destroy(gameObject);
        }
        timer += Time.deltaTime;
    }
}
