/*
 * Changes a fish's flight after launch. FishLaunched nearly switches off gravity, so the fish
 * flies almost straight. The first trigger with anything other than water or the fish catcher
 * restores full gravity, ends the fish on a wall, and pops a bubble it hits.
 */
using UnityEngine;

public class BlastFish : MonoBehaviour
{
    private Fish fish;
    private Rigidbody2D rb;
    private ColorableFish fishColorable;

    private void Awake()
    {
        fish = GetComponent<Fish>();
        fishColorable = GetComponent<ColorableFish>();
        rb = GetComponent<Rigidbody2D>();
    }

    public void FishLaunched()
    {
        rb.gravityScale = 0.01f;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "Water" || col.tag == "FishCatcher")
        {
            return;
        }

        rb.gravityScale = 1f;


        if(col.tag == "Wall")
        {
            fish.Quit();
        }

        if(col.tag == "Bubble")
        {
            Colorable colo = col.GetComponent<Colorable>();

            // ColorType is a class, so only the same color instance matches.
            if(colo && fishColorable.color == colo.color)
            {
                Matchable match = col.GetComponent<Matchable>();

                if(match)
                {
                    match.PopAndTell(col.transform.position, match.MatchingNeighbors());
                }
            }else if(!colo)
            {
                col.GetComponent<Poppable>().PopInTime(0f);
            }
        }
    }
}
