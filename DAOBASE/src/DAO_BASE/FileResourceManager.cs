/*
 * Reads text resources as UTF-8 from the xslt folder under the application base directory. For
 * example, key "a.xslt" maps to BaseDirectory\xslt\a.xslt. A missing file returns an empty string,
 * and add and remove return true without storing anything.
 */
using System;
using System.IO;
using System.Text;

namespace DAO_BASE
{
	public class FileResourceManager : Elvetia.Sylenor.Contract.IResourceManager
	{
		public FileResourceManager()
		{
		}

        public String getResource(String key)
        {
            // build the resource file complete path.
            string resourceFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine("xslt", key));

            if (File.Exists(resourceFile))
                 return File.ReadAllText(resourceFile, Encoding.UTF8);
            else
                return String.Empty;
        }

        public bool remove(String key)
        {
            return true;
        }
        public bool add(String key, String value, bool replace = false)
        {
            return true;
        }
	}
}
