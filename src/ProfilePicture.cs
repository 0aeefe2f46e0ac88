using UnityEngine;
using UnityEngine.UI;

public class ProfilePicture : MonoBehaviour {

    public Image image;

    void Start()
    {
        if (image == null)
            image = GetComponent<Image>();
    }

    public void SetFacebookID(string id)
    {
        // An empty ID leaves the current sprite unchanged.
        if (string.IsNullOrEmpty(id))
            return;

        FacebookHelper.Instance.LoadProfilePicture(id, (success) =>
        {
            if (success)
            {
                // The callback may run after this object is destroyed, and failure leaves the old
                // sprite in place.
                image.sprite = FacebookHelper.Instance.CreateSpriteFromProfilePicture(id);
            }
        });

    }


}
