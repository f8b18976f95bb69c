/*
 * Lets subclasses stop an active BRANELOREveryPlayControl recording and records in
 * recordForceStopped whether they did. The flag is false when no control exists or nothing is
 * recording.
 */
using UnityEngine;

public class MCSUIEveryPlayResutBehavior : BRANELOR_Shakable {
	public bool recordForceStopped = false;

	protected void handleExistingRecording() {
		recordForceStopped = stopRecordingIfNeeded();
	}

	protected bool stopRecordingIfNeeded() {
		BRANELOREveryPlayControl everyPlay = GameObject.FindObjectOfType<BRANELOREveryPlayControl>();
		if(everyPlay != null) {
			bool isRecording = everyPlay.isRecording;
			if(isRecording) {
				GameObject.FindObjectOfType<BRANELOREveryPlayControl>().StopRecording();
				return true;
			}
		}
		return false;
	}
}
