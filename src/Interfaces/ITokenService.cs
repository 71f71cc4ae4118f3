/*
 * Returns a token and, through an out parameter, its salt.
 */
namespace GALNOREL.Interfaces
{
    public interface ITokenService
    {
        string GetToken(out string resSalt);
    }
}
