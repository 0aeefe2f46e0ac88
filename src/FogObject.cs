/*
 * Moves a UI fog element by a fixed step each physics tick towards a target, with tail parts that
 * keep their starting offset and follow at a lower speed. OnMoveEnd fires when the main element
 * arrives. Tail offsets and speeds are set in Start, so movement should begin after it.
 */
using System;
using UnityEngine;

public class FogObject : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private bool isMoving;
    [SerializeField] private Vector2 target;
    [SerializeField] private FogTail[] fogTails;
    private RectTransform rect;
    public event Action OnMoveEnd;

    // Use this for initialization
    void Start()
    {
        rect = GetComponent<RectTransform>();
        for (int i = 0; i < fogTails.Length; i++)
        {
            fogTails[i].Init(rect.anchoredPosition);
            // Tails move at four fifths of the fog speed, e.g. speed 10 gives tails 8 units per
            // tick.
            fogTails[i].SetSpeed(speed - (speed / 5.0f));
        }
    }

    void FixedUpdate()
    {
        if (isMoving)
        {
            ToTarget();
        }
        for (int i = 0; i < fogTails.Length; i++)
        {
            // FogTail is a plain serialized class, so its Update runs only when called here.
            fogTails[i].Update();
        }
    }

    public void MoveToTarget(Vector2 pos)
    {
        target = pos;
        isMoving = true;
        for (int i = 0; i < fogTails.Length; i++)
        {
            fogTails[i].MoveToTarget(pos);
        }
    }

    public void ToTarget()
    {
        // Arrival is anything closer than two steps, e.g. speed 10 stops within 20 units, and the
        // element stops there without snapping to the exact target.
        if ((target - rect.anchoredPosition).magnitude < speed * 2)
        {
            if (OnMoveEnd != null)
            {
                OnMoveEnd();
            }
            isMoving = false;
        }
        else
        {
            // Subtracting the negated direction moves one step of size speed towards the target.
            rect.anchoredPosition -= -(target - rect.anchoredPosition).normalized * speed;
        }
    }

    public void SetPos(Vector2 pos)
    {
        // Moves only the main element; the tails stay where they are.
        rect.anchoredPosition = pos;
    }

    [Serializable]
    public class FogTail
    {
        [SerializeField] private RectTransform rect;
        [SerializeField] private CanvasGroup canvas;
        private Vector2 tmpPos;
        private Vector2 offset;
        [Header("Setting")]
        [SerializeField] private float speed;
        [SerializeField] private bool isMoving;
        [SerializeField] private Vector2 target;

        public void Init(Vector2 target)
        {
            // The offset is the tail position minus the fog position at Start, and is kept when
            // the tail follows MoveToTarget or SetPos.
            tmpPos = rect.anchoredPosition;
            offset = tmpPos - target;
        }

        public void Update()
        {
            if (this.isMoving)
            {
                ToTarget();
            }
        }

        public void MoveToTarget(Vector2 pos)
        {
            target = pos + offset;
            isMoving = true;
        }

        public void ToTarget()
        {
            if ((target - rect.anchoredPosition).magnitude < speed * 2)
            {
                isMoving = false;
            }
            else
            {
                rect.anchoredPosition -= -(target - rect.anchoredPosition).normalized * speed;
            }
        }

        public void SetSpeed(float speed)
        {
            this.speed = speed;
        }

        public void SetPos(Vector2 pos)
        {
            rect.anchoredPosition = pos + offset;
        }
        /// <summary>
        /// Returns to the position recorded in Init.
        /// </summary>
        public void Reset()
        {
            rect.anchoredPosition = tmpPos;
        }
    }


}
