/*
 * Steps through the character's clips one after another and, for each melee clip, stages a
 * matching Terminator opponent so the pair can be watched together. A coroutine started in Start
 * writes each clip name into AnimationLabel and waits out its length. Update reads that shared
 * field every frame and, when it begins with "Melee-", splits it into type, weapon, facing and an
 * optional variation. Those parts drive three steps in a fixed order: show one weapon model, place
 * the two roots opposite each other, and play the counterpart clip on each weapon model. OnGUI
 * prints the current clip name and the clip sent to the selected weapon model.
 */
using UnityEngine;
using System.Collections;

public class AnimationApprovalScript : MonoBehaviour
{
    /// <summary>
    /// Model whose Animation component supplies the clips. The coroutine enumerates and plays all
    /// of them, so AnimationLabel is set only if that component holds at least one clip.
    /// </summary>
    public GameObject Character;
    /// <summary>
    /// Root moved by SetTerminatorFacing. For an attack clip it is placed two units from the
    /// origin; for a defence clip it is reset to the origin with zero rotation.
    /// </summary>
    public GameObject CharacterParent;

    // Terminator Armor
    public GameObject TerminatorPowerFist;
    /// <summary>
    /// One model per weapon. SetTerminatorWeapon keeps at most one of them active, while
    /// SetTerminatorAnimation calls Play on every one, so each needs an Animation component holding
    /// the clip names built there.
    /// </summary>
    public GameObject TerminatorPowerSword;
    public GameObject TerminatorChainFist;
    public GameObject TerminatorThunderHammer;
    public GameObject TerminatorLightningClaws;
    public GameObject TerminatorForceAxe;
    public GameObject TerminatorGeneric;

    /// <summary>
    /// Root for the opponent, placed by SetTerminatorFacing on the opposite side from
    /// CharacterParent.
    /// </summary>
    public GameObject TerminatorParent;

    /// <summary>
    /// Name of the clip the coroutine is playing, written by WaitUntilAnimationIsDone and parsed by
    /// Update each frame. For example "Melee-ATT-PS-LEFT-02" yields type ATT, weapon PS, facing
    /// LEFT and variation 02.
    /// </summary>
    public string AnimationLabel;

    /// <summary>
    /// Parsed from AnimationLabel. Type is matched against DEF and ATT, weapon against PF, PS, CF,
    /// TH, FA, LC and GE, and facing against FRONT, BACK, LEFT and RIGHT; any other value makes the
    /// matching step do nothing. These fields keep their last values between labels.
    /// </summary>
    public string MeleeType;
    public string MeleeWeapon;
    public string MeleeFacing;
    public string MeleeVariation;

    /// <summary>
    /// Last clip name sent to each weapon model, read only by OnGUI. SetTerminatorAnimation
    /// rewrites all seven on every parse, not just the one for the active weapon.
    /// </summary>
    private string TerminatorPowerFistAnimation;
    private string TerminatorPowerSwordAnimation;
    private string TerminatorChainFistAnimation;
    private string TerminatorForceAxeAnimation;
    private string TerminatorThunderHammerAnimation;
    private string TerminatorLightningClawsAnimation;
    private string TerminatorGenericAnimation;

    private void OnGUI()
    {
        GUI.Label(new Rect(16f, 16f, 250f, 50f), AnimationLabel);
        // Codes are compared exactly and case-sensitively, so a lower-case code matches no branch.
        if (MeleeWeapon == "PF")
        {
            GUI.Label(new Rect(16f, 32f, 250f, 50f), TerminatorPowerFistAnimation);
        }
        if (MeleeWeapon == "PS")
        {
            GUI.Label(new Rect(16f, 32f, 250f, 50f), TerminatorPowerSwordAnimation);
        }
        if (MeleeWeapon == "CF")
        {
            GUI.Label(new Rect(16f, 32f, 250f, 50f), TerminatorChainFistAnimation);
        }
        if (MeleeWeapon == "TH")
        {
            GUI.Label(new Rect(16f, 32f, 250f, 50f), TerminatorThunderHammerAnimation);
        }
        if (MeleeWeapon == "FA")
        {
            GUI.Label(new Rect(16f, 32f, 250f, 50f), TerminatorForceAxeAnimation);
        }
        if (MeleeWeapon == "LC")
        {
            GUI.Label(new Rect(16f, 32f, 250f, 50f), TerminatorLightningClawsAnimation);
        }
        if (MeleeWeapon == "GE")
        {
            GUI.Label(new Rect(16f, 32f, 250f, 50f), TerminatorGenericAnimation);
        }
    }

    /// <summary>
    /// Reparses the label every frame, not only when it changes, so the weapon, placement and Play
    /// calls repeat for as long as a melee clip is current. A label without the "Melee-" prefix
    /// leaves everything as the last melee label set it.
    /// </summary>
    private void Update()
    {
        // The length test keeps Substring from throwing on labels shorter than six characters.
        if (AnimationLabel.Length >= 6 && AnimationLabel.Substring(0, 6) == "Melee-")
        {
            // Field 0 is the literal "Melee". The label must have at least four dash-separated
            // fields, because index 3 is read without a length check.
            string[] AnimationNameArray = AnimationLabel.Split(new char[] { '-' });
            MeleeType = AnimationNameArray[1];
            MeleeWeapon = AnimationNameArray[2];
            SetTerminatorWeapon();
            MeleeFacing = AnimationNameArray[3];
            SetTerminatorFacing();
            // Four fields mean no variation and five carry one. With six or more fields neither
            // branch runs, and MeleeVariation keeps the value from the previous label.
            if (AnimationNameArray.Length == 5)
            {
                MeleeVariation = AnimationNameArray[4];
            }
            if (AnimationNameArray.Length == 4)
            {
                MeleeVariation = string.Empty;
            }
            // Runs last because it reads MeleeType, MeleeFacing and MeleeVariation, all of which
            // are assigned above.
            SetTerminatorAnimation();
        }
    }

    /// <summary>
    /// For a recognised code, shows the matching model and hides the other six, with GE showing the
    /// generic model. An unrecognised code leaves every model in its current state.
    /// </summary>
    private void SetTerminatorWeapon()
    {
        // MeleeWeapon holds one value, so at most one of these seven blocks runs and their order
        // does not matter.
        if (MeleeWeapon == "GE")
        {
            TerminatorPowerFist.SetActive(false);
            TerminatorPowerSword.SetActive(false);
            TerminatorChainFist.SetActive(false);
            TerminatorThunderHammer.SetActive(false);
            TerminatorLightningClaws.SetActive(false);
            TerminatorForceAxe.SetActive(false);
            TerminatorGeneric.SetActive(true);
        }
        if (MeleeWeapon == "PF")
        {
            TerminatorPowerFist.SetActive(true);
            TerminatorPowerSword.SetActive(false);
            TerminatorChainFist.SetActive(false);
            TerminatorThunderHammer.SetActive(false);
            TerminatorLightningClaws.SetActive(false);
            TerminatorForceAxe.SetActive(false);
            TerminatorGeneric.SetActive(false);
        }
        if (MeleeWeapon == "PS")
        {
            TerminatorPowerFist.SetActive(false);
            TerminatorPowerSword.SetActive(true);
            TerminatorChainFist.SetActive(false);
            TerminatorThunderHammer.SetActive(false);
            TerminatorLightningClaws.SetActive(false);
            TerminatorForceAxe.SetActive(false);
            TerminatorGeneric.SetActive(false);
        }
        if (MeleeWeapon == "CF")
        {
            TerminatorPowerFist.SetActive(false);
            TerminatorPowerSword.SetActive(false);
            TerminatorChainFist.SetActive(true);
            TerminatorThunderHammer.SetActive(false);
            TerminatorLightningClaws.SetActive(false);
            TerminatorForceAxe.SetActive(false);
            TerminatorGeneric.SetActive(false);
        }
        if (MeleeWeapon == "TH")
        {
            TerminatorPowerFist.SetActive(false);
            TerminatorPowerSword.SetActive(false);
            TerminatorChainFist.SetActive(false);
            TerminatorThunderHammer.SetActive(true);
            TerminatorLightningClaws.SetActive(false);
            TerminatorForceAxe.SetActive(false);
            TerminatorGeneric.SetActive(false);
        }
        if (MeleeWeapon == "LC")
        {
            TerminatorPowerFist.SetActive(false);
            TerminatorPowerSword.SetActive(false);
            TerminatorChainFist.SetActive(false);
            TerminatorThunderHammer.SetActive(false);
            TerminatorLightningClaws.SetActive(true);
            TerminatorForceAxe.SetActive(false);
            TerminatorGeneric.SetActive(false);
        }
        if (MeleeWeapon == "FA")
        {
            TerminatorPowerFist.SetActive(false);
            TerminatorPowerSword.SetActive(false);
            TerminatorChainFist.SetActive(false);
            TerminatorThunderHammer.SetActive(false);
            TerminatorLightningClaws.SetActive(false);
            TerminatorForceAxe.SetActive(true);
            TerminatorGeneric.SetActive(false);
        }
    }

    /// <summary>
    /// Places the two roots so that the one away from the origin stands two units off on the named
    /// side, turned to face the origin, while the other is reset to the origin with zero rotation.
    /// For DEF the opponent moves; for ATT the character moves.
    /// </summary>
    private void SetTerminatorFacing()
    {
        // FRONT with DEF puts the opponent at z = 2 with yaw 180, so its forward axis points along
        // -z back toward the character at the origin. BACK uses z = -2 with yaw 0, LEFT uses x =
        // -2 with yaw 90, and RIGHT uses x = 2 with yaw -90.
        if (MeleeFacing == "FRONT" && MeleeType == "DEF")
        {
            TerminatorParent.transform.position = new Vector3(0f, 0f, 2f);
            TerminatorParent.transform.eulerAngles = new Vector3(0f, 180f, 0f);
            CharacterParent.transform.position = new Vector3(0f, 0f, 0f);
            CharacterParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
        if (MeleeFacing == "BACK" && MeleeType == "DEF")
        {
            TerminatorParent.transform.position = new Vector3(0f, 0f, -2f);
            TerminatorParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            CharacterParent.transform.position = new Vector3(0f, 0f, 0f);
            CharacterParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
        if (MeleeFacing == "LEFT" && MeleeType == "DEF")
        {
            TerminatorParent.transform.position = new Vector3(-2f, 0f, 0f);
            TerminatorParent.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            CharacterParent.transform.position = new Vector3(0f, 0f, 0f);
            CharacterParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
        if (MeleeFacing == "RIGHT" && MeleeType == "DEF")
        {
            TerminatorParent.transform.position = new Vector3(2f, 0f, 0f);
            TerminatorParent.transform.eulerAngles = new Vector3(0f, -90f, 0f);
            CharacterParent.transform.position = new Vector3(0f, 0f, 0f);
            CharacterParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }

        // The attack cases mirror the defence cases with the roles swapped: the character takes
        // the offset and rotation, and the opponent is reset. A type other than DEF or ATT, or an
        // unknown facing, leaves both transforms unchanged.
        if (MeleeFacing == "FRONT" && MeleeType == "ATT")
        {
            CharacterParent.transform.position = new Vector3(0f, 0f, 2f);
            CharacterParent.transform.eulerAngles = new Vector3(0f, 180f, 0f);
            TerminatorParent.transform.position = new Vector3(0f, 0f, 0f);
            TerminatorParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
        if (MeleeFacing == "BACK" && MeleeType == "ATT")
        {
            CharacterParent.transform.position = new Vector3(0f, 0f, -2f);
            CharacterParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            TerminatorParent.transform.position = new Vector3(0f, 0f, 0f);
            TerminatorParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
        if (MeleeFacing == "LEFT" && MeleeType == "ATT")
        {
            CharacterParent.transform.position = new Vector3(-2f, 0f, 0f);
            CharacterParent.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            TerminatorParent.transform.position = new Vector3(0f, 0f, 0f);
            TerminatorParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
        if (MeleeFacing == "RIGHT" && MeleeType == "ATT")
        {
            CharacterParent.transform.position = new Vector3(2f, 0f, 0f);
            CharacterParent.transform.eulerAngles = new Vector3(0f, -90f, 0f);
            TerminatorParent.transform.position = new Vector3(0f, 0f, 0f);
            TerminatorParent.transform.eulerAngles = new Vector3(0f, 0f, 0f);
        }
    }

    /// <summary>
    /// Plays the counterpart clip on every weapon model. A DEF label gets the ATT clip with the
    /// same facing and variation, and an ATT label gets the DEF clip. The variation suffix is
    /// appended only when it is non-empty.
    /// </summary>
    private void SetTerminatorAnimation()
    {
        // Defending

        if (MeleeType == "DEF" && MeleeVariation != string.Empty)
        {
            // With the label "Melee-DEF-PF-BACK-01" this plays "Melee-ATT-PF-BACK-01"; without the
            // -01, the next block plays "Melee-ATT-PF-BACK".
            TerminatorPowerFist.GetComponent<Animation>().Play("Melee-ATT-PF-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorPowerFistAnimation = "Melee-ATT-PF-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "DEF" && MeleeVariation == string.Empty)
        {
            TerminatorPowerFist.GetComponent<Animation>().Play("Melee-ATT-PF-" + MeleeFacing);
            this.TerminatorPowerFistAnimation = "Melee-ATT-PF-" + MeleeFacing;
        }

        // MeleeType chooses between these blocks and the DEF ones above. For any other type no
        // clip is played, and the stored names keep their old values.
        if (MeleeType == "ATT" && MeleeVariation != string.Empty)
        {
            TerminatorPowerFist.GetComponent<Animation>().Play("Melee-DEF-PF-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorPowerFistAnimation = "Melee-DEF-PF-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "ATT" && MeleeVariation == string.Empty)
        {
            TerminatorPowerFist.GetComponent<Animation>().Play("Melee-DEF-PF-" + MeleeFacing);
            this.TerminatorPowerFistAnimation = "Melee-DEF-PF-" + MeleeFacing;
        }

        // Power Sword

        // Defending
        
        if (MeleeType == "DEF" && MeleeVariation != string.Empty)
        {
            // Each model uses its own weapon code whatever MeleeWeapon holds; the weapon in the
            // label only decides which model is visible.
            TerminatorPowerSword.GetComponent<Animation>().Play("Melee-ATT-PS-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorPowerSwordAnimation = "Melee-ATT-PS-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "DEF" && MeleeVariation == string.Empty)
        {
            TerminatorPowerSword.GetComponent<Animation>().Play("Melee-ATT-PS-" + MeleeFacing);
            this.TerminatorPowerSwordAnimation = "Melee-ATT-PS-" + MeleeFacing;
        }

        // Attacking

        if (MeleeType == "ATT" && MeleeVariation != string.Empty)
        {
            TerminatorPowerSword.GetComponent<Animation>().Play("Melee-DEF-PS-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorPowerSwordAnimation = "Melee-DEF-PS-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "ATT" && MeleeVariation == string.Empty)
        {
            TerminatorPowerSword.GetComponent<Animation>().Play("Melee-DEF-PS-" + MeleeFacing);
            this.TerminatorPowerSwordAnimation = "Melee-DEF-PS-" + MeleeFacing;
        }

        // Chain Fist

        // Defending

        if (MeleeType == "DEF" && MeleeVariation != string.Empty)
        {
            TerminatorChainFist.GetComponent<Animation>().Play("Melee-ATT-CF-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorChainFistAnimation = "Melee-ATT-CF-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "DEF" && MeleeVariation == string.Empty)
        {
            TerminatorChainFist.GetComponent<Animation>().Play("Melee-ATT-CF-" + MeleeFacing);
            this.TerminatorChainFistAnimation = "Melee-ATT-CF-" + MeleeFacing;
        }

        // Attacking

        if (MeleeType == "ATT" && MeleeVariation != string.Empty)
        {
            TerminatorChainFist.GetComponent<Animation>().Play("Melee-DEF-CF-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorChainFistAnimation = "Melee-DEF-CF-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "ATT" && MeleeVariation == string.Empty)
        {
            TerminatorChainFist.GetComponent<Animation>().Play("Melee-DEF-CF-" + MeleeFacing);
            this.TerminatorChainFistAnimation = "Melee-DEF-CF-" + MeleeFacing;
        }

        // Thunder Hammer

        // Defending
        
        if (MeleeType == "DEF" && MeleeVariation != string.Empty)
        {
            TerminatorThunderHammer.GetComponent<Animation>().Play("Melee-ATT-TH-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorThunderHammerAnimation = "Melee-ATT-TH-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "DEF" && MeleeVariation == string.Empty)
        {
            TerminatorThunderHammer.GetComponent<Animation>().Play("Melee-ATT-TH-" + MeleeFacing);
            this.TerminatorThunderHammerAnimation = "Melee-ATT-TH-" + MeleeFacing;
        }

        // Attacking

        if (MeleeType == "ATT" && MeleeVariation != string.Empty)
        {
            TerminatorThunderHammer.GetComponent<Animation>().Play("Melee-DEF-TH-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorThunderHammerAnimation = "Melee-DEF-TH-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "ATT" && MeleeVariation == string.Empty)
        {
            TerminatorThunderHammer.GetComponent<Animation>().Play("Melee-DEF-TH-" + MeleeFacing);
            this.TerminatorThunderHammerAnimation = "Melee-DEF-TH-" + MeleeFacing;
        }

        // Lightning Claws

        // Defending

        if (MeleeType == "DEF" && MeleeVariation != string.Empty)
        {
            TerminatorLightningClaws.GetComponent<Animation>().Play("Melee-ATT-LC-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorLightningClawsAnimation = "Melee-ATT-LC-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "DEF" && MeleeVariation == string.Empty)
        {
            TerminatorLightningClaws.GetComponent<Animation>().Play("Melee-ATT-LC-" + MeleeFacing);
            this.TerminatorLightningClawsAnimation = "Melee-ATT-LC-" + MeleeFacing;
        }

        // Attacking

        if (MeleeType == "ATT" && MeleeVariation != string.Empty)
        {
            TerminatorLightningClaws.GetComponent<Animation>().Play("Melee-DEF-LC-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorLightningClawsAnimation = "Melee-DEF-LC-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "ATT" && MeleeVariation == string.Empty)
        {
            TerminatorLightningClaws.GetComponent<Animation>().Play("Melee-DEF-LC-" + MeleeFacing);
            this.TerminatorLightningClawsAnimation = "Melee-DEF-LC-" + MeleeFacing;
        }

        // Force Axe

        // Defending

        if (MeleeType == "DEF" && MeleeVariation != string.Empty)
        {
            TerminatorForceAxe.GetComponent<Animation>().Play("Melee-ATT-FA-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorForceAxeAnimation = "Melee-ATT-FA-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "DEF" && MeleeVariation == string.Empty)
        {
            TerminatorForceAxe.GetComponent<Animation>().Play("Melee-ATT-FA-" + MeleeFacing);
            this.TerminatorForceAxeAnimation = "Melee-ATT-FA-" + MeleeFacing;
        }

        // Attacking

        if (MeleeType == "ATT" && MeleeVariation != string.Empty)
        {
            TerminatorForceAxe.GetComponent<Animation>().Play("Melee-DEF-FA-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorForceAxeAnimation = "Melee-DEF-FA-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "ATT" && MeleeVariation == string.Empty)
        {
            TerminatorForceAxe.GetComponent<Animation>().Play("Melee-DEF-FA-" + MeleeFacing);
            this.TerminatorForceAxeAnimation = "Melee-DEF-FA-" + MeleeFacing;
        }

        // Generic

        // Defending
        if (MeleeType == "DEF" && MeleeVariation != string.Empty)
        {
            // The generic model plays the PF clip names, so its Animation component needs the
            // power-fist clips. The code GE never appears in a played clip name.
            TerminatorGeneric.GetComponent<Animation>().Play("Melee-ATT-PF-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorGenericAnimation = "Melee-ATT-PF-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "DEF" && MeleeVariation == string.Empty)
        {
            TerminatorGeneric.GetComponent<Animation>().Play("Melee-ATT-PF-" + MeleeFacing);
            this.TerminatorGenericAnimation = "Melee-ATT-PF-" + MeleeFacing;
        }

        // Attacking

        if (MeleeType == "ATT" && MeleeVariation != string.Empty)
        {
            TerminatorGeneric.GetComponent<Animation>().Play("Melee-DEF-PF-" + MeleeFacing + "-" + MeleeVariation);
            this.TerminatorGenericAnimation = "Melee-DEF-PF-" + MeleeFacing + "-" + MeleeVariation;
        }
        if (MeleeType == "ATT" && MeleeVariation == string.Empty)
        {
            TerminatorGeneric.GetComponent<Animation>().Play("Melee-DEF-PF-" + MeleeFacing);
            this.TerminatorGenericAnimation = "Melee-DEF-PF-" + MeleeFacing;
        }
    }

    /// <summary>
    /// StartCoroutine runs the coroutine up to its first yield at once. If the character has at
    /// least one clip, AnimationLabel therefore holds a name before the first Update.
    /// </summary>
    private void Start()
    {
        StartCoroutine(WaitUntilAnimationIsDone());
    }

    /// <summary>
    /// Plays each of the character's clips once, in the order the Animation component enumerates
    /// them. After the last wait the coroutine ends, and AnimationLabel keeps the final clip name.
    /// </summary>
    protected IEnumerator WaitUntilAnimationIsDone()
    {
        foreach (AnimationState anim in Character.GetComponent<Animation>())
        {
            // Set before the crossfade so that Update parses the new clip on the next frame.
            AnimationLabel = anim.name;
            float AnimationLength = Character.GetComponent<Animation>()[anim.name].length;
            Debug.Log("Playing " + anim.name + " for " + AnimationLength + " second(s).");
            // PlayNow starts the fade at once instead of waiting for the running clip, blending
            // over 0.4 seconds.
            Character.GetComponent<Animation>().CrossFadeQueued(anim.name, 0.4f, QueueMode.PlayNow);
            // Waits the clip's full length plus 0.2 seconds. For a 1.5-second clip, the next clip
            // starts after 1.7 seconds.
            yield return new WaitForSeconds(AnimationLength + 0.2f);     
        }
    }
}
