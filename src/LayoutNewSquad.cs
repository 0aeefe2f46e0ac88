/*
 * Lays out the squad line-up page from squadRect's size. It sets the page height and a tactic
 * table height, then the size, cell sizes, column counts and subs/reserves heights of a line-up
 * table in the top-right corner, and finally scales the jersey slots to match the chosen cell
 * height. UpdateLayout treats the width as at least 1980 and picks one of three setups by aspect
 * ratio: a tall layout below 1.354, three columns below 2.25, and four columns otherwise. With no
 * Start or OnEnable, it runs each frame only while isUpdate is set, or when called from outside.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class LayoutNewSquad : MonoBehaviour {

    [SerializeField]
    RectTransform squadRect;
    [SerializeField]
    RectTransform container;


    [SerializeField]
    bool isUpdate = false;

    [Header("LineUP")]
    [SerializeField]
    RectTransform lineUpPage;
    [SerializeField]
    RectTransform lineUpPage_container;

    [Space(10.0f)]
    [SerializeField]
    RectTransform lineUpPageLineup;
    [SerializeField]
    RectTransform lineUpPageTable;

    [Space(10.0f)]
    [SerializeField]
    RectTransform lineUpPageLineUp_field;
    [SerializeField]
    RectTransform lineUpPageLineUp_table;
    /// <summary>
    /// UpdateLayout overwrites these two on each pass before passing them to
    /// SetLineUpPageLineUp_table.
    /// </summary>
    [SerializeField]
    float lineUpPageLineUp_table_height;
    [SerializeField]
    float lineUpPageLineUp_table_width;
    /// <summary>
    /// The three-column setup overwrites this with 357.3 before using it.
    /// </summary>
    [SerializeField]
    float grid_midSizeX;


    /// <summary>
    /// Offset of the table's top-right corner from the parent's top-right corner; its absolute Y is
    /// also subtracted from the table's available height.
    /// </summary>
    [SerializeField]
    float lineUpPageLineUp_table_offsetY = -130f;
    [SerializeField]
    float lineUpPageLineUp_table_offsetX = -40f;
    /// <summary>
    /// In the two wider layouts the table height is clamped between the min and max height and the
    /// width is max_width; the tall layout uses min_width and applies no height clamp.
    /// </summary>
    [SerializeField]
    float lineUpPageLineUp_table_max_height = 800f;

    [SerializeField]
    float lineUpPageLineUp_table_max_width = 1112f;
    [SerializeField]
    float lineUpPageLineUp_table_min_height = 650f;
    [SerializeField]
    float lineUpPageLineUp_table_min_width = 1000f;
    [SerializeField]
    float lineUpPageLineUp_table_tab_height = 85.74f;

    [Space(10.0f)]
    [Header("Batting")]
    [SerializeField]
    RectTransform lineUpPageLineUp_table_batting;
    [SerializeField]
    GridLayoutGroup lineUpPageLineUp_table_batting_grid;
    /// <summary>
    /// The four-column layout uses the min cell size and the tall layout the max. grid_minSizeY and
    /// grid_maxSizeY also bound the jersey scale in SetJerseySize.
    /// </summary>
    [SerializeField]
    float grid_minSizeX = 263f;
    [SerializeField]
    float grid_minSizeY = 160f;
    [SerializeField]
    float grid_maxSizeX = 308f;
    [SerializeField]
    float grid_maxSizeY = 254f;
    [SerializeField]
    float grid_midSizeY = 160f;
    [SerializeField]
    float lineUpPageLineUp_table_batting_title = 42.19f;


    [Space(10.0f)]
    [Header("Bowler")]
    [SerializeField]
    RectTransform lineUpPageLineUp_table_bowler;
    [SerializeField]
    GridLayoutGroup lineUpPageLineUp_table_bowler_grid;
    [Space(10.0f)]
    [Header("Subs")]
    [SerializeField]
    RectTransform lineUpPageLineUp_table_subs;
    [SerializeField]
    RectTransform lineUpPageLineUp_table_res;
    [SerializeField]
    GridLayoutGroup lineUpPageLineUp_table_subs_grid;
    [SerializeField]
    GridLayoutGroup lineUpPageLineUp_table_res_grid;
    [SerializeField]
    float subs_block_size = 233.66f;
    [SerializeField]
    float lineUpPageLineUp_table_subs_title = 42.19f;
    [SerializeField]
    float lineUpPageLineUp_table_res_title = 42.19f;

    [Space(30.0f)]
    [Header("Tactic")]
    [SerializeField]
    RectTransform tacticTablePage;

    [SerializeField]
    float tacticTablePage_max_height = 1000f;
    [Header("Field")]
    [SerializeField]
    RectTransform field;
    [SerializeField]
    Pos[] posOnField;
    [SerializeField]
    float field_offsetY;



    /// <summary>
    /// UpdateLayout writes these, and they are serialized so they show in the inspector.
    /// </summary>
    [Header("For Checking")]
    [SerializeField]
    float width;
    [SerializeField]
    float height;
    [SerializeField]
    float ratio;
    [SerializeField]
    bool isIPadSize;
    [SerializeField]
    bool isDefSize;
    [SerializeField]
    bool isS9Size;

	// Update is called once per frame
	void Update () {
        if(isUpdate)
        {
            UpdateLayout();
        }
	}

    public void UpdateLayout()
    {
        // A zero height or width, as before the first layout pass, leaves everything unchanged.
        if (squadRect.rect.height == 0f)
        {
            return;
        }
        if (squadRect.rect.width == 0f)
        {
            return;
        }
        // A width below 1980 is treated as 1980, so a 1920x1080 rect gives a ratio of 1980/1080 ≈
        // 1.833.
        if (squadRect.rect.width < 1980)
        {
            width = 1980;
        }
        else
        {
            width = squadRect.rect.width;
        }
        height = squadRect.rect.height;
        ratio = width / height;

        SetLineUpPage(height);

        SetLineUpPageLineup();


        // The tactic table height is height - 20, capped at tacticTablePage_max_height: 1080 gives
        // 1000, and 900 gives 880.
        if (height - 20 < tacticTablePage_max_height)
        {
            SetTacticTablePage(height - 20);
        }
        else
        {
            SetTacticTablePage(tacticTablePage_max_height);
        }

        // A ratio under 1.354, for example 1980x1536 ≈ 1.289, selects the tall layout in the else
        // branch.
        isIPadSize = ratio < 1.354f;
        if (!isIPadSize)
        {
            // With the default -130 offset, height 1080 gives 890, which is clamped to 800; height
            // 800 gives 610, which is raised to 650.
            float mHeight = height - Mathf.Abs(lineUpPageLineUp_table_offsetY) - 60f;
            if (mHeight > lineUpPageLineUp_table_max_height)
            {
                mHeight = lineUpPageLineUp_table_max_height;
            }
            if (mHeight < lineUpPageLineUp_table_min_height)
            {
                mHeight = lineUpPageLineUp_table_min_height;

            }
            lineUpPageLineUp_table_height = mHeight;
            lineUpPageLineUp_table_width = lineUpPageLineUp_table_max_width;

            isDefSize = ratio <= 1.9f;
            // Ratios from 1.354 up to just below 2.25 get three columns with a cell height derived
            // from the table height. Ratios of 2.25 and up, such as 2640x1080 ≈ 2.44, get four
            // columns of fixed-size cells.
            isS9Size = ratio < 2.25f;
            if (isS9Size)
            {
                grid_midSizeX = 357.3f;

                // The table height is divided into four and a half rows: 800 / 4.5 ≈ 177.8.
                float grid_Y = lineUpPageLineUp_table_height / 4.5f;

                lineUpPageLineUp_table_batting_grid.cellSize = new Vector2(grid_midSizeX, grid_Y);
                lineUpPageLineUp_table_bowler_grid.cellSize = new Vector2(grid_midSizeX, grid_Y);
                lineUpPageLineUp_table_subs_grid.cellSize = new Vector2(grid_midSizeX, grid_Y);
                // Reserve cells are three quarters as wide and laid out in four columns, so a
                // reserve row spans the same width as three normal cells.
                lineUpPageLineUp_table_res_grid.cellSize = new Vector2(grid_midSizeX * 3 / 4, grid_Y);

                lineUpPageLineUp_table_batting_grid.constraintCount = 3;
                lineUpPageLineUp_table_bowler_grid.constraintCount = 3;
                lineUpPageLineUp_table_subs_grid.constraintCount = 3;
                lineUpPageLineUp_table_res_grid.constraintCount = 4;

                // The subs panel holds two cell rows, the reserve grid's vertical spacing, 10
                // units and the subs title. With 177.8-unit cells and zero spacing that is 355.6 +
                // 10 + 42.19 ≈ 407.8.
                float subTableHight = lineUpPageLineUp_table_batting_grid.cellSize.y * 2f + lineUpPageLineUp_table_res_grid.spacing.y + 10f + lineUpPageLineUp_table_subs_title;

                SetLineUpPageLineUp_table_subs(subTableHight);

                // Reserves get what remains after the subs panel, the reserve title and 40 units:
                // 800 - 407.8 - 42.19 - 40 ≈ 310.
                SetLineUpPageLineUp_table_res(mHeight - subTableHight - lineUpPageLineUp_table_res_title - 40f);
            }
            else
            {
                lineUpPageLineUp_table_batting_grid.cellSize = new Vector2(grid_minSizeX, grid_minSizeY);
                lineUpPageLineUp_table_bowler_grid.cellSize = new Vector2(grid_minSizeX, grid_minSizeY);
                lineUpPageLineUp_table_subs_grid.cellSize = new Vector2(grid_minSizeX, grid_minSizeY);
                // Reserve cells here are four fifths as wide and laid out in five columns, so a
                // reserve row spans the same width as four normal cells.
                lineUpPageLineUp_table_res_grid.cellSize = new Vector2(grid_minSizeX * 4 / 5, grid_minSizeY);
                lineUpPageLineUp_table_batting_grid.constraintCount = 4;
                lineUpPageLineUp_table_bowler_grid.constraintCount = 4;
                lineUpPageLineUp_table_subs_grid.constraintCount = 4;
                lineUpPageLineUp_table_res_grid.constraintCount = 5;

                // The subs panel holds only one cell row here: 160 + spacing + 10 + 42.19, about
                // 212.2 with zero spacing.
                float subTableHight = lineUpPageLineUp_table_batting_grid.cellSize.y + lineUpPageLineUp_table_res_grid.spacing.y + 10f + lineUpPageLineUp_table_subs_title;

                SetLineUpPageLineUp_table_subs(subTableHight);

                SetLineUpPageLineUp_table_res(mHeight - subTableHight - lineUpPageLineUp_table_res_title - 40f);
            }
            // Runs after the cell sizes are set, because SetJerseySize reads the batting grid's
            // new cell height.
            SetJerseySize(lineUpPageLineUp_table_batting_grid.gameObject, lineUpPageLineUp_table_bowler_grid.gameObject, lineUpPageLineUp_table_subs_grid.gameObject, lineUpPageLineUp_table_res_grid.gameObject);
        }
        else
        {
            // The tall layout subtracts 120 rather than 60 and applies no min/max clamp: height
            // 1536 with the default offset gives 1286.
            float mHeight = height - Mathf.Abs(lineUpPageLineUp_table_offsetY) - 120f;

            lineUpPageLineUp_table_height = mHeight;
            lineUpPageLineUp_table_width = lineUpPageLineUp_table_min_width;

            lineUpPageLineUp_table_batting_grid.cellSize = new Vector2(grid_maxSizeX, grid_maxSizeY);
            lineUpPageLineUp_table_bowler_grid.cellSize = new Vector2(grid_maxSizeX, grid_maxSizeY);
            lineUpPageLineUp_table_subs_grid.cellSize = new Vector2(grid_maxSizeX, grid_maxSizeY);
            lineUpPageLineUp_table_res_grid.cellSize = new Vector2(grid_maxSizeX * 3 / 4, grid_maxSizeY);
            lineUpPageLineUp_table_batting_grid.constraintCount = 3;
            lineUpPageLineUp_table_bowler_grid.constraintCount = 3;
            lineUpPageLineUp_table_subs_grid.constraintCount = 3;
            lineUpPageLineUp_table_res_grid.constraintCount = 4;

            // Uses grid_maxSizeY directly: 254 * 2 + spacing + 10 + 42.19 ≈ 560.2 with zero
            // spacing.
            float subTableHight = grid_maxSizeY * 2f + lineUpPageLineUp_table_res_grid.spacing.y + 10f + lineUpPageLineUp_table_subs_title;

            SetLineUpPageLineUp_table_subs(subTableHight);

            SetLineUpPageLineUp_table_res(mHeight - subTableHight - lineUpPageLineUp_table_res_title - 40f);
            SetJerseySize(lineUpPageLineUp_table_batting_grid.gameObject, lineUpPageLineUp_table_bowler_grid.gameObject, lineUpPageLineUp_table_subs_grid.gameObject, lineUpPageLineUp_table_res_grid.gameObject);
        }



        // Alignment is the same in all three layouts, so it is set once after the branch.
        lineUpPageLineUp_table_batting_grid.childAlignment = TextAnchor.UpperCenter;
        lineUpPageLineUp_table_bowler_grid.childAlignment = TextAnchor.UpperCenter;
        lineUpPageLineUp_table_subs_grid.childAlignment = TextAnchor.UpperCenter;
        lineUpPageLineUp_table_res_grid.childAlignment = TextAnchor.UpperLeft;

        // Applied last, with the width and height chosen by the branch above.
        SetLineUpPageLineUp_table(lineUpPageLineUp_table_width, lineUpPageLineUp_table_height);





    }

    /// <summary>
    /// Scales every JerserPlayerSlotUI found under the four tables by one factor taken from the
    /// batting grid's cell height. grid_minSizeY maps to 1 and grid_maxSizeY to 1.5, linearly
    /// between, and Mathf.Lerp clamps anything outside that range. With the defaults, a 177.8-unit
    /// cell gives (177.8 - 160) / 94 ≈ 0.19, so the scale is about 1.09.
    /// </summary>
    public void SetJerseySize(GameObject batterTable, GameObject bowlerTable, GameObject subsTable, GameObject resTable)
    {
        JerserPlayerSlotUI[] batterTableSlots = batterTable.GetComponentsInChildren<JerserPlayerSlotUI>();
        JerserPlayerSlotUI[] bowlerTableSlots = bowlerTable.GetComponentsInChildren<JerserPlayerSlotUI>();
        JerserPlayerSlotUI[] subsTableSlots = subsTable.GetComponentsInChildren<JerserPlayerSlotUI>();
        JerserPlayerSlotUI[] resSlots = resTable.GetComponentsInChildren<JerserPlayerSlotUI>();

        int maxCount = 0;
        int[] listCnt = new int[] { batterTableSlots.Length, bowlerTableSlots.Length, subsTableSlots.Length, resSlots.Length };
        maxCount = Mathf.Max(listCnt);

        bool isDef = lineUpPageLineUp_table_batting_grid.constraintCount <= 3;
        float inputGridSizdY = lineUpPageLineUp_table_batting_grid.cellSize.y - grid_minSizeY;
        float maxGridSizdY = grid_maxSizeY - grid_minSizeY;
        float resultScale = Mathf.Lerp(1f, 1.5f, inputGridSizdY / maxGridSizdY);
        // Looping up to the longest array, with a bounds check per table, reaches each slot of
        // every table exactly once; if no table has slots, maxCount is 0 and nothing is scaled.
        for (int i = 0; i < maxCount; i++)
        {
            if (i < batterTableSlots.Length)
            {
                batterTableSlots[i].SetScaleJersey(resultScale);
            }

            if (i < bowlerTableSlots.Length)
            {
                bowlerTableSlots[i].SetScaleJersey(resultScale);
            }

            if (i < subsTableSlots.Length)
            {
                subsTableSlots[i].SetScaleJersey(resultScale);
            }

            if (i < resSlots.Length)
            {
                resSlots[i].SetScaleJersey(resultScale);
            }
        }
    }

    void SetContent()
    {
        container.sizeDelta = new Vector2(3960f, lineUpPage.sizeDelta.y);
    }


    /// <summary>
    /// Anchored at top-center, so only the height is set and the width keeps its sizeDelta.
    /// </summary>
    void SetLineUpPage(float height)
    {
        lineUpPage.pivot = new Vector2(0.5f, 1);
        lineUpPage.anchorMin = new Vector2(0.5f, 1);
        lineUpPage.anchorMax = new Vector2(0.5f, 1);
        lineUpPage.sizeDelta = new Vector2(lineUpPage.sizeDelta.x, height);
    }

    void SetLineUpPageLineup()
    {
        // Anchors spanning the whole parent with a zero sizeDelta give this rect the same size as
        // its parent.
        lineUpPageLineup.pivot = new Vector2(0, 1);
        lineUpPageLineup.anchorMin = new Vector2(0, 0);
        lineUpPageLineup.anchorMax = new Vector2(1, 1);
        lineUpPageLineup.sizeDelta = new Vector2(0, 0);
    }



    void SetLineUpPageLineUp_table(float width, float height)
    {

        // With the pivot and anchors at the top-right corner, sizeDelta becomes the absolute width
        // and height and anchoredPosition becomes the offset from that corner. The defaults place
        // the table 40 units left of and 130 units below the parent's top-right corner.
        lineUpPageLineUp_table.pivot = new Vector2(1, 1);
        lineUpPageLineUp_table.anchorMin = new Vector2(1, 1);
        lineUpPageLineUp_table.anchorMax = new Vector2(1, 1);
        lineUpPageLineUp_table.sizeDelta = new Vector2(width, height);
        lineUpPageLineUp_table.anchoredPosition = new Vector2(lineUpPageLineUp_table_offsetX, lineUpPageLineUp_table_offsetY );
    }

    void SetLineUpPageLineUp_table_subs(float height)
    {
        lineUpPageLineUp_table_subs.sizeDelta = new Vector2(lineUpPageLineUp_table_subs.sizeDelta.x, height);
    }

    void SetLineUpPageLineUp_table_res(float height)
    {
        lineUpPageLineUp_table_res.sizeDelta = new Vector2(lineUpPageLineUp_table_res.sizeDelta.x, height);
    }





    void SetTacticTablePage(float height)
    {

        tacticTablePage.sizeDelta = new Vector2(tacticTablePage.sizeDelta.x, height);
    }
    /// <summary>
    /// Pairs a field position name with a RectTransform; posOnField holds these as a serialized
    /// array.
    /// </summary>
    [System.Serializable]
    public class Pos
    {
        public FieldPosRefUI.POSNAME name;
        public RectTransform rect;

    }
}
