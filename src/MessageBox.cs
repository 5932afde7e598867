/*
 * Shows one popup at a time, built from localized text, a button layout, and an alert icon and
 * sound. All state is held in static fields, so any code can call Show, Dismiss, Ok or Cancel
 * without a reference. Awake must run first, because it resolves the child objects and sounds and
 * creates the queue lists. While a popup is open, single-button and wait messages are queued, and
 * each Dismiss shows the next one through a coroutine on the instance. Ok and Cancel close the
 * popup and then raise the messageOk or messageCancel event that callers attach after showing
 * their message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageBox : MonoBehaviour
{
    /// <summary>
    /// Type of the popup on screen, where None means closed. Show reads it to decide whether to
    /// open, queue or replace.
    /// </summary>
    public static MessageBoxType messageType;
    static AudioClip infoSound = null;
    static AudioClip questionSound;
    static AudioClip warningSound;
    static GameObject messageBox;
    static GameObject btnOk;
    static GameObject btnCancel;
    static GameObject waiting;
    static UILabel messageText, btnOkLabel, btnCancelLabel;
    static UISprite messageIcon;
    static Animation anim;
    /// <summary>
    /// The queue of pending messages is kept as three parallel lists, where index i in each
    /// describes the same message. Every add and remove must touch all three in the same order.
    /// </summary>
    static List<string> logMessage;
    static List<MessageBoxType> logMessType;
    static List<AlertType> logAlertType;
    /// <summary>
    /// The last MessageBox to run Awake. Dismiss uses it to start ShowNext, since a coroutine needs
    /// a component to run on.
    /// </summary>
    static MessageBox instance = null;

    public static event System.Action messageCancel;
    public static event System.Action messageOk;

    /// <summary>
    /// Each Awake overwrites the static references, so with several MessageBox objects every call
    /// drives the last one awake. The children Popup, ButtonOk, ButtonCancel, Waiting, Text and
    /// Icon must exist, or FindChild returns null and the following member access throws.
    /// </summary>
    void Awake() {
        infoSound = Resources.Load("Sounds/click") as AudioClip;
        questionSound = Resources.Load("Sounds/alert") as AudioClip;
        warningSound = Resources.Load("Sounds/warning") as AudioClip;

        messageBox = transform.FindChild("Popup").gameObject;
        btnOk = messageBox.transform.FindChild("ButtonOk").gameObject;
        btnCancel = messageBox.transform.FindChild("ButtonCancel").gameObject;
        waiting = messageBox.transform.FindChild("Waiting").gameObject;
        messageText = messageBox.transform.FindChild("Text").GetComponent<UILabel>();
        btnOkLabel = btnOk.transform.FindChild("Text").GetComponent<UILabel>();
        btnCancelLabel = btnCancel.transform.FindChild("Text").GetComponent<UILabel>();
        messageIcon = messageBox.transform.FindChild("Icon").GetComponent<UISprite>();
        anim = GetComponent<Animation>();
        logMessage = new List<string>();
        logMessType = new List<MessageBoxType>();
        logAlertType = new List<AlertType>();
        instance = this;
    }

    public static void Show(string messageKey, MessageBoxType type, AlertType alert) {
        // With nothing open, handlers left from the previous message are dropped before this one
        // opens.
        if (messageType == MessageBoxType.None) {
            ClearEvents();
        }
        else if (type == MessageBoxType.OnlyCancel || type == MessageBoxType.OnlyOk || type == MessageBoxType.Wait) {
            logMessage.Add(messageKey);
            logMessType.Add(type);
            logAlertType.Add(alert);
            return;
        }

        messageType = type;
        
        // MessageBoxType.None is the close request sent by Dismiss and DismissAll, and it only
        // plays the close animation.
        if (type != MessageBoxType.None) {
            anim.Play("popup_open");
            messageText.text = Localization.Get(messageKey);
            // All three controls are hidden first, so each type below enables only what it needs
            // and nothing from the previous layout remains.
            btnOk.SetActive(false);
            btnCancel.SetActive(false);
            waiting.SetActive(false);

            // Two-button layouts put Ok at x -130 and Cancel at x 130, while single-button layouts
            // center their button at x 0. Only x is changed; y and z are kept.
            if (type == MessageBoxType.OkCancel) {
                btnOk.transform.localPosition = new Vector3(-130, btnOk.transform.localPosition.y, btnOk.transform.localPosition.z);
                btnCancel.transform.localPosition = new Vector3(130, btnCancel.transform.localPosition.y, btnCancel.transform.localPosition.z);
                btnOkLabel.text = Localization.Get("ok");
                btnCancelLabel.text = Localization.Get("cancel");
                btnOk.SetActive(true);
                btnCancel.SetActive(true);
            }
            else if (type == MessageBoxType.YesNo) {
                btnOk.transform.localPosition = new Vector3(-130, btnOk.transform.localPosition.y, btnOk.transform.localPosition.z);
                btnCancel.transform.localPosition = new Vector3(130, btnCancel.transform.localPosition.y, btnCancel.transform.localPosition.z);
                btnOkLabel.text = Localization.Get("yes");
                btnCancelLabel.text = Localization.Get("no");
                btnOk.SetActive(true);
                btnCancel.SetActive(true);
            }
            else if (type == MessageBoxType.OnlyOk) {
                btnOk.transform.localPosition = new Vector3(0, btnOk.transform.localPosition.y, btnOk.transform.localPosition.z);
                btnOkLabel.text = Localization.Get("ok");
                btnOk.SetActive(true);
            }
            else if (type == MessageBoxType.OnlyCancel) {
                btnCancel.transform.localPosition = new Vector3(0, btnCancel.transform.localPosition.y, btnCancel.transform.localPosition.z);
                btnCancelLabel.text = Localization.Get("cancel");
                btnCancel.SetActive(true);
            }
            else if (type == MessageBoxType.Wait)
                waiting.SetActive(true);

            // The icon is hidden only for Info. Sounds follow the alert: Info plays infoSound,
            // Warning plays warningSound, Question, Coin and Cristal play questionSound, and Stars
            // plays none.
            messageIcon.gameObject.SetActive(alert != AlertType.Info);
            
            if (alert == AlertType.Info) {
                GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(infoSound);
            }
            else if (alert == AlertType.Question) {
                GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(questionSound);
                messageIcon.spriteName = "mesaj_icon_soru";
                messageIcon.MakePixelPerfect();
            }
            else if (alert == AlertType.Warning) {
                GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(warningSound);
                messageIcon.spriteName = "mesaj_icon_dikkat";
                messageIcon.MakePixelPerfect();
            }
            else if (alert == AlertType.Stars) {
                messageIcon.spriteName = "mesaj_icon_yildizlar";
                messageIcon.MakePixelPerfect();
            }
            else if (alert == AlertType.Coin) {
                GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(questionSound);
                messageIcon.spriteName = "mesaj_icon_altin";
                messageIcon.MakePixelPerfect();
            }
            else if (alert == AlertType.Cristal) {
                GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(questionSound);
                messageIcon.spriteName = "mesaj_icon_kristal";
                messageIcon.MakePixelPerfect();
            }
        }
        else {
            anim.Play("popup_close");
        }
    }

    public static void Show(string messageKey, MessageBoxType type) {
        Show(messageKey, type, AlertType.Info);
    }

    public static void Show(string messageKey) {
        Show(messageKey, MessageBoxType.OnlyOk, AlertType.Info);
    }

    /// <summary>
    /// Closes the popup, then, if messages are queued, shows the front one after the 0.2 second
    /// wait in ShowNext.
    /// </summary>
    public static void Dismiss() {
        Show(string.Empty, MessageBoxType.None, AlertType.None);

        if (logMessage.Count > 0)
            instance.SetNext();
    }

    /// <summary>
    /// Closes the popup and empties all three queue lists together. Handlers stay attached until
    /// the next Show made with nothing open.
    /// </summary>
    public static void DismissAll() {
        Show(string.Empty, MessageBoxType.None, AlertType.None);

        while (logMessage.Count > 0) {
            logMessage.RemoveAt(0);
            logMessType.RemoveAt(0);
            logAlertType.RemoveAt(0);
        }
    }

    public void SetNext() {
        StartCoroutine(ShowNext());
    }

    static IEnumerator ShowNext() {
        yield return new WaitForSeconds(0.2f);
        // DismissAll, or a second Dismiss's coroutine, may have emptied the queue meanwhile.
        if (logMessage.Count == 0)
            yield break;

        // If another popup opened during the wait, Show appends a single-button or wait head to
        // the end of the queue again. The removals below then take it off the front, so it moves
        // to the back.
        Show(logMessage[0], logMessType[0], logAlertType[0]);
        logMessage.RemoveAt(0);
        logMessType.RemoveAt(0);
        logAlertType.RemoveAt(0);
    }

    /// <summary>
    /// Assigning null from inside the class removes every subscriber of each event.
    /// </summary>
    static void ClearEvents() {
        if (messageCancel != null)
            messageCancel = null;

        if (messageOk != null)
            messageOk = null;
    }

    /// <summary>
    /// Handlers run after Dismiss, so a message they show stays open. They stay attached until the
    /// next Show made with no message open clears them.
    /// </summary>
    public static void Ok() {
        Dismiss();
        if (messageOk != null)
            messageOk();

        // The sound plays after the handlers have run, whatever they showed.
        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(infoSound);
    }

    public static void Cancel() {
        Dismiss();
        if (messageCancel != null)
            messageCancel();

        GameObject.Find("SoundManager").GetComponent<SoundManager>().PlaySound(infoSound);
    }

    /// <summary>
    /// Instance methods that forward to the static Ok and Cancel, for callers that need a component
    /// method.
    /// </summary>
    public void BtnOk() {
        Ok();
    }

    public void BtnCancel() {
        Cancel();
    }

    /// <summary>
    /// Hides the popup at once through its AnimatedAlpha. messageType and the queue are left
    /// unchanged, so Show still treats a message as open.
    /// </summary>
    public void InstantHide() {
        GetComponent<AnimatedAlpha>().alpha = 0;
    }
}
