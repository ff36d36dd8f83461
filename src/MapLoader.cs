using UnityEngine;

/// <summary>
/// Carries no behaviour; its Start and Update are empty.
/// </summary>
public class MapLoader : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
