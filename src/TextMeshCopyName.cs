using UnityEngine;
[RequireComponent(typeof(TextMesh))]
public class TextMeshCopyName : MonoBehaviour 
{
	[SerializeField] private GameObject source;
	// Update is called once per frame
	void Update () {
		// Copied every frame so a rename of source shows right away.
		GetComponent<TextMesh>().text = source.name;
	}
}
