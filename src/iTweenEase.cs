/*
 * Fixes an iTween ease type with start and end values, so sampling needs only the progress
 * argument.
 */
using UnityEngine;

public class iTweenEase {
	iTween.EaseType easeType;
	float start;
	float end;

	public iTweenEase (iTween.EaseType easeType,float start,float end){
		this.easeType = easeType;
		this.start = start;
		this.end = end;
	}

	public float get(float value) {
		return iTween.Ease(easeType,start,end,value);
	}


}
