/*
 * Flies a UI element around an ellipse centred on its local origin while spinning it, one lap and
 * one full turn every `time` seconds; after each lap it stops, snaps back to its starting pose and
 * resumes two seconds later through Move.
 */
using System.Collections;

using UnityEngine;

public class BatmanAcc : MonoBehaviour
{
    public bool active;
    public float time;
    public float width;
    public float height;

    private float timeCounter;
    private float timeBetween2Fly;

    private Vector3 vecPos;
    private Vector3 vecAngle;
    private RectTransform rectTransform;
    private Vector3 beginPos;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        beginPos = rectTransform.localPosition;
        vecPos.z = 0;
        vecAngle.x = 0;
        vecAngle.y = 0;
        // Start phase of 3 radians, reused on every reset so each lap starts at the same point.
        timeCounter = 3f;
    }

    // Update is called once per frame
    void Update()
    {
        if (active == true)
        {
            timeBetween2Fly += Time.deltaTime;
            // Example: time = 4 and a 0.02 s frame add 0.02 × 2π / 4 ≈ 0.031 rad, so the phase
            // covers 2π in 4 s.
            timeCounter += Time.deltaTime * Mathf.PI * 2 / time;
            vecPos.x = Mathf.Cos(timeCounter) * width;
            vecPos.y = Mathf.Sin(timeCounter) * height;
            rectTransform.localPosition = vecPos;
            vecAngle.z = Time.deltaTime * 360 / time;
            rectTransform.Rotate(vecAngle);

            if(timeBetween2Fly >= time && active == true)
            {
                Stop();
                timeBetween2Fly = 0;

                timeCounter = 3f;
                rectTransform.localPosition = beginPos;
                rectTransform.eulerAngles = new Vector3(0,0,0);
                StartCoroutine(Move());
            }
        }
    }

    public IEnumerator Move()
    {
        yield return new WaitForSeconds(2f);
        active = true;
    }

    public void Stop()
    {
        active = false;
    }
}
