/*
 * Holds two string constants; being const, their values are compiled into every referencing
 * assembly, so changing them requires rebuilding those assemblies.
 */
namespace Pelrifen.Domain.Security;        

public static class SecretKeys
{
    public const string Key1 = "YOUR_SECRET_KEY_1";
    public const string Key2 = "YOUR_SECRET_KEY_2";
}
