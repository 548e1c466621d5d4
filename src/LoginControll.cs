/*
 * Runs the login scene. It animates background cards, switches between three panels, and collects
 * credentials for account login, Facebook login, device-based quick play or registration. Each
 * login path builds an OutBounMessage, starts App.ws and connects it if it is not already
 * connecting, then sends the request; the reply fills CPlayer and calls resetHandlers and then
 * _getInfo. resetHandlers registers push handlers and requests NOTIFY_ALL, and the reply to
 * _getInfo starts openLobby, which stops the card tweens and loads LobbyScene. The user name,
 * password and remember choice are kept in PlayerPrefs between runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoginControll : MonoBehaviour
{
	[Header("Control")]
	public GameObject backBtn;

	public Toggle toogle_rememberPass;

	[Header("Input")]
	public InputField user;

	public InputField pass;

	public RectTransform[] cardRtfs;

	public Text verText;

	[Header("Reg Dialog")]
	public InputField userNameToReg;

	public InputField passToReg;

	public InputField pass2ToReg;

	[Header("Pass lost")]
	public InputField userForGetPassText;

	public Image testTween;

	public GameObject fbPanel;

	public GameObject loginPanel;

	public GameObject regPanel;

	public GameObject dialogPanel;

	public GameObject registerPanel;

	public GameObject clientDialogPanel;

	public GameObject blackPanel;

	public GameObject loadingPanel;

	public Animator slideFBPanelAnim;

	public Animator slideLoginPanelAnim;

	public Animator slideRegPanelAnim;

	public Animator slideDialogAnim;

	public Animator slideClientDialogPanel;

	public Animator slideSceneAnim;

	public Animator slideRegisterDialogAnim;

	/// <summary>
	/// Filled in Start in a fixed order: index 0 is loginPanel, 1 is regPanel and 2 is fbPanel.
	/// clickOnNormelorGame, clickOnRegBtn and back each slide one of these by index.
	/// </summary>
	private RectTransform[] rtfs = new RectTransform[3];

	/// <summary>
	/// Empty means no Facebook token is held yet. When it is non-empty, loginFacebook skips the SDK
	/// login and sends the token directly. It is set by InitCallback, RefreshCallback and
	/// AuthCallback.
	/// </summary>
	private string fbToken = string.Empty;

	/// <summary>
	/// useNameTemp and passTemp hold the credentials from the last registration reply, so that
	/// login("req") saves and sends them instead of the login input fields.
	/// </summary>
	private string useNameTemp = string.Empty;

	private string passTemp = string.Empty;

	private void Awake()
	{
		QualitySettings.vSyncCount = 1;
		Application.targetFrameRate = 60;
		Loom.Initialize();
		DOTween.Init(false, false, LogBehaviour.Default);
		// Cleared on every load of this scene. FB.Init runs only while the SDK is uninitialized,
		// so after a reload InitCallback does not run again and the token has to come from
		// AuthCallback.
		fbToken = string.Empty;
		if (!FB.IsInitialized)
		{
			FB.Init(InitCallback, OnHideUnity);
		}
		else
		{
			FB.ActivateApp();
		}
	}

	private void Start()
	{
		// The order here must match the indices that the panel-switch methods use.
		rtfs[0] = loginPanel.GetComponent<RectTransform>();
		rtfs[1] = regPanel.GetComponent<RectTransform>();
		rtfs[2] = fbPanel.GetComponent<RectTransform>();
		verText.text = App.getBuildTime();
		LoadingControl.instance.blackPanel.SetActive(false);
		CPlayer.clear();
		// One target per animated card, so cardRtfs needs at least seven entries. openLobby kills
		// exactly seven ids, which matches this length.
		Vector2[] cardTargets = new Vector2[]
		{
			new Vector2(1285f, 312f),
			new Vector2(950f, -500f),
			new Vector2(-191f, -353f),
			new Vector2(-56f, 251f),
			new Vector2(796f, -509f),
			new Vector2(1267f, 550f),
			new Vector2(-147f, -22f)
		};
		for (int i = 0; i < cardTargets.Length; i++)
		{
			// The lambdas capture this per-iteration copy. Capturing i instead would leave every
			// setter reading 7 once the loop ends, which is past the end of both arrays.
			int o = i;
			// Cards 0 to 2 take 20 seconds and the rest take a random 45 to 50 seconds. Each tween
			// gets the id "cardxx" plus its index so that openLobby can kill it by name.
			DOTween.To(() => cardRtfs[o].anchoredPosition, delegate(Vector2 x)
			{
				cardRtfs[o].anchoredPosition = x;
			}, cardTargets[i], (i <= 2) ? 20f : UnityEngine.Random.RandomRange(45f, 50f)).SetId("cardxx" + o);
		}
		// openLobby sets preScene to "Login", so coming back to this scene afterwards plays the
		// rewind slide.
		if (CPlayer.preScene == "Login")
		{
			slideSceneAnim.Play("SlideLoginSceneRewindAnim");
		}
		string rememberPass = PlayerPrefs.GetString("rememberPass");
		string savedUser = PlayerPrefs.GetString("user");
		string savedPass = PlayerPrefs.GetString("pass");
		user.text = savedUser;
		// An empty value means nothing was saved yet, and it counts as remembered. Example:
		// "false" turns the toggle off and blanks the password; "" turns it on and fills in
		// savedPass, which is also empty on a first run.
		if (rememberPass != "true" && rememberPass != string.Empty)
		{
			toogle_rememberPass.isOn = false;
			pass.text = string.Empty;
		}
		else
		{
			toogle_rememberPass.isOn = true;
			pass.text = savedPass;
		}
	}

	/// <summary>
	/// Shows the login panel by placing it at x -750 and tweening it to x 50 over 0.25 s. It then
	/// calls reqCancel, which closes a connecting socket and clears the registration fields.
	/// </summary>
	public void clickOnNormelorGame()
	{
		rtfs[0].anchoredPosition = new Vector2(-750f, 0f);
		backBtn.SetActive(value: true);
		fbPanel.SetActive(value: false);
		regPanel.SetActive(value: false);
		loginPanel.SetActive(value: true);
		DOTween.To(() => rtfs[0].anchoredPosition, delegate(Vector2 x)
		{
			rtfs[0].anchoredPosition = x;
		}, new Vector2(50f, 0f), 0.25f).SetEase(Ease.InOutSine);
		reqCancel();
	}

	/// <summary>
	/// Does the reverse of the other two panel switches: it hides the login panel, the registration
	/// panel and the back button, then slides the Facebook panel in from the same offset.
	/// </summary>
	public void back()
	{
		rtfs[2].anchoredPosition = new Vector2(-750f, 0f);
		loginPanel.SetActive(value: false);
		backBtn.SetActive(value: false);
		regPanel.SetActive(value: false);
		fbPanel.SetActive(value: true);
		DOTween.To(() => rtfs[2].anchoredPosition, delegate(Vector2 x)
		{
			rtfs[2].anchoredPosition = x;
		}, new Vector2(50f, 0f), 0.25f).SetEase(Ease.InOutSine);
	}

	public void clickOnRegBtn()
	{
		rtfs[1].anchoredPosition = new Vector2(-750f, 0f);
		backBtn.SetActive(value: true);
		fbPanel.SetActive(value: false);
		regPanel.SetActive(value: true);
		loginPanel.SetActive(value: false);
		DOTween.To(() => rtfs[1].anchoredPosition, delegate(Vector2 x)
		{
			rtfs[1].anchoredPosition = x;
		}, new Vector2(50f, 0f), 0.25f).SetEase(Ease.InOutSine);
	}

	public void openLossPastDialog()
	{
		blackPanel.SetActive(value: true);
		dialogPanel.SetActive(value: true);
		slideDialogAnim.Play("DialogAnim");
	}

	/// <summary>
	/// Plays the roll-back animation on whichever dialog matches the flag. The coroutine
	/// deactivates that dialog 0.5 s later, which gives the animation time to play before the panel
	/// disappears.
	/// </summary>
	public void closeLossPastDialog(bool isclientDialog)
	{
		if (!isclientDialog)
		{
			slideDialogAnim.Play("DialogAnimRollBack");
			StartCoroutine(_closeLossPastDialog(isclientDialog));
		}
		else
		{
			slideClientDialogPanel.Play("DialogAnimRollBack");
			StartCoroutine(_closeLossPastDialog(isclientDialog));
		}
	}

	private IEnumerator _closeLossPastDialog(bool isclientDialog)
	{
		yield return new WaitForSeconds(0.5f);
		if (isclientDialog)
		{
			clientDialogPanel.SetActive(value: false);
		}
		else
		{
			dialogPanel.SetActive(value: false);
		}
		// blackPanel is hidden whichever dialog was closed.
		blackPanel.SetActive(value: false);
	}

	public void openRegisterDialog()
	{
		blackPanel.SetActive(value: true);
		registerPanel.SetActive(value: true);
		slideRegisterDialogAnim.Play("DialogAnim");
	}

	/// <summary>
	/// Follows the same pattern as closeLossPastDialog: it plays the roll-back animation, and after
	/// 0.5 s the coroutine hides the panel and blackPanel.
	/// </summary>
	public void closeRegisterDialog()
	{
		slideRegisterDialogAnim.Play("DialogAnimRollBack");
		StartCoroutine(_closeRegisterDialog());
	}

	private IEnumerator _closeRegisterDialog()
	{
		yield return new WaitForSeconds(0.5f);
		registerPanel.SetActive(value: false);
		blackPanel.SetActive(value: false);
	}

	/// <summary>
	/// Waits one second, then repeats the login type stored under "logtype", with "0" for account
	/// login as the default, and afterwards sets "autolog" to "false".
	/// </summary>
	private IEnumerator loginDelay()
	{
		yield return new WaitForSeconds(1f);
		string logintype = PlayerPrefs.GetString("logtype", "0");
		login(logintype);
		PlayerPrefs.SetString("autolog", "false");
	}

	/// <summary>
	/// Saves the credentials before starting the login coroutine. For "req" the saved values come
	/// from the registration fields rather than the inputs. With remember off, only the password is
	/// blanked, so "user" keeps the last remembered name.
	/// </summary>
	public void login(string type)
	{
		if (toogle_rememberPass.isOn)
		{
			PlayerPrefs.SetString("rememberPass", "true");
			PlayerPrefs.SetString("user", (type != "req") ? user.text : (useNameTemp + string.Empty));
			PlayerPrefs.SetString("pass", (type != "req") ? pass.text : (passTemp + string.Empty));
			App.trace("user and pass SAVED!");
		}
		else
		{
			PlayerPrefs.SetString("rememberPass", "false");
			PlayerPrefs.SetString("pass", string.Empty);
		}
		StartCoroutine(_login(type));
	}

	/// <summary>
	/// When isDlay is true, it shows blackkkkkk and waits one second before building the request.
	/// "fb" uses LOGIN_NEW and every other type uses LOGIN_EX; a type that matches no case writes
	/// no credentials before the trailing byte.
	/// </summary>
	private IEnumerator _login(string loginType, bool isDlay = false)
	{
		if (isDlay)
		{
			LoadingControl.instance.blackkkkkk.SetActive(value: true);
			yield return new WaitForSeconds(1f);
		}
		string clientVersion = "clubgame-1.4.0";
		string language = "vi-VN";
		string username = string.Empty;
		string password = string.Empty;
		OutBounMessage req = new OutBounMessage((loginType != "fb") ? "LOGIN_EX" : "LOGIN_NEW");
		req.addHead();
		req.writeAcii(clientVersion);
		req.writeAcii(language);
		switch (loginType)
		{
		case "0":
			// An empty field ends the coroutine before any connection is made. The error is shown
			// through LoadingControl's client dialog, and the loading scene is hidden.
			if (user.text.Length == 0)
			{
				LoadingControl.instance.errorText.text = "Vui lòng nhập tên tài khoản.";
				LoadingControl.instance.clientDialog.SetActive(value: true);
				LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
				LoadingControl.instance.loadingScene.SetActive(value: false);
				yield break;
			}
			if (pass.text.Length == 0)
			{
				LoadingControl.instance.errorText.text = "Vui lòng nhập mật khẩu.";
				LoadingControl.instance.clientDialog.SetActive(value: true);
				LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
				LoadingControl.instance.loadingScene.SetActive(value: false);
				yield break;
			}
			username = user.text;
			password = pass.text;
			req.writeByte(0);
			req.writeAcii(username);
			req.writeString(password);
			break;
		case "fb":
			// Sends the token from the SDK callbacks together with the provider, and copies the
			// token to CPlayer.
			req.writeByte(12);
			req.writeLongAcii(fbToken);
			req.writeAcii(App.getProvider());
			CPlayer.fbToken = fbToken;
			break;
		case "req":
			username = useNameTemp;
			password = passTemp;
			req.writeByte(0);
			req.writeAcii(username);
			req.writeString(password);
			break;
		}
		req.writeByte(1);
		// "req" is reached from _reg's reply, after _reg has already connected, so start and
		// connect are skipped here.
		if (loginType != "req")
		{
			App.start();
			if (!App.ws.getWS().isConnecting())
			{
				// Yielding on Connect holds back the send until the connect coroutine has
				// finished.
				yield return StartCoroutine(App.ws.getWS().Connect());
			}
		}
		// The reply is read in wire order: id, cdn, two strings, then three bytes that are
		// skipped. Reading out of order would misalign every later field. logtype is written only
		// here, so loginDelay repeats the last login type that got a reply.
		App.ws.send(req.getReq(), delegate(InBoundMessage res)
		{
			PlayerPrefs.SetString("logtype", loginType);
			PlayerPrefs.SetString("clickFB", "false");
			App.trace("[[[[[[[[[[[[[[[[START LOGIN]]]]]]]]]]]]]]]]]]]]]]]");
			CPlayer.id = res.readLong();
			CPlayer.cdn = res.readAscii();
			CPlayer.currPath = res.readString(converUTF8: false);
			CPlayer.currPass = res.readString(converUTF8: false);
			res.readByte();
			res.readByte();
			res.readByte();
			App.trace("[[[[[[[[[[[[[[LOGIN SUCCESS]]]]]]]]]]]]]]]]");
			CPlayer.logType = loginType;
			// Push handlers are registered first, and then _getInfo requests the profile whose
			// reply opens the lobby.
			resetHandlers();
			_getInfo();
		}, isCompres: true);
	}

	public void PlayNow()
	{
		StartCoroutine(_PlayNow());
	}

	/// <summary>
	/// Quick-play login keyed on the lowercased device identifier, with empty account fields. Like
	/// the non-"req" paths of _login, it calls App.start and connects if needed.
	/// </summary>
	private IEnumerator _PlayNow()
	{
		OutBounMessage req = new OutBounMessage("LOGIN_NOW");
		req.addHead();
		req.writeAcii(App.getApplicationCode());
		req.writeAcii("vi-VN");
		req.writeByte(0);
		req.writeString(SystemInfo.deviceUniqueIdentifier.ToLower());
		req.writeAcii(string.Empty);
		req.writeString(string.Empty);
		req.writeString(App.getProvider());
		req.writeByte(1);
		App.start();
		if (!App.ws.getWS().isConnecting())
		{
			yield return StartCoroutine(App.ws.getWS().Connect());
		}
		App.ws.send(req.getReq(), delegate(InBoundMessage res)
		{
			long id = res.readLong();
			res.readAscii();
			res.readString(converUTF8: false);
			res.readString(converUTF8: false);
			// The fifth field is kept as text in CPlayer.shouldShowRefine. The byte after it opens
			// the refine dialog only when it equals 1.
			string refineText = res.readString(converUTF8: false);
			bool showRefine = res.readByte() == 1;
			CPlayer.id = id;
			CPlayer.shouldShowRefine = refineText;
			if (showRefine)
			{
				LoadingControl.instance._showRefineDialog(true);
			}
			resetHandlers();
			_getInfo();
		}, isCompres: true);
	}

	/// <summary>
	/// Registers one persistent handler per push message through sendHandler, then requests
	/// NOTIFY_ALL with a one-shot send. Each handler reads its payload in wire order.
	/// </summary>
	private void resetHandlers()
	{
		OutBounMessage msg = new OutBounMessage("PM.UNREAD");
		msg.addHead();
		App.ws.sendHandler(msg.getReq(), delegate(InBoundMessage res_UNREAD)
		{
			App.trace("RECV [UNREAD]");
			CPlayer.unread = res_UNREAD.readInt();
		});
		OutBounMessage msg2 = new OutBounMessage("PM.CREATE");
		msg2.addHead();
		App.ws.sendHandler(msg2.getReq(), delegate(InBoundMessage res_PM)
		{
			App.trace("RECV [PM.CREATE]");
			res_PM.readLong();
			string fromId = res_PM.readAscii();
			string message = res_PM.readStrings(allowEmpty: true);
			LoadingControl.instance.receiveMess(fromId, message);
		});
		OutBounMessage msg3 = new OutBounMessage("BALANCE_CHANGED");
		msg3.addHead();
		App.ws.sendHandler(msg3.getReq(), delegate(InBoundMessage res)
		{
			App.trace("RECV [BALANCE_CHANGED]");
			sbyte seat = res.readByte();
			long chip = res.readLong();
			long man = res.readLong();
			// A negative seat is the player's own balance, which is stored on CPlayer and
			// announced through CPlayer.change. Any other seat goes to the controller picked by
			// CPlayer.gameName, if its instance exists. Example: with "poker" and seat 3 the call
			// is PokerController.instance.balanceChanged(3, chip, man); an unlisted gameName drops
			// the update.
			if (seat < 0)
			{
				CPlayer.chipBalance = chip;
				CPlayer.manBalance = man;
				CPlayer.change("chip", chip);
				CPlayer.change("man", man);
			}
			else
			{
				switch (CPlayer.gameName)
				{
				case "1":
					if (TLMNControler.instance != null)
					{
						TLMNControler.instance.balanceChanged(seat, chip, man);
					}
					break;
				case "xocdia":
					if (XocDiaControler.instance != null)
					{
						XocDiaControler.instance.balanceChanged(seat, chip, man);
					}
					break;
				case "maubinh":
					if (MauBinhController.instance != null)
					{
						MauBinhController.instance.balanceChanged(seat, chip, man);
					}
					break;
				case "0":
					if (PhomController.instance != null)
					{
						PhomController.instance.balanceChanged(seat, chip, man);
					}
					break;
				case "xito":
					if (XiToController.instance != null)
					{
						XiToController.instance.balanceChanged(seat, chip, man);
					}
					break;
				case "blackjack":
					if (XiDachController.instance != null)
					{
						XiDachController.instance.balanceChanged(seat, chip, man);
					}
					break;
				case "chan":
					if (ChanController.instance != null)
					{
						ChanController.instance.balanceChanged(seat, chip, man);
					}
					break;
				case "poker":
					if (PokerController.instance != null)
					{
						PokerController.instance.balanceChanged(seat, chip, man);
					}
					break;
				}
			}
		});
		OutBounMessage msg4 = new OutBounMessage("BROADCAST");
		msg4.addHead();
		App.ws.sendHandler(msg4.getReq(), delegate(InBoundMessage res_BROADCAST)
		{
			App.trace("RECV [BROADCAST]");
			string uid = res_BROADCAST.readAscii();
			string text = res_BROADCAST.readStrings(allowEmpty: true);
			string abc = res_BROADCAST.readAscii();
			int type = res_BROADCAST.readByte();
			// Only types 1 and 2 are displayed, both on the table channel; any other type is read
			// and ignored.
			if (type == 2)
			{
				LoadingControl.instance.showBroadcastMessage(2, uid, text, abc, LoadingControl.CHANNEL_TABLE);
			}
			if (type == 1)
			{
				LoadingControl.instance.showBroadcastMessage(1, uid, text, abc, LoadingControl.CHANNEL_TABLE);
			}
		});
		OutBounMessage msg5 = new OutBounMessage("CHAT.MSG");
		msg5.addHead();
		App.ws.sendHandler(msg5.getReq(), delegate(InBoundMessage resChat)
		{
			App.trace("RECV [CHAT.MSG]");
			resChat.readByte();
			string id = resChat.readAscii();
			string message = resChat.readString(converUTF8: false);
			LoadingControl.instance.chatMSGRecv(LoadingControl.CHANNEL_GENERAL, id, message);
		});
		OutBounMessage msg6 = new OutBounMessage("ALERT");
		msg6.addHead();
		App.ws.sendHandler(msg6.getReq(), delegate(InBoundMessage res_Alert)
		{
			App.trace("RECV [ALERT]");
			string message = res_Alert.readString(converUTF8: false);
			res_Alert.readByte();
			// An alert containing this fixed phrase about lacking chips goes to the
			// not-enough-chip dialog. Every other alert is shown as a general error.
			if (message.Contains("không được vào chơi do không đủ chip"))
			{
				LoadingControl.instance.notEnoughChip(App.formatToUserContent(message));
			}
			else
			{
				App.showErr(App.formatToUserContent(message));
			}
		});
		OutBounMessage msg7 = new OutBounMessage("INVITE");
		msg7.addHead();
		App.ws.sendHandler(msg7.getReq(), delegate(InBoundMessage res_invite)
		{
			// A read failure is swallowed, so an invite that cannot be parsed is dropped without
			// notice. An invite is shown only while TableList.instance exists and bandInvitation
			// is false.
			try
			{
				string id = res_invite.readAscii();
				sbyte gId = res_invite.readByte();
				short tableId = res_invite.readShort();
				string name = res_invite.readString(converUTF8: false);
				res_invite.readByte();
				sbyte level = res_invite.readByte();
				if (TableList.instance != null && !LoadingControl.instance.bandInvitation)
				{
					TableList.instance.beInvited(level, gId, tableId, name);
				}
			}
			catch
			{
			}
		});
		OutBounMessage outBounMessage = new OutBounMessage("NOTIFY_ALL");
		outBounMessage.addHead();
		App.ws.send(outBounMessage.getReq(), delegate(InBoundMessage res_NOTI)
		{
			App.trace("[RECV] NOTIFY_ALL");
			LoadingControl.instance.showNotifyAll(res_NOTI.readStrings());
		}, isCompres: true);
	}

	/// <summary>
	/// Kills the seven card tweens by id before changing scene, so that their setters stop writing
	/// to cardRtfs of the scene being left.
	/// </summary>
	private IEnumerator openLobby()
	{
		for (int i = 0; i < 7; i++)
		{
			DOTween.Kill("cardxx" + i);
		}
		LoadingControl.instance.blackkkkkk.SetActive(value: true);
		// When this scene loads again, Start reads this value to decide whether to play the rewind
		// slide.
		CPlayer.preScene = "Login";
		SceneManager.LoadScene("LobbyScene");
		yield return new WaitForSeconds(0.05f);
		LoadingControl.instance.miniGamePanel.SetActive(value: true);
	}

	/// <summary>
	/// Requests the profile for CPlayer.id, which must already be set by a login reply. The reply
	/// fills the nickname, full name, avatar, balances and phone in wire order, skipping one byte,
	/// and then starts openLobby.
	/// </summary>
	private void _getInfo()
	{
		OutBounMessage outBounMessage = new OutBounMessage("PLAYER_PROFILE");
		App.trace("PLAYER ID = " + CPlayer.id);
		outBounMessage.addHead();
		outBounMessage.writeLong(CPlayer.id);
		outBounMessage.writeByte(0);
		outBounMessage.writeAcii(string.Empty);
		App.ws.send(outBounMessage.getReq(), delegate(InBoundMessage res)
		{
			CPlayer.nickName = res.readAscii();
			CPlayer.fullName = res.readString(converUTF8: false);
			CPlayer.avatar = res.readAscii();
			res.readByte();
			CPlayer.chipBalance = res.readLong();
			CPlayer.manBalance = res.readLong();
			CPlayer.phoneNumber = res.readAscii();
			LoadingControl.instance.blackkkkkk.SetActive(value: true);
			StartCoroutine(openLobby());
		}, isCompres: true);
	}

	/// <summary>
	/// Records that Facebook was chosen; a login reply later sets "clickFB" back to "false". With a
	/// token in hand it logs in at once; otherwise it asks the SDK for read permissions and
	/// AuthCallback continues.
	/// </summary>
	public void loginFacebook()
	{
		PlayerPrefs.SetString("clickFB", "true");
		if (fbToken != string.Empty)
		{
			LoadingControl.instance.loadingScene.SetActive(value: true);
			StartCoroutine(_login("fb"));
			return;
		}
		List<string> permissions = new List<string> { "public_profile", "email", "user_friends" };
		FB.LogInWithReadPermissions(permissions, AuthCallback);
	}

	private void InitCallback()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
			// If ClientToken is non-empty, a later loginFacebook sends it directly instead of
			// opening the SDK login.
			fbToken = FB.ClientToken;
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	private void RefreshCallback(IAccessTokenRefreshResult result)
	{
		fbToken = result.AccessToken.TokenString;
	}

	/// <summary>
	/// Freezes game time while the Facebook SDK hides the game and restores normal speed when it is
	/// shown again.
	/// </summary>
	private void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			Time.timeScale = 0f;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

	/// <summary>
	/// Checks FB.IsLoggedIn rather than the result object. On success it takes the current access
	/// token, shows the loading scene and starts the "fb" login.
	/// </summary>
	private void AuthCallback(ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			fbToken = AccessToken.CurrentAccessToken.TokenString;
			App.trace("FROM LOG");
			LoadingControl.instance.loadingScene.SetActive(value: true);
			StartCoroutine(_login("fb"));
		}
		else
		{
			App.showErr("Bạn chưa đăng nhập Facebook");
		}
	}

	/// <summary>
	/// Stops at the first failing rule and shows its message in LoadingControl's client dialog. The
	/// user name must be 6 to 20 characters and both passwords at least 6. All three must match
	/// ^[a-z0-9]+$ after lowercasing, so "Abc123" passes and "abc_12" fails. The confirmation must
	/// equal the password exactly, case included.
	/// </summary>
	public void reg()
	{
		if (userNameToReg.text == null || userNameToReg.text.Length == 0)
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Bạn chưa điền tên tài khoản.";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
		}
		else if (userNameToReg.text.Length < 6 || userNameToReg.text.Length > 20)
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Tên tài khoản có độ dài từ 6-20 kí tự.";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
		}
		else if (!Regex.IsMatch(userNameToReg.text.ToLower(), "^[a-z0-9]+$"))
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Tài khoản chỉ gồm các ký tự a-z, các số 0-9 và không được chứa ký tự đặc biệt";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
			LoadingControl.instance.loadingScene.SetActive(value: false);
		}
		else if (passToReg.text == null || passToReg.text.Length == 0)
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Bạn chưa điền mật khẩu.";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
		}
		else if (passToReg.text.Length < 6)
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Mật khẩu phải có độ dài từ 6 kí tự.";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
		}
		else if (!Regex.IsMatch(passToReg.text.ToLower(), "^[a-z0-9]+$"))
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Mật khẩu chỉ gồm các ký tự a-z, các số 0-9 và không được chứa ký tự đặc biệt";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
			LoadingControl.instance.loadingScene.SetActive(value: false);
		}
		else if (pass2ToReg.text == null || pass2ToReg.text.Length == 0)
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Bạn chưa xác nhận mật khẩu.";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
		}
		else if (pass2ToReg.text.Length < 6)
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Mật khẩu phải có độ dài từ 6 kí tự.";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
		}
		else if (!Regex.IsMatch(pass2ToReg.text.ToLower(), "^[a-z0-9]+$"))
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Mật khẩu xác nhận chỉ gồm các ký tự a-z, các số 0-9 và không được chứa ký tự đặc biệt";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
			LoadingControl.instance.loadingScene.SetActive(value: false);
		}
		else if (pass2ToReg.text != passToReg.text)
		{
			LoadingControl.instance.blackPanel.SetActive(value: true);
			LoadingControl.instance.errorText.text = "Mật khẩu không khớp.";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
		}
		else
		{
			StartCoroutine(_reg());
		}
	}

	/// <summary>
	/// Waits 0.5 s, starts App.ws and connects if needed, then sends REGISTER_ACCOUNT_EX with the
	/// provider, the user, the password, a fixed "0", a counter and an empty string.
	/// </summary>
	private IEnumerator _reg()
	{
		yield return new WaitForSeconds(0.5f);
		App.start();
		if (!App.ws.getWS().isConnecting())
		{
			yield return StartCoroutine(App.ws.getWS().Connect());
		}
		OutBounMessage req = new OutBounMessage("REGISTER_ACCOUNT_EX");
		req.addHead();
		string provider = App.getProvider();
		req.writeAcii(provider);
		req.writeAcii(userNameToReg.text);
		req.writeAcii(passToReg.text);
		req.writeAcii("0");
		// reqTime counts registration sends on this device across runs: a stored 2 sends 3 and
		// then saves 3. It is saved before any reply arrives.
		int num = PlayerPrefs.GetInt("reqTime", 0);
		num++;
		req.writeInt(num);
		req.writeAcii(string.Empty);
		PlayerPrefs.SetInt("reqTime", num);
		// The callback ignores its argument. It copies the form values into useNameTemp and
		// passTemp and logs in with them when the name is longer than 4 characters, which reg's
		// 6-character minimum already ensures.
		App.ws.send(req.getReq(), delegate
		{
			useNameTemp = userNameToReg.text;
			passTemp = passToReg.text;
			if (useNameTemp.Length > 4)
			{
				login("req");
			}
		}, isCompres: true);
	}

	/// <summary>
	/// Closes the socket only while it is connecting; the three registration fields are cleared
	/// either way.
	/// </summary>
	public void reqCancel()
	{
		if (App.ws != null && App.ws.getWS().isConnecting())
		{
			App.ws.getWS().Close();
		}
		userNameToReg.text = string.Empty;
		passToReg.text = string.Empty;
		pass2ToReg.text = string.Empty;
	}

	/// <summary>
	/// Needs a user name of at least 2 characters. It then opens an sms: URL with the name appended
	/// to a fixed body, and the device's messaging app handles the sending.
	/// </summary>
	public void sendSMS()
	{
		if (userForGetPassText.text == null || userForGetPassText.text.Length == 0)
		{
			LoadingControl.instance.errorText.text = "Vui lòng nhập tên tài khoản.";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
		}
		else if (userForGetPassText.text.Length < 2)
		{
			LoadingControl.instance.errorText.text = "Tài khoản phải có độ dài từ 2 ký tự.";
			LoadingControl.instance.clientDialog.SetActive(value: true);
			LoadingControl.instance.cliendDialogAnim.Play("DialogAnim");
		}
		else
		{
			string url = "sms:7069?body=CGV MK " + userForGetPassText.text;
			Application.OpenURL(url);
		}
	}

	public void callHeadLine()
	{
	}
}
