/*
 * Declares the asynchronous contract for Orcamento and its OrcamentoItem entries. Writes take a
 * UserAuthDTO and return a Task<bool>; reads return entities or output DTOs.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using Pelrifen.Domain.Filters;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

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
        /// The BuscarPor overloads are told apart only by parameter types. (empresaId, id) and
        /// (empresaId, lojaId, periodo) each return one Orcamento. (empresaId, periodo) returns a
        /// collection, and (empresaId, OrcamentoFilter) returns output DTOs.
        /// </summary>
        Task<Orcamento> BuscarPor(int empresaId, int id);
        Task<Orcamento> BuscarPor(int empresaId, int lojaId, DateTime periodo);
        Task<ICollection<Orcamento>> BuscarPor(int empresaId, DateTime periodo);
        /// <summary>
        /// Unlike the other reads, this one also takes a usuarioId.
        /// </summary>
        Task<ICollection<OrcamentoOutputDTO>> BuscarCalculadosPor(int empresaId, int usuarioId, DateTime periodo);
        Task<ICollection<OrcamentoOutputDTO>> BuscarPor(int empresaId, OrcamentoFilter filter);
        Task<ICollection<OrcamentoItemOutputDTO>> BuscarItemPor(int empresaId, int orcamentoId);
    }
}
