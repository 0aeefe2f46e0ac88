/*
 * Maps a target type to one of three HowToDeserialize modes, which NetworkResponseHelper uses to
 * choose how a JSON token is converted. Types are compared by exact identity against the cached
 * static Type fields, so subclasses, nullable forms or lists of other element types fall through
 * to the default mode.
 */
using System;
using static Home;
using System.Collections.Generic;

public class NetworkDeserializeTypeHelper
{
    public static Type guidType = typeof(Guid);
    public static Type squadDataType = typeof(SquadData);
    public static Type clubCompareDataType = typeof(ClubCompareData);
    public static Type homePageData = typeof(HomePageData);
    public static Type intType = typeof(int);
    public static Type dateTimeType = typeof(DateTime);
    public static Type boolType = typeof(bool);
    public static Type listPlayerData = typeof(List<PlayerData>);

    /// <summary>
    /// SquadData, ClubCompareData and HomePageData use ToObject; int, DateTime and bool use Value;
    /// anything else, including List&lt;PlayerData&gt;, uses DeserializeObject.
    /// </summary>
    public static HowToDeserialize GetDeserializeType<T>()
    {
        Type typeToDeserialize = typeof(T);

        // add to here to support more deserialization types
        if (typeToDeserialize == guidType)
        {
            // NOTE: guid deserialization is not supported because raw data passed to handler cannot handle converion to guid
            // that means a guid will be deserialized (fail) into physical Guid object (instead of raw string)
            UnityEngine.Debug.LogError("NetworkDeserializeTypeHelper: currently, we do not support deserialize type: " + typeToDeserialize); 
        }

        if (typeToDeserialize == squadDataType || typeToDeserialize == clubCompareDataType || typeToDeserialize == homePageData)
        {
            return HowToDeserialize.ToObject;
        }

        if (typeToDeserialize == intType || typeToDeserialize == dateTimeType || typeToDeserialize == boolType)
        {
            return HowToDeserialize.Value;
        }
        return HowToDeserialize.DeserializeObject;

    }
    
}
