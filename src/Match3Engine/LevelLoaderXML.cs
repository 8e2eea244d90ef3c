/*
 * Reads or writes any XmlSerializer-compatible type as XML. Input comes either from a file path or
 * from a caller's stream, chosen at construction. Load opens the file only when no stream was
 * given and closes whichever stream it used. Save writes to its own path argument and uses neither
 * field.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

using System;
using System.Text;
using System.Xml;

namespace Match3Engine
{
    public sealed class LevelLoaderXML
    {
        private string _filename;
        private Stream _inputStream;

        public LevelLoaderXML(string filename)
        {
            if (filename == null) {
                throw new System.ArgumentNullException("filename");
            }
            _filename = filename;
            _inputStream = null;
        }

        public LevelLoaderXML(Stream stream)
        {
            if (stream == null) {
                throw new System.ArgumentNullException("stream");
            }
            _filename = null;
            _inputStream = stream;
        }
        
        public T Load<T>()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            // The file is opened only at this point, and FileMode.Open throws if it does not
            // exist.
            if (_inputStream == null) {
                _inputStream = new FileStream(_filename, FileMode.Open);
            }
            
            T ret;
            try {
                ret = (T)serializer.Deserialize(_inputStream);
            } finally {
                // The stream is closed even when deserialization throws, and that includes a
                // stream passed in by the caller. The field still holds the closed stream
                // afterwards, so each instance supports a single Load.
                _inputStream.Close();
            }
            return ret;
        }
        
        public void Save<T>(T obj, string fileName, string encodingString = "UTF-8")
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            Encoding encoding = Encoding.GetEncoding(encodingString);
            
            using (StreamWriter streamWriter = new StreamWriter(fileName, false, encoding))
            {
                serializer.Serialize(streamWriter, obj);
            }
        }
    }
    
}
