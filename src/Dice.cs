/*
 * Animates a dice sprite for three seconds, then shows a random face and reports it through
 * OnFinish.
 */
using UnityEngine;
using System.Collections;
using System;

public class Dice : MonoBehaviour 
{
    public event Action<int> OnFinish;

    UISprite sprite;

    TweenRotation tweenRotation;

    int indexSprite = 1;

    bool animate;

    float rollingTime;
    int rndNumber;
	
	// Use this for initialization
	void Start () 
    {
        sprite = GetComponent<UISprite>();
        tweenRotation = GetComponent<TweenRotation>();
	}

    public void Roll()
    {
        animate = true;

        rollingTime = 0;

        // The int Range excludes its upper bound and the modulo leaves 0 to 5. OnFinish gets this
        // 0-based value while the sprite shows rndNumber+1.
        rndNumber = UnityEngine.Random.Range(0, 5454658) % 6;

        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        // Steps every 0.05 s and cycles Dice2 through Dice6 and back to Dice1, so about 60 frames
        // play before the result.
        while(animate && rollingTime<3f )
        {
            yield return new WaitForSeconds(0.05f);

            rollingTime += 0.05f;

            indexSprite++;

            if (indexSprite == 7)
                indexSprite = 1;
            sprite.spriteName = "Dice" + indexSprite;
        }

        sprite.spriteName = "Dice" + (rndNumber+1);

        animate = false;

        transform.localRotation = Quaternion.identity;

        if(OnFinish!=null)
            OnFinish(rndNumber); 
    }

	// Update is called once per frame
	void Update () 
    {
        
	}
}
