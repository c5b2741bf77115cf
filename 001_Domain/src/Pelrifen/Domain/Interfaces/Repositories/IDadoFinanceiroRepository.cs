/*
 * Declares the asynchronous repository contract for DadoFinanceiro rows, and, unlike the other
 * repositories here, it does not extend IRepositoryBase. GerarProximoItem returns an int for an
 * empresaId and entradaDadoId pair. BuscarPor with those two values plus an item returns one
 * DadoFinanceiro.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDadoFinanceiroRepository
    {
        Task<int> GerarProximoItem(int empresaId, int entradaDadoId);
        Task Incluir(DadoFinanceiro dadoFinanceiro);
        Task Incluir(ICollection<DadoFinanceiro> dadosFinanceiros);
        Task Alterar(DadoFinanceiro dadoFinanceiro);
        /// <summary>
        /// Takes a collection of the same OcorrenciaCorrigirOutputDTO type that BuscarCorrigirPor
        /// returns, scoped to one entradaDadoId.
        /// </summary>
        Task AtualizarVinculo(int empresaId, int entradaDadoId, ICollection<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto);
        Task Excluir(DadoFinanceiro dadoFinanceiro);
        Task Excluir(ICollection<DadoFinanceiro> dadosFinanceiro);
        /// <summary>
        /// Pairs nullable tag ids with tag strings as ICollection, while the matching BuscarPor
        /// takes the same pair as List.
        /// </summary>
        Task Excluir(int empresaId, ICollection<int?> tagsId, ICollection<string> tags);
        Task<bool> Existe(int empresaId, int entradaDadoId);
        Task<List<string>> BuscarLojasConsolidadasPor(int empresaId, int demonstrativoFinanceiroId);
        Task<DadoFinanceiro> BuscarPor(int empresaId, int entradaDadoId, int item);
        /// <summary>
        /// BuscarPor has four overloads. Three return entities, while the (empresaId,
        /// entradaDadoId) form returns DadoFinanceiroOutputDTO, so dropping the two bool flags
        /// changes the return type.
        /// </summary>
        Task<ICollection<DadoFinanceiro>> BuscarPor(int empresaId, int entradaDadoId, bool dadoPlanilha, bool dadoDigitado);
        Task<ICollection<DadoFinanceiro>> BuscarPor(int empresaId, List<int?> tagId, List<string> tag);
        Task<ICollection<OcorrenciaCorrigirOutputDTO>> BuscarCorrigirPor(int empresaId);
        Task<ICollection<DadoFinanceiroOutputDTO>> BuscarPor(int empresaId, int entradaDadoId);
        Task<ICollection<DadoFinanceiroOutputDTO>> BuscarItemPor(int empresaId, int demonstrativoFinanceiroId, int planoContaId);
    }
}
