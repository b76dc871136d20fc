/*
 * Names the authentication schemes as plain enum values: Unknown, Basic and Digest.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest,
    }
}
