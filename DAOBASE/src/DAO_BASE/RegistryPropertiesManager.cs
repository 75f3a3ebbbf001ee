/*
 * Reads and writes values under HKEY_LOCAL_MACHINE at the path prefix + subKey. The prefix
 * defaults to the fixed SOFTWARE constant. Region and nation overloads forward to the ASL ones
 * with nulls, and region and asl never enter the path, so every level reads and writes the same
 * value. Reads log a warning and return null when the key is missing; writes create the key when
 * needed.
 */
using System;
using System.Collections.Generic;
using log4net;
using Microsoft.Win32;

namespace DAO_BASE
{
	class RegistryPropertiesManager : Elvetia.Sylenor.Contract.IPropertiesManager
	{
        private static readonly ILog Logger = LogManager.GetLogger(typeof(RegistryPropertiesManager));
        /// <summary>
        /// Ends with a backslash so that prefix + subKey forms a valid path. An empty subKey opens
        /// the prefix key itself. Callers passing a custom prefix must include the trailing
        /// separator.
        /// </summary>
        private const string prefix = @"SOFTWARE\Elvetia-Teltaza\";
		
        public RegistryPropertiesManager()
		{
		}

        public Dictionary<string, Object> getResource(String subKey, String region, String asl)
        { 
            return getResource(subKey, region, asl, prefix);
        }

        /// <summary>
        /// Returns every value name mapped to its data, including the default value under "" when
        /// it is set. Returns null, not an empty dictionary, when the key is missing.
        /// </summary>
        public Dictionary<string, Object> getResource(String subKey, String region, String asl, String prefix)
        {
            Dictionary<string, Object> propertiesList = new Dictionary<string, Object>();

            using (RegistryKey macKey = Registry.LocalMachine.OpenSubKey(prefix+subKey))
            {
                if (macKey != null)
                {

                    String[] values = macKey.GetValueNames();

                    foreach (string s in values)
                    {
                        propertiesList.Add(s, macKey.GetValue(s));
                    }

                    return propertiesList;
                }

                Logger.Warn("MasterKey not found for subKey " + subKey);
                return null;
            }
        }

        /// <summary>
        /// Convenience overload that applies the default prefix.
        /// </summary>
        public Object getResourceForASL(String subKey, String key, String region, String asl)
        {
            return getResourceForASL(subKey, key, region, asl, prefix);
        }

        /// <summary>
        /// GetValue returns null both for a missing value and, through the branch below, for a
        /// missing key. Callers cannot tell the two apart from the result alone.
        /// </summary>
        public Object getResourceForASL(String subKey, String key, String region, String asl, String prefix)
        {
            using (RegistryKey macKey = Registry.LocalMachine.OpenSubKey(prefix+subKey))
            {
                if (macKey != null)
                {
                    return macKey.GetValue(key);
                }

                Logger.Warn("MasterKey not found for subKey " + subKey);
                return null;
            }
        }

        public Object getResourceForRegion(String subKey, String key, String region)
        {
            return getResourceForRegion(subKey,key, region, prefix);
        }

        /// <summary>
        /// The region argument is passed on but never used to build the path.
        /// </summary>
        public Object getResourceForRegion(String subKey, String key, String region, String prefix)
        {
            return getResourceForASL(subKey, key, region, null, prefix);
        }

        /// <summary>
        /// Nation level passes null for both region and asl, which ends up at the same key as every
        /// other level.
        /// </summary>
        public Object getResourceForNation(String subKey, String key, String prefix)
        {
            return getResourceForASL(subKey, key, null, null, prefix);
        }

        public Object getResourceForNation(String subKey, String key)
        {
            return getResourceForNation(subKey, key, prefix);
        }

        public bool setResourceForNation(String subKey, String key, Object value, String prefix)
        {
            return setResourceForASL(subKey, key, null, null, value, prefix);
        }

        public bool setResourceForNation(String subKey, String key, Object value)
        {
            return setResourceForASL(subKey, key, null, null, value, prefix);
        }

        public bool setResourceForRegion(String subKey, String key, String region, Object value, String prefix)
        {
            return setResourceForASL(subKey, key, region, null, value, prefix);
        }

        public bool setResourceForRegion(String subKey, String key, String region, Object value)
        {
            return setResourceForASL(subKey, key, region, null, value, prefix);
        }

        public bool setResourceForASL(String subKey, String key, string region, String asl, Object value)
        {
            return setResourceForASL(subKey, key, region, asl, value,prefix);
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it, and needs write access to HKEY_LOCAL_MACHINE.
        /// SetValue picks the registry type from the object's type, for example string gives REG_SZ
        /// and int gives REG_DWORD.
        /// </summary>
        public bool setResourceForASL(String subKey, String key, string region, String asl, Object value, String prefix)
        {
            try
            {
                using (RegistryKey macKey = Registry.LocalMachine.CreateSubKey(prefix + subKey))
                {
                    macKey.SetValue(key,value);
                    macKey.Close();
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as denied access, is logged with the exception and reported as
                // false instead of being thrown.
                Logger.Warn("Propert " + key + " was not stored int folder " + prefix + subKey, ex);
                return false;
            }

            return true;
        }
    }
}
