/*
 * Holds six mixture objects; Start and Update do nothing.
 */
using UnityEngine;

public class MyMixtures : MonoBehaviour {
	
	public GameObject[] mixtures=new GameObject[6];
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}
}
