/*
 * Shows a text notification on the global panel and hides it again after eight seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationManager : MonoBehaviour {

    Text notificationText;
    GlobalReferenceManager r;

	// Use this for initialization
	void Awake () {
        r = FindObjectOfType<GlobalReferenceManager>();

        notificationText = r.notificationPanelGO.transform.Find("Text").GetComponent<Text>();
    }

    public void ShowNewNotification (string notifText) {
        r.notificationPanelGO.SetActive(true);
        notificationText.text = notifText;
        // Cancelling first restarts the eight-second timer, so a newer message is not cut short by
        // an earlier scheduled hide.
        CancelInvoke("HideNotificationPanel");
        Invoke("HideNotificationPanel", 8);
    }

    public void ShowNewTappableNotification (string notifText) {

    }

    public void HideNotificationPanel () {
        r.notificationPanelGO.SetActive(false);
    }
}
