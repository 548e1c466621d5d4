using UnityEngine;
using UnityEngine.UI;

public class TableList : MonoBehaviour
{
	public static TableList instance;

	public Text invitation;

	private void Awake()
	{
		instance = this;
	}

	public void beInvited(sbyte level, sbyte gameId, short tableId, string name)
	{
		invitation.text = name + " mời bạn vào bàn " + tableId;
		invitation.gameObject.SetActive(true);
	}
}
