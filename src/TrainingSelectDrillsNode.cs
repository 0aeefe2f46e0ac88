/*
 * Shows one chosen training drill as a list entry with a localized name, a panel tinted by drill
 * type and the drill's sprite. SetDrillData runs the three setters and stores the owner's removal
 * callback. Start wires the close button so that callback is told which node is going away before
 * the node destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrainingSelectDrillsNode : MonoBehaviour {

    public enum DrillType {
        Batting,
        Fielding,
        PhysicalMental
    }

    [SerializeField]
    Text skillName;
    [SerializeField]
    Image drillTypePanel;

    [SerializeField]
    Color battingColor;
    [SerializeField]
    Color fieldingColor;
    [SerializeField]
    Color physicalMentalColor;

    [SerializeField]
    Button closeButton;

    [SerializeField]
    Image drillImage;

    public TrainingDrillCardContent drillCard;

    /// <summary>
    /// Owner's callback, stored by SetDrillData and invoked with this node when the close button is
    /// pressed; it may stay null.
    /// </summary>
    UnityEngine.Events.UnityAction<TrainingSelectDrillsNode> onRemove;

    public void SetDrillData(string name, Image image, DrillType type, UnityEngine.Events.UnityAction<TrainingSelectDrillsNode> onRemoveCallback) {
        SetName(name);
        SetType(type);
        SetImage(image);

        onRemove = onRemoveCallback;
    }

    public void SetName(string name) {
        skillName.text = LocalizationManager.Instance.GetText(name);
    }

    /// <summary>
    /// A value not matched by any case leaves the panel's current color unchanged.
    /// </summary>
    public void SetType(DrillType drillType) {
        switch (drillType) {
            case DrillType.Batting:
                drillTypePanel.color = battingColor;
                break;
            case DrillType.Fielding:
                drillTypePanel.color = fieldingColor;
                break;
            case DrillType.PhysicalMental:
                drillTypePanel.color = physicalMentalColor;
                break;
        }
    }

    public void SetImage(Image image) {
        // Only the sprite is copied; the passed Image is not kept or changed.
        drillImage.sprite = image.sprite;
    }
    // Start is called before the first frame update
    void Start() {
        if (closeButton != null) {
            closeButton.onClick.AddListener(() => {
                if (onRemove != null) {
                    // The callback runs first so the owner can drop its reference; Unity's Destroy
                    // takes effect at the end of the frame, so the node still exists during the
                    // callback.
                    onRemove(this);
                }

                Destroy(gameObject);
            });
        }
    }
}
