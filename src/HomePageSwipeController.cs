using UnityEngine;
using DG.Tweening;

/// <summary>
/// Turns one press-and-release of the mouse or a touch into a swipe. An up swipe closes the
/// leaderboard and a down swipe opens it. A press that starts over the friend panel, the
/// leaderboard or the inventory is not read as a swipe, so those panels can scroll.
/// </summary>
public class HomePageSwipeController : MonoBehaviour
{

    public HomePageManager homePageManager;
    // Minimum allowed deviation from positive X axis in degrees
    private const float mAngleRange = 30f;
    // Minimum required swipe distance in pixels
    private const float mMinSwipeDist = 50f;
    // Minimum required swipe velocity in pixels/sec
    private const float mMinVelocity = 200f;

    public RectTransform panelLeaderboard;
    public RectTransform panelFriend;
    public RectTransform objInventory;

    private Vector2 mStartPosition;
    private float mSwipeStartTime;
    private readonly Vector2 mXAxis = new Vector2(1, 0);  // unit vector of positive X axis
    private readonly Vector2 mYAxis = new Vector2(0, 1);  // unit vector of positive Y axis
    
    private const int mMessageWidth = 200;  // width of feedback message
    private const int mMessageHeight = 64;  // height of feedback message
    bool isPressOnPanel;
    // Update is called once per frame
    void Update()
    {
        // Start tracking swipe
        if (Input.GetMouseButtonDown(0))
        {
            // Record start time and position
            mStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            mSwipeStartTime = Time.time;

            // This is decided when the press starts, so a drag that begins inside one of the
            // panels is skipped even if it ends outside.
            isPressOnPanel = CheckMousePosition(); ;
                
        }
        // Stop tracking swipe and figure out what to do
        if (Input.GetMouseButtonUp(0))
        {
            if (isPressOnPanel)
            {
                // Leaves Update, which is fine because nothing follows the release handling.
                return;
            }
            
            // Measure duration
            float swipeTime = Time.time - mSwipeStartTime;
            // Measure end position
            Vector2 endPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // Calculate swipe vector and length
            Vector2 swipe = endPosition - mStartPosition;
            // If the press and the release fall in the same frame, swipeTime is 0 and the velocity
            // is infinity. That passes the speed test whenever the distance test passes.
            float swipeVelocity = swipe.magnitude / swipeTime;

            // Test if fast enough and long enough
            if (swipeVelocity > mMinVelocity && swipe.magnitude > mMinSwipeDist)
            {
                // Normalize the 2D vector
                swipe.Normalize();

                // Test if horizontal swipe
                float angle = Vector2.Dot(swipe, mXAxis);
                // The dot product of two unit vectors is the cosine, so this gives 0 to 180
                // degrees from +X. Example: a swipe along (0.5, 0.866) is 60 degrees, so it is
                // neither right nor left. Against Y it is exactly 30 degrees, which is not below
                // 30, so it is not recognized.
                angle = Mathf.Acos(angle) * Mathf.Rad2Deg;
                if (angle < mAngleRange)
                {
                    // Rigt swipe
                    OnSwipeRight();
                }
                else if ((180.0f - angle) < mAngleRange)
                {
                    /// Left swipe
                    OnSwipeLeft();
                }
                else
                {
                    // Test for vertical swipe
                    angle = Vector2.Dot(swipe, mYAxis);
                    angle = Mathf.Acos(angle) * Mathf.Rad2Deg;
                    // Input.mousePosition has its origin at the bottom left, so "top" means the
                    // finger moved up the screen.
                    if (angle < mAngleRange)
                    {
                        // Top swipe
                        OnSwipeTop();
                    }
                    else if ((180.0f - angle) < mAngleRange)
                    {
                        // Bottom swip
                        OnSwipeBottom();
                    }
                    else
                    {
                        // Not a recognized swipe direction
                    }
                }
            }
        }
    }

    protected void OnSwipeLeft()
    {

    }

    protected void OnSwipeRight()
    {

    }

    protected void OnSwipeTop()
    {
        homePageManager.CloseLeaderboard();

    }

    protected void OnSwipeBottom()
    {
        homePageManager.BtnOpenLeaderboardClick();
    }



    /// <summary>
    /// True when the press lies over any of the three panels; the panels sit on a screen-space
    /// canvas, so the press is tested as a screen point.
    /// </summary>
    private bool CheckMousePosition()
    {
        return AreCoordsWithinUiObject(Input.mousePosition, panelFriend) || AreCoordsWithinUiObject(Input.mousePosition, panelLeaderboard)
        || AreCoordsWithinUiObject(Input.mousePosition, objInventory);
    }
    public bool AreCoordsWithinUiObject(Vector2 coords, RectTransform rectTransform)
    {  
        return  RectTransformUtility.RectangleContainsScreenPoint(rectTransform, coords);
    }
    public Vector3 GetMousePosition() {
        var v3 = Input.mousePosition;
        // ScreenToWorldPoint needs a distance in front of the camera. With a perspective camera, a
        // z of 0 would return the camera position.
        v3.z = 10.0f;
        v3 = Camera.main.ScreenToWorldPoint(v3);
        return v3;
    }

}
