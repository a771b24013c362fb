/*
 * Moves a card with the finger and swipes it: BeginDrag records the start, OnDrag moves the card,
 * tilts it and fades in a like or dislike badge, and OnEndDrag fires the like or dislike event
 * past 100 units or snaps the card back. Start must run before BeginDrag, since it caches the
 * input, event and transform references.
 */
using UnityEngine;
using UnityEngine.UI;

public class nonTinderDrag : MonoBehaviour
{
    private InputHandler inputScript;
    private Vector2 startPosition;
    private Vector2 deltaPosition;
    private Vector2 positionVector;
    private Color cColor;
    [SerializeField] private Image likeordislike;
    [SerializeField] private Sprite like;
    [SerializeField] private Sprite dislike;
    private UIEventHandler uiEvent;

    private Vector2 origin;
    private RectTransform myTransform;

    /// <summary>
    /// Vertical position is clamped to 0..maxY during and at the end of a drag; horizontal movement
    /// is unbounded.
    /// </summary>
    private float maxY = 150;
    private Color invisible = new Color(1f, 1f, 1f, 0f);
    private Color visible = new Color(1f, 1f, 1f, 1f);

    void Start()
    {
        inputScript = FindObjectOfType<InputHandler>();
        uiEvent = FindObjectOfType<UIEventHandler>();
        myTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Enabling recentres the card but leaves its rotation as it was.
    /// </summary>
    void OnEnable() {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    public void BeginDrag()
    {
        startPosition = myTransform.anchoredPosition;
        // The touch point is stored as the offset, so positionVector here equals startPosition and
        // later moves are measured from it.
        deltaPosition = inputScript.GetTouchPosition();
        positionVector = startPosition + inputScript.GetTouchPosition() - deltaPosition;
        myTransform.anchoredPosition = positionVector;
    }

    public void OnDrag()
    {
        positionVector = startPosition + inputScript.GetTouchPosition() - deltaPosition;

        float posX = positionVector.x;
        if (positionVector.y > maxY)
        {
            positionVector = new Vector2(posX, maxY);
        }
        else if (positionVector.y < 0)
        {
            positionVector = new Vector2(posX, 0);
        }

        if (DoILike())
        {
            likeordislike.sprite = like;
            // Tilt and badge alpha grow with the cube of the offset in hundreds: 50 units give
            // 0.125 degrees and alpha 0.125, and 200 units give 8 degrees clockwise and alpha 8.
            float axis = posX / 100f;
            transform.rotation = Quaternion.Euler(0f, 0f, axis * axis * axis * (-1));
            cColor = new Color(1f, 1f, 1f, axis * axis * axis);
            likeordislike.color = cColor;
        }
        else
        {
            likeordislike.sprite = dislike;
            float axis = posX / (-100f);
            transform.rotation = Quaternion.Euler(0f, 0f, axis * axis * axis * 1);
            cColor = new Color(1f, 1f, 1f, axis * axis * axis);
            likeordislike.color = cColor;
        }

        myTransform.anchoredPosition = positionVector;
    }

    public void OnEndDrag()
    {
        positionVector = startPosition + inputScript.GetTouchPosition() - deltaPosition;

        float posX = positionVector.x;
        if (positionVector.y > maxY)
        {
            positionVector = new Vector2(posX, maxY);
        }
        else if (positionVector.y < 0)
        {
            positionVector = new Vector2(posX, 0);
        }

        // The badge is hidden either way; a swipe needs more than 100 units, so exactly 100 snaps
        // back.
        if (DoILike())
        {
            likeordislike.color = invisible;
            // Shorter drags snap back, untilted, to where the drag began.
            if (posX > 100f)
            {
                uiEvent.LikeNonTinder();
            }
            else
            {
                GetComponent<RectTransform>().anchoredPosition = startPosition;
                transform.rotation = Quaternion.identity;
            }
        }
        else
        {
            likeordislike.color = invisible;
            if (posX < (-100f))
            {
                uiEvent.DislikeNonTinder();
            }
            else
            {
                GetComponent<RectTransform>().anchoredPosition = startPosition;
                transform.rotation = Quaternion.identity;
            }
        }
    }

    private bool DoILike()
    {
        // A zero offset counts as dislike, which gives zero tilt and zero alpha.
        if (positionVector.x > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
