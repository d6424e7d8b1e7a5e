/*
 * ImageBlinker that, when no sprites are assigned, loads every Sprite under folderPath in
 * Resources, first in Start and again on later enables.
 */
using UnityEngine;
using Welrinor;

public class ResourceImageBlinker : ImageBlinker
{
    [SerializeField]
    public string folderPath;

    bool isStarted;
    protected void Start()
    {
        isStarted = true;
        Initialize();
    }

    protected new void OnEnable()
    {
        base.OnEnable();
        // Skipped before Start, which does the first load.
        if (isStarted)
        {
            Initialize();
        }
    }

    void Initialize()
    {
        if (images == null || images.Length == 0)
        {
            images = Resources.LoadAll<Sprite>(folderPath);
        }
    }

    protected new void OnDisable()
    {
        base.OnDisable();
    }
}
