/*
 * In play mode, waits five seconds after Start, then static-batches the gos objects with this
 * object as root.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public sealed class StaticBatching : MonoBehaviour
{
	[HideInInspector]
	public GameObject[] gos;

	public int numGos;
	
	void Awake () 
	{
	}
	
	void Start () 
	{
		if(Application.isPlaying)
		{
			StartCoroutine(DelayThenBatch());
		}
	}
	
	IEnumerator DelayThenBatch()
	{
		yield return new WaitForSeconds(5);
		Debug.Log("batching " + gos.Length + " game objects for " + gameObject.name + " now");
		StaticBatchingUtility.Combine(gos, gameObject);
	}
}
