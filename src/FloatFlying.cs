/*
 * Plays a burst of icons that fly from one UI position to another. FlyToTarget caps the count,
 * picks a random duration and starts Move, which spawns copies of the prefab under the top menu
 * around the start point. Each copy follows its own randomly chosen speed curve toward the target.
 * One shared random offset, weighted by a second curve, bends all paths the same way, and every
 * copy is destroyed at the end.
 */
using System.Linq;

using System.Collections.Generic;
using UnityEngine;

public class FloatFlying : MonoBehaviour
{
    [SerializeField]
    RectTransform flyingPrefab;
    [SerializeField]
    int flyingAmount = 0;

    [SerializeField]
    List<AnimationCurve> animspeedCurve;
    [SerializeField]
    AnimationCurve animoffsetCurve;

    public Vector3 minOffset;
    public Vector3 maxoffset;
    Vector3 randomOffset = new Vector3();
    [SerializeField]
    float timeFlyMin;
    [SerializeField]
    float timeFlyMax;

    float _smoothValue = 1;

    [SerializeField]
    UIManager.IconType iconType;
    bool isPlay = false;

    float usageTime;

    int maxDisplayedFlyAmount = 25;
    public void SetType(UIManager.IconType type)
    {
        iconType = type;
    }
    // fly amount can have maximum at 25 for smoother animation
    float GetSpawnRadiusUsingAmount(int amount)
    {
        // The radius grows with the count in shrinking steps of 0.2, 0.18, 0.16 and so on. One
        // icon gives 0 and three give 0.38; the sum levels off near 1.1 once the step reaches
        // zero, so counts of about 12 or more spread alike.
        float r = 0;

        float iter = 0.2f;
        float iter_rate = 0.02f;
        for(int i=1; i < amount; i++)
        {
            r += iter;
            iter -= iter_rate;
            if (iter <= 0) break;
        }

        return r;
    }

    System.Collections.IEnumerator Move(Vector3 fromPos, Vector3 toPos, float time, float amount)
    {
        isPlay = true;

        List<RectTransform> flyingObjectList = new List<RectTransform>();
        List<AnimationCurve> animCurveList = new List<AnimationCurve>();
        List<Vector3> startPositions = new List<Vector3>();
        float radius = GetSpawnRadiusUsingAmount((int)amount);
        Canvas currentCanvas = FindObjectOfType(typeof(Canvas)) as Canvas;
        randomOffset.x = Random.Range(minOffset.x, maxoffset.x);
        randomOffset.y = Random.Range(minOffset.y, maxoffset.y);

        Vector2 spawnPosV2 = new Vector2(fromPos.x, fromPos.y);
        // The aim point sits half a unit left of the target.
        Vector3 pos2Target = toPos + new Vector3(-0.5f, 0, 0);

        for (int i = 0; i < amount; i++)
        {
            // Each start point is random within the radius around the source and keeps the
            // source's z.
            Vector2 spawnPos = spawnPosV2 + Random.insideUnitCircle * radius;
            startPositions.Add(new Vector3(spawnPos.x, spawnPos.y, fromPos.z));

            var flyingObject = Instantiate(flyingPrefab, TopMenu.Instance.transform);
            UIManager.inst.SetImageIcon(iconType,flyingObject);
            flyingObjectList.Add(flyingObject);
            int Curveindex = Random.Range(0, animspeedCurve.Count);
            AnimationCurve animCurve = animspeedCurve[Curveindex];
            animCurveList.Add(animCurve);
        }

        float timer = 0;

        // Each frame, every icon lerps by its own curve at timer/time. The offset curve at the
        // same fraction then adds the shared offset, which is full where that curve reads 1 and
        // gone where it reads 0.
        while (timer <= time)
        {
            for (int i = 0; i < amount; i++)
            {
                flyingObjectList[i].position = Vector3.Lerp(startPositions[i], pos2Target, animCurveList[i].Evaluate(timer / time));
                float t = animoffsetCurve.Evaluate(timer / time);
                flyingObjectList[i].position += randomOffset * t;
            }

            timer += Time.deltaTime;
            yield return null;
        }

        // destroy all
        foreach (var o in flyingObjectList)
        {
            Destroy(o.gameObject);
        }

        flyingObjectList.Clear();
        animCurveList.Clear();
        isPlay = false;
    }

    public void FlyToTarget(RectTransform target, RectTransform spawnFromObject, int flyAmount)
    {
        // Counts over 25 are clipped, so 40 still shows 25 icons.
        if (flyAmount > maxDisplayedFlyAmount)
            flyAmount = maxDisplayedFlyAmount;

        flyingAmount = flyAmount;
        // prepare variable
        usageTime = Random.Range(timeFlyMin, timeFlyMax);

        StartCoroutine(Move(spawnFromObject.position, target.position, usageTime, flyAmount));
    }

    public void WaitUntilFlyFinished()
    {
        StartCoroutine(WaitUntilFinished());
    }

    System.Collections.IEnumerator WaitUntilFinished()
    {
        // Waits timeFlyMax real seconds, the longest duration FlyToTarget can pick.
        yield return new WaitForSecondsRealtime(timeFlyMax);
    }
}
