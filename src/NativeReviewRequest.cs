/*
 * RequestReview only logs a message, and only when GameController's debug flag is set.
 */
using UnityEngine;

public class NativeReviewRequest {

	public NativeReviewRequest() {

	}


	public static void RequestReview() {

		if (GameController.debugMessagesActive) {
			Debug.Log ("Requested new IOS 10.3+ app review screen");
			return;
		}
	}
}
