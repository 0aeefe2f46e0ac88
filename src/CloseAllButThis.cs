/*
 * Hides its own GameObject when the left mouse button is released outside its RectTransform,
 * unless the release is inside the optional exceptionRect.
 */
using UnityEngine;

public class CloseAllButThis : MonoBehaviour {

    [SerializeField] private RectTransform exceptionRect;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetMouseButtonUp(0) && this.gameObject.activeSelf)
        {
            if(!RectTransformUtility.RectangleContainsScreenPoint(GetComponent<RectTransform>(), (Vector2)Input.mousePosition, Camera.main))
            {
                // && binds before ||: it hides when there is no exception rect, or when there is
                // one and the click lies outside it.
                if(exceptionRect != null && !RectTransformUtility.RectangleContainsScreenPoint(exceptionRect, (Vector2)Input.mousePosition, Camera.main) || exceptionRect == null)
                    this.gameObject.SetActive(false);
            }           
        }
	}
}
