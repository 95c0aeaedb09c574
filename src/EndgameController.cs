/*
 * Shows the end-of-level win or lose popup and records results in PlayerPrefs. Awake caches the
 * score labels, the shared GameManager and the scene's MapCreator, whose star thresholds and star
 * requirement SetupPopup reads, so SetupPopup relies on Awake having run. On a win, SetupPopup
 * counts the stars earned, keeps the best count per level, and totals stars over completed levels
 * to decide whether the next level opens. It then starts the SetupStar coroutine to reveal the
 * stars. The replay and home handlers close the database manager before loading a scene.
 */
using System.Collections;
using UnityEngine;

public class EndgameController : MonoBehaviour
{
    public GameObject winPopup;
    public GameObject losePopup;
    public GameObject gScore;
    private UILabel lblScore;
    private UILabel lblHighScore;
    private GameManager gm;
    private MapCreator creator;

    public AudioSource audioPop;
    public GameObject[] lsParticle;
    public GameObject[] lsStar;

    public System.Collections.Generic.List<int> lsPointStar;

    void Awake()
    {
        lblScore = (UILabel)gScore.GetComponent(typeof(UILabel));
        // The high score label is found as a child named "lblHighScore" under gScore's parent, so
        // that hierarchy must exist.
        lblHighScore = (UILabel)gScore.transform.parent.FindChild("lblHighScore").GetComponent(typeof(UILabel));
        gm = GameManager.shareManager;
        creator = FindObjectOfType<MapCreator>();
        // Replaces any inspector value with MapCreator's thresholds; SetupPopup reads the first
        // three entries.
        lsPointStar = creator.lsPointStar;
    }

    public void SetupPopup(GameState state)
    {
        int currentLevel = gm.levelPlay;
        // A missing key reads as 0, so the first finish of a level always stores its score; this
        // runs before the win check, so losses update it too.
        int highscore = PlayerPrefs.GetInt("HIGHSCORELEVEL_" + currentLevel);
        if (highscore < gm.winScore)
        {
            highscore = gm.winScore;
            PlayerPrefs.SetInt("HIGHSCORELEVEL_" + currentLevel, highscore);
        }
        lblScore.text = "" + gm.winScore;
        lblHighScore.text = "" + highscore;

        if (state == GameState.kStateWinning)
        {
            winPopup.SetActive(true);
            losePopup.SetActive(false);
            lsParticle[0].SetActive(true);

            WinningState starState = WinningState.kStateNone;
            // Counts the thresholds reached: with thresholds 100, 200 and 300 and a score of 250,
            // starState advances two steps.
            for (int i = 0; i < 3; i++)
            {
                if (gm.winScore >= lsPointStar[i])
                {
                    starState = starState + 1;
                }
            }

            int levelCompleted = PlayerPrefs.GetInt("LEVELCOMPLETED");
            int countStar = PlayerPrefs.GetInt("LEVEL" + currentLevel + "_STAR");
            // Only a better star result is stored, and that new count is added to STARPURCHASE.
            if (starState > (WinningState)countStar)
            {
                PlayerPrefs.SetInt("LEVEL" + currentLevel + "_STAR", (int)starState);
                PlayerPrefs.SetInt("STARPURCHASE", PlayerPrefs.GetInt("STARPURCHASE") + (int)starState);
            }


            int starRequire = creator.starRequire;
            int newLevel = PlayerPrefs.GetInt("NEWLEVEL");
            int sum = 0;

            // On a first clear beyond LEVELCOMPLETED, record it, sum stars for levels 1 through
            // it, and set NEWLEVEL if the sum reaches starRequire; clearing level 3 with 7 stars
            // and starRequire 6 sets NEWLEVEL to 4.
            if (currentLevel > levelCompleted)
            {
                levelCompleted = currentLevel;
                PlayerPrefs.SetInt("LEVELCOMPLETED", currentLevel);
                sum = 0;
                for (int i = 1; i <= levelCompleted; i++)
                {
                    sum += PlayerPrefs.GetInt("LEVEL" + i + "_STAR");
                }

                if (sum >= starRequire)
                {
                    PlayerPrefs.SetInt("NEWLEVEL", currentLevel + 1);
                    CheckLevelLocked(currentLevel + 1);
                }
            }
            else
            {
                sum = 0;
                for (int i = 1; i <= levelCompleted; i++)
                {
                    sum += PlayerPrefs.GetInt("LEVEL" + i + "_STAR");
                }
                // On a replay, the next level opens only while NEWLEVEL still equals
                // LEVELCOMPLETED, so stars gained later can open a level held back earlier.
                if (newLevel == levelCompleted && sum >= starRequire)
                {
                    PlayerPrefs.SetInt("NEWLEVEL", newLevel + 1);
                    CheckLevelLocked(newLevel + 1);
                }
            }

            //total star
            PlayerPrefs.SetInt("TOTALSTAR", sum);

            //setup star
            if (starState != WinningState.kStateNone)
            {
                StartCoroutine(SetupStar(starState));
            }

        }
        else
        {
            winPopup.SetActive(false);
            losePopup.SetActive(true);
            lsParticle[1].SetActive(true);
        }
    }

    IEnumerator SetupStar(WinningState starState)
    {
        // Reveals one star per second by clearing the "invisible" animator flag; lsStar needs at
        // least as many entries as stars earned.
        for (int i = 0; i < (int)starState; i++)
        {
            var star = lsStar[i];
            var anim = star.GetComponent<Animator>();
            anim.SetBool("invisible", false);
            yield return new WaitForSeconds(1f);
        }
    }

    public void PlayPopupMusic()
    {
        if (audioPop != null)
            audioPop.Play();
    }


    //GAME OVER
    public void PressedReplay()
    {
        var db = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQL.SimpleSQLManager>();
        if (db != null)
            db.Close();
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void PressedHome()
    {
        var db = GameObject.FindGameObjectWithTag("DBManager").GetComponent<SimpleSQL.SimpleSQLManager>();
        if (db != null)
            db.Close();
        Application.LoadLevel("MapScene");
    }


    private void CheckLevelLocked(int level)
    {
        if (level == 6 || level == 11 || level == 16 || level == 21 || level == 26 || level == 31 || level == 36 ||
            level == 41 || level == 46 || level == 50)
        {
            PlayerPrefs.SetInt("unlock", 1);
        }
    }
}
