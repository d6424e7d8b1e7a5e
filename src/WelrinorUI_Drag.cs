/*
 * Pointer drag and drop for UI objects through Unity's EventSystem handlers. When a drag starts,
 * DragGameObj and DragMe each create a floating icon under the nearest Canvas on the object or its
 * ancestors. They move the icon with the pointer on a RectTransform plane and destroy it on drag
 * end, on app resume, or when the source is destroyed. DropGameObj highlights its container image
 * while a DragGameObj is over it and raises events on enter, exit and drop. The icons ignore
 * raycasts, so the drop target under them receives those calls.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

/// <summary>
/// Script used for Game Object drag and drop.
/// Add to the game obj that you want to drag.
/// Attach the DropGameObj script to the container you want to drag it into.
/// </summary>
public class DragGameObj : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// When true, the icon's plane follows the RectTransform under the pointer, so the icon takes
    /// that surface's rotation; otherwise the canvas is the plane.
    /// </summary>
    public bool dragOnSurfaces = true;
    GameObject m_DraggingIcon;
    RectTransform m_DraggingPlane;

    public float DragIconScale = 0.5f;
    /// <summary>
    /// This is a world-space offset added to the pointer point: with the default, the icon sits 0.4
    /// units right of and 1.4 units above it on an unrotated canvas.
    /// </summary>
    public Vector3 delta = new Vector3(0.4f, 1.4f, 0.0f);

    public void OnBeginDrag(PointerEventData eventData)
    {
        var canvas = FindInParents<Canvas>(gameObject);
        // Without a canvas no icon is made, and OnDrag and OnEndDrag then do nothing because the
        // icon stays null.
        if (canvas == null)
            return;

        // We have clicked something that can be dragged.
        // What we want to do is create an icon for this.
        m_DraggingIcon = Instantiate(gameObject) as GameObject;
        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        m_DraggingIcon.transform.SetAsLastSibling();

        // The clone copies the whole object. With DragIconScale 0.5, a 200x100 source gives a
        // 100x50 icon.
        m_DraggingIcon.GetComponent<RectTransform>().sizeDelta = DragIconScale * gameObject.GetComponent<RectTransform>().sizeDelta;
        
        CanvasGroup canvasGrp = m_DraggingIcon.AddComponent<CanvasGroup>();
        // Raycasts pass through the icon, so drop targets beneath it still get OnPointerEnter and
        // OnDrop.
        canvasGrp.blocksRaycasts = false;

        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = canvas.transform as RectTransform;

        SetDraggedPosition(eventData);
    }

    public void OnDrag(PointerEventData data)
    {
        if (m_DraggingIcon != null)
            SetDraggedPosition(data);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // This runs on resume (pauseStatus false) and removes any icon still present.
        if (m_DraggingIcon != null && pauseStatus == false)
            Destroy(m_DraggingIcon);
    }

    void OnDestroy()
    {
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
    }

    void SetDraggedPosition(PointerEventData data)
    {
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        var rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        // When the pointer ray misses the plane, this returns false and the icon keeps its last
        // position.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
        {
            rt.position = new Vector3(globalMousePos.x + delta.x, globalMousePos.y + delta.y, globalMousePos.z + delta.z);
            rt.rotation = m_DraggingPlane.rotation;
        }
    }
    
    static public T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        // Walks up the ancestors until a match or the root is reached, and returns null when none
        // has T.
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
    }
}

/// <summary>
/// Follows the same drag flow as DragGameObj, but the icon is a new object holding only a copy of
/// this Image's sprite and is placed exactly at the pointer. RequireComponent guarantees that the
/// source Image exists.
/// </summary>
[RequireComponent(typeof(Image))]
public class DragMe : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    private const float DRAG_ICON_SCALE = 0.5f;
    public bool dragOnSurfaces = true;

    GameObject m_DraggingIcon;
    RectTransform m_DraggingPlane;


    public void OnBeginDrag(PointerEventData eventData)
    {
        Canvas canvas = FindInParents<Canvas>(gameObject);
        if (canvas == null)
            return;

        // We have clicked something that can be dragged.
        // What we want to do is create an icon for this.
        m_DraggingIcon = new GameObject("icon");
        m_DraggingIcon.transform.SetParent(canvas.transform, false);
        m_DraggingIcon.transform.SetAsLastSibling();

        Image image = m_DraggingIcon.AddComponent<Image>();
        CanvasGroup canvasGrp = m_DraggingIcon.AddComponent<CanvasGroup>();
        canvasGrp.blocksRaycasts = false;
        // The icon will be under the cursor.
        // We want it to be ignored by the event system.

        image.sprite = GetComponent<Image>().sprite;
        // The size comes from the sprite's pixel rect, not the source RectTransform, so a 128x64
        // sprite gives a 64x32 icon.
        image.rectTransform.sizeDelta = new Vector2(image.sprite.rect.width * DRAG_ICON_SCALE, image.sprite.rect.height * DRAG_ICON_SCALE);
        if (dragOnSurfaces)
            m_DraggingPlane = transform as RectTransform;
        else
            m_DraggingPlane = canvas.transform as RectTransform;

        SetDraggedPosition(eventData);
    }

    public void OnDrag(PointerEventData data)
    {
        if (m_DraggingIcon != null)
            SetDraggedPosition(data);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (m_DraggingIcon != null && pauseStatus == false)
            Destroy(m_DraggingIcon);
    }

    void OnDestroy()
    {
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
    }

    void SetDraggedPosition(PointerEventData data)
    {
        if (dragOnSurfaces && data.pointerEnter != null && data.pointerEnter.transform as RectTransform != null)
            m_DraggingPlane = data.pointerEnter.transform as RectTransform;

        var rt = m_DraggingIcon.GetComponent<RectTransform>();
        Vector3 globalMousePos;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(m_DraggingPlane, data.position, data.pressEventCamera, out globalMousePos))
        {
            // There is no offset here, unlike in DragGameObj.
            rt.position = globalMousePos;
            rt.rotation = m_DraggingPlane.rotation;
        }
    }
    
    static public T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_DraggingIcon != null)
            Destroy(m_DraggingIcon);
    }
}

/// <summary>
/// This is a drop target for DragGameObj sources only; DragMe sources are not recognised because
/// GetDragGameObj looks only for DragGameObj.
/// </summary>
public class DropGameObj : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public Image containerImage;
    public Color highlightColor = Color.yellow;
    Color normalColor;

    public event Action<DragGameObj> objectDropped;
    public event Action<DragGameObj> objectEntered;
    public event Action<DragGameObj> objectExited;

    public void OnEnable()
    {
        // The color captured at enable time is what OnPointerExit and OnDrop restore after
        // highlighting.
        if (containerImage != null)
            normalColor = containerImage.color;
    }

    public void OnDrop(PointerEventData data)
    {
        // The color is restored on every drop, even when the dragged object is not a DragGameObj.
        if (containerImage != null)
            containerImage.color = normalColor;

        var obj = GetDragGameObj(data);
        if (obj != null && objectDropped != null)
        {
            objectDropped(obj);
        }
    }

    public void OnPointerEnter(PointerEventData data)
    {
        var obj = GetDragGameObj(data);
        // Only DragGameObj sources trigger the highlight; a plain pointer entry with no drag
        // yields null.
        if (obj != null)
        {
            if (containerImage != null)
            {
                containerImage.color = highlightColor;
            }

            if (objectEntered != null)
                objectEntered(obj);
        }
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (containerImage != null)
            containerImage.color = normalColor;

        var obj = GetDragGameObj(data);
        if (obj != null && objectExited != null)
            objectExited(obj);
    }

    DragGameObj GetDragGameObj(PointerEventData data)
    {
        // pointerDrag is the object the drag began on, not the floating icon.
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;

        var dragMe = originalObj.GetComponent<DragGameObj>();
        if (dragMe == null)
        {
            // This error is logged whenever the dragged object lacks DragGameObj, for example when
            // a DragMe source passes over.
            Debug.LogError("dragging a null sprite");
            return null;
        }

        return dragMe;
    }

    /// <summary>
    /// Returns the dragged object's Image sprite, or null with an error logged when there is no
    /// drag or no Image.
    /// </summary>
    Sprite GetDropSprite(PointerEventData data)
    {
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;

        var dragMe = originalObj.GetComponent<Image>();
        if (dragMe == null)
        {
            Debug.LogError("dropped sprite is null");
            return null;
        }

        return dragMe.sprite;
    }
}
