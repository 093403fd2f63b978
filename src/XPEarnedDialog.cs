/*
 * Animates the XP a finished level earned. OnEnable shows the player's total minus this level's
 * points, as the starting value; XPEarned sets the amount and waits 0.75 seconds; FixedUpdate then
 * plays a grow-and-shrink bounce on the earned label and counts the amount into the shown total.
 * bouncingXP and animatingXP run one after the other, and the earned label is blank when neither
 * is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class XPEarnedDialog : MonoBehaviour {
    bool bouncingIn = true;
    bool animatingXP;
    bool bouncingXP;

    int currentXP;
    int endXP;
    int xPToAdd;
    int xpStep;

    float xPAddScale = 1;

    Text currentXPText; 
    Text xPToAddText;


    AbilitiesManager abilitiesMG;
    LevelManager levelMG;
    WinDialog winDialog;

    void Awake () {
        Transform panel = transform.Find("Panel");
        currentXPText = panel.Find("PlayerXPText").GetComponent<Text>(); 
        xPToAddText = panel.Find("XPAddedText").GetComponent<Text>();

        abilitiesMG = FindObjectOfType<AbilitiesManager>();
        levelMG = FindObjectOfType<LevelManager>();
        winDialog = GetComponent<WinDialog>();
    }

    void OnEnable () {
        currentXP = abilitiesMG.playerExperiencePoints - (int) levelMG.currentLevelPointsEarned;
        
        UpdateXPDisplay();
    }

    public void XPEarned (int levelNum) {
        //  add xp points, based on the level's points earned
        // A lost level's points were already halved by CurrentLevelFailed.
        xPToAdd = Mathf.RoundToInt(levelMG.currentLevelPointsEarned);
        
        // About a hundredth of the amount per fixed step, at least 1: 2500 XP adds 25 per step
        // over 100 steps, and 30 XP rounds to 0 and so adds 1 per step.
        xpStep = Mathf.Max(1, Mathf.RoundToInt(xPToAdd/100f));
        
        if (Debug.isDebugBuild) {
            Debug.Log("XP Earned: "+xPToAdd);
        }

        Invoke("BounceXPAddedIn", 0.75f);
    }

    void FixedUpdate () {
        if (bouncingXP) {
            BounceInXP();
            UpdateXPDisplay();
        }

        if (animatingXP) {
            IterateXPNumbers();
            UpdateXPDisplay();
        }
    }

    void BounceInXP () {
        // Grows by 0.05 per fixed step until the scale reaches 1.35, then shrinks by 0.035 until
        // it falls below 1, which ends the bounce and starts the count.
        if (xPAddScale < 1) {
            bouncingXP = false;
            animatingXP = true;
        }
        else {
            if (xPAddScale >= 1.35f) {
                bouncingIn = false;
            }

            if (bouncingIn) {
                xPAddScale += 0.05f;
            }
            else {
                xPAddScale -= 0.035f;
            }
        }
    }

    void BounceXPAddedIn () {
        bouncingXP = true;
    }

    void IterateXPNumbers () {
        if (xPToAdd > 0) {
            // The last step adds only what remains, so the shown XP ends on the exact total and
            // never overshoots.
            if (xPToAdd > xpStep) {
                currentXP += xpStep;
                xPToAdd -= xpStep;
            }
            else {
                currentXP += xPToAdd;
                xPToAdd = 0;
            }

            UpdateXPDisplay();
        }
        else {
            animatingXP = false;
        }
    }

    void UpdateXPDisplay () {
        currentXPText.text = "XP "+currentXP.ToString();
        
        if (bouncingXP || animatingXP) {
            xPToAddText.text = "Earned +"+xPToAdd.ToString();
            xPToAddText.transform.localScale = new Vector2(xPAddScale,xPAddScale);
        }
        else {
            xPToAddText.text = string.Empty;
        }
    }
}
