using System.IO;
using SelbeRio.SimpleJSON;
using UnityEngine;

namespace SelbeRio.Data
{
    /// <summary>
    /// Named values kept as a plain JSON file under Application.persistentDataPath/folder.
    /// </summary>
    public class SaveFile
    {
        private readonly string path;
        private readonly JSONNode root;

        public bool IsNewSaveFile { get; }

        /// <summary>
        /// createIfMissing starts a new, empty save when the file is not there; without it a missing
        /// file fails. encrypted is asked for by no caller: the file is always plain JSON.
        /// </summary>
        public SaveFile(string folder, string fileName, bool createIfMissing, bool encrypted)
        {
            path = Path.Combine(Application.persistentDataPath, folder, fileName);
            IsNewSaveFile = createIfMissing && !File.Exists(path);
            root = IsNewSaveFile ? new JSONNode() : JSONNode.Parse(File.ReadAllText(path));
        }

        /// <summary>
        /// A missing key gives an empty node, which is added once it is assigned.
        /// </summary>
        public JSONNode this[string key]
        {
            get { return root[key]; }
            set { root[key] = value; }
        }

        public bool HasFlag(string key)
        {
            return root.HasKey(key);
        }

        public void Flush()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, root.ToString());
        }
    }
}
