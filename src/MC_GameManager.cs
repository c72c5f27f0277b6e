/*
 * Tracks score, credit and level for a curry-cooking mini-game and plays its UI celebration
 * effects. StartNewGame and Restart switch between the home and play screens. IncreaseScore raises
 * the level at fixed score thresholds and tells the game loop to speed up. CompletedCurry fires a
 * chain of Animator triggers on the completion panel. FasterEffect and SlowEffect run DOTween
 * sequences with this GameObject as id that change the loop's moving speed partway through, so
 * Start must cache the rest positions these effects reset to, and Restart can kill the effects by
 * that id.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MC_GameManager : MonoBehaviour
{
    public UIController uiController;
    public GameLoopScript gameLoop;

    public TextMeshProUGUI txtScore;
    public TextMeshProUGUI txtCredit;

    public Image imgCurry;
    public Sprite[] imgCurries;

    public TextMeshProUGUI txtScorePlus;

    [Header("Curry Completed")]
    public GameObject curryCompleted;
    public CanvasGroup curryCompletedCircles;
    public Image[] curryCirles;

    public Image curryCompletedFlash;
    public Image curryCompletedBlack;
    public CanvasGroup curryCoins;

    [Header("Faster")]
    public Image txtX2;
    public Image txtFaster;
    public CanvasGroup groupCircleFaster;
    /// <summary>
    /// Rest positions are captured once in Start, so each replay of an effect starts from the
    /// layout position rather than wherever the last tween left the element.
    /// </summary>
    private Vector3 txtX2Pos;
    private Vector3 txtFasterPos;
    private Vector3 groupCircleFasterPos;

    [Header("Faster")]
    public Image txtSlow;
    public CanvasGroup groupCircleSlow;
    private Vector3 txtSlowPos;
    private Vector3 groupCircleSlowPos;

    /// <summary>
    /// Indexed by currentLevel: the score needed to leave that level. Index 0 is never read because
    /// levels start at 1. For example, at level 1 a score of 40 moves to level 2, and at level 4 a
    /// score of 140 moves to level 5, the cap.
    /// </summary>
    private int[] levelScore = new int[5] { 0, 40, 80, 110, 140 };
    /// <summary>
    /// Indexed by curryId in CompletedCurry as sound names, in parallel with imgCurries, so a
    /// curryId must be valid in both arrays.
    /// </summary>
    private string[] curryNames = new string[6] { "Monster Combo", "Sea Monster", "Mountain Monster", "Big Fish", "Flame Monster", "Monster Egg" };

    /* Game */
    public int score { get; set; }
    public int credit { get; set; }
    public int addScore { get; set; }
    public int currentLevel { get; set; }

    // Use this for initialization
    void Start()
    {
        // Starts at 1 so that levelScore[currentLevel] is the first real threshold.
        currentLevel = 1;
        PersistentSingleton<SoundController>.Instance.PlayMusic("MC_MenuBG");

        // These must be read before any effect runs, because FasterEffect and SlowEffect move
        // these elements and then restore them from the cached values.
        txtX2Pos = txtX2.rectTransform.localPosition;
        txtFasterPos = txtFaster.rectTransform.localPosition;
        groupCircleFasterPos = groupCircleFaster.transform.localPosition;

        txtSlowPos = txtSlow.rectTransform.localPosition;
        groupCircleSlowPos = groupCircleSlow.transform.localPosition;

        // Both calls deactivate txtX2, which the two effects share.
        ActiveFasterEffect(false);
        ActiveSlowEffect(false);
    }

    public void StartNewGame()
    {
        uiController.HideHome(false);

        gameLoop.newGameInit();

        PersistentSingleton<SoundController>.Instance.PlayMusic("MC_GameBG");
    }

    public void Restart()
    {
        uiController.HideResult();
        uiController.ShowHome();

        uiController.objPlay.gameObject.SetActive(true);

        score = 0;
        credit = 0;
        currentLevel = 1;

        // The score and credit properties do not touch the UI, so the labels are refreshed by hand
        // after resetting.
        txtScore.text = score.ToString();
        txtCredit.text = credit.ToString();

        gameLoop.BreakPot(false);

        if (gameLoop.KillerMonster != null)
        {
            gameLoop.KillerMonster.gameObject.SetActive(false);
            gameLoop.KillerMonster.transform.position = new Vector3(20, 0, 0);
        }

        // Kills the effect sequences, whose id is this GameObject.
        DOTween.Kill(this.gameObject);

        curryCompleted.SetActive(false);

        // Killing the sequences skips their OnComplete callbacks, so the effect objects are hidden
        // explicitly here.
        ActiveFasterEffect(false);
        ActiveSlowEffect(false);
    }

    public void BtnBackClick()
    {
        PersistentSingleton<GlobalManager>.Instance.LoadLevel("Explorer");
    }

    public void IncreaseScore(int amount)
    {
        score += amount;
        txtScore.text = score.ToString();

        // Only one level is gained per call. Example: at level 1, score 35 plus 10 gives 45, which
        // is at least levelScore[1] = 40, so the level becomes 2 and IncreaseSpeed(2) runs. A jump
        // past several thresholds still advances just one level. The currentLevel < 5 guard keeps
        // the index inside the five-entry array.
        if (currentLevel < 5 && score >= levelScore[currentLevel])
        {
            currentLevel++;

            gameLoop.IncreaseSpeed(currentLevel);
        }
    }


    public void IncreaseCredit(int amount)
    {
        credit += amount;
        txtCredit.text = credit.ToString();
    }

    public void CompletedCurry(int curryId)
    {
        PersistentSingleton<SoundController>.Instance.PlaySound(curryNames[curryId]);

        curryCompleted.gameObject.SetActive(true);

        imgCurry.gameObject.SetActive(true);
        imgCurry.sprite = imgCurries[curryId];
        imgCurry.SetNativeSize();
        // Sprite, coins and label start fully transparent at the panel centre, ready for their
        // Animators to reveal them.
        imgCurry.color = new Color32(255, 255, 255, 0);
        imgCurry.rectTransform.localPosition = Vector2.zero;

        curryCoins.gameObject.SetActive(true);
        curryCoins.alpha = 0;
        curryCoins.gameObject.transform.localPosition = Vector2.zero;

        txtScorePlus.gameObject.SetActive(true);
        // The label is fixed text; this method does not change the score itself.
        txtScorePlus.text = "+30";
        txtScorePlus.color = new Color32(255, 255, 255, 0);

        txtScorePlus.rectTransform.localPosition = Vector2.zero;

        CompletedCurryScaleLines();

        // This sequence has no id, so Restart's DOTween.Kill on this GameObject does not stop it.
        // The callbacks have no tweens between them, so they fire back to back when the sequence
        // first plays, in the order appended.
        Sequence Seq = DOTween.Sequence();
        Seq.AppendCallback(() =>
        {
            curryCompletedBlack.GetComponent<Animator>().SetTrigger("Animate");
        });

        Seq.AppendCallback(() =>
        {
            curryCompletedFlash.GetComponent<Animator>().SetTrigger("Animate");
        });

        Seq.AppendCallback(() =>
        {
            curryCompletedCircles.GetComponent<Animator>().SetTrigger("Animate");
        });

        Seq.AppendCallback(() =>
        {
            imgCurry.GetComponent<Animator>().SetTrigger("Animate");
        });

        Seq.AppendCallback(() =>
        {
            curryCoins.GetComponent<Animator>().SetTrigger("Animate");
        });

        Seq.AppendCallback(() =>
        {
            txtScorePlus.GetComponent<Animator>().SetTrigger("Animate");
        });
    }

    private void CompletedCurryScaleLines()
    {
        curryCompletedCircles.alpha = 0;

        // The circle group is reset to half width and made transparent before its Animator is
        // triggered.
        curryCompletedCircles.transform.localScale = new Vector3(0.5f, 1, 0);

        for (int i = 0; i < curryCirles.Length; i++)
        {
            curryCirles[i].rectTransform.localScale = Vector3.one;
        }

        curryCompletedFlash.color = new Color32(255, 255, 255, 0);
        // A default Color32 is all zeros, which is transparent black.
        curryCompletedBlack.color = new Color32();
    }

    /// <summary>
    /// Hides every piece of the completion panel, shows the pot's second smoke object, and marks
    /// the spicy meter full on the game loop.
    /// </summary>
    private void CompletedCurryHelper()
    {
        imgCurry.gameObject.SetActive(false);
        txtScorePlus.gameObject.SetActive(false);
        curryCompleted.gameObject.SetActive(false);
        curryCoins.gameObject.SetActive(false);

        gameLoop.potSmoke2nd.gameObject.SetActive(true);

        gameLoop.isSpicyMeterFull = true;
    }

    public void FasterEffect()
    {
        ActiveFasterEffect(true);

        txtX2.rectTransform.localPosition = txtX2Pos;
        txtFaster.rectTransform.localPosition = txtFasterPos;
        groupCircleFaster.transform.localPosition = groupCircleFasterPos;

        Color c = txtX2.color;
        c.a = 0;
        txtX2.color = c;
        c = txtFaster.color;
        c.a = 0;
        txtFaster.color = c;
        groupCircleFaster.alpha = 0;

        // The id lets Restart kill this sequence through DOTween.Kill(gameObject).
        Sequence Seq = DOTween.Sequence().SetId(gameObject);

        Seq.Append(txtX2.DOFade(1, 0.5f));
        Seq.Join(txtX2.rectTransform.DOScale(3, 0.5f));

        Seq.Append(txtX2.rectTransform.DOScale(1, 0.5f));
        // The speed change waits for the x2 intro: 0.5 s fade and grow, 0.5 s shrink, and 0.6 s
        // punch rotation, so it fires at 1.6 s.
        Seq.Append(txtX2.rectTransform.DOPunchRotation(new Vector3(0, 0, 30), 0.6f, 9, 2));

        Seq.AppendCallback(() =>
        {
            gameLoop.ChangeMovingSpeed(true);
        });

        Seq.Append(txtFaster.DOFade(1, 0.5f));
        Seq.Join(txtFaster.rectTransform.DOLocalMoveY(txtFasterPos.y + 200, 0.5f));
        Seq.Join(groupCircleFaster.DOFade(1, 0.5f));
        // The circles sweep 2000 local units to the right while fading in, then fade out.
        Seq.Join(groupCircleFaster.transform.DOLocalMoveX(groupCircleFasterPos.x + 2000, 0.5f));
        Seq.Append(groupCircleFaster.DOFade(0, 0.5f));
        Seq.AppendInterval(1);
        Seq.Append(txtFaster.DOFade(0, 0.5f));
        Seq.Join(txtX2.DOFade(0, 0.5f));
        // Runs only if the sequence finishes, not if it is killed.
        Seq.OnComplete(() =>
        {
            ActiveFasterEffect(false);
        }
         );
    }

    public void SlowEffect()
    {
        ActiveSlowEffect(true);

        txtX2.rectTransform.localPosition = txtX2Pos;
        txtSlow.rectTransform.localPosition = txtSlowPos;
        groupCircleSlow.transform.localPosition = groupCircleSlowPos;

        Color c = txtX2.color;
        c.a = 0;
        txtX2.color = c;
        c = txtSlow.color;
        c.a = 0;
        txtSlow.color = c;
        // Zero scale lets the label grow in with the fade.
        txtSlow.rectTransform.localScale = Vector3.zero;

        Sequence Seq = DOTween.Sequence().SetId(gameObject);

        Seq.Append(txtX2.DOFade(1, 0.5f));
        Seq.Join(txtX2.rectTransform.DOScale(3, 0.5f));

        Seq.Append(txtX2.rectTransform.DOScale(1, 0.5f));
        Seq.Append(txtX2.rectTransform.DOPunchRotation(new Vector3(0, 0, 30), 0.6f, 9, 2));

        Seq.AppendCallback(() =>
        {
            // Fires at the same 1.6 s mark as in FasterEffect.
            gameLoop.ChangeMovingSpeed(false);
        });

        Seq.Append(txtSlow.DOFade(1, 0.5f));
        Seq.Join(txtSlow.rectTransform.DOScale(1.1f, 0.5f));

        Seq.Join(groupCircleSlow.transform.DOLocalMoveY(groupCircleSlowPos.y - 600, 0.5f));

        // Three 0.4 s pulse cycles between scale 1 and 1.1 that end at 1.
        Seq.Append(txtSlow.rectTransform.DOScale(1, 0.2f));
        Seq.Append(txtSlow.rectTransform.DOScale(1.1f, 0.2f));
        Seq.Append(txtSlow.rectTransform.DOScale(1, 0.2f));
        Seq.Append(txtSlow.rectTransform.DOScale(1.1f, 0.2f));
        Seq.Append(txtSlow.rectTransform.DOScale(1, 0.2f));
        Seq.Append(txtSlow.rectTransform.DOScale(1.1f, 0.2f));
        Seq.Append(txtSlow.rectTransform.DOScale(1, 0.2f));

        Seq.AppendInterval(1);
        Seq.Append(txtSlow.DOFade(0, 0.5f));
        Seq.Join(txtSlow.rectTransform.DOScale(0, 0.5f));
        Seq.Join(groupCircleSlow.transform.DOLocalMoveY(groupCircleSlowPos.y, 0.5f));
        // Join returns the sequence, so this OnComplete belongs to the whole sequence.
        Seq.Join(txtX2.DOFade(0, 0.5f)).OnComplete(() =>
        {
            ActiveSlowEffect(false);
        }
         );
    }

    /// <summary>
    /// txtX2 is shared with the slow effect, so turning either effect off also hides it for the
    /// other.
    /// </summary>
    private void ActiveFasterEffect(bool isActive)
    {
        txtX2.gameObject.SetActive(isActive);
        txtFaster.gameObject.SetActive(isActive);
        groupCircleFaster.gameObject.SetActive(isActive);
    }

    private void ActiveSlowEffect(bool isActive)
    {
        txtX2.gameObject.SetActive(isActive);
        txtSlow.gameObject.SetActive(isActive);
        groupCircleSlow.gameObject.SetActive(isActive);
    }
}
