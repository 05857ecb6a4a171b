/*
 * Runs one player's quick-time challenge each frame. It reads held gamepad inputs into a flag
 * array and draws a set of distinct target buttons, which it shows as text and as highlighted UI
 * buttons. A round is won when all targets are held and no other in-game input is, and lost when
 * any other in-game input is held. After either result it waits until every in-game input is
 * released before building the next round, while a short feedback display hides the challenge
 * panel. Three wins add a point and may raise the target count, and Timer sets canPlay and resets
 * score and difficulty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Controller : MonoBehaviour
{

    /* PLAYER INPUT STUFF */
    public int player = 1;
    /// <summary>
    /// Held state of each input, indexed by the xinput values and refilled from the gamepad at the
    /// start of every Update.
    /// </summary>
    public bool[] input;
    // "a", "b", "x", "y", "LB", "RB", "LT", "RT", "PAD_UP", "PAD_DOWN", "PAD_LEFT", "PAD_RIGHT", "START"
    private static int totalInputs = 13;
    /// <summary>
    /// Only indexes below this (A through PadUP) can become targets or count as wrong presses,
    /// while the last four inputs are read but never judged.
    /// </summary>
    private static int inGameInputs = 9;
    public enum xinput
    {
        a   = 0,
        b   = 1,
        x   = 2,
        y   = 3,
        lb  = 4,
        rb  = 5,
        lt  = 6,
        rt  = 7,
        padU= 8,
        padD= 9,
        padL=10,
        padR=11,
        start=12
    }
    /// <summary>
    /// Full points, one per three round wins; Timer compares this between the two players.
    /// </summary>
    public int score;
    /// <summary>
    /// Wins toward the next point, between 0 and 2 from frame to frame, because reaching 3 converts
    /// it into a point.
    /// </summary>
    public int localScore;
    public int objectiveNumber;
    /// <summary>
    /// Target indexes in ascending order; notObjectives holds every other in-game index, so
    /// together the two arrays cover 0 to 8 once each.
    /// </summary>
    public int[] objectives;
    public int[] notObjectives;
    public bool qteAchieved;
    public bool qteFail;
    /// <summary>
    /// False while the player still holds an in-game input after a result; judging and new rounds
    /// wait until it is true again.
    /// </summary>
    public bool canGoToNext;
    /// <summary>
    /// False means the next frame with canGoToNext builds a fresh round before anything is judged.
    /// </summary>
    public bool nextIsReady;
    private bool shallIncreaseDifficulty;
    /// <summary>
    /// Targets per round, starting at 1 and raised after every second point, up to 5.
    /// </summary>
    public int difficulty = 1;

    public TextMesh qteText;
    public TextMesh subScoreText;
    public TextMesh scoreText;
    public Text scoreTexte;

    public Animator animatorHead;
    public Animator animatorBody;

    public GameObject scheisse;
    public GameObject gut;

    public enum gutScheisse
    {
        scheisse = 0,
        gut      = 1
    }

    /// <summary>
    /// Seconds the gut or scheisse object stays up; overwritten on each result with 0.3 for a win
    /// and 0.5 for a loss.
    /// </summary>
    public float scheisseTime = 0.5f;

    private float scheisseStartTime;
    private float scheisseCurrentTime;
    /// <summary>
    /// Set on a result; while true, handleScheisse runs each frame and judging is paused.
    /// </summary>
    private bool launchScheisse;
    /// <summary>
    /// False until handleScheisse has shown the object and stamped scheisseStartTime.
    /// </summary>
    private bool haslaunchedScheisse;

    private int winOrFail; // 0 fail, 1 win

    public GameObject uiQTEPanel;
    public Image uiSubScoreCheese1;
    public Image uiSubScoreCheese2;
    public Image uiSubScoreCheese3;

    /// <summary>
    /// Indexed by the xinput values and needs at least inGameInputs entries, since enabling and
    /// pointer feedback both loop over the first nine.
    /// </summary>
    public Button[] button;

    /// <summary>
    /// Gate set by Timer; false blocks judging, but a round can still be built and shown.
    /// </summary>
    public bool canPlay = true;

    // Start is called before the first frame update
    void Start()
    {
        // The array must exist before controllerUpdate writes to it in Update.
        input       = new bool[totalInputs];
        qteFail     = false;
        qteAchieved = false;
        canGoToNext = true;
        nextIsReady = false;
        score       = 0;
        localScore  = 0;
        scheisse.SetActive(false);
        gut.SetActive(false);
        // The sub-score display starts at its first image, matching localScore 0.
        uiSubScoreCheese1.gameObject.SetActive(true);
        uiSubScoreCheese2.gameObject.SetActive(false);
        uiSubScoreCheese3.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Inputs are sampled first so every check below sees this frame's state.
        controllerUpdate();
        // WHEN LAUNCHING NEW QTE WAIT FOR PLAYER TO RELEASE ALL INPUTS
        if(canGoToNext)
        {
            // The flags are only cleared while canGoToNext holds, so after a result they keep
            // their values and the result branches below run again every frame until release.
            qteAchieved = false;
            qteFail     = false;
            // NEXT QTE IS READY TO GO!! GRAAAHHH
            if (!nextIsReady)
            {
                // MAKING NEW QTE
                createNewQte();
                nextIsReady = true;
            }
            else if (!launchScheisse && canPlay)
            {
                // Both can be true at once; the success branch requires no failure, so holding the
                // targets plus any wrong input counts as a loss.
                qteAchieved = qteButtonsCheckSuccess();
                qteFail     = qteButtonsCheckFailure();
            }

        }
        // SUCCESS
        if(qteAchieved && !qteFail)
        {
            // This is set again on every frame the win stays held, which restarts the feedback
            // display, so its timer counts from the frame of release.
            launchScheisse = true;
            haslaunchedScheisse = false;
            winOrFail = (int)gutScheisse.gut;
            scheisseTime = 0.3f;
            // Scoring waits for a full release so one hold counts once and a held button cannot
            // affect the next round.
            canGoToNext = checkHowManyInputsPressed() == 0;
            // PLAYER RELEASED ALL INPUTS
            if (canGoToNext)
            {
                animatorHead.SetBool("failure", false);
                animatorHead.SetBool("success", true);

                animatorBody.SetBool("failure", false);
                animatorBody.SetBool("success", true);

                // Example: the third win makes localScore 3, so the first image shows again, score
                // goes from 3 to 4, and since 4 is even and difficulty is below 5, difficulty
                // rises by one.
                localScore++;
                switch (localScore)
                {
                    case 0:
                        uiSubScoreCheese1.gameObject.SetActive(true);
                        uiSubScoreCheese2.gameObject.SetActive(false);
                        uiSubScoreCheese3.gameObject.SetActive(false);
                        break;
                    case 1:
                        uiSubScoreCheese1.gameObject.SetActive(false);
                        uiSubScoreCheese2.gameObject.SetActive(true);
                        uiSubScoreCheese3.gameObject.SetActive(false);
                        break;
                    case 2:
                        uiSubScoreCheese1.gameObject.SetActive(false);
                        uiSubScoreCheese2.gameObject.SetActive(false);
                        uiSubScoreCheese3.gameObject.SetActive(true);
                        break;
                    case 3:
                        uiSubScoreCheese1.gameObject.SetActive(true);
                        uiSubScoreCheese2.gameObject.SetActive(false);
                        uiSubScoreCheese3.gameObject.SetActive(false);
                        score++;
                        localScore = 0;
                        // Difficulty becomes 2, 3, 4 and 5 at scores 2, 4, 6 and 8 and then stays
                        // at 5, because 5 fails the <= 4 test.
                        shallIncreaseDifficulty = score % 2 == 0 && localScore == 0 && difficulty <= 4;
                        if(shallIncreaseDifficulty)
                        {
                            difficulty++;
                        }
                        break;
                }
                // The new round is built on the next frame, since canGoToNext is already true
                // here.
                nextIsReady = false;
            }
            
        }
        if(qteFail)
        {
            // Requests vibration on this player's pad (index player minus 1) on every frame of the
            // failure until all inputs are released.
            XInput.SetVibration(XInput.Trigger.LT, 1.0f, 0.1f, player - 1);
            canGoToNext = checkHowManyInputsPressed() == 0;
            animatorHead.SetBool("failure", true);
            animatorHead.SetBool("success", false);

            animatorBody.SetBool("failure", true);
            animatorBody.SetBool("success", false);
            if (canGoToNext)
            {
                // Unlike a win, a loss changes no score.
                nextIsReady = false;
            }
            launchScheisse = true;
            haslaunchedScheisse = false;
            winOrFail = (int)gutScheisse.scheisse;
            scheisseTime = 0.5f;
        }
        // While feedback runs, judging is skipped, so a freshly built round is visible only after
        // the panel returns and is not judged before then.
        if(launchScheisse)
        {
            handleScheisse(winOrFail);
        }
        // Both run every frame, including during the feedback display.
        updateUIButtonsState();
        showScore();
    }
    /// <summary>
    /// Counts held inputs among indexes 0 to 8 only, so START and the other pad directions never
    /// block the next round.
    /// </summary>
    private int checkHowManyInputsPressed()
    {
        int res = 0;
        for(int i = 0; i<inGameInputs;i++)
        {
            if(input[i])
            {
                res++;
            }
        }
        return res;
    }
    /// <summary>
    /// True only when every target index is held; extra held inputs are left to
    /// qteButtonsCheckFailure.
    /// </summary>
    private bool qteButtonsCheckSuccess()
    {
        int res = 0;
        for(int i = 0; i< objectiveNumber;i++)
        {
            if(input[objectives[i]])
            {
                res++;
            }
        }
        return res == objectiveNumber;
    }
    /// <summary>
    /// True when any non-target in-game input is held; with 9 - objectiveNumber entries, difficulty
    /// 5 checks 4 inputs.
    /// </summary>
    private bool qteButtonsCheckFailure()
    {
        int res = 0;
        for(int i = 0;i < inGameInputs - objectiveNumber;i++)
        {
            if(input[notObjectives[i]])
            {
                res++;
            }
        }
        return res > 0;
    }
    /// <summary>
    /// The controller index is player minus 1, so player 1 reads pad 0; the D-pad is read as one
    /// direction value and compared four times.
    /// </summary>
    private void controllerUpdate()
    {   // "a", "b", "x", "y", "LB", "RB", "LT", "RT", "PAD_UP", "PAD_DOWN", "PAD_LEFT", "PAD_RIGHT", "START"

        input[(int)xinput.a]    = XInput.ButtonHold(XInput.Button.a, player - 1);
        input[(int)xinput.b]    = XInput.ButtonHold(XInput.Button.b, player - 1);
        input[(int)xinput.x]    = XInput.ButtonHold(XInput.Button.x, player - 1);
        input[(int)xinput.y]    = XInput.ButtonHold(XInput.Button.y, player - 1);
        input[(int)xinput.lb]   = XInput.ButtonHold(XInput.Button.lb, player - 1);
        input[(int)xinput.rb]   = XInput.ButtonHold(XInput.Button.rb, player - 1);
        input[(int)xinput.lt]   = XInput.TriggerHold(XInput.Trigger.LT, player - 1);
        input[(int)xinput.rt]   = XInput.TriggerHold(XInput.Trigger.RT, player - 1);
        input[(int)xinput.padU] = XInput.GetDPadDirection(player - 1) == XInput.Direction.dUp;
        input[(int)xinput.padD] = XInput.GetDPadDirection(player - 1) == XInput.Direction.dDown;
        input[(int)xinput.padL] = XInput.GetDPadDirection(player - 1) == XInput.Direction.dLeft;
        input[(int)xinput.padR] = XInput.GetDPadDirection(player - 1) == XInput.Direction.dRight;
        input[(int)xinput.start]= XInput.ButtonHold(XInput.Button.start, player - 1);
    }

    /// <summary>
    /// Order matters: the arrays are sized before filling, and the text and UI buttons read the
    /// filled, sorted targets.
    /// </summary>
    private void createNewQte()
    {
        objectiveNumber = difficulty;
        initObjectivesTab();
        fillObjectivesTab();
        makeTextForQte();
        enableUIButtons();
    }
    /// <summary>
    /// Both arrays are reallocated each round because their lengths depend on objectiveNumber.
    /// </summary>
    private void initObjectivesTab()
    {
        objectives      = new int[objectiveNumber];
        notObjectives   = new int[inGameInputs - objectiveNumber];
        // INIT TABS TO -1 BECAUSE 0 is a useful value for inputs
        for(int i=0;i<objectiveNumber;i++)
        {
            // Random draws never produce -1, so unfilled slots never match a candidate in the
            // duplicate check.
            objectives[i]   = -1;
        }
        for(int i = 0; i<(inGameInputs - objectiveNumber) ; i++)
        {
            notObjectives[i] = -1;
        }
    }
    /// <summary>
    /// Draws random indexes until objectiveNumber distinct ones are found, rejecting repeats, which
    /// can only finish while objectiveNumber is at most 9.
    /// </summary>
    private void fillObjectivesTab()
    {
        // FILLING TAB WITH THE OBJECTIVES
        int rnd;
        int checker;
        int inputIndex = 0;
        int tabIndexOfDoom = 0;
        while(tabIndexOfDoom < objectiveNumber)
        {
            checker = 0;
            // GETTING NEW FUCKING RANDOM BECAUSE ITS ALREADY THERE
            rnd = Random.Range(0, inGameInputs);
            for (int j = 0; j < objectiveNumber; j++)
            {
                if (rnd == objectives[j])
                {
                    checker++;
                }
            }

            if(checker == 0)
            {
                objectives[tabIndexOfDoom] = rnd;
                tabIndexOfDoom++;
            }
        }

        // Sorted ascending so the prompt lists targets in xinput order, for example X + LT rather
        // than LT + X.
        sortTab();
        //SORTED !!!!

        //FILLING NOT OBJECTIVES
        // CHECK IF VALUE ISN'T IN OBJECTIVES TAB
        checker = 0;
        int tabIndexOfDoom2 = 0;
        // Walks inputIndex upward, skipping targets and storing the rest; for example, targets [2,
        // 6] give notObjectives [0, 1, 3, 4, 5, 7, 8].
        while(tabIndexOfDoom2 < inGameInputs - objectiveNumber)
        {
            checker = 0;
            for(int j = 0; j < objectiveNumber; j++)
            {
                if(inputIndex == objectives[j])
                {
                    checker++;
                }
            }
            if(checker != 0)
            {
                inputIndex++;
                continue;
            }
            // if we didnt check we can put it !!
            if(checker == 0)
            {
                notObjectives[tabIndexOfDoom2] = inputIndex;
                inputIndex++;
            }
            tabIndexOfDoom2++;
        }
    }
    /// <summary>
    /// Exchange sort of objectives in place, quadratic but over at most five entries here.
    /// </summary>
    private void sortTab()
    {
        int memory;
        for(int i = 0; i < (objectiveNumber - 1); i++)
        {
            for(int j = i + 1; j< objectiveNumber; j++)
            {
                if(objectives[i] > objectives[j])
                {
                    memory = objectives[i];
                    objectives[i] = objectives[j];
                    objectives[j] = memory;
                }
            }
        }
    }
    /// <summary>
    /// Builds the labels joined by " + ", so targets [0, 7] give "A + RT"; an index outside the
    /// cases adds nothing.
    /// </summary>
    private void makeTextForQte()
    {
        qteText.text = "";
        for(int i = 0; i < objectiveNumber; i++)
        {
            switch(objectives[i])
            {
                case (int)xinput.a:
                    qteText.text += "A";
                    break;
                case (int)xinput.b:
                    qteText.text += "B";
                    break;
                case (int)xinput.x:
                    qteText.text += "X";
                    break;
                case (int)xinput.y:
                    qteText.text += "Y";
                    break;
                case (int)xinput.lb:
                    qteText.text += "LB";
                    break;
                case (int)xinput.rb:
                    qteText.text += "RB";
                    break;
                case (int)xinput.lt:
                    qteText.text += "LT";
                    break;
                case (int)xinput.rt:
                    qteText.text += "RT";
                    break;
                case (int)xinput.padU:
                    qteText.text += "PadUP";
                    break;
                case (int)xinput.padD:
                    qteText.text += "PadDOWN";
                    break;
                case (int)xinput.padL:
                    qteText.text += "PadLEFT";
                    break;
                case (int)xinput.padR:
                    qteText.text += "PadRIGHT";
                    break;
                case (int)xinput.start:
                    qteText.text += "START";
                    break;
            }
            if(i != objectiveNumber-1)
            {
                qteText.text += " + ";
            }
        }
    }
    /// <summary>
    /// Hides all nine in-game buttons and then shows only the targets, so no button from the
    /// previous round stays visible.
    /// </summary>
    private void enableUIButtons()
    {
        for(int i = 0; i< inGameInputs ; i++)
        {
            button[i].gameObject.SetActive(false);
        }
        for(int i = 0; i < objectiveNumber; i++)
        {
            button[objectives[i]].gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Runs every frame; scoreText and scoreTexte get the same value on two different display
    /// types.
    /// </summary>
    private void showScore()
    {
        subScoreText.text   = localScore.ToString();
        scoreText.text      = score.ToString();
        scoreTexte.text     = score.ToString();
    }
    /// <summary>
    /// The first call after a result hides the QTE panel, shows the gut or scheisse object matching
    /// type and stamps the start time; later calls only check elapsed time, and once scheisseTime
    /// has passed they hide both objects, restore the panel and clear launchScheisse so judging
    /// resumes.
    /// </summary>
    private void handleScheisse(int type)
    {
        if(!haslaunchedScheisse)
        {
            uiQTEPanel.SetActive(false);
            haslaunchedScheisse = true;
            scheisse.SetActive(type == (int)gutScheisse.scheisse);
            gut.SetActive(type == (int)gutScheisse.gut);
            scheisseStartTime = Time.time;
        }
        scheisseCurrentTime = Time.time;
        // Example: a loss shown at 10.0 s with scheisseTime 0.5 ends on the first frame at or
        // after 10.5 s.
        if(scheisseCurrentTime - scheisseStartTime >= scheisseTime)
        {
            scheisse.SetActive(false);
            gut.SetActive(false);
            launchScheisse = false;
            uiQTEPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Sends pointer down or up to every in-game button on every frame so the UI mirrors held
    /// inputs, building a fresh event against the current EventSystem each time.
    /// </summary>
    private void updateUIButtonsState()
    {
        UnityEngine.EventSystems.PointerEventData e;
        e = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);

        for (int i = 0; i < inGameInputs; i++)
        {
            if (input[i])
            {
                UnityEngine.EventSystems.ExecuteEvents.Execute(
                    button[i].gameObject,
                    e,
                    UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler
                );
            }
            else
            {
                UnityEngine.EventSystems.ExecuteEvents.Execute(
                    button[i].gameObject,
                    e,
                    UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler
                );
            }
        }
    }
    
}
