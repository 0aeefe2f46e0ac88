/*
 * Lets the player build a custom club emblem from shape, pattern, symbol, symbol colour and two
 * colours, with a live preview and token price before buying. OnEnable resets previewEmblemData to
 * fixed defaults, opens the shape tab and builds the colour lists. After that, each Set method
 * writes one field and calls refreshData. refreshData reprices the emblem, rebuilds every part
 * list, redraws the preview and picks the Buy or Free button. Part and colour nodes are pooled in
 * lists that only grow, so later refreshes reuse them. Buying hands the preview to BuyEmblemPopup;
 * when that popup completes, completedCallback runs and this popup closes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System;

public class EmblemEditorPopup : BasePopup
{
    #region Inspector
    [SerializeField]
    private Toggle shapeToggle;
    [SerializeField]
    private Toggle patternToggle;
    [SerializeField]
    private Toggle colourToggle;
    [SerializeField]
    private Toggle symbolToggle;
    [SerializeField]
    private Toggle symbolColourToggle;
    [SerializeField]
    private Color enableGreenColor;
    [SerializeField]
    private Color disableGrayColor;
    [SerializeField]
    private Color disableToggleBackgroundColor;
    [SerializeField]
    private Color disableToggleTextColor;
    /// <summary>
    /// Prefab cloned by AddNewItem for every shape, pattern, symbol and symbol-colour entry;
    /// ColorNode is the prefab AddNewColor clones for colours.
    /// </summary>
    [SerializeField]
    private CustomEmblemNode CustomNode;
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
    private RectTransform SymbolGroup;
    [SerializeField]
    private RectTransform SymbolColorGroup;
    [SerializeField]
    private ToggleGroup TypeContentToggleGroup;
    [SerializeField]
    private ToggleGroup PatternContentToggleGroup;
    [SerializeField]
    private ToggleGroup PrimaryColourContentToggleGroup;
    [SerializeField]
    private ToggleGroup SecondaryColourContentToggleGroup;
    [SerializeField]
    private ToggleGroup SymbolContentToggleGroup;
    [SerializeField]
    private ToggleGroup SymbolColorContentToggleGroup;
    [SerializeField]
    private SetEmblemTemplate CurrentEmblem;
    [SerializeField]
    private Button BuyButton;
    [SerializeField]
    private Button FreeButton;
    /// <summary>
    /// Material put on the symbol-colour tab icon while that tab is not interactable; setting null
    /// restores the icon's own look.
    /// </summary>
    [SerializeField]
    private Material grayscale;
    
    [SerializeField]
    private Image SymbolColorToggleBackground;
    [SerializeField]
    private Image SymbolColorToggleIcon;
    [SerializeField]
    private TextMeshProUGUI BuyPriceText;
    #endregion

    /// <summary>
    /// The emblem being edited. Each setter changes one field, and part thumbnails are built from
    /// copies of it.
    /// </summary>
    private ClubEmblemData previewEmblemData;
    private Action completedCallback;

    /// <summary>
    /// Symbol ID treated as no symbol: picking it disables the symbol-colour tab. It equals the
    /// Symbol default written in setDefaultData unless the Inspector value is changed.
    /// </summary>
    [SerializeField]
    private string NoSymbolId = "000";

    /// <summary>
    /// Pooled nodes, index-aligned with the matching part list in UserManager.EmblemParts. Entries
    /// are only ever added, so a list can hold more nodes than there are parts.
    /// </summary>
    private List<CustomEmblemNode> typeNodes = new List<CustomEmblemNode>();
    private List<CustomEmblemNode> patternNodes = new List<CustomEmblemNode>();
    private List<CustomEmblemNode> symbolNodes = new List<CustomEmblemNode>();
    private List<CustomEmblemNode> symbolColourNodes = new List<CustomEmblemNode>();
    private List<ColorToggleNode> primaryColourNodes = new List<ColorToggleNode>();
    private List<ColorToggleNode> secondaryColourNodes = new List<ColorToggleNode>();

    private void Start()
    {
        // Both buttons start the same purchase flow; refreshData keeps exactly one of them
        // visible.
        BuyButton.onClick.AddListener(() => { BuyCustomEmblem(); });
        FreeButton.onClick.AddListener(() => { BuyCustomEmblem(); });
    }

    private void OnEnable()
    {
        // Defaults come first, so the tabs and colour lists compare against fresh preview values
        // rather than those left from the last opening. setDefaultData refreshes once, and
        // SetContentToggle refreshes again after the tabs are set.
        setDefaultData();

        shapeToggle.isOn = true;
        patternToggle.isOn = false;
        colourToggle.isOn = false;
        symbolToggle.isOn = false;
        symbolColourToggle.isOn = false;
        // Starts not interactable because the default symbol is "000". SetSymbol makes it
        // interactable once any other symbol is picked.
        symbolColourToggle.interactable = false;

        SetContentToggle();
        PopulateEmblemColorList();
    }

    private void setDefaultData()
    {
        previewEmblemData = new ClubEmblemData();
        previewEmblemData.Shape = "001";
        previewEmblemData.Pattern = "001";
        previewEmblemData.Symbol = "000";
        previewEmblemData.SymbolColour = "001";
        previewEmblemData.PrimaryColor = "#ffffff";
        previewEmblemData.SecondaryColor = "#353535";
        previewEmblemData.Name = "Custom Emblem";

        // Keeps the symbol-colour tab in step with the default symbol "000" before the first
        // refresh.
        DisableSymbolColorToggle();
        refreshData();
    }

    public void SetShape(string shapeId)
    {
        previewEmblemData.Shape = shapeId;
        refreshData();
    }

    public void SetPattern(string patternId)
    {
        previewEmblemData.Pattern = patternId;
        refreshData();
    }

    public void SetSymbol(string symbolId)
    {
        previewEmblemData.Symbol = symbolId;
        // Plain string comparison: with the default NoSymbolId, "000" disables the symbol-colour
        // tab and any other ID enables it. The tab's isOn value is left unchanged.
        if (symbolId == NoSymbolId)
        {
            DisableSymbolColorToggle();
        }
        else
        {
            EnableSymbolColorToggle();
        }
        refreshData();
    }

    public void SetSymbolColor(string symbolColorId)
    {
        previewEmblemData.SymbolColour = symbolColorId;
        refreshData();
    }

    public void SetPrimaryColor(string colorId)
    {
        previewEmblemData.PrimaryColor = colorId;
        refreshData();
    }

    public void SetSecondaryColor(string colorId)
    {
        previewEmblemData.SecondaryColor = colorId;
        refreshData();
    }

    private void refreshData()
    {
        // TokenPrice is read right after CalculateEmblemPrice, so the label and the button choice
        // use whatever price that call leaves on previewEmblemData.
        Singleton<UserManager>.Instance.CalculateEmblemPrice(previewEmblemData);
        BuyPriceText.text = previewEmblemData.TokenPrice.ToString();
        // Every part list is rebuilt on each change. Each thumbnail is a copy of the preview with
        // one part swapped, so it must pick up the other parts just chosen.
        PopulateEmblemItemList();
        CurrentEmblem.SetEmblemPattern(previewEmblemData);
        // Exactly one button shows: a price of 0 or below shows Free, and a price of 50 shows Buy.
        BuyButton.gameObject.SetActive(previewEmblemData.TokenPrice > 0);
        FreeButton.gameObject.SetActive(previewEmblemData.TokenPrice <= 0);
    }

    public void SetContentToggle()
    {
        // Each content group is visible only while its tab toggle is on.
        TypeGroup.gameObject.SetActive(shapeToggle.isOn);
        PatternGroup.gameObject.SetActive(patternToggle.isOn);
        ColourGroup.gameObject.SetActive(colourToggle.isOn);
        SymbolGroup.gameObject.SetActive(symbolToggle.isOn);
        SymbolColorGroup.gameObject.SetActive(symbolColourToggle.isOn);

        shapeToggle.GetComponentInChildren<TextMeshProUGUI>().color = shapeToggle.isOn ? enableGreenColor : disableGrayColor;
        patternToggle.GetComponentInChildren<TextMeshProUGUI>().color = patternToggle.isOn ? enableGreenColor : disableGrayColor;
        colourToggle.GetComponentInChildren<TextMeshProUGUI>().color = colourToggle.isOn ? enableGreenColor : disableGrayColor;
        symbolToggle.GetComponentInChildren<TextMeshProUGUI>().color = symbolToggle.isOn ? enableGreenColor : disableGrayColor;

        // The symbol-colour tab has three looks: on (green text), off (grey text), or not
        // interactable. The not-interactable look uses the disabled colours and the grayscale
        // icon, whatever isOn says.
        if (symbolColourToggle.interactable)
        {
            if (symbolColourToggle.isOn)
            {
                symbolColourToggle.GetComponentInChildren<TextMeshProUGUI>().color = enableGreenColor;
                SymbolColorToggleBackground.color = Color.white;
                SymbolColorToggleIcon.material = null;
            }
            else
            {
                symbolColourToggle.GetComponentInChildren<TextMeshProUGUI>().color = disableGrayColor;
                SymbolColorToggleBackground.color = Color.white;
                SymbolColorToggleIcon.material = null;
            }
        }
        else
        {
            symbolColourToggle.GetComponentInChildren<TextMeshProUGUI>().color = disableToggleTextColor;
            SymbolColorToggleBackground.color = disableToggleBackgroundColor;
            SymbolColorToggleIcon.material = grayscale;
        }

        // Also runs on every tab change, so switching tabs reprices and rebuilds the part lists
        // too.
        refreshData();
    }

    public void EnableSymbolColorToggle()
    {
        symbolColourToggle.interactable = true;
        // interactable was just set to true, so the text turns green only if the tab is also on.
        symbolColourToggle.GetComponentInChildren<TextMeshProUGUI>().color = symbolColourToggle.isOn && symbolColourToggle.interactable ? enableGreenColor : disableGrayColor;
        SymbolColorToggleBackground.color = Color.white;
        SymbolColorToggleIcon.material = null;
    }

    public void DisableSymbolColorToggle()
    {
        symbolColourToggle.interactable = false;
        symbolColourToggle.GetComponentInChildren<TextMeshProUGUI>().color = disableToggleTextColor;
        SymbolColorToggleBackground.color = disableToggleBackgroundColor;
        SymbolColorToggleIcon.material = grayscale;
    }

    public void PopulateEmblemItemList()
    {
        // True while the free crest is still unclaimed; all part prices then display as 0.
        bool hasUnclaimedCustomEmblem = !Singleton<UserManager>.Instance.ClubData.ClaimedCustomEmblem;


        int nodeCount = 0;
        // Indexes below this count reuse existing nodes; from this index on, new nodes are cloned.
        // The same scheme repeats for each part list below.
        int nextNodeCount = typeNodes.Count;

        foreach (CustomEmblemPart shape in Singleton<UserManager>.Instance.EmblemParts.Shape)
        {
            // The thumbnail is a copy of the preview with only the shape replaced. Example:
            // preview shape "001" with pattern "003"; the node for shape "002" shows shape "002"
            // with pattern "003".
            ClubEmblemData shapePreviewData = new ClubEmblemData(previewEmblemData);
            shapePreviewData.Shape = shape.ID;

            if (nodeCount >= nextNodeCount)
            {
                CustomEmblemNode newNode = AddNewItem(TypeGroup);
                newNode.NodeToggle.group = TypeContentToggleGroup;
                typeNodes.Add(newNode);
            }

            // Listeners are cleared before isOn is set, so restoring the selection does not call
            // SetShape and start a second refresh inside this one.
            typeNodes[nodeCount].NodeToggle.onValueChanged.RemoveAllListeners();
            // Only the node whose ID equals the preview's turns on; its toggle group turns the
            // others off.
            typeNodes[nodeCount].NodeToggle.isOn = shape.ID == previewEmblemData.Shape;
            typeNodes[nodeCount].SetNodeData(shapePreviewData, hasUnclaimedCustomEmblem ? 0 : shape.TokenPrice);
            // Acts only when isOn is true, so nodes switched off by the toggle group do nothing.
            // The foreach variable is captured per iteration, so each node sets its own shape ID.
            typeNodes[nodeCount].NodeToggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    SetShape(shape.ID);
                }
            });
            nodeCount++;
        }

        nodeCount = 0;
        nextNodeCount = patternNodes.Count;

        foreach (CustomEmblemPart pattern in Singleton<UserManager>.Instance.EmblemParts.Pattern)
        {
            ClubEmblemData patternPreviewData = new ClubEmblemData(previewEmblemData);
            patternPreviewData.Pattern = pattern.ID;

            if (nodeCount >= nextNodeCount)
            {
                CustomEmblemNode newNode = AddNewItem(PatternGroup);
                newNode.NodeToggle.group = PatternContentToggleGroup;
                patternNodes.Add(newNode);
            }

            patternNodes[nodeCount].NodeToggle.onValueChanged.RemoveAllListeners();
            patternNodes[nodeCount].NodeToggle.isOn = pattern.ID == previewEmblemData.Pattern;
            patternNodes[nodeCount].SetNodeData(patternPreviewData, hasUnclaimedCustomEmblem ? 0 : pattern.TokenPrice);
            patternNodes[nodeCount].NodeToggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    SetPattern(pattern.ID);
                }
            });
            nodeCount++;
        }

        nodeCount = 0;
        nextNodeCount = symbolNodes.Count;

        foreach (CustomEmblemPart symbol in Singleton<UserManager>.Instance.EmblemParts.Symbol)
        {
            ClubEmblemData symbolPreviewData = new ClubEmblemData(previewEmblemData);
            symbolPreviewData.Symbol = symbol.ID;

            if (nodeCount >= nextNodeCount)
            {
                CustomEmblemNode newNode = AddNewItem(SymbolGroup);
                newNode.NodeToggle.group = SymbolContentToggleGroup;
                symbolNodes.Add(newNode);
            }

            // Same reuse and listener order as the shape list; a chosen symbol goes through
            // SetSymbol, which also switches the symbol-colour tab.
            symbolNodes[nodeCount].NodeToggle.onValueChanged.RemoveAllListeners();
            symbolNodes[nodeCount].NodeToggle.isOn = symbol.ID == previewEmblemData.Symbol;
            symbolNodes[nodeCount].SetNodeData(symbolPreviewData, hasUnclaimedCustomEmblem ? 0 : symbol.TokenPrice);
            symbolNodes[nodeCount].NodeToggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    SetSymbol(symbol.ID);
                }
            });
            nodeCount++;
        }

        nodeCount = 0;
        nextNodeCount = symbolColourNodes.Count;

        // Symbol-colour options are rebuilt even while no symbol is chosen; only the tab that
        // shows them is disabled.
        foreach (CustomEmblemPart symbolColor in Singleton<UserManager>.Instance.EmblemParts.SymbolColor)
        {
            ClubEmblemData symbolColorPreviewData = new ClubEmblemData(previewEmblemData);
            symbolColorPreviewData.SymbolColour = symbolColor.ID;

            if (nodeCount >= nextNodeCount)
            {
                CustomEmblemNode newNode = AddNewItem(SymbolColorGroup);
                newNode.NodeToggle.group = SymbolColorContentToggleGroup;
                symbolColourNodes.Add(newNode);
            }
                
            symbolColourNodes[nodeCount].NodeToggle.onValueChanged.RemoveAllListeners();
            symbolColourNodes[nodeCount].NodeToggle.isOn = symbolColor.ID == previewEmblemData.SymbolColour;
            symbolColourNodes[nodeCount].SetNodeData(symbolColorPreviewData, hasUnclaimedCustomEmblem ? 0 : symbolColor.TokenPrice);
            symbolColourNodes[nodeCount].NodeToggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    SetSymbolColor(symbolColor.ID);
                }
            });
            nodeCount++;
        }
    }

    /// <summary>
    /// Runs once per opening from OnEnable, not from refreshData. Primary and secondary nodes are
    /// created in pairs, so both lists share indexes with EmblemColorList.
    /// </summary>
    public void PopulateEmblemColorList()
    {
        int nodeCount = 0;
        int nextNodeCount = primaryColourNodes.Count;

        foreach (Color emblemColor in EmblemManager.inst.EmblemColorList)
        {
            // ToHtmlStringRGB gives upper-case hex, so it is lowered to match the stored strings.
            // White becomes "FFFFFF" and then "#ffffff", the default primary colour.
            var colorCode = "#" + ColorUtility.ToHtmlStringRGB(emblemColor).ToLower();
            if (nodeCount >= nextNodeCount)
            {
                ColorToggleNode newPrimaryNode = AddNewColor(PrimaryColourGroup);
                newPrimaryNode.NodeToggle.group = PrimaryColourContentToggleGroup;

                ColorToggleNode newSecondaryNode = AddNewColor(SecondaryColourGroup);
                newSecondaryNode.NodeToggle.group = SecondaryColourContentToggleGroup;


                primaryColourNodes.Add(newPrimaryNode);
                secondaryColourNodes.Add(newSecondaryNode);
            }

            ColorToggleNode primaryNode = primaryColourNodes[nodeCount];
            ColorToggleNode secondaryNode = secondaryColourNodes[nodeCount];

            primaryNode.SetNodeColor(emblemColor);
            secondaryNode.SetNodeColor(emblemColor);

            primaryNode.NodeToggle.onValueChanged.RemoveAllListeners();
            secondaryNode.NodeToggle.onValueChanged.RemoveAllListeners();

            // The primary colour is selected in the primary list and disabled in the secondary
            // list, and the reverse for the secondary colour. Toggles of all other colours are not
            // set here.
            if (colorCode == previewEmblemData.PrimaryColor)
            {
                primaryNode.NodeToggle.isOn = true;
                secondaryNode.DisableColor();
            }
            else if (colorCode == previewEmblemData.SecondaryColor)
            {
                primaryNode.DisableColor();
                secondaryNode.NodeToggle.isOn = true;
            }

            // Selecting a colour in one list calls DisableColor on the same colour's node in the
            // other list, and deselecting calls EnableColor. The closures capture nodes at the
            // same index, so the pairing holds.
            primaryNode.NodeToggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    SetPrimaryColor(colorCode);
                    secondaryNode.DisableColor();
                }
                else
                {
                    secondaryNode.EnableColor();
                }
            });

            secondaryNode.NodeToggle.onValueChanged.AddListener((bool isOn) =>
            {
                if (isOn)
                {
                    SetSecondaryColor(colorCode);
                    primaryNode.DisableColor();
                }
                else
                {
                    primaryNode.EnableColor();
                }
            });
            nodeCount++;
        }
    }

    private void OnDisable()
    {
        // Every pooled colour node is reset, including ones not selected, so state from this
        // opening is cleared before the next OnEnable applies the selection again.
        for (int i = 0; i < primaryColourNodes.Count; i++)
        {
            primaryColourNodes[i].ResetNodeColor();
        }

        for (int i = 0; i < secondaryColourNodes.Count; i++)
        {
            secondaryColourNodes[i].ResetNodeColor();
        }
    }

    private CustomEmblemNode AddNewItem(RectTransform parent)
    {
        CustomEmblemNode node = Instantiate(CustomNode);
        // Passing false keeps the prefab's local values under the new parent; position and scale
        // are then forced to zero and one.
        node.transform.SetParent(parent, false);
        node.transform.localPosition = Vector3.zero;
        node.transform.localScale = Vector3.one;
        return node;
    }

    private ColorToggleNode AddNewColor(RectTransform parent)
    {
        ColorToggleNode node = Instantiate(ColorNode);
        node.transform.SetParent(parent, false);
        node.transform.localPosition = Vector3.zero;
        node.transform.localScale = Vector3.one;
        return node;
    }

    public void BuyCustomEmblem()
    {
        BuyEmblemPopup buyPopup = (BuyEmblemPopup)UIManager.inst.SpawnPopup("BuyEmblemPopup");
        // ConsturctId runs on the preview before it is handed over, so the buy popup receives the
        // data after that call.
        previewEmblemData.ConsturctId();
        // On completion the caller's callback runs, if one was set, and this editor is
        // deactivated.
        buyPopup.SetEmblemBuyPopupData(previewEmblemData, () =>
        {
            if (completedCallback != null)
            {
                completedCallback();
            }
            Deactivate();
        });
    }

    public void SetCompletedCallback(Action callback)
    {
        // Replaces any earlier callback; null is allowed because BuyCustomEmblem checks for it.
        completedCallback = callback;
    }
}
