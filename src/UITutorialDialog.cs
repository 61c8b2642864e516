/*
 * Holds two components: a progress bar that fills toward 90% while work is pending, and a Dialog
 * subclass that shows one tutorial picture with localized text. Indicator.ShowIndicator()
 * activates the object and starts a fill coroutine that runs until HideIndicator clears isShow.
 * The coroutine then fills the bar completely, waits briefly and deactivates the object. Each
 * TutorialDialog Show method hides all pictures, enables one, sets up a single center button and a
 * TextManager message, and opens the dialog with OnClickButton as the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Newtonsoft.Json;
using System.Net.Mail;

public class Indicator : MonoBehaviour
{

    public Image bar;

    /// <summary>
    /// The fill coroutine sets this to true and HideIndicator clears it. The coroutine reads it
    /// once per frame, so a stop takes effect on its next frame.
    /// </summary>
    private bool isShow = false;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Sets a fixed fill from t and shows the bar without starting the fill coroutine, so nothing
    /// here advances the bar or hides it again.
    /// </summary>
    public void ShowIndicator(float t)
    {

        bar.fillAmount = t;

        // Show Message
        gameObject.SetActive(true);

    }

    public void ShowIndicator()
    {

        bar.fillAmount = 0.0f;

        // Show Message
        gameObject.SetActive(true);

        // SetActive(true) has to come first, because a coroutine cannot be started on an inactive
        // object.
        StartCoroutine(__ShowIndicator());

    }


    IEnumerator __ShowIndicator()
    {

        isShow = true;

        while (isShow)
        {

            // Each frame adds a random 0.5 to 1.0 times deltaTime times 3, which is 1.5 to 3 per
            // second. At 60 fps that is about 0.025 to 0.05 per frame, so the bar reaches the 0.9
            // cap in roughly 18 to 36 frames.
            bar.fillAmount += UnityEngine.Random.Range(0.5f, 1.0f) * Time.deltaTime * 3.0f;

            // Capping the fill at 0.9 keeps the bar from looking complete until HideIndicator is
            // called.
            if (bar.fillAmount > 0.9f)
            {
                bar.fillAmount = 0.9f;
            }

            yield return null;

        }


        // After the stop, the bar jumps to full and stays visible for 0.1 s before the object is
        // deactivated.
        bar.fillAmount = 1.0f;

        yield return new WaitForSeconds(0.1f);

        gameObject.SetActive(false);

    }

    public void HideIndicator()
    {
        isShow = false;

    }


}

// いっぱいある画像はこっちに用意する
public class TutorialDialog : Dialog
{

    public Image mail;
    public Image crystal;
    public Image item;
    public Image magic;
    public Image status;
    public Image shop;
    public Image skill;
    public Image setting;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Every Show method passes this as the callback; it ignores which button was pressed and
    /// simply closes the dialog.
    /// </summary>
    public void OnClickButton(Dialog.ClickResult result)
    {
        CloseDialog();
    }

    /// <summary>
    /// ShowDif and ShowGame both show the setting picture and differ only in the TextManager
    /// message key.
    /// </summary>
    public void ShowDif()
    {
        // Clearing every picture first leaves only the one enabled next visible. That image field
        // must be assigned, because it is not null-checked here.
        HideImages();
        setting.enabled = true;
        // Only the center button is shown, labelled YES; the left and right buttons are hidden
        // with null text.
        SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        SetDialogButtonL(false, null);
        SetDialogButtonR(false, null);
        SetText(TextManager.GetMessageTitle(TextManager.Message.T_Dif), TextManager.GetMessageDescription(TextManager.Message.T_Dif));
        ShowDialog(OnClickButton);
    }

    public void ShowGame()
    {
        HideImages();
        setting.enabled = true;

        SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        SetDialogButtonL(false, null);
        SetDialogButtonR(false, null);

        SetText(TextManager.GetMessageTitle(TextManager.Message.T_Setting), TextManager.GetMessageDescription(TextManager.Message.T_Setting));
        ShowDialog(OnClickButton);
    }
    public void ShowMail()
    {
        HideImages();
        mail.enabled = true;
        SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        SetDialogButtonL(false, null);
        SetDialogButtonR(false, null);
        SetText(TextManager.GetMessageTitle(TextManager.Message.T_Mail), TextManager.GetMessageDescription(TextManager.Message.T_Mail));
        ShowDialog(OnClickButton);
    }

    public void ShowCrystal()
    {
        HideImages();
        crystal.enabled = true;
        SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        SetDialogButtonL(false, null);
        SetDialogButtonR(false, null);
        SetText(TextManager.GetMessageTitle(TextManager.Message.T_Crystal), TextManager.GetMessageDescription(TextManager.Message.T_Crystal));
        ShowDialog(OnClickButton);
    }

    public void ShowItem()
    {
        HideImages();
        item.enabled = true;
        SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        SetDialogButtonL(false, null);
        SetDialogButtonR(false, null);
        SetText(TextManager.GetMessageTitle(TextManager.Message.T_Item), TextManager.GetMessageDescription(TextManager.Message.T_Item));
        ShowDialog(OnClickButton);
    }

    public void ShowMagic()
    {
        HideImages();
        magic.enabled = true;
        SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        SetDialogButtonL(false, null);
        SetDialogButtonR(false, null);
        SetText(TextManager.GetMessageTitle(TextManager.Message.T_Magic), TextManager.GetMessageDescription(TextManager.Message.T_Magic));
        ShowDialog(OnClickButton);
    }

    public void ShowStatus()
    {
        HideImages();
        status.enabled = true;
        SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        SetDialogButtonL(false, null);
        SetDialogButtonR(false, null);
        SetText(TextManager.GetMessageTitle(TextManager.Message.T_Status), TextManager.GetMessageDescription(TextManager.Message.T_Status));
        ShowDialog(OnClickButton);
    }

    public void ShowShop()
    {
        HideImages();
        shop.enabled = true;
        SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        SetDialogButtonL(false, null);
        SetDialogButtonR(false, null);
        SetText(TextManager.GetMessageTitle(TextManager.Message.T_Shop), TextManager.GetMessageDescription(TextManager.Message.T_Shop));
        ShowDialog(OnClickButton);
    }
    public void ShowSkill()
    {
        HideImages();
        skill.enabled = true;
        SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        SetDialogButtonL(false, null);
        SetDialogButtonR(false, null);
        SetText(TextManager.GetMessageTitle(TextManager.Message.T_Skill), TextManager.GetMessageDescription(TextManager.Message.T_Skill));
        ShowDialog(OnClickButton);
    }

    /// <summary>
    /// The null checks let a dialog leave some picture fields unassigned without this method
    /// throwing.
    /// </summary>
    void HideImages()
    {

        if (mail != null)
        {
            mail.enabled = false;
        }
        if (crystal != null)
        {
            crystal.enabled = false;
        }
        if (item != null)
        {
            item.enabled = false;
        }
        if (magic != null)
        {
            magic.enabled = false;
        }
        if (status != null)
        {
            status.enabled = false;
        }
        if (shop != null)
        {
            shop.enabled = false;
        }
        if (skill != null)
        {
            skill.enabled = false;
        }
        if (setting != null)
        {
            setting.enabled = false;
        }

    }


}
