/*
 * Holds the bundle list for one version, tier and platform, with each entry pairing a version code
 * and bundle name with a full URL. Entries are kept in insertion order, read by index or found by
 * bundle name. The version, tier and platform are fixed at construction.
 */
using System.Collections.Generic;

public class BundleCompleteInfo
{
    /// <summary>
    /// A value type, so GetInfo and TryGetInfo return copies; changing one does not change the
    /// stored entry.
    /// </summary>
    public struct BundleNameCompleteInfo
    {
        public string versionCode;
        public string bundleName;
        public string fullUrl;
    }

    private string version;
    private BundleTierType tierType;
    private PlatformBundleType platformType;
    /// <summary>
    /// Order matters for index access, and entries with the same name are allowed.
    /// </summary>
    private List<BundleNameCompleteInfo> bundleNamesUrlsList = new List<BundleNameCompleteInfo> ();

    public BundleCompleteInfo (string version, BundleTierType tierType, PlatformBundleType platformType)
    {
        this.version = version;
        this.tierType = tierType;
        this.platformType = platformType;
    }

    public string Version
    {
        get
        {
            return version;
        }
    }

    public BundleTierType TierType
    {
        get
        {
            return tierType;
        }
    }

    public PlatformBundleType PlatformType
    {
        get
        {
            return platformType;
        }
    }

    public int Count
    {
        get
        {
            return bundleNamesUrlsList.Count;
        }
    }

    /// <summary>
    /// index must be in 0..Count-1, or List throws ArgumentOutOfRangeException.
    /// </summary>
    public BundleNameCompleteInfo GetInfo(int index)
    {
        return bundleNamesUrlsList [index];
    }

    public void AddInfo (BundleNameCompleteInfo info)
    {
        bundleNamesUrlsList.Add (info);
    }
        
    /// <summary>
    /// index may equal Count to append; later entries shift up by one.
    /// </summary>
    public void InsertInfo (int index, BundleNameCompleteInfo info)
    {
        bundleNamesUrlsList.Insert (index, info);
    }

    public bool Contains (string bundleName)
    {
        return TryGetInfo (bundleName, out _);
    }

    /// <summary>
    /// Linear search by exact, case-sensitive name that returns the first match; with no match,
    /// info is the default struct with all three strings null.
    /// </summary>
    public bool TryGetInfo(string bundleName, out BundleNameCompleteInfo info)
    {
        info = new BundleNameCompleteInfo ();
        for (int i = 0; i < bundleNamesUrlsList.Count; i++)
        {
            BundleNameCompleteInfo bundleInfo = bundleNamesUrlsList [i];
            if (bundleInfo.bundleName == bundleName)
            {
                info = bundleInfo;
                return true;
            }
        }
        return false;
    }
}
