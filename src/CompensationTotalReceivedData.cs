/*
 * Turns spreadsheet CSV text into a dictionary of rows keyed by compensation name.
 * TryParseResponse is the entry point: it clears old state, splits the text into rows with
 * GoogleSheetHelper, maps the first row's recognized headers to column indexes, and builds one row
 * object for each remaining line. Which headers count as recognized is decided by the owning
 * manager's headerKeys, so localized columns are accepted only after ProcessLocalization has added
 * them. If any stage fails it returns false and IsValid stays false.
 */
using System;
using System.Collections.Generic;
using BestHTTP;
using UnityEngine;

public class CompensationTotalReceivedData
{
    /// <summary>
    /// The owning manager, used here only to check headers against its whitelist.
    /// </summary>
    CompensationManager compensationManager;

    public CompensationTotalReceivedData(CompensationManager compensationManager)
    {
        this.compensationManager = compensationManager;
        isValid = false;
    }

    /// <summary>
    /// Raw response text; null means no response has been stored since the last Clear.
    /// </summary>
    public string dataAsText;
    /// <summary>
    /// Row 0 holds the headers and every later row is one compensation.
    /// </summary>
    public List<string[]> dataAslinesList = new List<string[]>();
    /// <summary>
    /// Maps each recognized header to the first column where it appears.
    /// </summary>
    public Dictionary<string, int> headerToIndexLookup = new Dictionary<string, int>();
    /// <summary>
    /// Keyed by compensateName; when names repeat, the first row wins.
    /// </summary>
    public Dictionary<string, CompensationSingleReceivedData> compensationsLookup = new Dictionary<string, CompensationSingleReceivedData>();

    public bool IsEmpty
    {
        get { return dataAsText == null; }
    }

    bool isValid;
    public bool IsValid
    {
        get { return isValid; }
    }

    /// <summary>
    /// Example: headers "CompensateName", "Note", "Cash", "Cash" map CompensateName to 0 and Cash
    /// to 2; "Note" is skipped as unknown and the second Cash as a duplicate.
    /// </summary>
    bool TryParseHeaders()
    {
        if (dataAslinesList.Count == 0)
        {
            Debug.LogWarning("CompensationReceivedData: dataAslinesList count is zero. No headers found.");
            return false;
        }

        var headers = dataAslinesList[0];
        for (int j = 0; j < headers.Length; j++)
        {
            var header = headers[j];

            // Check duplicate.
            if (headerToIndexLookup.ContainsKey(header))
            {
                Debug.LogWarning("CompensationReceivedData: redundant header name: " + header + ". The redundant header will be ignored.");
                continue;
            }

            // Check legit header.
            bool isLegit = compensationManager.IsExistingHeaderKeys(header);
            if (isLegit == false)
            {
                continue;
            }

            headerToIndexLookup.Add(header, j);
        }

        // Succeeds if at least one header is recognized, even when that header is not
        // CompensateName.
        return headerToIndexLookup.Count > 0;
    }

    /// <summary>
    /// Starts at row 1 to skip the headers; it returns true even when no row maps, leaving the
    /// lookup empty.
    /// </summary>
    bool TryParseCompensations()
    {
        if (headerToIndexLookup.Count == 0)
        {
            Debug.LogWarning("CompensationReceivedData: header lookup index is empty. Unable to map any compensation.");
            return false;
        }

        for (int j = 1; j < dataAslinesList.Count; j++)
        {
            MapCompensationData(dataAslinesList[j]);
        }
        return true;
    }

    static Dictionary<string, int> abm;

    /// <summary>
    /// Fills every mapped field, fills empty text fields from the generic columns, then drops the
    /// row if it has no name or its name was already added.
    /// </summary>
    void MapCompensationData(string[] line)
    {
        CompensationSingleReceivedData singleData = new CompensationSingleReceivedData();
        foreach (var pair in headerToIndexLookup)
        {
            string header = pair.Key;
            int index = pair.Value;
            MapByKey(singleData, header, index, line);
        }

        FillinMissingLocalizationData(singleData, headerToIndexLookup, line);

        if (!singleData.IsValid)
        {
            Debug.LogWarning("CompensationReceivedData: mapped data is invalid, compensation name might be missing or null.");
            return;
        }
        if (compensationsLookup.ContainsKey(singleData.compensateName))
        {
            Debug.LogWarning("CompensationReceivedData: redundant compensateName!! The redundant one will not be processed. Check compensate google spreadsheet to find the cause of this problem: "+ singleData.compensateName);
            return;
        }

        compensationsLookup.Add(singleData.compensateName, singleData);
    }

    /// <summary>
    /// A row shorter than the header row leaves that field at its default.
    /// </summary>
    void MapByKey(CompensationSingleReceivedData singleData, string header, int index, string[] line)
    {
        if (index >= line.Length)
        {
            Debug.LogWarning("CompensationReceivedData: the index " + index + " of header: " + header +" is not available. Line array length is "+ line.Length);
            return;
        }

        switch (header)
        {
            case CompensationManager.keyCompensateName:
                singleData.compensateName = line[index];
                break;
            case CompensationManager.keyStartDate:
                // On a parse failure the out value is the type default, so bad cells become
                // DateTime.MinValue or zero instead of stopping the row.
                ParseDateTime(line[index], out singleData.startDateTime);
                break;
            case CompensationManager.keyEndDate:
                ParseDateTime(line[index], out singleData.endDateTime);
                break;
            case CompensationManager.keyToken:
                ParseIntNumber(line[index], out singleData.token);
                break;
            case CompensationManager.keyCash:
                ParseDecimal(line[index], out singleData.cash);
                break;
            case CompensationManager.keyHealthPack:
                ParseIntNumber(line[index], out singleData.healthPack);
                break;
            case CompensationManager.keyMoralePack:
                ParseIntNumber(line[index], out singleData.moralePack);
                break;
            case CompensationManager.keyRestPack:
                ParseIntNumber(line[index], out singleData.restPack);
                break;
            default:
                var manager = CompensationManager.Instance;
                // Localized columns match the keys built for the current language and fill the
                // text fields.
                if (header == manager.KeyTitleLocalization)
                {
                    singleData.title = line[index];
                    break;
                }
                else if (header == manager.KeyMessageLocalization)
                {
                    singleData.message = line[index];
                    break;
                }
                else if (header == manager.KeyItemMessageLocalization)
                {
                    singleData.itemMessage = line[index];
                    break;
                }
                else if (header == CompensationManager.keyTitle
                    || header == CompensationManager.keyMessage
                    || header == CompensationManager.keyItemMessage)
                {
                    // same as above, don't print out warning.
                    break;
                }

                Debug.LogWarning("CompensationReceivedData: undefined header found: " + header + ". The data will not be mapped.");
                break;
        }
    }

    /// <summary>
    /// Only text fields still empty are filled from the plain Title, Message and ItemMessage
    /// columns, so an empty cell in a localized column falls back to the generic text.
    /// </summary>
    void FillinMissingLocalizationData(CompensationSingleReceivedData singleData, Dictionary<string, int> dataLookup, string[] line)
    {
        int index;

        if (string.IsNullOrEmpty(singleData.title))
        {
            bool succeed = dataLookup.TryGetValue(CompensationManager.keyTitle, out index);
            if (succeed && index < line.Length)
            {
                Debug.Log("CompensationReceivedData: localization data for title is missing. General title data will be used instead.");
                singleData.title = line[index];
            }
        }

        if (string.IsNullOrEmpty(singleData.message))
        {
            bool succeed = dataLookup.TryGetValue(CompensationManager.keyMessage, out index);
            if (succeed && index < line.Length)
            {
                Debug.Log("CompensationReceivedData: localization data for message is missing. General message data will be used instead.");
                singleData.message = line[index];
            }
        }

        if (string.IsNullOrEmpty(singleData.itemMessage))
        {
            bool succeed = dataLookup.TryGetValue(CompensationManager.keyItemMessage, out index);
            if (succeed && index < line.Length)
            {
                Debug.Log("CompensationReceivedData: localization data for itemMessage is missing. General itemMessage data will be used instead.");
                singleData.itemMessage = line[index];
            }
        }
    }

    /// <summary>
    /// DateTime.TryParse reads the text using the current culture's date formats.
    /// </summary>
    void ParseDateTime(string dateTimeStr, out DateTime output)
    {
        bool succeed = DateTime.TryParse(dateTimeStr, out output);
        if (!succeed)
            Debug.LogWarning("CompensationReceivedData: fail to parse DateTime. The string is " + dateTimeStr);
    }

    void ParseIntNumber(string intStr, out int output)
    {
        bool succeed = int.TryParse(intStr, out output);
        if (!succeed)
            Debug.LogWarning("CompensationReceivedData: fail to parse int. The string is " + intStr);
    }

    void ParseDecimal(string decimalStr, out decimal output)
    {
        bool succeed = decimal.TryParse(decimalStr, out output);
        if (!succeed)
            Debug.LogWarning("CompensationReceivedData: fail to parse decimal. The string is " + decimalStr);
    }

    /// <summary>
    /// Calls Clear first, so a failed parse leaves an empty lookup and never stale rows from an
    /// earlier response.
    /// </summary>
    public bool TryParseResponse(HTTPResponse response)
    {
        Clear();

        if (response == null)
        {
            Debug.LogWarning("CompensationReceivedData: response is null, TryParseResponse aborted.");
            return false;
        }

        dataAsText = response.DataAsText;
        if(string.IsNullOrEmpty(dataAsText))
        {
            Debug.LogWarning("CompensationReceivedData: response data from HTTPResponse is empty. TryParseResponse aborted.");
            return false;
        }

        // Parse data as text to list.
        bool succeed = GoogleSheetHelper.TryParseGoogleSheet(dataAsText, out dataAslinesList);
        if (!succeed)
        {
            Debug.LogWarning("CompensationReceivedData: failt to parse field lines. TryParseResponse aborted.");
            return false;
        }

        // Parse headers.
        succeed = TryParseHeaders();
        if (!succeed)
        {
            Debug.LogWarning("CompensationReceivedData: fail to parse header. TryParseResponse aborted.");
            return false;
        }

        // Parse compensations.
        succeed = TryParseCompensations();
        if (!succeed)
        {
            Debug.LogWarning("CompensationReceivedData: fail to parse compensations. TryParseResponse aborted.");
            return false;
        }

        isValid = true;
        return true;
    }

    /// <summary>
    /// Resets everything TryParseResponse fills and sets IsValid back to false.
    /// </summary>
    public void Clear()
    {
        dataAsText = null;
        dataAslinesList.Clear();
        headerToIndexLookup.Clear();
        compensationsLookup.Clear();
        isValid = false;
    }
}
