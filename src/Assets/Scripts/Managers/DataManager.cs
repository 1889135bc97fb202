/*
 * Static helpers that write an object to a file and read it back, as XML or through
 * BinaryFormatter. Failures are logged with Debug.LogError and not thrown. Loads leave the out
 * value at its type default when the file is missing or reading fails. The binary loader also
 * reports success as a bool.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

// classe non singleton
public static class DataManager {

    public static void SaveXMLData<T>(string path, T objectToSerialize) {

        try {
            var serializer = new XmlSerializer(typeof(T));
            var encoding = new UTF8Encoding(false);
            // FileMode.Create replaces any existing file. The encoding writes UTF-8 without a
            // byte-order mark.
            var writer = new StreamWriter(new FileStream(path, FileMode.Create), encoding);
            serializer.Serialize(writer, objectToSerialize);
            writer.Close();
        }
        catch(IOException e) {
            Debug.LogError(e.Message);
        }

    }

    public static void LoadXMLData<T>(string path, out T result) {

        // Set first, so callers get default(T), e.g. null for classes, on a missing file or a
        // caught error.
        result = default(T);

        if(!File.Exists(path))
            return;

        try {
            var serializer = new XmlSerializer(typeof(T));
            using(var stream = new FileStream(path, FileMode.Open)) {
                result = (T) serializer.Deserialize(stream);
            }
        }
        catch(IOException e) {
            Debug.LogError(e.Message);
        }
        catch(InvalidOperationException e) {
            Debug.LogError(e.Message);
        }
    }

    public static void SaveBinaryData<T>(string path, T objectToSerialize) {

        try {
            var serializer = new BinaryFormatter();
            var file = File.Create(path);

            serializer.Serialize(file, objectToSerialize);
            file.Close();
        }
        catch(IOException e) {
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// Returns true only after deserialization completes. A missing file, an IO error or a
    /// SerializationException returns false; other exceptions, such as a failed cast to T,
    /// propagate.
    /// </summary>
    public static bool LoadBinaryData<T>(string path, out T result) {
        result = default(T);

        if(!File.Exists(path))
            return false;

        try {
            var serializer = new BinaryFormatter();
            using(var file = File.Open(path, FileMode.Open)) {
                result = (T) serializer.Deserialize(file);
            }
        }
        catch(IOException e) {
            Debug.LogError(e.Message);
            return false;
        }
        catch(SerializationException e) {
            Debug.LogError(e.Message);
            return false;
        }

        return true;
    }

}
