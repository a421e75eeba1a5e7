/*
 * Debug panel: each press of Test builds a stack with
 * StackGenerator.GenerateFixedBlipsAndGSStack(12, 18). It calls Debugger.LW, then
 * StackGenerator.PrintStack on the result.
 */
using System.Collections.Generic;
using UnityEngine;

using GarroTix.NetworkedCombatSystem.Model;

public class StackGeneratorTest : MonoBehaviour
{	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	void OnGUI(){
		if(GUILayout.Button("Test")){
			List<int> stack = StackGenerator.GenerateFixedBlipsAndGSStack(12, 18);
			Debugger.LW("Generated stack: ");
			StackGenerator.PrintStack(stack);
		}
	}
}
