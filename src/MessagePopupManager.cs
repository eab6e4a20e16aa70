using UnityEngine;

public class MessagePopupManager : MonoBehaviour
{
	public static MessagePopupManager Instance;

	public GameObject Popup;
	public UILabel TitleLabel;
	public UILabel MessageLabel;
	public UILabel YesLabel;
	public UILabel NoLabel;
	public GameObject YesButton;
	public GameObject NoButton;

	private System.Action YesCallback;

	void Awake()
	{
		Instance = (Instance == null) ? this : Instance;
	}

	/// <summary>
	/// One button: the Yes button, labelled "Ok", closes the popup.
	/// </summary>
	public void ShowMessage(string Title, string Message)
	{
		ShowMessage(Title, Message, null, null, "Ok");
	}

	/// <summary>
	/// No closes the popup; Yes runs the callback and closes it. A null NoText leaves the No button out.
	/// </summary>
	public void ShowMessage(string Title, string Message, System.Action Callback, string NoText, string YesText)
	{
		TitleLabel.text = Title;
		MessageLabel.text = Message;
		YesLabel.text = YesText;
		NoLabel.text = NoText ?? string.Empty;
		NoButton.SetActive(NoText != null);
		YesButton.SetActive(true);
		YesCallback = Callback;
		Popup.SetActive(true);
	}

	public void OnYesClick()
	{
		System.Action Callback = YesCallback;
		ClosePopup();
		if (Callback != null)
			Callback();
	}

	public void OnNoClick()
	{
		ClosePopup();
	}

	void ClosePopup()
	{
		YesCallback = null;
		Popup.SetActive(false);
	}
}
