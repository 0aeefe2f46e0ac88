/*
 * Runs one clickable 2D building spot on the home ground. It keeps the spot's facility type, level
 * and construction state, and sends clicks from its sprite and from its tab button through one
 * OnClick event. When an upgrade plays, it crossfades from the current level's sprite to the next
 * level's. GroundBuilding subscribes to OnClick and feeds levels and timers in through UpdateLV,
 * SetTime, StartBuilding and StopBuilding. Sprite swaps and the crossfade need an earlier UpdateLV
 * call with showSprite true, and the crossfade relies on iTween calling AnimPlayBlending and
 * AnimEndUpgrade by name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace App02
{
    public class BuildingArea2D : BuildingArea, IPointerClickHandler
    {
        /// <summary>
        /// Raised both by a pointer hit on this area and by a press of its tab button, so listeners
        /// cannot tell the two apart.
        /// </summary>
        public event System.Action OnClick;

        [SerializeField] private Transform ground;

        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private FacilityType facilityType;

        [SerializeField] private System.DateTime timeEnd;
        [SerializeField] public bool IsBuilding { get; private set; }

        [SerializeField] public Vector3 offsetTab { get; private set; }
        [SerializeField] public Vector3 offset { get; private set; }
        [SerializeField] private float height, width;
        [SerializeField] private bool isShowSprite;

        [SerializeField] private SpriteRenderer sprite_currentbuilding;
        [SerializeField] private SpriteRenderer sprite_nextbuilding;
        [HeaderAttribute("For check")][SerializeField] Vector3 _offset;

        public event System.Action Onclick;
        /// <summary>
        /// The two overlay renderers are built here only when none was assigned in the inspector.
        /// Each becomes a child of the main sprite at its origin and scale, and starts inactive and
        /// fully transparent until PlayAnimUpgrade uses it. Init runs last because keepPositionData
        /// reads the tab and ground positions.
        /// </summary>
        private void Start()
        {
            buildingTab.ButtonTab.onClick.AddListener(this.ClickToObject);

            if (sprite_currentbuilding == null)
            {
                GameObject currentbuilding = new GameObject("currentbuilding");
                currentbuilding.AddComponent<SpriteRenderer>();

                currentbuilding.transform.parent = spriteRenderer.gameObject.transform;
                currentbuilding.transform.localPosition = Vector3.zero;
                currentbuilding.transform.localScale = Vector3.one;
                currentbuilding.layer = spriteRenderer.gameObject.layer;
                sprite_currentbuilding = currentbuilding.GetComponent<SpriteRenderer>();
                sprite_currentbuilding.sprite = spriteRenderer.sprite;
                sprite_currentbuilding.sortingOrder = spriteRenderer.sortingOrder;
                sprite_currentbuilding.gameObject.SetActive(false);
                sprite_currentbuilding.color = new Color(1, 1, 1, 0);
            }

            if (sprite_nextbuilding == null)
            {
                GameObject nextbuilding = new GameObject("Nextbuilding");
                nextbuilding.AddComponent<SpriteRenderer>();

                nextbuilding.transform.parent = spriteRenderer.gameObject.transform;
                nextbuilding.transform.localPosition = Vector3.zero;
                nextbuilding.transform.localScale = Vector3.one;
                nextbuilding.layer = spriteRenderer.gameObject.layer;
                sprite_nextbuilding = nextbuilding.GetComponent<SpriteRenderer>();
                sprite_nextbuilding.sprite = spriteRenderer.sprite;
                // One sorting step above the current overlay, so the incoming level sprite draws
                // over the outgoing one while they blend.
                sprite_nextbuilding.sortingOrder = spriteRenderer.sortingOrder + 1;
                sprite_nextbuilding.gameObject.SetActive(false);
                sprite_nextbuilding.color = new Color(1, 1, 1, 0);
            }
            Init();
        }

        public void Init()
        {
            keepPositionData();
        }

        public void SetTime(System.DateTime timeEnd)
        {
            this.timeEnd = timeEnd;
            TopMenu.Instance.Menu.OnBuildingAreaSetTime(this.facilityType, timeEnd);
        }

        public void StartBuilding()
        {
            this.IsBuilding = true;
            this.buildingTab.ShowConstructionTab(this.IsBuilding);
        }

        public void StopBuilding()
        {
            this.IsBuilding = false;
            this.buildingTab.ShowConstructionTab(this.IsBuilding);
        }

        public void SetFacilityData(FacilityType facilityType)
        {
            this.facilityType = facilityType;
        }

        /// <summary>
        /// Unlike the three-argument overload, this leaves isShowSprite unchanged and swaps the
        /// sprite only if an earlier call turned sprites on.
        /// </summary>
        public override void UpdateLV(int lv, int nextLv)
        {
            base.UpdateLV(lv, nextLv);
            if (isShowSprite)
            {
                this.spriteRenderer.sprite = GroundBuildingManager.Instance.GetGroundBuildingSprite(this.facilityType, this.LV);
            }
        }

        /// <summary>
        /// nextLv is checked for equality with the level, and GroundBuilding passes the facility's
        /// maximum level here. For example, lv 5 with nextLv 5 shows the max label instead of a
        /// number. showSprite is stored so that later UpdateLV and PlayAnimUpgrade calls know
        /// whether this area shows a level sprite.
        /// </summary>
        public void UpdateLV(bool showSprite, int lv, int nextLv)
        {
            this.LV = lv;
            if (this.LV == nextLv)
            {
                this.buildingTab.SetMaxLV();
            }
            else
            {
                this.buildingTab.SetLV(this.LV);
            }

            this.isShowSprite = showSprite;

            if (showSprite)
            {
                this.spriteRenderer.sprite = GroundBuildingManager.Instance.GetGroundBuildingSprite(this.facilityType, this.LV);
            }
        }

        public FacilityType GetFacilityType()
        {
            return this.facilityType;
        }

        public void SetUpdateTime(System.DateTime completionDate)
        {
            this.buildingTab.SetTimer(completionDate);
        }

        public void SetGround(Transform ground)
        {
            this.ground = ground;
            this.keepPositionData();
        }

        /// <summary>
        /// Stores the tab's and the ground's positions relative to this area, so the tab can later
        /// be put back at the same distance; ground must be assigned before this runs. height and
        /// width are the main orthographic camera's view size in world units: orthographicSize 5
        /// with aspect 1.6 gives 10 by 16.
        /// </summary>
        private void keepPositionData()
        {
            this.offsetTab = this.buildingTab.transform.position - this.transform.position;
            this.offset = this.ground.position - this.transform.position;
            height = 2f * Camera.main.orthographicSize;
            width = height * Camera.main.aspect;
            this._offset = this.offset;
        }

        #region  building click
        /// <summary>
        /// A zero-length 2D ray at the mouse's world point returns the collider under the cursor.
        /// The click counts only when that collider's object has the same name as this object.
        /// </summary>
        public void OnPointerClick(PointerEventData data)
        {
            Vector2 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(point, Vector2.zero);
            if (hit.collider != null && hit.collider.name == gameObject.name)
            {
                this.ClickToObject();
            }
        }

        private void ClickToObject()
        {
            if (OnClick != null)
                this.OnClick();
        }
        #endregion

        public void SetActiveDetailTab(bool isActive)
        {
            this.buildingTab.gameObject.SetActive(isActive);
        }

        public void UpdateTabPosition()
        {
            this.buildingTab.transform.position = new Vector3(this.transform.position.x + this.offsetTab.x, this.transform.position.y + this.offsetTab.y, this.buildingTab.transform.position.z);
        }

        /// <summary>
        /// Scales the stored offset so the tab stays beside a zoomed building: offsetTab (1, 2) at
        /// scale 3 puts the tab 3 right and 6 up. The tab keeps its own z.
        /// </summary>
        public void UpdateTabPosition(float scale)
        {
            this.buildingTab.transform.position = new Vector3(this.transform.position.x + this.offsetTab.x * scale, this.transform.position.y + this.offsetTab.y * scale, this.buildingTab.transform.position.z);
        }


        bool isPlaying = false;

        /// <summary>
        /// isPlaying stops a second crossfade from starting over a running one. The method hides
        /// the main renderer and shows two overlays, the current level opaque and the next level
        /// transparent, then lets iTween drive a value from 0 to 1 over 0.6 seconds into
        /// AnimPlayBlending. It returns early when this level has no facility config, because the
        /// next level is read from that config.
        /// </summary>
        public override void PlayAnimUpgrade()
        {

            if (isPlaying
                || !isShowSprite)
                return;

            if (Singleton<DataManager>.Instance.GroundConfig.GetFacilityConfig(facilityType, LV) == null)
                return;

            var nextLV = Singleton<DataManager>.Instance.GroundConfig.GetFacilityConfig(facilityType, LV).NextLevel;

            spriteRenderer.color = new Color(1, 1, 1, 0);

            sprite_currentbuilding.sprite = GroundBuildingManager.Instance.GetGroundBuildingSprite(facilityType, LV);
            sprite_nextbuilding.sprite = GroundBuildingManager.Instance.GetGroundBuildingSprite(facilityType, nextLV);
            sprite_currentbuilding.color = new Color(1, 1, 1, 1);
            sprite_nextbuilding.color = new Color(1, 1, 1, 0);

            sprite_currentbuilding.gameObject.SetActive(true);
            sprite_nextbuilding.gameObject.SetActive(true);

            isPlaying = true;
            print("dfdkshfkdsfkldjsklf PlayAnimation");
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", .6f, "easetype", "linear"
                    , "onupdate", "AnimPlayBlending"
                    , "oncomplete", "AnimEndUpgrade"
                    , "oncompletetarget" , gameObject));
        }

        /// <summary>
        /// Treats the 0-to-1 tween value as a timeline. The next sprite fades in as alpha*1.25, so
        /// 0.4 gives 0.5 and 0.8 gives 1, and then keeps the value from the last update at or below
        /// 0.8. The current sprite stays opaque until 0.6, then fades as (1-alpha)*2.5: 0.6 gives
        /// 1, 0.8 gives 0.5 and 1 gives 0.
        /// </summary>
        void AnimPlayBlending(float alpha)
        {
            print("alpha PlayAnimation " + alpha);
            if (alpha >= 0.6f)
            {
                float oldSpriteAlpha = (1 - alpha) * 2.5f;
                if (oldSpriteAlpha < 0)
                    oldSpriteAlpha = 0;
                sprite_currentbuilding.color = new Color(1, 1, 1, oldSpriteAlpha);
            }


            if (alpha <= 0.8f)
            {
                sprite_nextbuilding.color = new Color(1, 1, 1, alpha *  1.25f);
            }
        }

        /// <summary>
        /// iTween calls this when the tween completes. It hides both overlays, shows the main
        /// renderer again with whatever sprite it holds, and clears isPlaying so a later upgrade
        /// can play.
        /// </summary>
        void AnimEndUpgrade()
        {
            print("End PlayAnimation");

            sprite_currentbuilding.gameObject.SetActive(false);
            sprite_nextbuilding.gameObject.SetActive(false);

            spriteRenderer.color = new Color(1, 1, 1, 1);

            isPlaying = false;
        }
    }
}
