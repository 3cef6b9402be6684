/*
 * Shows or hides scene objects as a Vuforia trackable is found or lost. Start hides the toggled
 * objects and registers with the TrackableBehaviour on the same GameObject. Its status callbacks
 * then go to FoundMe or LostMe, which swap the toggled and inverted sets, fire animator triggers
 * and start audio.
 */
using UnityEngine;
using System.Collections;

namespace Vuforia {

	/// <summary>
	/// A custom handler that implements the ITrackableEventHandler interface.
	/// </summary>
	public class ToggleOnMarker : MonoBehaviour, ITrackableEventHandler {
		#region PRIVATE_MEMBER_VARIABLES
		/// <summary>
		/// Cleared at the end of every FoundMe, so with playAnimationOnce the triggers fire only on
		/// the first detection.
		/// </summary>
		bool firstTime = true;
		[SerializeField]
		GameObject[] toggleGOs;
		[SerializeField]
		GameObject[] invertedGos;
		[SerializeField]
		bool playAnimationOnce;
		[SerializeField]
		Animator[] animators;
		[SerializeField]
		string[] triggerNames;
		private TrackableBehaviour mTrackableBehaviour;
		#endregion // PRIVATE_MEMBER_VARIABLES


		#region UNTIY_MONOBEHAVIOUR_METHODS
		/// <summary>
		/// Only the toggled set is hidden here; the inverted set keeps its scene state until the
		/// first status change.
		/// </summary>
		void Start() {
			if (toggleGOs != null) {
				foreach (GameObject toggleGo in toggleGOs) {
					if (toggleGo.activeSelf) {
						toggleGo.SetActive (false);
					}
				}
			}
				
			mTrackableBehaviour = GetComponent<TrackableBehaviour>();

			// Without a TrackableBehaviour on this GameObject no callbacks arrive and the toggled
			// objects stay hidden.
			if (mTrackableBehaviour)
			{
				mTrackableBehaviour.RegisterTrackableEventHandler(this);
			}
		}
		void FoundMe()
		{
			if (toggleGOs != null) {
				foreach (GameObject toggleGO in toggleGOs) {
					if (!toggleGO.activeSelf) {
						toggleGO.SetActive (true);
					}
				}
			}

			if (invertedGos != null) {
				foreach (GameObject toggleGO in invertedGos) {
					if (toggleGO.activeSelf) {
						toggleGO.SetActive (false);
					}
				}
			}

			if (playAnimationOnce) {
				if (firstTime) {
					if (triggerNames != null) {
						// Each trigger name goes to the animator at the same index, e.g.
						// triggerNames[1] is set on animators[1].
						for (int i = 0; i < triggerNames.Length; i++) {
							animators [i].SetTrigger (triggerNames [i]);
						}
					}
				} else {
					Debug.Log ("Already played this animation");
				}
			} else {
				if (triggerNames != null) {
					for (int i = 0; i < triggerNames.Length; i++) {
						animators [i].SetTrigger (triggerNames [i]);
					}
				}
			}
				
			firstTime = false;
		}
			
		void LostMe()
		{
			if (toggleGOs != null) {
				foreach (GameObject toggleGO in toggleGOs) {
					if (toggleGO.activeSelf) {
						toggleGO.SetActive (false);
					}
				}
			}

			if (invertedGos != null) {
				foreach (GameObject toggleGO in invertedGos) {
					if (!toggleGO.activeSelf) {
						toggleGO.SetActive (true);
					}
				}
			}
		}
			
		/// <summary>
		/// Plays the AudioSource only if it is not already playing, so a repeated detection doesn't
		/// restart the clip.
		/// </summary>
		IEnumerator TurnOnMusic() {
			if (!GetComponent<AudioSource> ().isPlaying) {
				GetComponent<AudioSource> ().Play ();
			}
			yield return 0;
			StopCoroutine ("TurnOnMusic");
		}

		public void OnTrackableStateChanged(
			TrackableBehaviour.Status previousStatus,
			TrackableBehaviour.Status newStatus)
		{
			// These three statuses count as found; any other status runs LostMe.
			if (newStatus == TrackableBehaviour.Status.DETECTED ||
				newStatus == TrackableBehaviour.Status.TRACKED ||
				newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
			{
				FoundMe();
				
				if (GetComponent<AudioSource> () != null) {
					StartCoroutine ("TurnOnMusic");
				}
			}
			else
			{
				LostMe();   
			}
		}

		#endregion // UNTIY_MONOBEHAVIOUR_METHODS
	}
}
