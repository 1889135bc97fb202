using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;

// classe non singleton
public static class DataManager {

    public static void SaveXMLData<T>(string path, T objectToSerialize) {

        try {
            var serializer = new XmlSerializer(typeof(T));
            var encoding = new UTF8Encoding(false);
            var writer = new StreamWriter(new FileStream(path, FileMode.Create), encoding);
            serializer.Serialize(writer, objectToSerialize);
            writer.Close();
        }
        catch(IOException e) {
            Debug.LogError(e.Message);
        }

    }

    public static void LoadXMLData<T>(string path, out T result) {

        result = default(T);

        if(!File.Exists(path))
            return;

        try {
            var serializer = new XmlSerializer(typeof(T));
            var stream = new FileStream(path, FileMode.Open);

            result = (T) serializer.Deserialize(stream);
            stream.Close();
        }
        catch(IOException e) {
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

    public static bool LoadBinaryData<T>(string path, out T result) {
        result = default(T);

        if(!File.Exists(path))
            return false;

        try {
            var serializer = new BinaryFormatter();
            var file = File.Open(path, FileMode.Open);

            result = (T) serializer.Deserialize(file);
            file.Close();
        }
        catch(IOException e) {
            Debug.LogError(e.Message);
        }

        return true;
    }

}
