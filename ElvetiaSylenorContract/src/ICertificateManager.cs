/*
 * Contract for adding, removing and finding X509 certificates by key name at national, regional or
 * ASL level, and for finding a certificate in a store by serial number.
 */
using System.Security.Cryptography.X509Certificates;

namespace Elvetia.Sylenor.Contract
{
    public interface ICertificateManager
    {
        X509Certificate2 getResourceForRegion(string keyName, string region);

        X509Certificate2 getResourceForNation(string keyName);

        X509Certificate2 getResourceForAsl(string keyName, string region, string asl);

        bool remove(string keyName, string region, string asl);

        bool add(string keyName, string region, string asl, X509Certificate2 value, bool replace = false);

        X509Certificate2 getResourceFromStore(string SerialNumber);
    }
}
