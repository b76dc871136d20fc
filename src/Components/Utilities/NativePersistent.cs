using System.IO;
using UnityEngine;

namespace Components.Utilities
{
    /// <summary>
    /// Files the game keeps on the phone, under the persistent data path.
    /// </summary>
    public static class NativePersistent
    {
        /// <summary>
        /// The path of the file name in folder under the persistent data path; the folder is created.
        /// </summary>
        public static string PathForFile(string name, string folder)
        {
            string dir = Application.persistentDataPath + "/" + folder;
            Directory.CreateDirectory(dir);
            return dir + "/" + name;
        }

        /// <summary>
        /// The image file at path as a texture, or null when there is none.
        /// </summary>
        public static Texture2D GetNativeFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(File.ReadAllBytes(path));
            return texture;
        }
    }
}
