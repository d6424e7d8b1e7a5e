/*
 * Marks one cell of the bomb's blast area. Each cell sits under a BombRadius parent, shows a child
 * sprite overlay, and each frame checks whether a board bubble sits on its position. While a
 * bubble with ID 20 is being aimed, the overlay is shown. After BombRadius.SetPosition turns on
 * EnableCheckingForNormalBomb, the overlay is hidden, but the overlapped bubble is still recorded
 * so BombRadius.GetNormalBombList can collect it.
 */
using System.Collections.Generic;
using UnityEngine;
public class BombRadii : MonoBehaviour
{
    public bool isOverLappingBubble { get; private set; }
    private SpriteRenderer spriteRenderer;
    public Material BubbleShine;
    private Material defaultMaterioal;
    public Color BubbleShineColor;
    private Color defaultColor;
    public Sprite ThinOverlay;
    public Sprite ThickOverlay;
    private BombRadius bombRadius;
    public Bubble overLappedBubble;
    private BubbleBoard bubbleBoard;
    private const int RADIUS_LIMIT = 4;
    private bool canEnableRenderer;
    /// <summary>
    /// Expects the overlay SpriteRenderer on the first child and a BombRadius on a parent; the
    /// saved color is what UpdateBubble restores when nothing overlaps.
    /// </summary>
    void Start()
    {
        spriteRenderer = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
        defaultMaterioal = spriteRenderer.material;
        defaultColor = spriteRenderer.color;
        bombRadius = GetComponentInParent<BombRadius>();
        bubbleBoard = FindObjectOfType<BubbleBoard>();
        spriteRenderer.gameObject.SetActive(false);
    }
    void Update()
    {
        if (GameplayController.Instance.gameEnded
            || GameplayController.Instance.gamePaused
            || !GameplayController.Instance.IsGameTouchActive
            || GameplayController.Instance._shootArrow == null
        )
        {
            return;
        }

        // In aiming mode, the overlay turns on only if CheckForBoundry has just placed this cell
        // inside the walls.
        if (GameplayController.Instance._shootArrow.useBombRadius
            && GameplayController.Instance._usingArrow
            && GameplayController.Instance._displayingArrow
            && GameplayController.Instance._loadedBubble != null
            && GameplayController.Instance._loadedBubble.ID == 20
        )
        {
            CheckForBoundry();
            if (!spriteRenderer.enabled && canEnableRenderer)
            {
                spriteRenderer.enabled = true;
            }
            UpdateBubble();
        }
        else if (!GameplayController.Instance._shootArrow.useBombRadius)
        {
            if (spriteRenderer.enabled)
            {
                spriteRenderer.enabled = false;
            }
        }

        // Collection mode clears the arrow's useBombRadius flag every frame, so aiming mode stops
        // while overlap results keep updating.
        if (bombRadius.EnableCheckingForNormalBomb)
        {
            CheckForBoundry();
            GameplayController.Instance._shootArrow.useBombRadius = false;
            if (spriteRenderer.enabled)
            {
                spriteRenderer.enabled = false;
            }
            UpdateBubble();
        }
    }

    /// <summary>
    /// A cell outside either wall deactivates its overlay object and blocks the renderer from being
    /// re-enabled in aiming mode.
    /// </summary>
    private void CheckForBoundry()
    {
        if (transform.position.x < GameplayController.LeftWall
            || transform.position.x > GameplayController.RightWall)
        {
            spriteRenderer.gameObject.SetActive(false);
            canEnableRenderer = false;
        }
        else
        {
            spriteRenderer.gameObject.SetActive(true);
            canEnableRenderer = true;
        }
    }

    private void UpdateBubble()
    {
        List<Bubble> bubbleList = GameplayController.Instance._bubbleBoard.getBubbleList();
        isOverLappingBubble = false;
        overLappedBubble = null;
        spriteRenderer.color = defaultColor;
        spriteRenderer.sprite = ThinOverlay;
        for (int i = bubbleList.Count - 1; i >= 0; i--)
        {
            if (bubbleList[i] == null)
            {
                continue;
            }

            // Skips bubbles farther than 2*RADIUS_LIMIT bubble radii from the bomb centre; for
            // example, a radius of 0.5 gives a cutoff of 4 units.
            if (Vector3.Distance(bombRadius.transform.position, bubbleList[i].transform.position) > (RADIUS_LIMIT * Bubble.BUBBLE_RADIUS) * 2)
            {
                continue;
            }

            // A match means the bubble sits on this cell, within 0.01 units; the loop stops there,
            // so the thick overlay and overlappedBubble stay set.
            if (Vector3.Distance(transform.position, bubbleList[i].transform.position) < 0.01f)
            {
                spriteRenderer.sprite = ThickOverlay;
                spriteRenderer.color = BubbleShineColor;
                overLappedBubble = bubbleList[i];
                isOverLappingBubble = true;
                break;
            }
            else
            {
                // Every non-matching bubble seen before a match resets the state, so with no match
                // the cell ends cleared with the thin overlay.
                isOverLappingBubble = false;
                overLappedBubble = null;
                spriteRenderer.color = defaultColor;
                spriteRenderer.sprite = ThinOverlay;
            }
        }
    }
}
