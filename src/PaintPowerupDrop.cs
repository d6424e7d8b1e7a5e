/*
 * Flies a paint drop along a curved path toward a target bubble, then splashes and recolors it.
 * While isAlive is set, Update steers the drop each frame. On arrival it swaps child visuals,
 * schedules ApplyColor 0.1 s later and destroys itself at 0.3 s. ColorID must be set first, since
 * that picks the textures and the curve offset.
 */
using Welrinor;
using System;
using UnityEngine;

public class PaintPowerupDrop : MonoBehaviour
{
    public bool isAlive;
    public Bubble target;
    [SerializeField]
    int colorID;
    /// <summary>
    /// Exposed one-based while stored zero-based: setting ColorID to 3 stores 2 and reads element 2
    /// of each texture array, so every array needs at least ColorID entries.
    /// </summary>
    public int ColorID { 
        get{ 
            return colorID + 1;
        }
        set{
            colorID = value - 1;
            dropMat.mainTexture = dropSprites[colorID];
            splashMat.mainTexture = splashSprites[colorID];
            splashDropMat.mainTexture = slpashDropSprites[colorID];
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = slpashDropSprites[colorID].ToSprite();
            // Magnitude lies between 0.5 and 1.5. The integer range -10..9 gives ten negative and
            // ten non-negative values (Sign of 0 is 1), so the path bends left or right with equal
            // odds.
            offset = (UnityEngine.Random.value + 0.5f) * Mathf.Sign(UnityEngine.Random.Range(-10, 10));
        }
    }

    [SerializeField]
    WelrinorAudioSource audioSource;
    [SerializeField]
    float speed = 2;
    [SerializeField]
    float threshold = 0.01f;
    [SerializeField]
    float distSpeedFactor = 0.01f;
    [SerializeField]
    float curveFactor = 1;
    [SerializeField]
    Material dropMat;
    [SerializeField]
    Texture2D[] dropSprites;
    [SerializeField]
    Material splashMat;
    [SerializeField]
    Texture2D[] splashSprites;
    [SerializeField]
    Material splashDropMat;
    [SerializeField]
    Texture2D[] slpashDropSprites;
    float dist;
    float offset;
    Vector3 targetPos;
    Vector3 dir;

    void Update(){
        if(!isAlive){
            return;
        }
        dir = (target.transform.position - transform.position).normalized;
        dist = Vector3.Distance(transform.position, target.transform.position);
        // The aim point lies halfway back along the line and is pushed sideways in proportion to
        // distance, so the bend shrinks as the drop closes in. At dist 4, offset 1 and curveFactor
        // 1 it is target + 4·right − 2·dir.
        targetPos =  target.transform.position + Vector3.right * offset * dist * curveFactor - dir * dist/2;
        // Step size scales with distance, so the drop slows near the target; threshold ends the
        // flight.
        transform.position = Vector3.MoveTowards(transform.position, targetPos, dist * distSpeedFactor * speed * Time.deltaTime);
        // Faces a point weighted two-thirds toward the aim point and one-third toward the target.
        transform.up = (targetPos*2 + target.transform.position)/3 - transform.position;
        transform.up = transform.up.normalized;

        if(dist < threshold)
        {
            isAlive = false;
            // The splash sound plays only on a weighted random roll.
            if(WelrinorRandom.getRandomWeightageBool(40)){
                audioSource.Play(WelrinorSingletonSafe<BaseManager>.Instance.sfxOther.paintSplash, 0.5f, false);
            }
            transform.position = target.transform.position;
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(0).gameObject.SetActive(false);
            Invoke("ApplyColor", 0.1f);
            Destroy(gameObject, 0.3f);
        }
    }

    void ApplyColor(){
        // Maps the bubble's original id and this drop's color to a replacement id; if that equals
        // the original, the bubble is left unchanged.
        int colorID = MapData.GetReplacedBubbleId(target.originalId, ColorID);
        if(colorID == target.originalId){
            return;
        }
        target.SetBubbleColor(colorID);
    }
}
