/*
 * Builds modal dialogs from a prefab in Resources. Show instantiates the prefab, and Initialize
 * fills in the texts, sizes the background to fit the message, lays out the buttons for the dialog
 * type and starts an opening tween. The delegate stored by Initialize is shared with both button
 * handlers. Each handler reports which button was pressed and then destroys the dialog's whole
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogManager : MonoBehaviour
{
    public const string SERVER_ERROR_MESSAGE = "予期せぬエラーが発生しました";

    public RectTransform bgRectTransform;
    public Text titleText;
    public Text messageText;
    public Button cancelButton;
    public Button okButton;

    private DialogManager.CloseDelegate closeDelegate;

    public enum DialogType
    {
        OkCancelDialog,
        OkDialog
    }

    public delegate void CloseDelegate(bool isOk);

    /// <summary>
    /// Each call loads the prefab and opens a new dialog. closeDelegate must not be null, because
    /// both buttons invoke it.
    /// </summary>
    public static void Show(string title, string message, DialogManager.DialogType type,DialogManager.CloseDelegate closeDelegate)
    {
        GameObject canvasPrefab = (GameObject)Resources.Load("Prefab/DialogCanvas");
        GameObject obj = Instantiate(canvasPrefab);
        DialogManager manager = obj.GetComponent<DialogManager>();
        manager.Initialize(title, message, type, closeDelegate);
    }

    public void Initialize(string title, string message , DialogManager.DialogType type, DialogManager.CloseDelegate _closeDelegate)
    {
        titleText.text = title;
        messageText.text = message;

        // Height is fixed padding plus the message's preferred height. For example, a message 100
        // units tall gives 180 + 100 + 190 = 470, while the width is kept.
        bgRectTransform.sizeDelta = new Vector2(bgRectTransform.sizeDelta.x, 180f + messageText.preferredHeight + 190f);

        closeDelegate = _closeDelegate;

        switch (type)
        {
            case DialogType.OkCancelDialog:
                break;
            case DialogType.OkDialog:
                // With no cancel option, that button is hidden and OK is moved to x = 0 at its
                // current y, so it sits centred.
                cancelButton.gameObject.SetActive(false);
                RectTransform buttonRectTransform = okButton.GetComponent<RectTransform>();
                buttonRectTransform.anchoredPosition = new Vector2(0, buttonRectTransform.anchoredPosition.y);
                break;
        }

        DoStartAnimation(bgRectTransform);
    }

    public void OnClickCancelButton()
    {
        // The result is reported before the dialog is destroyed, so the delegate runs while the
        // dialog still exists.
        closeDelegate(false);
        Destroy(this.gameObject);
    }
    
    public void OnClickOkButton()
    {
        closeDelegate(true);
        Destroy(this.gameObject);
    }

    public static void DoStartAnimation(RectTransform bgRectTransform)
    {
        // The background starts with zero horizontal scale and grows to full width over 0.3
        // seconds. The overshooting ease makes it briefly open wider than its final size.
        bgRectTransform.localScale = new Vector3(0, 1, 1);
        iTween.ScaleTo(bgRectTransform.gameObject, iTween.Hash("x", 1, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
    }
}
