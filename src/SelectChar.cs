/*
 * Character slot button: parses its GameObject name as a 1-based slot, shows only that slot's
 * preview and stores it as the pending selection.
 */
using UnityEngine;

public class SelectChar : MonoBehaviour {

	public void OnBtnClick()
	{
		Popup.Instance.m_iSelChar = -1;
		Popup.Instance.m_obj_popupSelCharbg.SetActive(true);
		for(int i = 0; i < 9; ++i)
			Popup.Instance.m_obj_popupSelChar[i].SetActive(false);
		
		Popup.Instance.m_obj_popupSelChar[int.Parse(this.gameObject.name) - 1].SetActive(true);
		Popup.Instance.m_iSelChar = int.Parse(this.gameObject.name);
	}
}
