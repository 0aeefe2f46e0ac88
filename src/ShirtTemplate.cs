/*
 * Keeps a floating copy of a player shirt that follows the first touch: Init moves it under the
 * jersey canvas's first child and hides it, Enable shows it at the touch point, and Update keeps
 * it there each frame while it is active.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(PlayerEntity))]
public class ShirtTemplate : MonoBehaviour {
    [SerializeField]
    private PlayerEntity _playerEntity;
    private Transform mainCanvas;
    private bool isInit;

    public PlayerEntity PlayerEntity {
        get { return _playerEntity; }
    }

    private void Start() {
        Init();
    }

    private void Init() {
        if (isInit) {
            return;
        }

        try {
            mainCanvas = UIManager.inst.JerseyCanvas.transform.GetChild(0).transform;
            transform.SetParent(mainCanvas, false);
            gameObject.SetActive(false);
        } catch (Exception) {
            Debug.LogError("Looks like tag has been changed. please tag the main canvas to make shirt template of squad page works");
            throw;
        }

        if (!_playerEntity) {
            _playerEntity = GetComponent<PlayerEntity>();
        }

        isInit = true;
    }

    public void Enable() {
        Init();
        Update();
        gameObject.SetActive(true);
    }

    public void Disable() {
        gameObject.SetActive(false);
    }

    private void Update() {
        if (Input.touchCount > 0) {
            MoveToInputPosition(Input.GetTouch(0).position);
        }
    }

    /// <summary>
    /// Converts the screen point into the canvas's local space using the main camera, then back
    /// into world space for transform.position.
    /// </summary>
    private void MoveToInputPosition(Vector2 positionOnScreen) {
        Vector2 vMove;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mainCanvas as RectTransform, positionOnScreen,
            Camera.main, out vMove);
        transform.position = mainCanvas.TransformPoint(vMove);
    }
}
