/*
 * Wraps file and folder operations for save data: checking that a file exists, saving and loading
 * any object in binary form with BinaryFormatter, deleting a file, creating a folder and emptying
 * a folder. The Try methods catch exceptions, log them through Unity's Debug and return false, so
 * callers branch on the result instead of handling exceptions. TrySave creates the folder first.
 * TryLoad and TryDelete check that the file exists first and log only a warning when it is
 * missing.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.Serialization.Formatters.Binary;
using System.Linq;

/// <summary>
/// A helper class that handles file save & load related functions.
/// </summary>
public static class SaveHelper
{
    /// <summary>
    /// Check if the input filePath exist.
    /// </summary>
    /// <returns>true for exist otherwise false</returns>
    /// <param name="fullFilePath">Save file path.</param>
    public static bool IsFileExist(string fullFilePath)
    {
        return File.Exists(fullFilePath);
    }

    /// <summary>
    /// Tries the save the input object to file.
    /// </summary>
    /// <returns>true for success otherwise false</returns>
    /// <param name="fullFileSavePath">Save file path.</param>
    /// <param name="toSerialize">Object to serialize.</param>
    public static bool TrySave(string folderPath, string fullFilePath, object toSerialize)
    {
        bool isCreateSaveFolderSucess = TryCheckOrCreateFolder(folderPath);
        if (!isCreateSaveFolderSucess)
        {
            return false;
        }

        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Create(fullFilePath);
            bf.Serialize(file, toSerialize);
            file.Close();
            Debug.Log("SaveHelper: Finish TrySave file: " + fullFilePath);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("SaveHelper: fail to TrySave. Exception: " + e);
            return false;
        }
    }

	/// <summary>
    /// Tries the load object from path.
    /// </summary>
    /// <returns>true for success otherwise false</returns>
    /// <param name="fullFilePath">Save file path.</param>
    /// <param name="loadedData">The output loadedData. Note that this is a generic object, caller must perform cast.</param>
	public static bool TryLoad(string fullFilePath, out object loadedData)
	{
        loadedData = null;
		// A missing file returns false with a warning, while read or format failures below log an
		// error instead.
		if (!IsFileExist(fullFilePath))
        {
            Debug.LogWarning("SaveHelper: save data file does not exist, unable to TryLoad file.");
            return false;
        }
        
        try
        {
            using (Stream stream = File.Open(fullFilePath, FileMode.Open))
            {
                var bf = new BinaryFormatter();
                loadedData = bf.Deserialize(stream);
                stream.Close();
            }
            Debug.Log("SaveHelper: Finish TryLoad file: " + fullFilePath);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("SaveHelper: fail to TryLoad. Exception: " + e);
            return false;
        }
	}

    /// <summary>
    /// Tries the delete file from input path.
    /// </summary>
    /// <returns>true for success otherwise false</returns>
    /// <param name="fullFilePath">Save file path.</param>
    public static bool TryDelete(string fullFilePath)
    {
        if (!IsFileExist(fullFilePath))
        {
            Debug.LogWarning("SaveHelper: save data file does not exist, unable to TryDelete file.");
            return false;
        }
        try
        {
            File.Delete(fullFilePath);
            Debug.Log("SaveHelper: Finish TryDelete: " + fullFilePath);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("SaveHelper: fail to TryDelete. Exception: " + e);
            return false;
        }
    }

    /// <summary>
    /// An existing folder returns true without being touched. Directory.CreateDirectory also
    /// creates any missing parent folders along the path.
    /// </summary>
    public static bool TryCheckOrCreateFolder(string folderPath)
    {
        try
        {
            if (Directory.Exists(folderPath))
            {
                return true;
            }
            else
            {
                Directory.CreateDirectory(folderPath);
                return true;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("SaveHelper: fail to TryCheckOrCreateFolder. Exception: " + e);
            return false;
        }
        finally
        {
        }
    }

    /// <summary>
    /// Deletes every file in path and every subfolder with its contents, but keeps the path folder
    /// itself. Unlike the other methods there is no try/catch here, so a missing path or a locked
    /// file throws to the caller, and the method returns true whenever it returns at all.
    /// </summary>
    public static bool DeleteAllFileFromPath(string path)
    {

        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(path);

        foreach (System.IO.FileInfo file in di.GetFiles())
        {
            file.Delete();
        }
        foreach (System.IO.DirectoryInfo dir in di.GetDirectories())
        {
            dir.Delete(true);
        }

        return true;
    }
}
