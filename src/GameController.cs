using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the eight game tables share: the open table as instance, and a balance text a seat.
/// </summary>
public class GameController<T> : MonoBehaviour where T : GameController<T>
{
	public static T instance;

	public Text[] balanceTexts;

	private void Awake()
	{
		instance = (T)this;
	}

	public void balanceChanged(sbyte seat, long chip, long man)
	{
		balanceTexts[seat].text = chip.ToString();
	}
}

public class TLMNControler : GameController<TLMNControler> { }

public class XocDiaControler : GameController<XocDiaControler> { }

public class MauBinhController : GameController<MauBinhController> { }

public class PhomController : GameController<PhomController> { }

public class XiToController : GameController<XiToController> { }

public class XiDachController : GameController<XiDachController> { }

public class ChanController : GameController<ChanController> { }

public class PokerController : GameController<PokerController> { }
