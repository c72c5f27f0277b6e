/*
 * Scripts the first-run tutorial by driving GameLoopScript's player, pot and fire objects.
 * StartTutorial fades the scene in and plays a rotation demo, then sets hasEndAnimation so clicks
 * are accepted. Holding the mouse lets FixedUpdate rotate the player until it leaves a fixed angle
 * window, which sets hasEndRoute. Releasing before that resets the player, while releasing after
 * it sends the monster away and reveals the pot fires. The next click shows the pot glow and, five
 * seconds later, EndTutorial restores sorting orders, saves a PlayerPrefs flag and starts a new
 * game. The four bool fields enforce this order.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TMPro;

public class MC_TutorialManager : MonoBehaviour {

    public GameLoopScript gameloop;

    public SpriteRenderer sprLogo;

    public TextMeshPro txtKeepHolding, txtFuel, txtProtect;

    public GameObject[] tapObjs;

    public SpriteRenderer[] fireObjs;

    public SpriteRenderer monsterHound, panelDarken, spicyMeter;

    public TutorialGlow potGlow;

    private Vector3 galnotorStartPosition;
    private bool isHolding, hasEndRoute, hasEndAnimation, hasShowFuel;

    // Use this for initialization
    void Start () {

        // Sorting order 5 and alpha 0 keep the three texts invisible until the sequences fade them
        // in.
        txtKeepHolding.GetComponent<Renderer>().sortingOrder = 5;
        
        txtFuel.GetComponent<Renderer>().sortingOrder = 5;

        txtProtect.GetComponent<Renderer>().sortingOrder = 5;
        
        txtKeepHolding.color = new Color32(255, 255, 255, 0);
        
        txtFuel.color = new Color32(255, 255, 255, 0);

        txtProtect.color = new Color32(255, 255, 255, 0);
    }

    void FixedUpdate () {


        if (!hasEndRoute)
        {
            if (isHolding)
            {
                // Euler z lies in [0, 360), so the window runs from 310 through 0 up to 70. The
                // player rotates only while inside it.
                if (gameloop.player.transform.eulerAngles.z <= 70 || gameloop.player.transform.eulerAngles.z >= 310)
                {

                    gameloop.rotatePlayer();
                    // Once a step lands in (70, 310], for example at 300, the route is finished
                    // and rotation stops for good.
                    if (gameloop.player.transform.eulerAngles.z <= 310)
                    {
                        if (gameloop.player.transform.eulerAngles.z > 70)
                        {
                            hasEndRoute = true;
                        }
                    }
                }
            }
            
        }


    }

    public void StartTutorial()
    {

        // Raises the avatar to order 10 and the pot and curry to 7 and 8 so they draw above the
        // darkening panel. EndTutorial lowers the pot and curry again.
        gameloop.playerAvatar.GetComponent<SpriteRenderer>().sortingOrder = 10;
        gameloop.potImage.sortingOrder = 7;
        gameloop.potCurry.GetComponent<SpriteRenderer>().sortingOrder = 8;


        
        HideSpicyMeter();

        // The player is set to 70, the top of the rotation window.
        gameloop.player.transform.eulerAngles = new Vector3(0, 0, 70);
        gameloop.playerAvatar.transform.localEulerAngles = new Vector3(0, 0, 80);
        gameloop.playerAvatar.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);

        monsterHound.color = new Color32(255, 255, 255, 0);
        panelDarken.color = new Color32(0, 0, 0, 0);

        var seq = DOTween.Sequence();

        seq.Append(panelDarken.DOFade(0.3f, 0.5f));
        seq.Append(sprLogo.DOFade(0f, 1f));

        seq.Append(gameloop.playerAvatar.GetComponent<SpriteRenderer>().DOFade(1, 0.5f));

        seq.Join(txtKeepHolding.DOFade(1f, 0.5f));

        seq.Join(monsterHound.DOFade(1, 0.5f));

        seq.AppendCallback(()=>{ShowTaps(false);});

        // The demo sweeps from 70 to -60 in 2 seconds, three times, restarting each time, so the
        // whole sequence runs about 0.5 + 1 + 0.5 + 6 = 8 seconds.
        seq.Append(gameloop.player.transform.DORotate(new Vector3(0, 0, -60), 2f, RotateMode.Fast).SetLoops(3, LoopType.Restart).SetEase(Ease.Linear));


        seq.AppendCallback(HideTaps);

        seq.AppendCallback(() =>
            {
                // The player is reset to 70 before clicks are allowed.
                gameloop.player.transform.eulerAngles = new Vector3(0, 0, 70);
            });

        seq.AppendCallback(() =>
            {
                hasEndAnimation = true;
            });
    }

    public void ShowTaps(bool hasFire)
    {
        StartCoroutine(ShowTapsHelper(true, hasFire));
    }

    public void HideTaps()
    {
        StartCoroutine(ShowTapsHelper(false, false));
    }


    IEnumerator ShowTapsHelper(bool active, bool hasFire)
    {

        // One tap object appears or disappears every 0.33 seconds. With hasFire, fireObjs[x] is
        // also shown for each x, so fireObjs must be at least as long as tapObjs.
        for (int x = 0; x < tapObjs.Length; x++)
        {

            tapObjs[x].gameObject.SetActive(active);

            if (hasFire)
                {
                    fireObjs[x].gameObject.SetActive(true);

                    fireObjs[x].DOFade(1f, 1f);
                }


            yield return new WaitForSeconds(.33f);
        }
    }

    public void OnMouseDown()
    {
        if (!hasEndAnimation)
        {
            return;
        }

        // After the fuel reveal, the next click only advances to the pot glow.
        if (hasShowFuel == true)
        {
            ShowPotLight();
            hasShowFuel = false;

            return;
        }

        if (!hasEndRoute)
        {
            if (!isHolding)
            {
                // Sets gameloop.targetAngle to 70, the same angle the player is reset to.
                gameloop.targetAngle = 70;
                
                isHolding = true;

                ShowTaps(true);
            }
        }        
    }

    public void OnMouseUp()
    {
        if (isHolding)
        {
            isHolding = false;
            HideTaps();

            if (!hasEndRoute)
            {
                // This also stops the HideTaps coroutine started just above, so the loops below
                // deactivate every fire and tap object at once.
                StopAllCoroutines();
                gameloop.player.transform.eulerAngles = new Vector3(0, 0, 70);

                for (int x = 0; x < fireObjs.Length; x++)
                {
                    fireObjs[x].gameObject.SetActive(false);
                }

                for (int x = 0; x < tapObjs.Length; x++)
                {
                    tapObjs[x].gameObject.SetActive(false);
                }
            }
            else
            {
                MoveMonster();                

                txtKeepHolding.DOFade(0f, 0.5f);
            }
        }        
    }


    void MoveMonster()
    {
        var seq = DOTween.Sequence();

        // The monster rises to local y 6 over 1 second, then fades while fire 2 fades with it.
        // Fires 0, 1, 3 and 4 then fade one after another, so at least five fire objects are
        // required.
        seq.Append(monsterHound.transform.DOLocalMoveY(6, 1));
        seq.Append(monsterHound.DOFade(0, 0.5f));

        seq.Join(fireObjs[2].DOFade(0f, 0.3f));
        seq.Append(fireObjs[0].DOFade(0f, 0.3f));
        seq.Append(fireObjs[1].DOFade(0f, 0.3f));
        seq.Append(fireObjs[3].DOFade(0f, 0.3f));
        seq.Append(fireObjs[4].DOFade(0f, 0.3f));

        seq.AppendCallback(ShowFuel);

    }

    void ShowFuel()
    {
        spicyMeter.sortingOrder = 5;
        for (int x = 0; x < gameloop.potFires.Length; x++)
        {
            // The meter and pot fires are raised to order 5 so they show above the panel.
            // EndTutorial sets them back to 0.
            gameloop.potFires[x].GetComponent<SpriteRenderer>().sortingOrder = 5;
        }

        StartCoroutine(ShowFuelHelper());
        
        txtFuel.DOFade(1f, 0.5f);
    }

    IEnumerator ShowFuelHelper()
    {
        // Shows the pot fires hidden by HideSpicyMeter, one every 0.05 seconds, and sets
        // hasShowFuel only after the last one.
        for (int x = 0; x < gameloop.potFires.Length; x++)
        {
            gameloop.potFires[x].gameObject.SetActive(true);

            yield return new WaitForSeconds(.05f);
        }

        hasShowFuel = true;
    }


    void ShowPotLight()
    {
        potGlow.gameObject.SetActive(true);

        potGlow.StartColor();

        var seq = DOTween.Sequence();

        seq.Append(txtFuel.DOFade(0f, 0.5f));
        seq.Append(txtProtect.DOFade(1, 0.5f));

        // EndTutorial runs 0.5 + 0.5 + 4 = 5 seconds after the click.
        seq.AppendInterval(4);

        seq.AppendCallback(()=>{ EndTutorial();});

    }

    void EndTutorial()
    {
        gameloop.potImage.sortingOrder = 1;
        gameloop.potCurry.GetComponent<SpriteRenderer>().sortingOrder = 2;
        
        spicyMeter.sortingOrder = 0;
        
        for (int x = 0; x < gameloop.potFires.Length; x++)
        {
            gameloop.potFires[x].GetComponent<SpriteRenderer>().sortingOrder = 0;
        }

        // A stored value of 1 records that the tutorial was completed.
        PlayerPrefs.SetInt("TutorialEnterGalbeRio", 1);

        gameloop.SwitchCameraBloom();

        gameloop.newGameInit();

        // Deactivating the object stops its coroutines and mouse callbacks, which ends the
        // tutorial.
        gameObject.SetActive(false);
    }

    // Hide the fires inside the pot
    private void HideSpicyMeter()
    {
        for (int a = 0; a < gameloop.potFires.Length; a++)
        {
            gameloop.potFires[a].gameObject.SetActive(false);
        }
    }
}
