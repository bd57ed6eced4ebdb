/*
 * Runs a 2D trampoline jumper. FixedUpdate applies torque from held touches, adds up the degrees
 * rotated while spinning, and judges the tilt once the body falls below -2. A tilt outside -50..70
 * degrees switches to a ragdoll and, depending on the game mode, schedules game over or a restart
 * through OnEnable; otherwise a landing animation is chosen. Touching the trampoline trigger turns
 * the summed rotation and the longer-held side into flips, score and Arcade objective updates. The
 * stay callback then launches the body upward. rotCount, PrevRot, the touch timers, landingAngle
 * and isInput carry state between these phases.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Controller : MonoBehaviour
{

	/// <summary>
	/// Holds a PlayerState value cast to int; the code compares it against PrepJump, Flip, Idle and
	/// Dead.
	/// </summary>
	public int CurrentPlayerState;
    // 0 = inair
    // 1= slide
    // 2 = tap
    // 3 = gameover

    private Rigidbody2D theRigidbody;
    public Animator animController;
    public Animator trampolineAnimController;
    private int CurrentRot;
    private int RotTarget;
    /// <summary>
    /// Signed tilt in degrees (-180..180) taken when the body falls below -2. OnTriggerStay2D reads
    /// it to size the upward push.
    /// </summary>
    private float landingAngle;

    public GameObject[] RagdollBones;

    private float rotJump;
    [HideInInspector]
    public float rotCount;
    [HideInInspector]
    public float PrevRot;

    /// <summary>
    /// Seconds the right side was held while spinning. Compared with leftTouchedTime, it decides
    /// between front and back flips.
    /// </summary>
    private float rightTouchedTime;
    private float leftTouchedTime;


    public Collider2D CharacterCollider2D;
    public Collider2D TrampolineCollider2D;

    [HideInInspector]
    public int timesDied;

    [HideInInspector]
    public int successfulTurnsPlayed;

    public GameObject[] Characters;
    /// <summary>
    /// Counts stay callbacks from any collider since the last trampoline enter. TrampolineThreshold
    /// stays at 0, so the first stay callback after an enter already passes the check.
    /// </summary>
    private int TrampolineOnStayCount;
    private float upwardPush;
    private int TrampolineThreshold;

    /// <summary>
    /// Set by FlipR and FlipL and cleared after each bounce. Without it, the bounce falls back to
    /// the minimum push.
    /// </summary>
    private bool isInput;

    private static Controller instance;

    /// <summary>
    /// Returns whichever Controller ran Awake last.
    /// </summary>
    public static Controller Instance
    {
        get { return instance; }
    }

    private void Awake()
    {
        instance = this;
        theRigidbody = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Resets everything for a fresh jump. It is also invoked by name two seconds after a failed
    /// landing in Timed and Arcade modes to restart the run. CancelInvoke comes first so a pending
    /// Gameover, SetKinematic or OnEnable from the previous failure cannot fire after the reset.
    /// </summary>
    public void OnEnable()
    {

        CancelInvoke();
        // This also re-enables the animator and this component, which EnableRagdoll switched off.
        DisableRagdoll();

        // Only the selected character stays active, and the animator below is taken from that same
        // entry.
        for (int i = 0; i < Characters.Length; i++)
        {
            Characters[i].SetActive(i == InAppData.Instance.GetSelectedCharacter());
        }

        animController = Characters[InAppData.Instance.SelectedCharacter].GetComponent<Animator>();
        // Rebind resets the animator so parameters from the previous run don't carry over.
        animController.Rebind();



        successfulTurnsPlayed = 0;


        theRigidbody.velocity = new Vector2(0f, 0f);
        theRigidbody.angularVelocity = 0f;

        CurrentPlayerState = (int)PlayerState.PrepJump;

        transform.eulerAngles = new Vector3(0f, 0f, 0f);
        transform.position = new Vector3(0f, 0f, 12f);

        // Timed mode clears the score only at the start of a run (counter text "60"), so restarts
        // within a run keep the score. Classic always clears it. Arcade clears it unless the
        // current screen is Gameover.
        if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Timed && GameplayManager.Instance.Time_Counter.text == "60")
        {
            timesDied = 0;
            GameplayManager.Instance.Score.text = "0";
            GameplayManager.Instance.GP_Back_Flips.text = "0";
            GameplayManager.Instance.GP_Front_Flips.text = "0";
        } else if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Classic) {
            GameplayManager.Instance.Score.text = "0";
            GameplayManager.Instance.GP_Back_Flips.text = "0";
            GameplayManager.Instance.GP_Front_Flips.text = "0";
        } else if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade && GameEvents.Instance.CurrentScreen != (int)GameEvents.CurScreen.Gameover) {
            GameplayManager.Instance.Score.text = "0";
            GameplayManager.Instance.GP_Back_Flips.text = "0";
            GameplayManager.Instance.GP_Front_Flips.text = "0";
        }
    }

    /// <summary>
    /// Enters the flip state and records input so the next bounce gets the full tilt-based push.
    /// </summary>
    public void FlipR()
    {
        CurrentPlayerState = (int)PlayerState.Flip;
        isInput = true;
        DoAnim("flipR");
    }

    public void FlipL()
    {
        CurrentPlayerState = (int)PlayerState.Flip;
        isInput = true;
        DoAnim("flipL");
    }

    /// <summary>
    /// Clears both flip animation flags without changing CurrentPlayerState.
    /// </summary>
    public void FlipNot()
    {
        animController.SetBool("flipL", false);
        animController.SetBool("flipR", false);
    }

    /// <summary>
    /// Called by name through Invoke, two seconds after a failed landing in Classic mode.
    /// </summary>
    private void Gameover()
    {
        GameplayManager.Instance.GameplayToGameover();
    }

    private void FixedUpdate()
    {
        ///Height Feedback
        GameplayManager.Instance.HeightFeedback(((int)Mathf.Clamp(transform.position.y, 0, 100)).ToString());

        ///Calculation for the number of rotations on the air
        if (theRigidbody.angularVelocity < -30f || theRigidbody.angularVelocity > 30f)
        {
            // Touch time and rotation are counted only while spinning faster than 30 degrees per
            // second either way.
            if(TouchInput.Instance.isRightTouched)
            {
            	rightTouchedTime += Time.fixedDeltaTime;
            }
            if(TouchInput.Instance.isLeftTouched)
            {
            	leftTouchedTime += Time.fixedDeltaTime;
            }

            // eulerAngles.z lies in 0..360, so passing 359 to 1 gives a jump of 358. The under-15
            // filter drops that step instead of counting it as a near full turn. Because the
            // difference is taken as an absolute value, both directions add to the count; for
            // example, PrevRot 10 and z 3 add 7.
            rotJump = Mathf.Abs(transform.eulerAngles.z - PrevRot);
            if (rotJump < 15)
            {
                rotCount += rotJump;
            }

            PrevRot = transform.eulerAngles.z;
        }

        if (theRigidbody.velocity.y < 0)
        {
            ///After phase
            if (transform.position.y < -2 && CurrentPlayerState != (int)PlayerState.Dead)
            {
                // Releasing both touches stops the torque below from acting during the landing.
                if (TouchInput.Instance.isRightTouched || TouchInput.Instance.isLeftTouched)
                {
                    TouchInput.Instance.RightTouchUp();
                    TouchInput.Instance.LeftTouchUp();
                    animController.SetBool("flip", false);
                }
                CurrentPlayerState = (int)PlayerState.PrepJump;

                // Converts 0..360 into a signed angle; for example, z 300 becomes -60 and z 40
                // stays 40.
                if (transform.eulerAngles.z >= 180)
                {
                    landingAngle = -1 * (360 - transform.eulerAngles.z);
                }
                else
                {
                    landingAngle = transform.eulerAngles.z;
                }

                // Landing fails outside -50..70; for example, -60 fails while exactly 70 still
                // passes.
                if (landingAngle < -50f || landingAngle > 70f)
                {

                    // EnableRagdoll disables this component, so FixedUpdate stops repeating this
                    // branch until OnEnable restores it.
                    EnableRagdoll();

                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Classic)
                    {
                        Invoke("Gameover", 2f);
                    }
                    else if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Timed && int.Parse(GameplayManager.Instance.Time_Counter.text) > 0)
                    {
                        timesDied++;
                        Invoke("OnEnable", 2f);
                    }
                    else if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        //Handle crossing the bar feature. Auto-cross if crossed automatically due to failure.
                        if (ObjectivesManager.Instance.Objectives[0] < -1 || ObjectivesManager.Instance.Objectives[0] > 1)
                        {
                            do
                            {
                                ObjectivesManager.Instance.Objectives[0] = ObjectivesManager.Instance.DecideObjective();
                            }
                            while (ObjectivesManager.Instance.Objectives[0] < -1 || ObjectivesManager.Instance.Objectives[0] > 1);
                        }
                        ObjectivesManager.Instance.CrossTheMark();
                        ObjectivesManager.Instance.LoadObjectives();



                        Invoke("OnEnable", 2f);
                    }
                }

                ///Randomize after-phase maneuvers
                if (landingAngle > 25f && landingAngle <= 70f)
                {
                    animController.SetInteger("jumptype", 1);
                }
                else if (landingAngle < -25f && landingAngle >= -50f)
                {
                    animController.SetInteger("jumptype", -1);
                }
                else
                {
                    animController.SetInteger("jumptype", 0);
                }

                DoAnim("prepjump");
            }


        }

        ///In air and waiting phase
        if (TouchInput.Instance.isRightTouched && CurrentPlayerState != (int)PlayerState.Dead)
        {
            theRigidbody.AddTorque(-5, ForceMode2D.Force);
        }
        else if (TouchInput.Instance.isLeftTouched && CurrentPlayerState != (int)PlayerState.Dead)
        {
            theRigidbody.AddTorque(5, ForceMode2D.Force);
        }


        // Pins x to 0 so the body only moves vertically, except after death.
        if (CurrentPlayerState != (int)PlayerState.Dead)
            transform.position = new Vector3(0, transform.position.y, transform.position.z);

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Scoring happens once per entry. The stay callback handles the bounce itself.
        if (other.CompareTag("Trampoline") && CurrentPlayerState != (int)PlayerState.Dead)
        {

            TrampolineOnStayCount = 0;

            // The trampoline's animator is fetched on the first hit and reused afterwards.
            if (trampolineAnimController == null)
            {
                trampolineAnimController = other.GetComponent<Animator>();
            }
            trampolineAnimController.SetTrigger("hit");



            //Gained Flips and Score once touched the trampoline

            //New evaluation for the number of flips gained

            if (rightTouchedTime > leftTouchedTime && animController.enabled == true)
            {
                if (rotCount > 1500)
                {
                    GameplayManager.Instance.ShowTextualFeedback("5 front flips");
                    GameplayManager.Instance.ScoreFeedback(45);
                    GameplayManager.Instance.FrontFlipsFeedback(5);

                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        //Reize the objectives when the flipping direction matches the objective.
                        if (ObjectivesManager.Instance.Objectives[0] == 5)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }

                    }
                }
                else if (rotCount > 1200)
                {
                    GameplayManager.Instance.ShowTextualFeedback("4 front flips");
                    GameplayManager.Instance.ScoreFeedback(35);
                    GameplayManager.Instance.FrontFlipsFeedback(4);

                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        if (ObjectivesManager.Instance.Objectives[0] == 4)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }
                    }
                }
                else if (rotCount > 900)
                {
                    GameplayManager.Instance.ShowTextualFeedback("3 front flips");
                    GameplayManager.Instance.ScoreFeedback(25);
                    GameplayManager.Instance.FrontFlipsFeedback(3);

                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        if (ObjectivesManager.Instance.Objectives[0] == 3)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }
                    }
                }
                else if (rotCount > 600)
                {
                    GameplayManager.Instance.ShowTextualFeedback("2 front flips");
                    GameplayManager.Instance.ScoreFeedback(15);
                    GameplayManager.Instance.FrontFlipsFeedback(2);

                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        if (ObjectivesManager.Instance.Objectives[0] == 2)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }
                    }
                }
                else if (rotCount > 300)
                {
                    GameplayManager.Instance.ShowTextualFeedback("front flip");
                    GameplayManager.Instance.ScoreFeedback(5);
                    GameplayManager.Instance.FrontFlipsFeedback(1);

                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        if (ObjectivesManager.Instance.Objectives[0] == 1)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }
                    }
                }

            }
            else if (leftTouchedTime > rightTouchedTime && animController.enabled == true)
            {
                // This mirrors the front-flip ladder, with the same score values, but compares
                // against negative objectives.
                if (rotCount > 1500)
                {
                    GameplayManager.Instance.ShowTextualFeedback("5 back flips");
                    GameplayManager.Instance.ScoreFeedback(45);
                    GameplayManager.Instance.BackFlipsFeedback(5);

                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        if (ObjectivesManager.Instance.Objectives[0] == -5)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }
                    }
                }
                else if (rotCount > 1200)
                {
                    GameplayManager.Instance.ShowTextualFeedback("4 back flips");
                    GameplayManager.Instance.ScoreFeedback(35);
                    GameplayManager.Instance.BackFlipsFeedback(4);

                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        if (ObjectivesManager.Instance.Objectives[0] == -4)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }
                    }
                }
                else if (rotCount > 900)
                {
                    GameplayManager.Instance.ShowTextualFeedback("3 back flips");
                    GameplayManager.Instance.ScoreFeedback(25);
                    GameplayManager.Instance.BackFlipsFeedback(3);
                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        if (ObjectivesManager.Instance.Objectives[0] == -3)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }
                    }
                }
                else if (rotCount > 600)
                {
                    GameplayManager.Instance.ShowTextualFeedback("2 back flips");
                    GameplayManager.Instance.ScoreFeedback(15);
                    GameplayManager.Instance.BackFlipsFeedback(2);
                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        if (ObjectivesManager.Instance.Objectives[0] == -2)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }
                    }
                }
                else if (rotCount > 300)
                {
                    GameplayManager.Instance.ShowTextualFeedback("back flip");
                    GameplayManager.Instance.ScoreFeedback(5);
                    GameplayManager.Instance.BackFlipsFeedback(1);
                    if (GameplayManager.Instance.CurrentGameMode == (int)GameMode.Arcade)
                    {
                        if (ObjectivesManager.Instance.Objectives[0] == -1)
                        {
                            ObjectivesManager.Instance.ReEvaluateObjectives();
                        }
                        else
                        {
                            ObjectivesManager.Instance.CrossTheMark();
                        }
                    }
                }
            }

            // Both timers are cleared so the next air phase measures input from zero.
            rightTouchedTime = 0f;
            leftTouchedTime = 0f;
        }

        ///Disabling the character collider while on game over state
        if (CurrentPlayerState == (int)PlayerState.Dead)
        {
            CharacterCollider2D.enabled = false;
            TrampolineCollider2D.enabled = false;
        }
    }

    /// <summary>
    /// Performs the bounce: the first qualifying stay callback after an enter moves to Idle, zeroes
    /// the velocity and applies one upward impulse. The Idle check stops it repeating while the
    /// body remains inside the trigger.
    /// </summary>
    void OnTriggerStay2D(Collider2D other)
    {
        TrampolineOnStayCount += 1;
        if (other.CompareTag("Trampoline") && TrampolineOnStayCount > TrampolineThreshold && CurrentPlayerState != (int)PlayerState.Idle && CurrentPlayerState != (int)PlayerState.Dead)
        {
            //Trampoline Effect
            CurrentPlayerState = (int)PlayerState.Idle;
            theRigidbody.velocity = new Vector2(0f, 0f);
            // The push is 15.5 - 0.002 * angle², clamped to 8..15.5. Angle 0 gives 15.5, angle 50
            // gives 10.5, and angle 70 gives 5.7, which is raised to 8.
            upwardPush = Mathf.Clamp((-0.002f * (landingAngle * landingAngle)) + 15.5f, 8, 15.5f);

            ///Sets to stable if no player input or the rotation is too slow
            if (!isInput || rotCount < 20)
            {
                upwardPush = 8;
            }

            TrampolineThreshold = 0;

            theRigidbody.AddForce(new Vector2(0f, upwardPush), ForceMode2D.Impulse);
            DoAnim("prepidle");

            // Rotation tracking restarts here. PrevRot takes the current angle so the first
            // airborne step does not count a jump.
            rotCount = 0f;
            PrevRot = transform.eulerAngles.z;
            isInput = false;
        }
    }

    /// <summary>
    /// Sets the named Animator bool and clears the other bools listed in its case. "death" sets a
    /// float instead, and any unknown name clears all four bools.
    /// </summary>
    void DoAnim(string theAnim)
    {
        switch (theAnim)
        {
            case "prepjump":
                animController.SetBool("prepjump", true);
                animController.SetBool("prepidle", false);
                animController.SetBool("flipL", false);
                break;
            case "prepidle":
                animController.SetBool("prepidle", true);
                animController.SetBool("prepjump", false);
                animController.SetBool("flipL", false);
                break;
            case "flipL":
                animController.SetBool("flipL", true);
                animController.SetBool("flipR", false);
                animController.SetBool("prepjump", false);
                animController.SetBool("prepidle", false);
                break;
            case "flipR":
                animController.SetBool("flipR", true);
                animController.SetBool("flipL", false);
                animController.SetBool("prepjump", false);
                animController.SetBool("prepidle", false);
                break;
            case "death":
                animController.SetFloat("death", -55f);
                animController.SetBool("flipR", false);
                animController.SetBool("flipL", false);
                animController.SetBool("prepjump", false);
                animController.SetBool("prepidle", false);
                break;
            default:
                animController.SetBool("prepjump", false);
                animController.SetBool("prepidle", false);
                animController.SetBool("flipL", false);
                animController.SetBool("flipR", false);
                break;
        }

    }

    /// <summary>
    /// For each bone, enables the first collider found among box, capsule and sphere, and makes its
    /// 3D Rigidbody dynamic. Every bone needs a Rigidbody. With the animator off, physics drives
    /// the bones. SetKinematic freezes the 2D body 1.5 seconds later, and disabling this component
    /// stops input torque and landing checks.
    /// </summary>
    void EnableRagdoll()
    {
        for (int i = 0; i < RagdollBones.Length; i++)
        {
            if (RagdollBones[i].GetComponent<BoxCollider>())
            {
                RagdollBones[i].GetComponent<BoxCollider>().enabled = true;
            }
            else if (RagdollBones[i].GetComponent<CapsuleCollider>())
            {
                RagdollBones[i].GetComponent<CapsuleCollider>().enabled = true;
            }
            else if (RagdollBones[i].GetComponent<SphereCollider>())
            {
                RagdollBones[i].GetComponent<SphereCollider>().enabled = true;
            }

            RagdollBones[i].GetComponent<Rigidbody>().isKinematic = false;
        }
        animController.enabled = false;

        Invoke("SetKinematic", 1.5f);

        GetComponent<Controller>().enabled = false;
    }

    /// <summary>
    /// Halts the 2D body and turns off both trigger colliders so the fallen ragdoll no longer
    /// interacts with the trampoline.
    /// </summary>
    void SetKinematic()
    {
        theRigidbody.velocity = Vector3.zero;
        theRigidbody.angularVelocity = 0f;
        theRigidbody.isKinematic = true;

        CharacterCollider2D.enabled = false;
        TrampolineCollider2D.enabled = false;
    }

    /// <summary>
    /// Reverses EnableRagdoll: the animator drives the pose again, the 2D body and colliders come
    /// back, and the bone colliders are disabled with their rigidbodies made kinematic.
    /// </summary>
    void DisableRagdoll()
    {
        animController.enabled = true;
        theRigidbody.isKinematic = false;

        CharacterCollider2D.enabled = true;
        TrampolineCollider2D.enabled = true;

        for (int i = 0; i < RagdollBones.Length; i++)
        {
            if (RagdollBones[i].GetComponent<BoxCollider>())
            {
                RagdollBones[i].GetComponent<BoxCollider>().enabled = false;
            }
            else if (RagdollBones[i].GetComponent<CapsuleCollider>())
            {
                RagdollBones[i].GetComponent<CapsuleCollider>().enabled = false;
            }
            else if (RagdollBones[i].GetComponent<SphereCollider>())
            {
                RagdollBones[i].GetComponent<SphereCollider>().enabled = false;
            }

            RagdollBones[i].GetComponent<Rigidbody>().isKinematic = true;
        }

        ///Resume on control
        GetComponent<Controller>().enabled = true;
    }
}
