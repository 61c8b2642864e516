/*
 * Fades in a message over a half-transparent background, holds it, then fades both out, all within
 * one coroutine. The rates and the wait are adjusted by Time.timeScale so that the timing stays
 * the same in real time. Calling ShowText again stops the running fade and starts over from the
 * current colors.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIToast : MonoBehaviour {

    public Image bg;
    public Text message;

    // Use this for initialization
    void Start()
    {

    }



    // Update is called once per frame
    void Update()
    {
        
    }

    public void ShowText(string text)
    {
        StopAllCoroutines();
        StartCoroutine(__ShowText(text));
    }

    IEnumerator __ShowText(string text)
    {

        // Because deltaTime is scaled, dividing by timeScale cancels it. At timeScale 0.5,
        // slowRate is 4 and alpha still rises by 2 per real second, so it goes from 0 to 0.5 in
        // 0.25 s.
        float slowRate = 2f / Time.timeScale;
        float fastRate = 3f / Time.timeScale;

        message.text = text;

        Color bgColor = bg.color;
        while (bgColor.a < 0.5f)
        {

            bgColor.a += Time.deltaTime * slowRate;

            if (bgColor.a > 0.5f)
            {
                bgColor.a = 0.5f;
            }

            bg.color = bgColor;

            yield return null;
        }

        Color meColor = message.color;

        while (meColor.a < 1.0f)
        {

            meColor.a += Time.deltaTime * fastRate;

            if (meColor.a > 1.0f)
            {
                meColor.a = 1.0f;
            }

            message.color = meColor;

            yield return null;
        }

        yield return new WaitForSeconds(1.0f * Time.timeScale);

        while (meColor.a > 0.5f)
        {
            meColor.a -= Time.deltaTime * fastRate;
            message.color = meColor;
            yield return null;
        }

        // Once the text alpha is at or just below 0.5, the background alpha is set equal to it and
        // both fade at slowRate. The lines after the loop clamp any negative overshoot to 0.
        while (meColor.a > 0.0f)
        {
            meColor.a -= Time.deltaTime * slowRate;
            bgColor.a = meColor.a;
            bg.color = bgColor;
            message.color = meColor;
            yield return null;
        }

        meColor.a = 0.0f;
        bgColor.a = 0.0f;
        bg.color = bgColor;
        message.color = meColor;

    }
}
