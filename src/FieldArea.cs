/*
 * Keeps a name-indexed set of field spots drawn from three serialized lists (inner, outer and
 * special), built once by Init, which runs from Start or from TryPutOnPosition, GetPositionBase or
 * SetForbidPosition, whichever comes first. Init sorts the inner and outer lists, labels each spot
 * from its position data and, when event receiving is on, attaches pointer receivers that forward
 * area and per-spot events to UnityEvents. Callers then place transforms on spots by name, look
 * spots up by name or by player, and toggle the forbidden overlay on groups of spots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class FieldArea : MonoBehaviour
{
    [SerializeField]
    private bool _receiveEvents = false;
    [SerializeField]
    private List<FieldPosition> specialPositionList;
    [SerializeField]
    private List<FieldPosition> innerFieldList;
    [SerializeField]
    private List<FieldPosition> outerFieldList;

    [Serializable]
    public class PositionEvent : UnityEvent<FieldPosition, string>
    {
    }

    /// <summary>
    /// Name-to-spot index filled by Init from all three lists. Dictionary.Add throws on a repeated
    /// name, so position names must be unique across the lists.
    /// </summary>
    private readonly Dictionary<string, FieldPosition> positionMapping = new Dictionary<string, FieldPosition>();

    [SerializeField]
    private readonly UnityEvent onMoveOver = new UnityEvent();

    [SerializeField]
    private readonly UnityEvent onMoveOut = new UnityEvent();

    [SerializeField]
    private readonly PositionEvent onPositionDrop = new PositionEvent();

    [SerializeField]
    private readonly PositionEvent onPositionEnter = new PositionEvent();

    [SerializeField]
    private readonly PositionEvent onPositionExit = new PositionEvent();

    public UnityEvent OnMoveOver { get { return this.onMoveOver; } }
    public UnityEvent OnMoveOut { get { return this.onMoveOut; } }
    public PositionEvent OnPositionDrop { get { return this.onPositionDrop; } }
    public PositionEvent OnPositionEnter { get { return this.onPositionEnter; } }
    public PositionEvent OnPositionExit { get { return this.onPositionExit; } }
    /// <summary>
    /// Set at the end of Init. Start and the name-based lookups check it, so through them Init runs
    /// once.
    /// </summary>
    private bool isInit = false;
    /// <summary>
    /// Added to the area's own object when _receiveEvents is set. It turns pointer enter and exit
    /// over the area into its OnEnter and OnExit events.
    /// </summary>
    private class FieldAreaEventReciever : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public event Action OnEnter;
        public event Action OnExit;

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (OnEnter != null)
                OnEnter();
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (OnExit != null)
                OnExit();
        }
    }

    void Start()
    {
        if (!isInit)
            Init();
    }
   

    public void Scale(float scale)
    {
        Scale(scale, 1.0f);
    }

    /// <summary>
    /// Scales the area evenly in x and y and keeps z at 1. A scale of zero or less becomes 0.1, so
    /// the area never collapses or flips.
    /// </summary>
    public void Scale(float scale, float divide = 1.0f)
    {
        if (scale <= 0.0f)
        {
            scale = 0.1f;
        }
        this.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
        // This is the inverse of the area scale, blended toward 1 by divide. Scale 0.5 gives 2;
        // divide 1 moves it to 2 + (1 - 2) * 1 = 1, while divide 0 leaves it at 2.
        float backgroundScale = 1.0f / scale;
        backgroundScale += (1.0f - backgroundScale) * divide;
    }

    /// <summary>
    /// Init attaches one of these to each indexed spot. It forwards drop, enter and exit on that
    /// spot to C# events, which Init binds to the area's position events.
    /// </summary>
    private class PositionEventReciever : MonoBehaviour, IDropHandler, IPointerExitHandler, IPointerEnterHandler
    {
        public event Action OnDrop;
        public event Action OnMoveOver;
        public event Action OnMoveOut;

        void IDropHandler.OnDrop(PointerEventData eventData)
        {
            if (OnDrop != null)
                OnDrop();
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            if (OnMoveOver != null)
                OnMoveOver();
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (OnMoveOut != null)
                OnMoveOut();
        }
    }

    void Init()
    {
        // The area receiver is bound to the existing UnityEvent instances, so listeners added to
        // OnMoveOver or OnMoveOut later still fire.
        if (this._receiveEvents)
        {
            FieldAreaEventReciever eventReciever = this.gameObject.AddComponent<FieldAreaEventReciever>();
            eventReciever.OnEnter += this.OnMoveOver.Invoke;
            eventReciever.OnExit += this.OnMoveOut.Invoke;
        }
        // A non-empty mapping means the spots are already indexed. In that case the sort,
        // labelling and receiver setup are skipped, and only isInit is set.
        if(positionMapping.Count == 0)
        {
            // Sorts higher spots first, then left to right within a row. For a spot x at y 100 and
            // a spot y at y 50, deltaY is -50, so x comes first. When the heights differ by less
            // than 0.1, the x difference decides. Differences that round to 0, such as 0.3, count
            // as equal.
            Comparison<FieldPosition> sorting = (FieldPosition x, FieldPosition y) =>
            {
                float deltaY = y.transform.localPosition.y - x.transform.localPosition.y;
                if (Math.Abs(deltaY) < 0.1)
                {
                    return Mathf.RoundToInt(x.transform.localPosition.x - y.transform.localPosition.x);
                }
                else
                {
                    return Mathf.RoundToInt(deltaY);
                }
            };
            // Only the inner and outer lists are sorted; special spots keep their serialized
            // order. The sort also sets the order in which the later loops and the SetForbid
            // methods visit the spots.
            this.innerFieldList.Sort(sorting);
            this.outerFieldList.Sort(sorting);

            foreach (var fieldPos in innerFieldList)
            {
                DataManager.PositionData posData = fieldPos.Position;
                this.positionMapping.Add(posData.Name, fieldPos);
                Text text = fieldPos.GetComponentInChildren<Text>();
                if (text != null)
                {
                    // The child label shows the spot's position key. A spot with no Text child is
                    // left unlabelled.
                    text.text = posData.PositionKey;
                }
            }
            foreach (var fieldPos in outerFieldList)
            {
                DataManager.PositionData posData = fieldPos.Position;
                this.positionMapping.Add(posData.Name, fieldPos);
                Text text = fieldPos.GetComponentInChildren<Text>();
                if (text != null)
                {
                    text.text = posData.PositionKey;
                }
            }
            foreach (var fieldPos in specialPositionList)
            {
                DataManager.PositionData posData = fieldPos.Position;
                this.positionMapping.Add(posData.Name, fieldPos);
                Text text = fieldPos.GetComponentInChildren<Text>();
                if (text != null)
                {
                    // Special spots show only the first two characters of their key, so those keys
                    // need at least two characters or Substring throws.
                    text.text = posData.PositionKey.Substring(0, 2);
                }
            }
            // Each spot raises the area's drop, enter and exit events with its position's name.
            if (this._receiveEvents)
            {
                foreach (var pair in this.positionMapping)
                {
                    // The key and value are copied into locals declared inside the loop, so each
                    // lambda captures its own spot and name.
                    FieldPosition spot = pair.Value;
                    string posName = pair.Key;
                    PositionEventReciever spotReciever = spot.gameObject.AddComponent<PositionEventReciever>();
                    spotReciever.OnDrop += () => this.OnPositionDrop.Invoke(spot, posName);
                    spotReciever.OnMoveOver += () => this.OnPositionEnter.Invoke(spot, posName);
                    spotReciever.OnMoveOut += () => this.OnPositionExit.Invoke(spot, posName);
                }
            }
        }

        this.isInit = true;
    }

    public void PutOnPosition(string posName, Transform target)
    {
        bool isSucess = TryPutOnPosition(posName, target);
    }

    /// <summary>
    /// An unknown name returns false and leaves target untouched. Otherwise target is reparented
    /// under the spot without keeping its world position, then centred there.
    /// </summary>
    public bool TryPutOnPosition(string posName, Transform target)
    {
        if (this.isInit == false)
            this.Init();
        if (this.positionMapping.ContainsKey(posName) == false)
            return false;

        FieldPosition fieldpos = this.positionMapping[posName];
        target.SetParent(fieldpos.transform, false);
        target.localPosition = Vector3.zero;
        return true;
    }

    public FieldPosition GetPositionBase(string posName)
    {
        if (this.isInit == false)
            this.Init();
        // Unlike TryPutOnPosition, an unknown name throws KeyNotFoundException from the indexer.
        return this.positionMapping[posName];
    }

    /// <summary>
    /// Scans the indexed spots in order and returns the first one whose jersey reports playerId.
    /// Empty spots are skipped, and null means there was no match.
    /// </summary>
    public FieldPosition GetPositionByPlayerId(Guid playerId)
    {
        foreach(FieldPosition pos in AllFieldPositions())
        {
            if (pos.JerseyPlayer != null && pos.JerseyPlayer.GetPlayerID() == playerId)
                return pos;
        }
        return null;
    }

    /// <summary>
    /// Yields the mapped spots lazily and does not call Init, so before Init has run it yields
    /// nothing.
    /// </summary>
    public IEnumerable<FieldPosition> AllFieldPositions()
    {
        foreach (var fieldPos in this.positionMapping)
        {
            yield return fieldPos.Value;
        }
    }

    public void SetForbidPosition(string posID, bool forbid)
    {
        if (this.isInit == false)
            this.Init();
        // An unknown posID throws KeyNotFoundException.
        this.positionMapping[posID].SetForbidPosition(forbid);
    }

    public void SetForbidAllPosition(bool forbid)
    {
        foreach (FieldPosition fieldPos in this.AllFieldPositions())
        {
            fieldPos.SetForbidPosition(forbid);
        }
    }

    /// <summary>
    /// Only empty outer spots change. Occupied outer spots and all inner and special spots keep
    /// their current state.
    /// </summary>
    public void SetForbidOuterPosition(bool forbid)
    {
         foreach (FieldPosition fieldPos in this.outerFieldList)
         {
            if (fieldPos.JerseyPlayer == null)
            {
                fieldPos.SetForbidPosition(forbid);
            }
         }            
    }

    /// <summary>
    /// Applies the flag to every empty spot in all three serialized lists. It reads the lists
    /// directly, so it works before Init.
    /// </summary>
    public void SetForbidEmptyPosition(bool forbid)
    {
        foreach (FieldPosition fieldPos in this.outerFieldList)
        {
            if (fieldPos.JerseyPlayer == null)
            {
                fieldPos.SetForbidPosition(forbid);
            }
        }

        foreach (FieldPosition fieldPos in this.innerFieldList)
        {
            if (fieldPos.JerseyPlayer == null)
            {
                fieldPos.SetForbidPosition(forbid);
            }
        }

        foreach (FieldPosition fieldPos in this.specialPositionList)
        {
            if (fieldPos.JerseyPlayer == null)
            {
                fieldPos.SetForbidPosition(forbid);
            }
        }
    }

    /// <summary>
    /// ตรวจสอบว่าตำแหน่งเป็นตำแหน่งพิเศษหรือไม่ เช่น GK ก.หนู
    /// </summary>
    public bool CheckSpecialPosition(FieldPosition position)
    {
        return specialPositionList.Contains(position);
    }

    public bool CheckInnerFieldPosition(FieldPosition position)
    {
        return innerFieldList.Contains(position);
    }

    public bool CheckOuterFieldPosition(FieldPosition position)
    {
        return outerFieldList.Contains(position);
    }

    /// <summary>
    /// Counts outer spots whose jersey reference is set. AddPlayer sets that reference and
    /// RemovePlayer clears it.
    /// </summary>
    public int GetNumPlayerInOuterField()
    {
        int result = 0;
        foreach (FieldPosition fieldPos in outerFieldList)
        {
            if (fieldPos.JerseyPlayer != null)
            {
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads only the first touch, so it returns false when there are no touches. The touch point
    /// is tested against this area's rectangle through Camera.main.
    /// </summary>
    public bool IsOnField()
    {
        if (Input.touchCount == 0)
            return false;
        Vector2 TouchPosition = Input.GetTouch(0).position;
        return RectTransformUtility.RectangleContainsScreenPoint(this.transform as RectTransform, TouchPosition, Camera.main);
    }
}
