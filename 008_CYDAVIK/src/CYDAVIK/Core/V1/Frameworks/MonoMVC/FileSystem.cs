using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Reads and writes the framework's files. Paths are relative to the root of the folder type
    /// (streaming assets, persistent data or the app's data folder).
    /// </summary>
    public class FileSystem
    {
        private static FileSystem m_instance;

        public static FileSystem instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new FileSystem();
                }
                return m_instance;
            }
        }

        /// <summary>
        /// The root folder of the folder type. WEB_SERVER documents are not files and have none.
        /// </summary>
        public string GetPath(DocumentFolderType folderType)
        {
            switch (folderType)
            {
                case DocumentFolderType.STREAMING_ASSETS: return Application.streamingAssetsPath;
                case DocumentFolderType.PERSISTENT_DATA: return Application.persistentDataPath;
                case DocumentFolderType.DATA: return Application.dataPath;
                default: throw new NotSupportedException("No file folder for " + folderType);
            }
        }

        private string GetFullPath(DocumentFolderType folderType, string path)
        {
            return string.IsNullOrEmpty(path) ? GetPath(folderType) : Path.Combine(GetPath(folderType), path);
        }

        /// <summary>
        /// The text of the file, or null when it does not exist.
        /// </summary>
        public string GetFileContent(DocumentFolderType folderType, string filePath)
        {
            return GetFileContent(GetFullPath(folderType, filePath));
        }

        public string GetFileContent(string fullPath)
        {
            if (!File.Exists(fullPath))
            {
                Debug.LogWarning("File not found: " + fullPath);
                return null;
            }
            return File.ReadAllText(fullPath);
        }

        /// <summary>
        /// Writes (or appends) the text, creating the folders on the way.
        /// </summary>
        public void SaveFile(DocumentFolderType folderType, string filePath, string content, bool append = false)
        {
            var fullPath = GetFullPath(folderType, filePath);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            if (append)
            {
                File.AppendAllText(fullPath, content);
            }
            else
            {
                File.WriteAllText(fullPath, content);
            }
        }

        public void SaveBytesToFile(DocumentFolderType folderType, string filePath, byte[] bytes)
        {
            var fullPath = GetFullPath(folderType, filePath);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllBytes(fullPath, bytes);
        }

        public void DeleteFile(DocumentFolderType folderType, string filePath)
        {
            var fullPath = GetFullPath(folderType, filePath);
            if (File.Exists(fullPath))
            {
                File.Delete(fullPath);
            }
        }

        public bool IsDirectoryExists(DocumentFolderType folderType, string path)
        {
            return Directory.Exists(GetFullPath(folderType, path));
        }

        public void CreateDirectory(DocumentFolderType folderType, string path)
        {
            Directory.CreateDirectory(GetFullPath(folderType, path));
        }

        /// <summary>
        /// Deletes everything inside the folder and keeps the folder itself.
        /// </summary>
        public void ClearDir(DocumentFolderType folderType, string path)
        {
            var directory = new DirectoryInfo(GetFullPath(folderType, path));
            foreach (var file in directory.GetFiles())
            {
                file.Delete();
            }
            foreach (var subDirectory in directory.GetDirectories())
            {
                subDirectory.Delete(true);
            }
        }

        /// <summary>
        /// Paths (relative to the folder type's root, sorted) of the files in the folder; empty
        /// when it does not exist.
        /// </summary>
        public List<string> GetFileNamesInDirectory(DocumentFolderType folderType, string path)
        {
            var result = new List<string>();
            var fullPath = GetFullPath(folderType, path);
            if (Directory.Exists(fullPath))
            {
                foreach (var file in Directory.GetFiles(fullPath))
                {
                    result.Add(Path.Combine(path, Path.GetFileName(file)));
                }
            }
            result.Sort(StringComparer.Ordinal);
            return result;
        }

        /// <summary>
        /// Saves the texture as textureName.png in the document folder.
        /// </summary>
        public void SaveTextureToCurrentDocument(Texture2D texture, DocumentFolderType folderType, string documentPath, string textureName)
        {
            SaveBytesToFile(folderType, Path.Combine(documentPath, textureName + ".png"), texture.EncodeToPNG());
        }

        /// <summary>
        /// Loads textureName (.png, else .jpg) from the document folder; null when neither exists.
        /// </summary>
        public Texture2D LoadTextureForCurrentDocument(DocumentFolderType folderType, string documentPath, string textureName)
        {
            foreach (var extension in new[] { ".png", ".jpg" })
            {
                var fullPath = GetFullPath(folderType, Path.Combine(documentPath, textureName + extension));
                if (File.Exists(fullPath))
                {
                    var texture = new Texture2D(2, 2);
                    texture.LoadImage(File.ReadAllBytes(fullPath));
                    texture.name = textureName;
                    return texture;
                }
            }
            Debug.LogError("Texture " + textureName + " not found in " + GetFullPath(folderType, documentPath));
            return null;
        }
    }
}
