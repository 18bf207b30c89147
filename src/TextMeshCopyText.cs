using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextMeshCopyText : MonoBehaviour
{
	// set this one
	[SerializeField] private TextMesh source;

	// Update is called once per frame
	void Update()
	{
		// Copied every frame so source text changes show right away.
		GetComponent<TextMesh>().text = source.text;
	}
}
