/*
 * Draws a dotted preview of the loaded fish's flight while the mouse button is held. Update starts
 * aiming on a press, redraws the preview on every held frame, and stops aiming on release.
 * RenderPredictionPath steps a small physics simulation forward from the fish's position, using
 * the launch force from the fish manager and bouncing off colliders. SetDots then places a pool of
 * 50 prefab dots along the sampled points. NewFishLoaded must run before aiming, because it
 * supplies the fish, collider radius and mass that the simulation needs.
 */
using System.Collections.Generic;
using UnityEngine;

public class AimLine : MonoBehaviour
{
    private LevelReferencesManager lr;
    private GlobalReferenceManager r;
    private LineRenderer lineRendOne;
    private float fishColRadius;
    private float fishMass;
    private float stepTime;
    private Vector3 fishLaunchPoint;
    private Vector2 gravity;
    private Fish fish;
    private bool launchedFromZero;

    public bool aiming;
    public bool validAim;

    private Color mainColor;

    private GameObject dottedLineParent;
    private List<GameObject> dots = new List<GameObject>();
    private List<SpriteRenderer> dotRenderers = new List<SpriteRenderer>();
    /// <summary>
    /// Number of simulated points between neighbouring dots, so 50 dots cover at most about 350
    /// samples.
    /// </summary>
    private int pointsPerDot = 7;
    /// <summary>
    /// Fractional offset from 0 to 7, added to each dot's sample index, which makes the dotted line
    /// crawl along the path.
    /// </summary>
    private float walkingDotsIndex;



    private void Awake()
    {
        GameObject globalManagers = GameObject.FindGameObjectWithTag("GlobalManagers");

        // Global managers may be absent, leaving r null. The code then skips the level-started
        // check and uses a prediction length of 9.
        if(globalManagers)
        {
            r = globalManagers.GetComponent<GlobalReferenceManager>();
        }

        lr = GameObject.FindGameObjectWithTag("LevelManagers").GetComponent<LevelReferencesManager>();
        lineRendOne = GetComponent<LineRenderer>();
        // One fifth of a fixed physics step, so the preview takes five sub-steps per physics tick.
        stepTime = Time.fixedDeltaTime * 0.2f;

        dottedLineParent = new GameObject("DottedLine");
        dottedLineParent.transform.SetParent(transform);
        GenerateDots();
    }

    private void GenerateDots()
    {
        // Builds the fixed pool once. SetDots only moves, recolors and toggles these dots, and
        // loops over the parent's child count.
        for(int i=0; i<50; i++)
        {
            dots.Add(Instantiate(Resources.Load("Level/AimLineDot")) as GameObject);
            dots[i].transform.SetParent(dottedLineParent.transform);
            dotRenderers.Add(dots[i].GetComponent<SpriteRenderer>());
            dotRenderers[i].color = new Color(1, 1, 1, 0.25f);
        }
    }

    private void OnEnable()
    {
        ClearPath();
    }

    void Update()
    {
        // A press starts aiming only if a fish is loaded and settled, the level has started
        // (checked only when r exists), the pointer is not over UI and the camera is not panning.
        if(Input.GetKeyDown(KeyCode.Mouse0) && !aiming)
        {
            if(!fish)
            {
                return;
            }
            
            if(fish && !fish.swimmable.Settled())
            {
                return;
            }

            if(r && !r.levelMG.levelStarted)
            {
                return;
            }
            
            if(Layout.IsPointerOverUIObject() || lr.levelCamera.panMode)
            {
                validAim = false;
                return;
            }

            lr.colorMG.DimLevelBG();
            validAim = true;
            aiming = true;
        }

        else if(Input.GetKey(KeyCode.Mouse0) && aiming)
        {
            RenderPredictionPath(lr.fishMG.LaunchForce());
        }

        else if(Input.GetKeyUp(KeyCode.Mouse0) && aiming)
        {
            lr.colorMG.NormalizeLevelBG();
            aiming = false;
            return;
        }
    }

    public void ClearPath()
    {
        dottedLineParent.SetActive(false);
    }

    private void RenderPredictionPath(Vector2 launchForce)
    {
        if(launchForce == Vector2.zero)
        {
            ClearPath();
            return;
        }

        // Advances 20 points per second and wraps once past 7, so at 60 frames per second it moves
        // about 0.33 per frame.
        walkingDotsIndex += Time.deltaTime * 20;

        if(walkingDotsIndex > pointsPerDot)
        {
            walkingDotsIndex = 0f;
        }

        List<Vector2> allPos = new List<Vector2>();
        Vector2 launchPos = fish.transform.position;
        launchedFromZero = launchPos.y <= 0.02f && launchPos.y >= -0.02f;

        SetGravity(launchPos);
        
        // Treats the force as applied for one fixed step: a force of (100, 200) on a mass of 2
        // with a 0.02 s step gives a velocity of (1, 2).
        Vector2 velocity = (launchForce / fishMass) * Time.fixedDeltaTime;

        int layerMask = LayerMask.GetMask(new string[1] { "MyDefault" });
        float distanceTraveled = 0f;
        float predictionLength = 9f;

        if(r)
        {
            // When r exists, the length comes from the level of the second ability, divided by 7.
            predictionLength = XPLevels.PredictionLengthValue(r.abilitiesMG.abilities[1].level) / 7f;
        }

        while(distanceTraveled < predictionLength)
        {
            allPos.Add(launchPos);
            Vector2 nextPos = NextPosition(launchPos, velocity, stepTime);
            float distance = Vector2.Distance(launchPos, nextPos);

            // Casts a circle slightly smaller than the fish collider, against the MyDefault layer
            // only, so bounces appear where the fish body would touch.
            RaycastHit2D hit = Physics2D.CircleCast(launchPos, fishColRadius * 0.95f, nextPos - launchPos, distance, layerMask);

            if(hit.collider)
            {
                velocity = Vector2.Reflect(velocity, hit.normal);

                // Hitting an object named Bubble cuts the remaining preview length and the
                // reflected velocity by a quarter each.
                if(hit.collider.name == "Bubble")
                {
                    predictionLength = predictionLength * 0.75f;
                    velocity = velocity * 0.75f;
                }
            }

            // Gravity is added after any bounce, and the step is recomputed from the new velocity.
            // The first nextPos only feeds the collision cast.
            velocity += gravity * stepTime;
            nextPos = NextPosition(launchPos, velocity, stepTime);
            distance = Vector2.Distance(launchPos, nextPos);
            distanceTraveled += distance;
            launchPos = nextPos;
            // Gravity is re-evaluated at each new position, so it turns off once the path drops to
            // y = 0.02 or below.
            SetGravity(launchPos);
        }

        SetDots(allPos, launchForce);
    }

    private void SetDots(List<Vector2> allPos, Vector2 launchForce)
    {
        dottedLineParent.SetActive(true);
        float opacity = 1f;

        for(int i=0; i < dottedLineParent.transform.childCount; i++)
        {
            if(allPos.Count > i * pointsPerDot + walkingDotsIndex)
            {
                // Opacity and scale fall from 1 toward 0.5 along the path. With 140 samples, dot
                // 10 gives 1 - 70/140 = 0.5, so opac = 0.75.
                opacity = (float)i * pointsPerDot / allPos.Count;
                opacity = 1f - opacity;
                float opac = 0.5f + opacity * 0.5f;

                dotRenderers[i].color = new Color(mainColor.r, mainColor.g, mainColor.b, opac);
                dots[i].transform.position = new Vector3(allPos[i * pointsPerDot + (int)walkingDotsIndex].x, allPos[i * pointsPerDot + (int)walkingDotsIndex].y, 0);
                dots[i].transform.localScale = Vector3.one * opac;
                dots[i].SetActive(true);
            }else
            {
                dots[i].SetActive(false);
            }
        }
    }

    private void SetGravity(Vector3 position)
    {
        float mult = launchedFromZero ? 1.086f : 1.015f;

        // Only points above the band around y = 0 feel gravity. At or below the band, gravity is
        // zero, and a launch from inside the band uses the larger multiplier.
        if(position.y > 0.02)
        {
            gravity = Physics.gravity * mult;
        }else if(position.y < -0.02)
        {
            gravity = Vector2.zero;
        }else
        {
            gravity = Vector2.zero;
        }
    }

    private Vector2 NextPosition(Vector2 currentPosition, Vector2 velocity, float stepTime)
    {
        // Constant-acceleration step (position plus v·t plus ½·g·t²), using whatever gravity
        // SetGravity stored last.
        return currentPosition + (velocity * stepTime + 0.5f * (gravity) * stepTime * stepTime);
    }

    public void NewColorableFishLoaded(ColorType color)
    {
        SetLineColor(color);
    }

    public void NewPowerFishLoaded()
    {
        SetLineColor(Colors.White);
    }

    public void NewFishLoaded(Fish newFish)
    {
        fish = newFish;
        SetFishRadius(newFish);
        SetFishMass(newFish);
        validAim = false;
    }

    private void SetFishRadius(Fish newFish)
    {
        fishColRadius = newFish.GetComponent<CircleCollider2D>().radius;
    }

    private void SetFishMass(Fish newFish)
    {
        fishMass = newFish.rb.mass;
    }

    private void SetLineColor(ColorType newColor)
    {
        mainColor = newColor.mainColor;

        foreach(SpriteRenderer rend in dotRenderers)
        {
            rend.color = mainColor;
        }

        if(lineRendOne)
        {
            lineRendOne.SetColors(newColor.mainColor, newColor.transColor);
        }
    }
}
