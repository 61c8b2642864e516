/*
 * Animates the wizard on the hub floor: after 2.5 s a speech bubble blinks while the save reports
 * a new tip. Talk, called by FloorZeroManager, turns the wizard toward the hero, loops the talk
 * clip and shows the tip in the manager's dialog. Answering closes the dialog and calls
 * EndTalking, which ends the loop and returns the wizard to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wizard : MonoBehaviour
{
    private const string Anim_Idle = "Idle";
    private const string Anim_Talk = "Talk";

    private Animation anim;
    private bool hasNewTalk = false;
    private bool talking = false;
    private int tips;
    public SpriteRenderer dialog;

    private SaveData saveData;


    // Use this for initialization
    void Awake ()
    {
        anim = GetComponent<Animation>();
    }

    private void Start()
    {
        anim.Play(Anim_Idle);
        saveData = FindObjectOfType<SaveData>();
        hasNewTalk = saveData.HasNewTips();
        tips = saveData.GetTips();
        dialog.enabled = false;
        StartCoroutine(ShowTalkDialog());

    }

    // Update is called once per frame
    void Update () {
		
	}

    IEnumerator ShowTalkDialog()
    {
        yield return new WaitForSeconds(2.5f);
        // The condition is checked once per 1.5 s cycle, so the blinking stops within a cycle
        // after StartTalking clears hasNewTalk.
        while (!talking && hasNewTalk)
        {
            dialog.enabled = true;
            yield return new WaitForSeconds(0.75f);
            dialog.enabled = false;
            yield return new WaitForSeconds(0.75f);
        }
        dialog.enabled = false;
    }

    public void Talk(Transform hero)
    {
        StartCoroutine(StartTalking());
        // Faces opposite the hero's yaw, e.g. a hero at 90 gives -90, so the two look at each
        // other.
        transform.rotation = Quaternion.Euler(0, hero.transform.eulerAngles.y - 180, 0);
        ShowDialog();

        // Stores the next tip index but leaves the field unchanged, so repeated talks in this
        // scene show the same tip.
        saveData.SetTips(tips+1);
    }

    public void EndTalk()
    {
        talking = false;
    }

    IEnumerator StartTalking()
    {
        talking = true;
        hasNewTalk = false;
        anim.Play(Anim_Talk);
        while (talking)
        {
            if (!anim.IsPlaying(Anim_Talk))
            {
                anim.Play(Anim_Talk);
            }
            yield return null;
        }
        anim.Play(Anim_Idle);
    }

    public void ShowDialog()
    {
        FloorZeroManager mng = FindObjectOfType<FloorZeroManager>();
        mng.dialog.SetDialogButtonC(true, TextManager.GetButtonText(TextManager.Button.YES));
        mng.dialog.SetDialogButtonL(false, null);
        mng.dialog.SetDialogButtonR(false, null);
        // The message is Wizard offset by tips in the enum, so tips 2 selects the member two after
        // Wizard.
        mng.dialog.SetText(TextManager.GetMessageTitle(TextManager.Message.Wizard + tips), TextManager.GetMessageDescription(TextManager.Message.Wizard + tips));
        Dialog.OnClicked onClicked = OnClickDialog;
        mng.dialog.ShowDialog(onClicked);
    }

    public void OnClickDialog(Dialog.ClickResult result)
    {
        FloorZeroManager mng = FindObjectOfType<FloorZeroManager>();
        mng.scrollView.dialog.CloseDialog();
        mng.EndTalking();
    }
}
