/*
 * Hands each caller a new SecurityServer, to use and dispose.
 */
namespace pE.Services.ServerShared;

public static class SecurityServerFactory
{
    public static ISecurityServer Create() => new SecurityServer();
}
