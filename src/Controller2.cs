/*
 * Runs a simpler quick-time loop for the gamepad at index 1. Each frame it reads held inputs and
 * mirrors them onto the fromach objects, then draws rounds with a random target count from 1 to 8
 * and shows them in one text mesh. A round is won when all targets are held and no other in-game
 * input is, and lost when any other in-game input is held. Either way, the next round waits until
 * all in-game inputs are released, and three wins add one point. There is no play gate, feedback
 * display, sorting or difficulty.
 */
using UnityEngine;

public class Controller2 : MonoBehaviour
{

    /* PLAYER INPUT STUFF */
    public bool[] input;
    /// <summary>
    /// One object per input, at least totalInputs of them; each is active exactly while its input
    /// is held.
    /// </summary>
    public Transform[] fromach;
    // "a", "b", "x", "y", "LB", "RB", "LT", "RT", "PAD_UP", "PAD_DOWN", "PAD_LEFT", "PAD_RIGHT", "START"
    private static int totalInputs = 13;
    /// <summary>
    /// Targets and wrong presses only come from indexes below this.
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
    public int score;
    public int localScore;
    /// <summary>
    /// Drawn again for each round, from 1 to 8.
    /// </summary>
    public int objectiveNumber;
    /// <summary>
    /// Targets in draw order, not sorted; notObjectives lists the remaining in-game indexes in
    /// ascending order.
    /// </summary>
    public int[] objectives;
    public int[] notObjectives;
    public bool qteAchieved;
    public bool qteFail;
    public bool canGoToNext;
    public bool nextIsReady;
    public TextMesh text;

    // Start is called before the first frame update
    void Start()
    {
        input       = new bool[totalInputs];
        qteFail     = false;
        qteAchieved = false;
        canGoToNext = true;
        nextIsReady = false;
        score       = 0;
        localScore  = 0;
    }

    // Update is called once per frame
    void Update()
    {
        controllerUpdate();
        // WHEN LAUNCHING NEW QTE WAIT FOR PLAYER TO RELEASE ALL INPUTS
        if(canGoToNext)
        {
            // Only cleared while canGoToNext holds, so a result keeps its branch running every
            // frame until the player lets go.
            qteAchieved = false;
            qteFail     = false;
            if(!nextIsReady)
            {
                // MAKING NEW QTE
                createNewQte();
                nextIsReady = true;
            }
            else
            {
                // When the targets and a wrong input are held together, the loss wins, because the
                // success branch requires qteFail to be false.
                qteAchieved = qteButtonsCheckSuccess();
                qteFail     = qteButtonsCheckFailure();
            }
        }
        // SUCCESS
        if(qteAchieved && !qteFail)
        {
            // Scoring waits for a full release so one hold counts once.
            canGoToNext = checkHowManyInputsPressed() == 0;
            // PLAYER RELEASED ALL INPUTS
            if (canGoToNext)
            {
                // Example: wins one and two raise localScore; the third makes it 3, so score rises
                // by one and localScore returns to 0.
                localScore++;
                if (localScore == 3)
                {
                    score++;
                    localScore = 0;
                }
                nextIsReady = false;
        }
            
        }
        if(qteFail)
        {
            // Vibration targets pad index 1 and is requested again on each frame until release.
            XInput.SetVibration(XInput.Trigger.LT, 1.0f, 0.1f, 1);
            canGoToNext = checkHowManyInputsPressed() == 0;
            if (canGoToNext)
            {
                nextIsReady = false;
            }
        }

    }
    /// <summary>
    /// Counts only indexes 0 to 8, so START and the other pad directions never block the next
    /// round.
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
    /// True only when every drawn target is held at once.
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
    /// True when any of the 9 - objectiveNumber non-target inputs is held.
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
    /// Every read uses controller index 1, and the loop afterwards mirrors all 13 flags onto
    /// fromach.
    /// </summary>
    private void controllerUpdate()
    {   // "a", "b", "x", "y", "LB", "RB", "LT", "RT", "PAD_UP", "PAD_DOWN", "PAD_LEFT", "PAD_RIGHT", "START"

        input[(int)xinput.a]    = XInput.ButtonHold(XInput.Button.a, 1);
        input[(int)xinput.b]    = XInput.ButtonHold(XInput.Button.b, 1);
        input[(int)xinput.x]    = XInput.ButtonHold(XInput.Button.x, 1);
        input[(int)xinput.y]    = XInput.ButtonHold(XInput.Button.y, 1);
        input[(int)xinput.lb]   = XInput.ButtonHold(XInput.Button.lb, 1);
        input[(int)xinput.rb]   = XInput.ButtonHold(XInput.Button.rb, 1);
        input[(int)xinput.lt]   = XInput.TriggerHold(XInput.Trigger.LT, 1);
        input[(int)xinput.rt]   = XInput.TriggerHold(XInput.Trigger.RT, 1);
        input[(int)xinput.padU] = XInput.GetDPadDirection(1) == XInput.Direction.dUp;
        input[(int)xinput.padD] = XInput.GetDPadDirection(1) == XInput.Direction.dDown;
        input[(int)xinput.padL] = XInput.GetDPadDirection(1) == XInput.Direction.dLeft;
        input[(int)xinput.padR] = XInput.GetDPadDirection(1) == XInput.Direction.dRight;
        input[(int)xinput.start]= XInput.ButtonHold(XInput.Button.start,1);
        for(int i = 0; i<totalInputs; i++)
        {
            fromach[i].gameObject.SetActive(input[i]);
        }
    }

    private void createNewQte()
    {
        // Range excludes its upper bound, so this gives 1 to 8 targets and leaves at least one
        // non-target.
        objectiveNumber = Random.Range(1, inGameInputs);
        initObjectivesTab();
        fillObjectivesTab();
        makeTextForQte();
    }
    private void initObjectivesTab()
    {
        objectives      = new int[objectiveNumber];
        notObjectives   = new int[inGameInputs - objectiveNumber];
        // INIT TABS TO -1 BECAUSE 0 is a useful value for inputs
        for(int i=0;i<objectiveNumber;i++)
        {
            objectives[i]   = -1;
        }
        for(int i = 0; i<(inGameInputs - objectiveNumber) ; i++)
        {
            notObjectives[i] = -1;
        }
    }
    /// <summary>
    /// Rejection sampling over indexes 1 to 8; with eight such values and at most eight targets,
    /// enough distinct draws always exist. Index 0 is never drawn, so it always lands in
    /// notObjectives.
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
            rnd = Random.Range(1, inGameInputs);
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
        
        //FILLING NOT OBJECTIVES
        // CHECK IF VALUE ISN'T IN OBJECTIVES TAB
        checker = 0;
        int tabIndexOfDoom2 = 0;
        // Collects every in-game index not among the targets in ascending order; for example,
        // targets [5, 2] give [0, 1, 3, 4, 6, 7, 8].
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
    /// Labels follow draw order, so targets [7, 1] show "RT + B".
    /// </summary>
    private void makeTextForQte()
    {
        text.text = "";
        for(int i = 0; i < objectiveNumber; i++)
        {
            switch(objectives[i])
            {
                case (int)xinput.a:
                    text.text += "A";
                    break;
                case (int)xinput.b:
                    text.text += "B";
                    break;
                case (int)xinput.x:
                    text.text += "X";
                    break;
                case (int)xinput.y:
                    text.text += "Y";
                    break;
                case (int)xinput.lb:
                    text.text += "LB";
                    break;
                case (int)xinput.rb:
                    text.text += "RB";
                    break;
                case (int)xinput.lt:
                    text.text += "LT";
                    break;
                case (int)xinput.rt:
                    text.text += "RT";
                    break;
                case (int)xinput.padU:
                    text.text += "PadUP";
                    break;
                case (int)xinput.padD:
                    text.text += "PadDOWN";
                    break;
                case (int)xinput.padL:
                    text.text += "PadLEFT";
                    break;
                case (int)xinput.padR:
                    text.text += "PadRIGHT";
                    break;
                case (int)xinput.start:
                    text.text += "START";
                    break;
            }
            if(i != objectiveNumber-1)
            {
                text.text += " + ";
            }
        }
    }
    
}
