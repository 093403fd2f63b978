using UnityEngine;


//Easy to swtich to using tags instead of this component
public class PopOnCollision : MonoBehaviour {

    bool popAfterTime;
    Poppable poppable;
    float timeToPop = 0.2f;

    void Awake()
    {
        poppable = GetComponent<Poppable>();
    }


    void OnCollisionEnter2D(Collision2D col)
    {
        Debug.Log("PopOnCollision: OnCollisionEnter2D");
        // Only objects tagged "Fish" trigger the delayed pop.
        if(col.gameObject.tag != "Fish")
        {
            return;
        }

        poppable.PopInTime(timeToPop);

    }

}
