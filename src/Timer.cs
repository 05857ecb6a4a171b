/*
 * Drives one match between two Controller objects through three phases chosen each frame by
 * doingStartTimer and doingGameTimer: a start countdown, a timed game, and a wait for restart.
 * During the countdown it keeps both controllers from judging and hides their QTE panels and
 * animators. When game time runs out it picks the winner by score, breaking ties with localScore,
 * and shows the result. After two more seconds it shows the restart panel, and START on pad 0 or 1
 * resets scores and difficulty and begins a new countdown.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    /// <summary>
    /// Countdown length in seconds; the GO text then stays for one more second before play begins.
    /// </summary>
    public float startRefTimer = 3.0f;
    /// <summary>
    /// Length of the timed game in seconds.
    /// </summary>
    public float gameRefTimer = 90f;
    private float startTime;
    private float currentTime;
    private float deltaTime;
    public Controller controller1;
    public Controller controller2;
    /// <summary>
    /// Together with doingGameTimer this selects the phase; both false means waiting for restart.
    /// </summary>
    public bool doingStartTimer = true;
    public bool p1Wins;
    public bool timeUp;
    public TextMesh timeText;
    public GameObject hansWins;
    public GameObject augustusWins;

    public GameObject scheisse1;
    public GameObject scheisse2;

    public GameObject qtePanelJ1;
    public GameObject qtePanelJ2;

    public GameObject restartPanel;

    public Animator headAnimator1;
    public Animator bodyAnimator1;
    public Animator headAnimator2;
    public Animator bodyAnimator2;

    public bool doingGameTimer = false;
    // Start is called before the first frame update
    void Start()
    {
        startTime       = Time.time;
        currentTime     = Time.time;
        hansWins.SetActive(false);
        augustusWins.SetActive(false);

        scheisse1.SetActive(false);
        scheisse2.SetActive(false);

        restartPanel.SetActive(false);

        bodyAnimator1.enabled = false;
        headAnimator1.enabled = false;
        bodyAnimator2.enabled = false;
        headAnimator2.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Each phase returns early so only one handler runs per frame.
        if(doingStartTimer)
        {
            handleStartTimer();
            return;
        }
        if(doingGameTimer)
        {
            handleGameTimer();
            return;
        }
        checkForRestart();
    }
    private void handleStartTimer()
    {
        currentTime = Time.time;
        deltaTime   = currentTime - startTime;
        // Applied on every countdown frame, which blocks judging through the countdown and the GO
        // second.
        controller1.canPlay = false;
        controller2.canPlay = false;
        qtePanelJ1.SetActive(false);
        qtePanelJ2.SetActive(false);
        // START GAME TIMER
        if (deltaTime >= startRefTimer)
        {
            timeText.text = "GO";
            // START GAME
            if (deltaTime >= startRefTimer + 1)
            {
                controller1.canPlay = true;
                controller2.canPlay = true;
                qtePanelJ1.SetActive(true);
                qtePanelJ2.SetActive(true);
                doingStartTimer = false;
                doingGameTimer = true;
                // The game clock restarts here, so gameRefTimer counts from the end of GO.
                startTime = Time.time;
                currentTime = Time.time;

                bodyAnimator1.enabled = true;
                headAnimator1.enabled = true;
                bodyAnimator2.enabled = true;
                headAnimator2.enabled = true;
            }
        }
        else
        {
            // Example with startRefTimer 3: elapsed 0.2 shows 3, 1.5 shows 2 and 2.9 shows 1; the
            // +1 keeps 0 from appearing before GO.
            timeText.text = "" + (int)(startRefTimer-deltaTime+1);
        }
    }
    private void handleGameTimer()
    {
        currentTime = Time.time;
        deltaTime   = currentTime - startTime;

        // Define if someone won if time is up
        if (deltaTime >= gameRefTimer)
        {
            timeUp = true;
            // This first pick ignores ties; the timeUp block below repeats it with the localScore
            // tie-break in the same frame.
            p1Wins = (controller1.score > controller2.score);
            hansWins.SetActive(p1Wins);
            augustusWins.SetActive(!p1Wins);
        }
        // Show winner
        if (timeUp)
        {
            controller1.canPlay = false;
            controller2.canPlay = false;
            qtePanelJ1.SetActive(false);
            qtePanelJ2.SetActive(false);
            timeText.text = "0";
            timeUp = true;
            p1Wins = (controller1.score > controller2.score);
            if(controller1.score == controller2.score)
            {
                // If localScore is also equal, p1Wins stays false and the second player is shown
                // as winner.
                p1Wins = (controller1.localScore > controller2.localScore);
            }
            hansWins.SetActive(p1Wins);
            augustusWins.SetActive(!p1Wins);
            scheisse1.SetActive(!p1Wins);
            scheisse2.SetActive(p1Wins);

            // Rebind returns each animator to its default state before it is disabled.
            bodyAnimator1.Rebind();
            headAnimator1.Rebind();
            bodyAnimator2.Rebind();
            headAnimator2.Rebind();

            bodyAnimator1.enabled = false;
            headAnimator1.enabled = false;
            bodyAnimator2.enabled = false;
            headAnimator2.enabled = false;
            
            // Game over, WAIT 2 SEC THEN STOP THE GAME TIMER
            if (deltaTime >= gameRefTimer + 2)
            {
                doingGameTimer = false;
                doingStartTimer = false;
                timeUp = false;
                return;
            }
        }
        else
        {
            timeText.text = "" + (int)(gameRefTimer - deltaTime);
        }
    }
    /// <summary>
    /// Runs every frame after a game; START held on pad 0 or 1 restarts. Only score, localScore and
    /// difficulty are reset on each Controller here.
    /// </summary>
    private void checkForRestart()
    {
        restartPanel.SetActive(true);
        if(XInput.ButtonHold(XInput.Button.start,0) ||
            XInput.ButtonHold(XInput.Button.start, 1))
        {
            startTime           = Time.time;
            currentTime         = Time.time;
            doingStartTimer     = true;
            restartPanel.SetActive(false);
            hansWins.SetActive(false);
            augustusWins.SetActive(false);
            scheisse1.SetActive(false);
            scheisse2.SetActive(false);
            controller1.score = 0;
            controller1.localScore = 0;
            controller2.score = 0;
            controller2.localScore = 0;
            controller1.difficulty = 1;
            controller2.difficulty = 1;
        }
    }
    
}
