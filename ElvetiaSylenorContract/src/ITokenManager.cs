/*
 * Generic token store keyed by tokenName and cf; PutToken also takes an expiry time.
 */
using System;
namespace Elvetia.Sylenor.Contract {
    public interface ITokenManager {
        T GetToken <T>(String tokenName, String cf);
        bool PutToken <T>(T token, String tokenName, String cf, DateTime Expires);
        bool RemoveToken (String tokenName, String cf);
    }
}
