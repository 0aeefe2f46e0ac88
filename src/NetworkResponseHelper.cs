/*
 * Reads a named field from a Json.NET JObject or JToken and converts it to T. GetData asks
 * NetworkDeserializeTypeHelper for a conversion mode, calls the matching TryGetData overload and
 * logs any failure. TryGetData finds the child token and hands it to TryDeserializeObject, which
 * converts it by one of three routes. No method here throws for a missing key or a bad conversion:
 * each failure is logged with Debug.LogError and yields false together with default(T).
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;

public class NetworkResponseHelper
{
    /// <summary>
    /// Gets the data and return. 
    /// If there is any problem, an error message will be called at the bottom of
    /// console. The returned value will be null.
    /// </summary>
    /// <returns>The data object.</returns>
    /// <param name="keyString">Key string.</param>
    /// <param name="dataObject">Data object.</param>
    public static T GetData<T>(string keyString, JObject dataObject)
    {
        HowToDeserialize howToDeserialize = NetworkDeserializeTypeHelper.GetDeserializeType<T>();
        T returnObject;
        bool success = TryGetData<T>(keyString, dataObject, out returnObject, howToDeserialize);
        if (!success)
        {
            Debug.LogError("NetworkResponseHelper: fail to GetData() from dataObject using key: " + keyString);
        }
        return returnObject;
    }

    /// <summary>
    /// Follows the same flow as the JObject overload but looks up the key through the JToken
    /// indexer.
    /// </summary>
    public static T GetData<T>(string keyString, JToken dataToken)
    {
        HowToDeserialize howToDeserialize = NetworkDeserializeTypeHelper.GetDeserializeType<T>();
        T returnObject;
        bool success = TryGetData<T>(keyString, dataToken, out returnObject, howToDeserialize);
        if (!success)
        {
            Debug.LogError("NetworkResponseHelper: fail to GetData() from dataToken using key: " + keyString);
        }
        return returnObject;
    }

    /// <summary>
    /// JObject.TryGetValue returns false only when the property is absent. A JSON null is still a
    /// token here and reaches the conversion step, where a null result is rejected.
    /// </summary>
    public static bool TryGetData<T>(string keyString, JObject dataObject, out T outputData, HowToDeserialize howTo)
    {
        outputData = default(T);
        JToken tokenData;
        bool success = dataObject.TryGetValue(keyString, out tokenData);
        if (!success)
        {
            Debug.LogError("NetworkResponseHelper: cannot find " + keyString + " from the response dataObject.");
            return false;
        }
        if (tokenData == null)
        {
            Debug.LogError("NetworkResponseHelper: tokenData read from dataObject is null, this is critical and unexpected error.");
            return false;
        }
        bool deserializeSuccess = TryDeserializeObject<T>(tokenData, out outputData, howTo);
        if (!deserializeSuccess)
        {
            Debug.LogError("NetworkResponseHelper: fail to DeserializeObject() type: " + typeof(T) + ". KeyString: " + keyString);
            return false;
        }

        return true;
    }

    /// <summary>
    /// DeserializeObject turns the token back into text and parses it again. ToObject first wraps
    /// the token with JObject.FromObject, so a token that is not a JSON object makes FromObject
    /// throw, and the catch below turns that into false. Value reads a primitive token directly.
    /// </summary>
    private static bool TryDeserializeObject<T>(JToken tokenData, out T outputData, HowToDeserialize howTo)
    {
        outputData = default(T);
        try
        {
            if (howTo == HowToDeserialize.DeserializeObject)
            {
                string inputString = tokenData.ToString();
                outputData = JsonConvert.DeserializeObject<T>(inputString);
                if (outputData == null)
                {
                    Debug.LogError("NetworkResponseHelper: get null data from JsonConvert.DeserializeObject<" + typeof(T) + ">(tokenData.ToString()).");
                    return false;
                }
            }
            else if (howTo == HowToDeserialize.ToObject)
            {
                JObject fromObjectData = JObject.FromObject(tokenData);
                outputData = fromObjectData.ToObject<T>();
                if (outputData == null)
                {
                    Debug.LogError("NetworkResponseHelper: fail to get data from fromObjectData.ToObject<" + typeof(T) + ">(tokenData).");
                    return false;
                }
            }
            else if (howTo == HowToDeserialize.Value)
            {
                outputData = tokenData.Value<T>();
                // For int, bool and DateTime this null check never fires because value types
                // cannot be null; a failed conversion throws instead and is handled by the catch.
                if (outputData == null)
                {
                    Debug.LogError("NetworkResponseHelper: fail to get data from tokenData.Value<" + typeof(T) + ">().");
                    return false;
                }
            }
            else
            {
                Debug.LogError("NetworkResponseHelper: unsupported HowToDeserialize type: " + howTo);
                return false;
            }
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("NetworkResponseHelper: exception while trying to convert JToken to type: " + typeof(T) + ". Error message is " + e);
            return false;
        }
    }

    /// <summary>
    /// Tries to get data from a JToken.
    /// </summary>
    /// <returns><c>true</c> on success, otherwise <c>false</c></returns>
    /// <param name="keyString">Key string.</param>
    /// <param name="tokenData">Token data.</param>
    /// <param name="outputData">Output data.</param>
    public static bool TryGetData<T> (string keyString, JToken tokenData, out T outputData, HowToDeserialize howTo)
    {
        outputData = default(T);
        JToken subTokenData;
        try
        {
            subTokenData = tokenData[keyString];
            if (subTokenData == null)
            {
                Debug.LogError("NetworkResponseHelper: subTokenData read from dataObject is null, this is critical and unexpected error. Key: " + keyString);
                return false;
            }
        }
        catch (Exception e)
        {
            Debug.LogError("NetworkResponseHelper: cannot find " + keyString + " from the response tokenData. Error message is " + e);
            return false;
        }
        bool deserializeSuccess = TryDeserializeObject<T>(subTokenData, out outputData, howTo);
        if (!deserializeSuccess)
        {
            Debug.LogError("NetworkResponseHelper: fail to DeserializeObject() type: " + typeof(T) + ". KeyString: " + keyString);
            return false;
        }

        return true;
    }
}
