/*
 * Slides full-canvas UI panels between linked neighbours. Each frame, Update eases the panel's
 * anchoredPosition toward moveToDirection scaled by the canvas size, and it deactivates the panel
 * once the panel is within 10 units of a non-zero target. AnimElement sends this panel out
 * opposite to dir, places the neighbour linked for dir one canvas-length away on the dir side, and
 * calls it with Zero so it slides to the centre. It then records that neighbour as UiManager's
 * activeElement.
 */
using UnityEngine;

public class UiElement : MonoBehaviour
{
    public enum WindowDir { Left, Right, Up, Down, Zero }
    UiManager uiManaget;
    RectTransform rect;
    Vector2 moveToDirection;
    public UiElement topElement;
    public UiElement bottomElement;
    public UiElement leftElement;
    public UiElement rightElement;
    private UiElement nextUiElement;

    RectTransform canvasRect;

    public Transform camPos;

    private   void OnEnable()
    {
        rect = GetComponent<RectTransform>();
        uiManaget = UiManager.Instance;
        // UiManager.Instance and its mainCanvas must already exist when this panel is enabled.
        canvasRect = uiManaget.mainCanvas.GetComponent<RectTransform>();
    }

    void Update()
    {
        // The lerp factor deltaTime times speedWindow gives an easing that slows near the target.
        // For example, with a canvas 1080 wide and moveToDirection (-1,0), the target is x =
        // -1080.
        rect.anchoredPosition = Vector2.Lerp(rect.anchoredPosition,
            new Vector2(moveToDirection.x * canvasRect.sizeDelta.x, moveToDirection.y * canvasRect.sizeDelta.y), Time.deltaTime * uiManaget.speedWindow);

        if (Approximate(rect.anchoredPosition.x, moveToDirection.x * canvasRect.sizeDelta.x, 10))
        {
            if (Approximate(rect.anchoredPosition.y, moveToDirection.y * canvasRect.sizeDelta.y, 10))
            {
                // A Zero target is the centred, visible position, so the panel stays active; every
                // other target lies off-screen.
                if (moveToDirection != Vector2.zero)
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }

    public void AnimElement(WindowDir dir)
    {
        // For example, with dir Right this panel heads toward Left (-1,0), while rightElement
        // starts at +width and moves to 0.
        Vector2 newDireciton = GetDirection(GetMirrorDir(dir));
        nextUiElement = GetNextElement(dir);

        if (nextUiElement != null)
        {

            // Activation must come first, because the neighbour's OnEnable sets its rect and
            // canvasRect, which the next two lines use.
            nextUiElement.gameObject.SetActive(true);
            nextUiElement.rect.anchoredPosition = new Vector2(GetDirection(dir).x * canvasRect.sizeDelta.x, GetDirection(dir).y * canvasRect.sizeDelta.y);
            nextUiElement.AnimElement(WindowDir.Zero);
            uiManaget.activeElement = nextUiElement;
        }
       
        // For Zero, the mirror is also Zero, so the target is the centre and no neighbour is
        // moved.
        moveToDirection = newDireciton;
    }

    public bool Approximate(float valueA, float valueB, float posibleError)
    {

        return Mathf.Abs(valueA - valueB) <= posibleError;
    }

    /// <summary>
    /// Returns null for Zero or an unlinked side, so AnimElement then moves only this panel.
    /// </summary>
    UiElement GetNextElement(WindowDir dir)
    {
        UiElement element = null;
        switch (dir)
        {
            case WindowDir.Up:
                element = topElement;
                break;
            case WindowDir.Down:
                element = bottomElement;
                break;
            case WindowDir.Left:
                element = leftElement;
                break;
            case WindowDir.Right:
                element = rightElement;
                break;
            case WindowDir.Zero:
                element = null;
                break;
        }

        return element;
    }

    WindowDir GetMirrorDir(WindowDir dir)
    {
        // Zero is left unmatched in the switch and falls through to this default.
        WindowDir retDir = WindowDir.Zero;
        switch (dir)
        {
            case WindowDir.Up:
                retDir = WindowDir.Down;
                break;
            case WindowDir.Down:
                retDir = WindowDir.Up;
                break;
            case WindowDir.Left:
                retDir = WindowDir.Right;
                break;
            case WindowDir.Right:
                retDir = WindowDir.Left;
                break;
        }

        return retDir;
    }

    /// <summary>
    /// Returns unit vectors with y positive upward, matching the anchoredPosition axes.
    /// </summary>
    Vector2 GetDirection(WindowDir dir)
    {
        Vector2 retDir = Vector2.zero;
        switch (dir)
        {
            case WindowDir.Up:
                retDir = Vector2.up;
                break;
            case WindowDir.Down:
                retDir = -Vector2.up;
                break;
            case WindowDir.Left:
                retDir = -Vector2.right;
                break;
            case WindowDir.Right:
                retDir = Vector2.right;
                break;
            case WindowDir.Zero:
                retDir = Vector2.zero;
                break;
        }


        return retDir;
    }
}
