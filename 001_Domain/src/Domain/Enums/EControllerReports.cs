/*
 * Names the controller reports; FluxoFinanceiro is its only member, with value 0.
 */
namespace Pelrifen.Domain.Enums
{
    public enum EControllerReports
    {
        FluxoFinanceiro
    }
}
