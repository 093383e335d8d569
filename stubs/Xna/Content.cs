// Stand-in for the XNA Framework 3.0's content manager: it finds <RootDirectory>/<name>.<any
// extension> beside the program and loads each name once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        readonly Dictionary<string, object> mLoaded = new Dictionary<string, object>();

        public string RootDirectory { get; set; }

        /// <summary>
        /// Backslashes in the name are folders. Each asset type has a non-public constructor
        /// taking the asset name and the file.
        /// </summary>
        public T Load<T>(string assetName)
        {
            object asset;
            if (!mLoaded.TryGetValue(assetName, out asset))
            {
                string path = Path.Combine(AppContext.BaseDirectory, RootDirectory ?? "", assetName.Replace('\\', '/'));
                string folder = Path.GetDirectoryName(path);
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
                if (files.Length == 0)
                {
                    throw new FileNotFoundException("Content asset not found: " + assetName);
                }
                asset = Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { assetName, files[0] }, null);
                mLoaded[assetName] = asset;
            }
            return (T)asset;
        }
    }
}
