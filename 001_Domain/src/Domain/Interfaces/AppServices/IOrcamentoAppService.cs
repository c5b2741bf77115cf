/*
 * Declares the asynchronous contract for Orcamento headers and their OrcamentoItem rows. Header
 * writes take the whole entity, and item writes take the orcamento id plus a collection of items.
 * Every write carries the caller's UserAuthDTO.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;

namespace Pelrifen.Domain.Interfaces.AppServices
{
    public interface IOrcamentoAppService
    {
        Task<bool> Criar(Orcamento orcamento, UserAuthDTO userAuth);
        Task<bool> Alterar(Orcamento orcamento, UserAuthDTO userAuth);
        Task<bool> Excluir(int id, UserAuthDTO userAuth);
        Task<bool> IncluirAlterarItem(int orcamentoId, ICollection<OrcamentoItem> orcamentosItens, UserAuthDTO userAuth);
        Task<bool> EditarDiaMes(int orcamentoId, ICollection<OrcamentoItem> orcamentosItens, UserAuthDTO userAuth);

        /// <summary>
        /// The BuscarPor overloads differ only by parameter list. (int, int) returns one Orcamento,
        /// (int, int, DateTime) returns one by loja and periodo, (int, DateTime) returns a
        /// collection, and (int, OrcamentoFilter) returns output DTOs.
        /// </summary>
        Task<Orcamento> BuscarPor(int empresaId, int id);
        Task<Orcamento> BuscarPor(int empresaId, int lojaId, DateTime periodo);
        Task<ICollection<Orcamento>> BuscarPor(int empresaId, DateTime periodo);
        Task<ICollection<OrcamentoOutputDTO>> BuscarCalculadosPor(int empresaId, int usuarioId, DateTime periodo);
        Task<ICollection<OrcamentoOutputDTO>> BuscarPor(int empresaId, OrcamentoFilter filter);
        Task<ICollection<OrcamentoItemOutputDTO>> BuscarItemPor(int empresaId, int orcamentoId);
    }
}
