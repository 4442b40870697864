/*
 * Switches the UI language by enabling every Text in one list and disabling every Text in the
 * other.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class languageController : MonoBehaviour {

	public List<Text> english;
	public List<Text> spanish;

	public void setEnglish()
	{
		foreach (Text text in english)
			text.enabled = (true);

		foreach (Text text in spanish)
			text.enabled = (false);

	}

	public void setSpanish ()
	{
		foreach (Text text in english)
			text.enabled = (false);

		foreach (Text text in spanish)
			text.enabled = (true);
	}
}
