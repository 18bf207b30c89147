/*
 * Opens or closes a table panel and swaps the two buttons, so only the control that fits the
 * current state is shown.
 */
using UnityEngine;

public class Table : MonoBehaviour 
{
	public GameObject tablePabel;
	public GameObject buttonUp;
	public GameObject buttonDown;

	public void OpenTablePanel()
	{
		tablePabel.SetActive (true);
		buttonDown.SetActive (true);
		buttonUp.SetActive (false);
	}

	public void CloseTablePanel()
	{
		tablePabel.SetActive (false);
		buttonDown.SetActive (false);
		buttonUp.SetActive (true);
	}
}
