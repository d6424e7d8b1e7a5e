/*
 * Copies the gameplay remaining-bubble label into its own text once at Start; later changes to
 * that label are not followed.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleCountUpdater : MonoBehaviour
{
    [SerializeField]
    private Text countText;

    // Use this for initialization
    void Start()
    {
        countText.text = GameplayController.Instance.txtRemainingBubble.text;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
