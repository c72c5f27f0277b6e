using UnityEngine;

/// <summary>
/// Chases the target and sidesteps obstacles found by 1-unit rays above, left and right.
/// </summary>
public class EnemyAI : MonoBehaviour
{
    private float speed;
    public GameObject target;       //target to follow
    private RaycastHit2D hitTop;    //laser for detecting collisions
    private RaycastHit2D hitLeft;
    private RaycastHit2D hitRight;
    private bool isCollideTop;      //collisions initializers
    private bool isCollideLeft;
    private bool isCollideRight;
    private bool sidestepChosen;    //makes sure we don't move left, right when hitting top of sceen
    private Vector3 moveDirection;  //which direction to move when colliding top

    void Start()
    {
        speed = 3f;
    }

    // Update is called once per frame
    void Update()
    {
        // Side rays are cast only when no obstacle is directly above, so an obstacle overhead
        // takes priority.
        hitTop = Physics2D.Raycast(transform.position, Vector3.up, 1f);
        if (hitTop.collider != null && hitTop.collider.gameObject.CompareTag("Obstacles"))
        {
            isCollideTop = true;
        }
        else
        {
            // Clearing sidestepChosen lets the next overhead hit choose a fresh sidestep direction.
            sidestepChosen = false;
            isCollideTop = false;
            hitLeft = Physics2D.Raycast(transform.position, Vector3.left, 1f);
            hitRight = Physics2D.Raycast(transform.position, Vector3.right, 1f);
            if (hitLeft.collider != null)
            {
                isCollideRight = false;
                if (hitLeft.collider.gameObject.CompareTag("Obstacles"))
                {
                    isCollideLeft = true;
                }

            }
            else if (hitRight.collider != null)
            {
                isCollideLeft = false;
                if (hitRight.collider.gameObject.CompareTag("Obstacles"))
                {
                    isCollideRight = true;
                }
            }
            else
            {
                isCollideRight = false;
                isCollideLeft = false;
            }

        }


        if (isCollideTop)
        {
            // Direction is chosen once per overhead hit so the enemy does not jitter as it crosses
            // mid-screen.
            if (!sidestepChosen)
            {
                // Heads toward the nearer screen centre: on the right half it moves left,
                // otherwise right.
                if (Camera.main.WorldToScreenPoint(transform.position).x > Screen.width / 2)
                {
                    moveDirection = Vector3.left;
                }
                else
                {
                    moveDirection = Vector3.right;
                }
                sidestepChosen = true;
            }
            // Stepping toward position plus a unit vector moves speed times deltaTime along it,
            // e.g. 3 × 0.02 = 0.06 units.
            transform.position = Vector2.MoveTowards(transform.position, transform.position + moveDirection, speed * Time.deltaTime);
        }
        else if (isCollideLeft)
        {
            transform.position = Vector2.MoveTowards(transform.position, transform.position + Vector3.right, speed * Time.deltaTime);
        }
        else if (isCollideRight)
        {
            transform.position = Vector2.MoveTowards(transform.position, transform.position + Vector3.left, speed * Time.deltaTime);
        }
        else
        {
            // Target must be assigned, or this throws each frame.
            transform.position = Vector2.MoveTowards(transform.position, target.transform.position, speed * Time.deltaTime);
        }


    }

}
