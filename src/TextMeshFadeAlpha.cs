/*
 * Fades a TextMesh's alpha at a steady rate that starts delay seconds after Start.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class TextMeshFadeAlpha : MonoBehaviour
{
	[SerializeField] private float delay;
	[SerializeField] private float duration = 1.0f;
	private float perSecond;

	private float startTime;

	// Use this for initialization
	private void Start()
	{
		// The rate takes the starting alpha to zero over duration; for example, alpha 1 with
		// duration 2 gives 0.5 per second.
		perSecond = GetComponent<TextMesh>().color.a/duration;
		startTime = Time.time + delay;
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (Time.time >= startTime)
		{
			Color col = GetComponent<TextMesh>().color;
			col.a -= perSecond * Time.deltaTime;
			GetComponent<TextMesh>().color = col;
		}
	}
}
