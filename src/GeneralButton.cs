/*
 * Turns a 2D box collider into a click target by testing the mouse position against it every
 * frame. A press over the collider tints buttonBackSprite and records this object in a static
 * field shared by all instances. A release then restores white and calls onButtonHandler only if
 * this button took the press and the pointer is still over it.
 */
using UnityEngine;
using UnityEngine.Events;

public class GeneralButton : MonoBehaviour
{
    public delegate void OnButtonHandler();
    public OnButtonHandler onButtonHandler;
    public BoxCollider2D collider;
    public Camera camera;

    /// <summary>
    /// Shared by every GeneralButton, so a release is acted on only by the button that received the
    /// press.
    /// </summary>
    private static GameObject selectedObject = null;

    public Animator anim;
    public bool isEnableButton;
    public SpriteRenderer buttonBackSprite;
    public Color selectedColor = Color.blue;


    void Start()
    {
        anim = GetComponent<Animator>();
    }

    void Update()
    {
        OnTouch();
    }

    public void OnTouch()
    {

        Vector3 actualWorldPoint = Input.mousePosition;
        actualWorldPoint.z = -10;
        Ray ray = camera.ScreenPointToRay(actualWorldPoint);
        // A zero direction makes the cast a point test returning every collider under the pointer,
        // so an overlapping collider does not hide this one.
        RaycastHit2D[] rayHit2Ds = Physics2D.RaycastAll(ray.origin, Vector2.zero);

        if (Input.GetMouseButtonDown(0))
        {
            if(rayHit2Ds != null)
            {
                for(var i=0; i< rayHit2Ds.Length; i++)
                {
                    if(rayHit2Ds[i].collider == collider)
                    {
                        buttonBackSprite.color = selectedColor;                        
                        selectedObject = this.gameObject;
                        StartCoroutine(ClickEffect());
                        break;
                    }
                }
            }            
        }
        else if(Input.GetMouseButtonUp(0))
        {
            if (selectedObject == this.gameObject)
            {
                buttonBackSprite.color = new Color(1f, 1f, 1f);

                if (rayHit2Ds != null)
                {
                    for (var i = 0; i < rayHit2Ds.Length; i++)
                    {
                        if (rayHit2Ds[i].collider == collider)
                        {
                            if(onButtonHandler != null)
                            {
                                onButtonHandler();
                            }                            
                            break;
                        }
                    }
                    selectedObject = null;
                }
            }
        }
    }

    System.Collections.IEnumerator ClickEffect() {
        yield return new WaitForSeconds(0.1f);        
    }
}
