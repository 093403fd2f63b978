/*
 * Shows the "freed" announcement for a super bubble. ShowDialog finds the panel's text and icon
 * children, fills them with the given name, description and sprite, then activates the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperBubbleUnlockedDialog : MonoBehaviour {
    Text superBubbleNameText;
    Text descriptionText;
    Image superBubbleImage;

    void SetReferences () {
        Transform panel = transform.Find("Panel");
        superBubbleNameText = panel.Find("SuperBubbleNameText").GetComponent<Text>();
        descriptionText = panel.Find("DescriptionText").GetComponent<Text>();
        superBubbleImage = panel.Find("Icon").GetComponent<Image>();
    }

    public void ShowDialog (string superBubbleName, string description, Sprite superBubbleIcon) {
        // Transform.Find also finds inactive children, so these lookups work while the dialog is
        // still hidden.
        SetReferences();
        superBubbleNameText.text = superBubbleName + " Freed!";
        descriptionText.text = description;
        superBubbleImage.sprite = superBubbleIcon;
        this.gameObject.SetActive(true);
    }
}
