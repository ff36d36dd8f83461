/*
 * Saves and loads a SaveableClass object graph as a binary file under the application's persistent
 * data folder, using BinaryFormatter. The file name is appended to that folder path as is, and
 * loading a missing file returns null.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using CreepSystem.Models;
using UnityEngine;

namespace Common.Utilities
{
    public class FileHelper
    {
        /// <summary>
        /// Save data to file
        /// Data prepared to save must serializable
        /// </summary>
        /// <param name="saveClassData"></param>
        /// <param name="storageFile"></param>
        public static void SaveDataToFile(SaveableClass saveClassData, string storageFile)
        {
            FileStream file;
            BinaryFormatter bf = new BinaryFormatter();
            // The path is plain concatenation, so storageFile needs its own leading separator, as
            // in "/player.dat". Create truncates an existing file before writing; otherwise a new
            // file is made.
            if (File.Exists(Application.persistentDataPath + storageFile))
            {
                file = File.Open(Application.persistentDataPath + storageFile, FileMode.Create);
            }
            else
            {
                file = File.Open(Application.persistentDataPath + storageFile, FileMode.OpenOrCreate);
            }

            // The stream is closed even when Serialize throws, but the file may then be left empty
            // or only partly written.
            try
            {
                bf.Serialize(file, saveClassData);
            }
            finally
            {
                file.Close();
            }
        }

        public static T LoadPlayerResourceFromFile<T>(string storageFile) where T : SaveableClass
        {
            if (File.Exists(Application.persistentDataPath + storageFile))
            {
                T data;
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Open(Application.persistentDataPath + storageFile, FileMode.Open);
                try
                {
                    // `as T` yields null when the stored object is of another type; exceptions
                    // from Deserialize still propagate after the file is closed.
                    data = bf.Deserialize(file) as T;
                }
                finally
                {
                    file.Close();
                }

                return data;
            }
            return null;
        }
    }
}
