/*
 * Guards the pot. The first meteor, or non-ritual egg, charcoal or baby dragon, to enter is
 * recorded on GameLoopScript as the killer with its position, then the game ends and the shield
 * hides. initShield re-arms it.
 */
using UnityEngine;

public class ShieldScript : MonoBehaviour
{
    private MC_GameManager gameManager;
    private GameLoopScript gameLoop;

    private bool destroyed;

    // Use this for initialization
    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<MC_GameManager>();
        gameLoop = GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>();
    }

    // Update is called once per frame
    void Update()
    {

    }
    // If an object enter the pot area
    void OnTriggerEnter2D(Collider2D other)
    {
        
        // Each component lookup runs only after its tag matches, so objects with those tags must
        // carry the matching component.
        if (
            other.tag == "Metior"
            ||
            (other.tag == "MonsterEgg" && other.GetComponent<MC_MonsterEgg>().isRitual == false)
            ||
            (other.tag == "MonsterCharcoal" && other.GetComponent<MC_MonsterCharcoal>().isRitual == false)
            ||
            (other.tag == "MonsterBabyDragon" && other.GetComponent<MC_MonsterBabyDragon>().isRitual == false)
            )
        {

            // Several objects can enter before the shield deactivates, so this flag makes only the
            // first one trigger game over.
            if (!destroyed)
            {
                gameLoop.KillerMonster = other.gameObject;
                gameLoop.KillerMonsterPos = other.gameObject.transform.position;
                destroyed = true;
                deActivateShield();
            }
        }
        
    }
    
    public void initShield()
    {
        destroyed = false;
        gameObject.SetActive(true);
    }

    public void deActivateShield()
    {
        GameObject.FindGameObjectWithTag("GameLoop").GetComponent<GameLoopScript>().doGameOver();
        gameObject.SetActive(false);
    }
}
