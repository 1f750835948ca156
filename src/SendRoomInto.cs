/*
 * Channel entry button: maps its name (1–6) to that channel's possible loss and refuses entry if
 * today's result minus that loss would drop below -10,000,000,000.
 */
using UnityEngine;

public class SendRoomInto : MonoBehaviour {

	public void OnBtnClick()
	{
		//최대손실 -100억
		long limitLoss = 0;
		switch(int.Parse(this.gameObject.name))
		{
		case 1: limitLoss = 1000000L; break; // 100만
		case 2: limitLoss = 10000000L; break;	// 1000만
		case 3: limitLoss = 50000000L; break;	// 5000만
		case 4: limitLoss = 300000000L; break;	// 3억
		case 5: limitLoss = 1500000000L; break;	// 15억
		case 6: limitLoss = 5000000000L; break;	// 50억
		}
		
		// Example: today's result of -9,800,000,000 on channel 4 gives -10,100,000,000, so the
		// alert is shown. An unlisted name leaves limitLoss at 0.
		long totalMoney = GameData.Instance.g_lTodayMoney - limitLoss;
		if (totalMoney < -10000000000L)
		{
			Popup.Instance.DrawPopup(Popup.POPUP.ALERT, "하루 손실한도를 초과하게 되어 해당채널 입장 불가합니다.",0 );
		}
		else
		{
			Lobby.Instance.SendRoomInto(int.Parse(this.gameObject.name));
		}
	}
}
