/*
 * Clears a fader image, holds for DelayTime seconds, then makes the image opaque again and loads
 * scene NextSceneIndex. A caller must start FadeIn as a coroutine. FadeIn clears the image over
 * FadeTime and then arms m_delayTimer, which Update counts down with scaled time before starting
 * FadeOut.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
public class FadeManager : MonoBehaviour
{
    public Image faderImage;
    public float FadeTime = 2.0f;
    public float DelayTime = 5.0f;
    public int NextSceneIndex = 2;

    private float m_delayTimer;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (m_delayTimer > 0f)
        {
            // Clamping lands exactly on 0, so the equality below fires once: 0.01 left minus a
            // 0.016 s frame gives 0 and FadeOut starts, and the timer then stays at 0.
            m_delayTimer = Mathf.Clamp(m_delayTimer - Time.deltaTime, 0.0f, float.MaxValue);
            if (m_delayTimer == 0f)
            {
                StartCoroutine(FadeOut());
            }
        }
    }

    public IEnumerator FadeIn()
    {
        faderImage.CrossFadeAlpha(0.0f, FadeTime, true);
        yield return new WaitForSeconds(FadeTime);
        m_delayTimer = DelayTime;
    }

    public IEnumerator FadeOut()
    {
        faderImage.CrossFadeAlpha(1.0f, FadeTime, true);
        yield return new WaitForSeconds(FadeTime);
        SceneManager.LoadScene(NextSceneIndex);
    }
}
