/*
 * On entering the engineOff state, resets the animator's EngineParam to 0. On entering movement or
 * accident, resets StayParam to 0.
 */
using UnityEngine;

public class VehicleAnimsStateMachin : StateMachineBehaviour {

	 override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	 {
		base.OnStateEnter(animator, stateInfo, layerIndex);

	     if (stateInfo.IsName("engineOff"))
	     {
	     	animator.SetInteger("EngineParam", 0); 
	     }

	     if (stateInfo.IsName("movement"))
	     {
	     	animator.SetInteger("StayParam", 0); 
	     }

	     if (stateInfo.IsName("accident"))
		 {
		 	animator.SetInteger("StayParam", 0);
		 }	
	 }

}
