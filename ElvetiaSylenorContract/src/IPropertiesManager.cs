/*
 * Configuration values are read and written at three scopes: nation, region, and ASL, which is
 * addressed by a region and an asl. Each lookup and setter has an overload with and one without a
 * prefix string. Single-key reads return object and setters return bool. IResourceManager is a
 * separate string-keyed store with lookup, remove and add, where add's replace flag defaults to
 * false.
 */
using System.Collections.Generic;

namespace Elvetia.Sylenor.Contract
{
    public interface IPropertiesManager
    {
        /// <summary>
        /// Unlike the getResourceFor methods, this takes no key and returns a whole dictionary of
        /// values for the subKey at ASL scope.
        /// </summary>
        Dictionary<string,object> getResource(string subKey, string region, string asl, string prefix);

        Dictionary<string,object> getResource(string subKey, string region, string asl);

        object getResourceForASL(string subKey, string key, string region, string asl, string prefix);

        object getResourceForASL(string subKey, string key, string region, string asl);

        object getResourceForRegion(string subKey, string key, string region);

        object getResourceForRegion(string subKey, string key, string region, string prefix);

        object getResourceForNation(string subKey, string key, string prefix);

        object getResourceForNation(string subKey, string key);

        bool setResourceForNation(string subKey, string key, object value, string prefix);

        bool setResourceForNation(string subKey, string key, object value);

        bool setResourceForRegion(string subKey, string key, string region, object value, string prefix);

        bool setResourceForRegion(string subKey, string key, string region, object value);

        bool setResourceForASL(string subKey, string key, string region, string asl, object value, string prefix);

        bool setResourceForASL(string subKey, string key, string region, string asl, object value);
    }
    public interface IResourceManager
    {
        string getResource(string key);

        bool remove(string key);

        bool add(string key, string value, bool replace = false);
    }
}
