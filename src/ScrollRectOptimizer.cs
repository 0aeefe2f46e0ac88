using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps only the rows of a long list that lie in the viewport drawn. Members are taken in groups
/// (partitions) of a fixed size; each group's bounding box is measured once, and a group outside the
/// viewport has its members' children switched off. The members themselves stay active, so the
/// list's layout keeps their place.
/// </summary>
public class ScrollRectOptimizer
{
    private const int defaultMembersPerPartition = 5;

    private readonly ScrollRect scrollRect;
    private readonly int membersPerPartition;
    private readonly List<RectTransform> members = new List<RectTransform>();
    /// <summary>
    /// One box per partition, in the content's local space so that scrolling does not move it.
    /// </summary>
    private readonly List<Rect> partitionBoxes = new List<Rect>();
    /// <summary>
    /// The children each hidden member had active, switched on again when it shows.
    /// </summary>
    private readonly Dictionary<RectTransform, List<GameObject>> hiddenChildren = new Dictionary<RectTransform, List<GameObject>>();
    private readonly Vector3[] corners = new Vector3[4];
    private bool isListVertical;

    public bool IsPartitionBoundingBoxCalculated { get; private set; }

    public ScrollRectOptimizer(ScrollRect scrollRect, int membersPerPartition)
    {
        this.scrollRect = scrollRect;
        this.membersPerPartition = Mathf.Max(1, membersPerPartition);
    }

    /// <summary>
    /// Makes the optimizer if needed and fills it with the content's active children that have
    /// children of their own. For a vertical list only the vertical extent decides what shows.
    /// </summary>
    public static void InitializeScrollRectOptimizer(ref ScrollRectOptimizer optimizer, ScrollRect scrollRect, RectTransform content, bool isListVertical)
    {
        if (optimizer == null)
            optimizer = new ScrollRectOptimizer(scrollRect, defaultMembersPerPartition);

        optimizer.ClearPartitions();
        optimizer.isListVertical = isListVertical;
        for (int i = 0; i < content.childCount; i++)
        {
            Transform child = content.GetChild(i);
            if (child.gameObject.activeSelf && child.childCount > 0)
                optimizer.AddMember(child.GetComponent<RectTransform>());
        }
        optimizer.CalculatePartitionsBoundingBox();
    }

    public void AddMember(RectTransform member)
    {
        members.Add(member);
    }

    private Transform Space
    {
        get { return scrollRect.content != null ? scrollRect.content : scrollRect.transform; }
    }

    public void CalculatePartitionsBoundingBox()
    {
        partitionBoxes.Clear();
        Transform space = Space;
        for (int start = 0; start < members.Count; start += membersPerPartition)
        {
            List<Vector3> points = new List<Vector3>();
            for (int i = start; i < Mathf.Min(start + membersPerPartition, members.Count); i++)
            {
                if (members[i] == null)
                    continue;
                members[i].GetWorldCorners(corners);
                points.AddRange(corners);
            }
            Rect box = RectTransformExtensions.BoundingRect(points.ToArray(), space);
            partitionBoxes.Add(box);
        }
        IsPartitionBoundingBoxCalculated = true;
    }

    /// <summary>
    /// Shows the partitions that overlap the viewport and hides the others.
    /// </summary>
    public void UpdateSetActiveOrInActiveMembers()
    {
        RectTransform viewport = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
        Rect view = viewport.GetWorldRect();
        Transform space = Space;

        for (int p = 0; p < partitionBoxes.Count; p++)
        {
            Rect box = partitionBoxes[p];
            corners[0] = space.TransformPoint(new Vector3(box.xMin, box.yMin, 0f));
            corners[1] = space.TransformPoint(new Vector3(box.xMin, box.yMax, 0f));
            corners[2] = space.TransformPoint(new Vector3(box.xMax, box.yMax, 0f));
            corners[3] = space.TransformPoint(new Vector3(box.xMax, box.yMin, 0f));
            Rect worldBox = RectTransformExtensions.BoundingRect(corners, null);

            bool visible = isListVertical
                ? view.yMin <= worldBox.yMax && worldBox.yMin <= view.yMax
                : RectTransformExtensions.Overlaps(view, worldBox);

            for (int i = p * membersPerPartition; i < Mathf.Min((p + 1) * membersPerPartition, members.Count); i++)
            {
                if (members[i] != null)
                    SetMemberVisible(members[i], visible);
            }
        }
    }

    private void SetMemberVisible(RectTransform member, bool visible)
    {
        List<GameObject> hidden;
        bool isHidden = hiddenChildren.TryGetValue(member, out hidden);
        if (visible && isHidden)
        {
            foreach (GameObject child in hidden)
            {
                if (child != null)
                    child.SetActive(true);
            }
            hiddenChildren.Remove(member);
        }
        else if (!visible && !isHidden)
        {
            hidden = new List<GameObject>();
            for (int i = 0; i < member.childCount; i++)
            {
                GameObject child = member.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    child.SetActive(false);
                    hidden.Add(child);
                }
            }
            hiddenChildren.Add(member, hidden);
        }
    }

    /// <summary>
    /// Shows every hidden member again and forgets the members and partitions.
    /// </summary>
    public void ClearPartitions()
    {
        foreach (RectTransform member in new List<RectTransform>(hiddenChildren.Keys))
        {
            if (member != null)
                SetMemberVisible(member, true);
        }
        hiddenChildren.Clear();
        members.Clear();
        partitionBoxes.Clear();
        IsPartitionBoundingBoxCalculated = false;
    }
}
