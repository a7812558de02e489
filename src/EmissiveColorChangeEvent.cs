/*
 * Changes the "_Emission" color of a target's material to endColor, either at once or by easing
 * toward it every frame between Play and Stop. The target is found by name, which can come from a
 * global event argument, and the gradual flag can be read from the global context.
 */
using UnityEngine;

public class EmissiveColorChangeEvent : GameEvent {
	public enum ArgsEnum {None, Arg1, Arg2, Arg3, Arg4}
	
	public GameObject target; 
	public string targetName;
	
	public bool gradualShift = true;
	public bool checkGlobalShift = false;
	
	public Color endColor;
	private Color tempColor;
	private bool shiftColors;
	private float shiftTime = 20f;
	
	private bool usingArg;
	
	public ArgsEnum ArgsNames;
	private bool argument1;
	private bool argument2;
	private bool argument3;
	private bool argument4;
	
	public override void Reload() {
		if (target && target.name != targetName) {
			targetName = target.name;
		}
	}
	
	public override void Play(){
		if (checkGlobalShift) {
			gradualShift = PosScript.GlobalContext.Get<bool>("ColorChangeGradual");
		}
		
		switch (ArgsNames) {
			case ArgsEnum.None:
				usingArg = false;
				break;
			case ArgsEnum.Arg1:
				argument1 = true;
				break;
			case ArgsEnum.Arg2:
				argument2 = true;
				break;
			case ArgsEnum.Arg3:
				argument3 = true;
				break;
			case ArgsEnum.Arg4:
				argument4 = true;
				break;
		}
		
		if (argument1 || argument2 || argument3 || argument4) {
			usingArg = true;
		}
		
		// When several argument flags are set, the later checks win, so EventArg4 overrides
		// EventArg1.
		if (usingArg) {
			if (argument1) {
				targetName = PosScript.GlobalContext.Get<string>("EventArg1");
			}
			if (argument2) {
				targetName = PosScript.GlobalContext.Get<string>("EventArg2");
			}
			if (argument3) {
				targetName = PosScript.GlobalContext.Get<string>("EventArg3");
			}
			if (argument4) {
				targetName = PosScript.GlobalContext.Get<string>("EventArg4");
			}
		}
		
		if (!target || usingArg) {
			target = GameObject.Find(targetName);
		}
		
		if (!gradualShift) {
			target.renderer.material.SetColor("_Emission", endColor);
		} else {
			tempColor = target.renderer.material.GetColor("_Emission");
			shiftColors = true;
		}
		base.Play();
		
	}
	
	private void Update() {
		if (shiftColors) {
			// Each frame moves 1/shiftTime, which is 5%, of the remaining distance. A red channel
			// going from 0 to 1 reads 0.05, then 0.0975, and so on. The color therefore approaches
			// endColor without reaching it, and the rate depends on frame rate.
			tempColor = Color.Lerp(target.renderer.material.GetColor("_Emission"), endColor, 1/shiftTime);
			target.renderer.material.SetColor("_Emission", tempColor);
		}
	}
	
	public override void Stop(){
		shiftColors = false;
		base.Stop();
	}
}
