/*
 * Lets the player build a custom jersey by picking a shape, a pattern and primary and secondary
 * colours, shows a live preview with its token price, and then hands the result to a buy popup.
 * Every choice writes into the single previewJerseyData object and calls refreshData. That call
 * reprices the jersey, redraws the preview and rebuilds the shape and pattern node lists, so each
 * node shows the current jersey with only its own part swapped. Node objects are pooled in four
 * lists that only grow. Colour nodes are rebuilt once per enable, and each primary node and its
 * secondary twin disable each other so one colour cannot be both.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class JerseyEditorPopup : BasePopup
{
    [SerializeField]
    private Toggle typeToggle;
    [SerializeField]
    private Toggle patternToggle;
    [SerializeField]
    private Toggle colourToggle;
    [SerializeField]
    private Color enableTextColor;
    [SerializeField]
    private Color disableTextColor;
    [SerializeField]
    private CustomJerseyNode CustomNode;
    [SerializeField]
    private ColorToggleNode ColorNode;
    [SerializeField]
    private RectTransform TypeGroup;
    [SerializeField]
    private RectTransform PatternGroup;
    [SerializeField]
    private RectTransform ColourGroup;
    [SerializeField]
    private RectTransform PrimaryColourGroup;
    [SerializeField]
    private RectTransform SecondaryColourGroup;
    [SerializeField]
    private ToggleGroup TypeContentToggleGroup;
    [SerializeField]
    private ToggleGroup PatternContentToggleGroup;
    [SerializeField]
    private ToggleGroup PrimaryColourContentToggleGroup;
    [SerializeField]
    private ToggleGroup SecondaryColourContentToggleGroup;
    [SerializeField]
    private SetJerseyTemplate CurrentJersey;

    [SerializeField]
    private Button BuyButton;
    [SerializeField]
    private Button FreeButton;
  
    [SerializeField]
    private TMPro.TextMeshProUGUI BuyPriceText;
    [SerializeField]
    private ClubJerseyData previewJerseyData;

    /// <summary>
    /// Pools of instantiated nodes. Entries are reused by index on each rebuild and never removed,
    /// so a list holds as many nodes as the longest part or colour list seen so far.
    /// </summary>
    private List<CustomJerseyNode> typeNodes = new List<CustomJerseyNode>();
    private List<CustomJerseyNode> patternNodes = new List<CustomJerseyNode>();
    private List<ColorToggleNode> primaryColourNodes = new List<ColorToggleNode>();
    private List<ColorToggleNode> secondaryColourNodes = new List<ColorToggleNode>();
    /// <summary>
    /// Stays set across openings of the popup. It is invoked after a purchase completes, before the
    /// popup deactivates.
    /// </summary>
    private System.Action completedCallback = null;
    // Start is called before the first frame update
    void Start()
    {      
        // Both buttons start the same purchase flow. refreshData shows only one of them, depending
        // on whether the price is above zero.
        BuyButton.onClick.AddListener(()=> { BuyCustomJersey(); });
        FreeButton.onClick.AddListener(() => { BuyCustomJersey(); });
    }

    private void OnEnable()
    {
        // The preview is rebuilt from defaults on every enable, so edits from an earlier opening
        // are discarded. The type tab is selected before SetContentToggle runs, so only the type
        // group is shown.
        setDefaultData();
        typeToggle.isOn = true;
        patternToggle.isOn = false;
        colourToggle.isOn = false;

        SetContentToggle();
        // Colour nodes are rebuilt only here, not in refreshData, so their selection state comes
        // from the default colours.
        PopulateJerseyColorList();
    }

    private void setDefaultData()
    {
        // Colours are lowercase "#rrggbb" strings because PopulateJerseyColorList compares them
        // against lowercased HTML codes. An uppercase default would leave no colour node selected.
        previewJerseyData = new ClubJerseyData();
        previewJerseyData.Shape = "001";
        previewJerseyData.Pattern = "001";
        previewJerseyData.PrimaryColor = "#ffffff";
        previewJerseyData.SecondaryColor = "#353535";
        previewJerseyData.TeamPrimaryColor = "#ffffff";
        previewJerseyData.TeamSecondaryColer = "#353535";
        previewJerseyData.Name = "Custom Jersey";

        refreshData();
    }

    public void SetShape(string shapeId)
    {
        previewJerseyData.Shape = shapeId;
        refreshData();
    }

    public void SetPattern(string patternId)
    {
        previewJerseyData.Pattern = patternId;
        refreshData();
    }
    public void SetPrimaryColor(string colorId)
    {
        previewJerseyData.PrimaryColor = colorId;
        // The team colour fields are kept equal to the jersey colours.
        previewJerseyData.TeamPrimaryColor = colorId;
        refreshData();
    }

    public void SetSecondaryColor(string colorId)
    {
        previewJerseyData.SecondaryColor = colorId;
        previewJerseyData.TeamSecondaryColer = colorId;
        refreshData();
    }

    private void refreshData()
    { 
        // TokenPrice is read right after this call, so pricing must run before the text and
        // buttons are updated.
        UserManager.Instance.CalculateJerseyPrice(previewJerseyData);
        BuyPriceText.text = previewJerseyData.TokenPrice.ToString();
        // Rebuilding the lists refreshes every shape and pattern thumbnail so it reflects the
        // newly chosen part or colour.
        PopulateJerseyItemList();        
        CurrentJersey.SetShirtPattern(previewJerseyData);

        BuyButton.gameObject.SetActive(previewJerseyData.TokenPrice > 0);
        // A price of zero or below shows the free button instead of the buy button. Exactly one of
        // the two is active.
        FreeButton.gameObject.SetActive(previewJerseyData.TokenPrice <= 0);

    }

    /// <summary>
    /// Shows the content group of each tab whose toggle is on, tints each tab label by its state,
    /// then refreshes the preview.
    /// </summary>
    public void SetContentToggle()
    {
        TypeGroup.gameObject.SetActive(typeToggle.isOn);
        PatternGroup.gameObject.SetActive(patternToggle.isOn);
        ColourGroup.gameObject.SetActive(colourToggle.isOn);

        typeToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = typeToggle.isOn ? enableTextColor : disableTextColor;
        patternToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = patternToggle.isOn ? enableTextColor : disableTextColor;
        colourToggle.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = colourToggle.isOn ? enableTextColor : disableTextColor;
        refreshData();
    }

    public void PopulateJerseyItemList()
    {
        // Until the club claims its custom jersey, every part is shown at a price of zero.
        bool hasUnclaimedCustomJersey = !UserManager.Instance.ClubData.ClaimedCustomJersey;

        //Shape;
        int cloneId = 0;
        int shapeCount = typeNodes.Count;
            
        foreach(CustomJerseyPart shape in UserManager.Instance.JerseyParts.Shape)
        {            
            // Each node previews a copy of the current jersey with only the shape replaced, for
            // example shape "003" with the chosen pattern and colours.
            ClubJerseyData jerseyData = new ClubJerseyData(previewJerseyData);
            jerseyData.Shape = shape.ID;
            // The pool grows only when the part list is longer than the number of nodes made so
            // far. Surplus nodes left from a longer earlier list are not touched.
            if (cloneId >= shapeCount)
            {
                CustomJerseyNode node = AddNewItem(TypeGroup);
                node.NodeToggle.group = TypeContentToggleGroup;
                typeNodes.Add(node);
            }

            // Listeners are cleared before isOn is set. Otherwise setting isOn would fire the old
            // handler, call SetShape and re-enter refreshData from inside this loop.
            typeNodes[cloneId].NodeToggle.onValueChanged.RemoveAllListeners();
            typeNodes[cloneId].NodeToggle.isOn = shape.ID == previewJerseyData.Shape;
            typeNodes[cloneId].SetNodeData(jerseyData, hasUnclaimedCustomJersey ? 0 : shape.TokenPrice);

            // The foreach variable is captured per iteration, so each node's handler sets its own
            // shape ID. Only a toggle turning on does anything; when the toggle group switches the
            // old node off, nothing happens.
            typeNodes[cloneId].NodeToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                if(isOn == true)
                {
                    SetShape(shape.ID);   
                }
            });
            jerseyData = null;
            cloneId++;
        }

        //Pattern;
        cloneId = 0;
        int patternCount = patternNodes.Count;

        // Same rebuild as for shapes, applied to patterns and their toggle group.
        foreach (CustomJerseyPart pattern in UserManager.Instance.JerseyParts.Pattern)
        {
            ClubJerseyData jerseyData = new ClubJerseyData(previewJerseyData);
            jerseyData.Pattern = pattern.ID;
            if (cloneId >= patternCount)
            {
                CustomJerseyNode node = AddNewItem(PatternGroup);
                node.NodeToggle.group = PatternContentToggleGroup;
                patternNodes.Add(node);
            }

            patternNodes[cloneId].NodeToggle.onValueChanged.RemoveAllListeners();
            patternNodes[cloneId].NodeToggle.isOn = pattern.ID == previewJerseyData.Pattern;
            patternNodes[cloneId].SetNodeData(jerseyData, hasUnclaimedCustomJersey ? 0 : pattern.TokenPrice);

            patternNodes[cloneId].NodeToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                if (isOn == true)
                {
                    SetPattern(pattern.ID);
                }
            });
            jerseyData = null;
            cloneId++;
        }
    }

    /// <summary>
    /// Builds primary and secondary colour nodes in pairs, one pair per colour in
    /// JerseyManager.inst.JerseyColorList. Both pools therefore stay the same length, and the
    /// primary count alone tells when to grow.
    /// </summary>
    public void PopulateJerseyColorList()
    {
        int nodeCheck = 0;
        int count = primaryColourNodes.Count;

        foreach(Color color in JerseyManager.inst.JerseyColorList)
        {
            // For example, white gives "#FFFFFF", which is lowercased to "#ffffff" and matches the
            // default primary colour.
            string colorCode = ("#" + ColorUtility.ToHtmlStringRGB(color)).ToLower();

            if (nodeCheck >= count)
            {
                ColorToggleNode newPrimaryNode = AddNewColor(PrimaryColourGroup);
                newPrimaryNode.NodeToggle.group = PrimaryColourContentToggleGroup;
                ColorToggleNode newSecondaryNode = AddNewColor(SecondaryColourGroup);
                newSecondaryNode.NodeToggle.group = SecondaryColourContentToggleGroup;

                primaryColourNodes.Add(newPrimaryNode);
                secondaryColourNodes.Add(newSecondaryNode);
            }

            ColorToggleNode primaryNode = primaryColourNodes[nodeCheck];
            ColorToggleNode secondaryNode = secondaryColourNodes[nodeCheck];
            primaryNode.SetNodeColor(color);
            secondaryNode.SetNodeColor(color);

            primaryNode.NodeToggle.onValueChanged.RemoveAllListeners();
            secondaryNode.NodeToggle.onValueChanged.RemoveAllListeners();

            // The selected primary colour disables its secondary twin, and the selected secondary
            // colour disables its primary twin. All other colour nodes keep whatever state they
            // already had.
            if (colorCode == previewJerseyData.PrimaryColor)
            {
                primaryNode.NodeToggle.isOn = true;
                secondaryNode.DisableColor();
            }
            else if (colorCode == previewJerseyData.SecondaryColor)
            {
                primaryNode.DisableColor();
                secondaryNode.NodeToggle.isOn = true;
            }


            // Picking a primary colour stores it and disables the same colour in the secondary
            // row. Deselecting it, as the toggle group does when another colour is picked,
            // re-enables that twin.
            primaryNode.NodeToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                if (isOn == true)
                {
                    SetPrimaryColor(colorCode);
                    secondaryNode.DisableColor();
                }
                else 
                {
                     secondaryNode.EnableColor();
                }
            });

            secondaryNode.NodeToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                if (isOn == true)
                {
                    SetSecondaryColor(colorCode);
                    primaryNode.DisableColor();
                }
                else 
                {
                    primaryNode.EnableColor();
                }
            });
            nodeCheck++;
        }        
    }

    private void OnDisable()
    {
        // Resets every pooled colour node when the popup closes, before the selection is rebuilt
        // on the next enable.
        for (int i = 0; i < primaryColourNodes.Count; i++)
        {
            primaryColourNodes[i].ResetNodeColor();
        }

        for (int i = 0; i < secondaryColourNodes.Count; i++)
        {
            secondaryColourNodes[i].ResetNodeColor();
        }
    }

    /// <summary>
    /// Instantiates a node from the prefab under parent without keeping its world position, then
    /// zeroes its local position and resets its scale to one.
    /// </summary>
    private CustomJerseyNode AddNewItem(RectTransform parent)
    {      
        CustomJerseyNode newNode = Instantiate(CustomNode);
        newNode.transform.SetParent(parent, false);
        newNode.transform.localPosition = Vector3.zero;
        newNode.transform.localScale = Vector3.one;
        return newNode;

    }

    private ColorToggleNode AddNewColor(RectTransform parent)
    {
        ColorToggleNode newNode = Instantiate(ColorNode);
        newNode.transform.SetParent(parent, false);
        newNode.transform.localPosition = Vector3.zero;
        newNode.transform.localScale = Vector3.one;
        return newNode;
    }

    /// <summary>
    /// Stamps an ID on the preview with ConsturctId before handing it to the buy popup. When the
    /// buy popup reports completion, the stored callback runs first and this editor then
    /// deactivates.
    /// </summary>
    public void BuyCustomJersey()
    {
        BuyJerseyPopup popup = (BuyJerseyPopup)UIManager.inst.SpawnPopup("BuyJerseyPopup");
        previewJerseyData.ConsturctId();
        popup.SetJerseyBuyPopupData(previewJerseyData, ()=> 
        {
            if (completedCallback != null)
            {
                completedCallback();
            }
            this.Deactivate();
        });
    }

    public void SetCompletedCallback(System.Action callback)
    {
        completedCallback = callback;
    }
}
