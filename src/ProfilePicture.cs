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
            // Failure, or a callback that comes after this object is destroyed, leaves the sprite
            // as it was.
            if (success && this != null && image != null)
            {

                image.sprite = FacebookHelper.Instance.CreateSpriteFromProfilePicture(id);
            }
        });

    }


}
