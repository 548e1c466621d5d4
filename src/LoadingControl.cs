using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The persistent scene: its panels and dialogs stay over every scene it opens.
/// </summary>
public class LoadingControl : MonoBehaviour
{
	public const int CHANNEL_GENERAL = 0;

	public const int CHANNEL_TABLE = 1;

	public static LoadingControl instance;

	public GameObject blackPanel, clientDialog, loadingScene, blackkkkkk, miniGamePanel, refineDialog;

	public Text errorText, refineText, messageText, notEnoughChipText, notifyText;

	/// <summary>
	/// One text a channel, by CHANNEL_GENERAL and CHANNEL_TABLE.
	/// </summary>
	public Text[] channelTexts;

	public Animator cliendDialogAnim;

	public bool bandInvitation;

	private void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	private void Start()
	{
		SceneManager.LoadScene("LoginScene");
	}

	public void _showRefineDialog(bool show)
	{
		refineText.text = CPlayer.shouldShowRefine;
		refineDialog.SetActive(show);
	}

	public void receiveMess(string fromId, string message)
	{
		messageText.text = fromId + ": " + message;
	}

	public void showBroadcastMessage(int type, string uid, string text, string abc, int channel)
	{
		channelTexts[channel].text = uid + ": " + text;
	}

	public void chatMSGRecv(int channel, string id, string message)
	{
		channelTexts[channel].text = id + ": " + message;
	}

	public void notEnoughChip(string text)
	{
		notEnoughChipText.text = text;
		notEnoughChipText.gameObject.SetActive(true);
	}

	public void showNotifyAll(string text)
	{
		notifyText.text = text;
	}
}
