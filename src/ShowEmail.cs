using UnityEngine;
using UnityEngine.UI;

public class ShowEmail : MonoBehaviour
{
	public GoogleData data; // Google data script in unity scene, script stores login details
	private Text _text; // User interface text component

	private void Awake()
	{
		_text = GetComponent<Text>();
	}

	private void OnEnable()
	{
		// The text is set only on enable, so a later change to data.email shows only after the
		// object is enabled again.
		_text.text = UIStrings.EmailPrefix + data.email; // Prefix string followed by the email string from the Google Data script
	}

}
