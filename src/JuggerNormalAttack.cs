/*
 * Declares a MonoBehaviour whose Start and Update are empty, so adding it to an object changes no
 * behaviour.
 */
using UnityEngine;
using Gameplay;

public class JuggerNormalAttack : MonoBehaviour 
{
	void Start () 
	{

	}
	
	void Update () 
	{
	
	}
}
