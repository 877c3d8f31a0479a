using UnityEngine;

public class AndroidOnlyGameObject : MonoBehaviour {

	void OnEnable () {
#if !UNITY_ANDROID
		gameObject.SetActive(false);
#endif
	}
}
