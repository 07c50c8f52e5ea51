using UnityEngine;

public class Oven : MonoBehaviour {
	bool ovenOn;
	float bakeTime;

	// BakeAgain turns the oven off and on, which resets it here.
	void OnEnable () {
		ovenOn=false;
		bakeTime=0;
	}

	void Update () {
		// Left on past six seconds, the cake burns and stays burnt until BakeAgain resets the oven.
		if(ovenOn && bakeTime<=6)
		{
			bakeTime+=Time.deltaTime;
			if(bakeTime>6)
			{
				MakeCake._instance.CallPopup("Oh no, the cake got burnt! Bake it again.");
			}
		}
	}

	void OnMouseDown () {
		MakeCake m=MakeCake._instance;
		bool cakeInOven=m.chocolateMouldForOven.activeSelf || m.restCakeMouldForOven.activeSelf;
		if(cakeInOven && !m.popupOn && !CrossPromo.presentcrossPromo)
		{
			if(!ovenOn)
			{
				ovenOn=true;
			}
			else if(bakeTime>=3 && bakeTime<=6)
			{
				// Baked: the cake comes out of the oven.
				ovenOn=false;
				m.chocolateMouldForOven.SetActive(false);
				m.restCakeMouldForOven.SetActive(false);
				m.CallPopup("Your cake is ready, let's decorate it!");
			}
		}
	}
}
