/*
 * Persistence contract for DadoFinanceiro rows, addressed by empresaId, entradaDadoId and an item
 * number. GerarProximoItem takes the first two and returns an int, and BuscarPor(int, int, int)
 * fetches one row by all three. Inserts and deletes come as single and collection overloads, plus
 * a removal by tags. Reads return either entities or output DTOs, and the four-argument BuscarPor
 * filters with two bool flags.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDadoFinanceiroRepository
    {
        Task<int> GerarProximoItem(int empresaId, int entradaDadoId);

        Task Incluir(DadoFinanceiro dadoFinanceiro);
        Task Incluir(ICollection<DadoFinanceiro> dadosFinanceiros);
        Task Alterar(DadoFinanceiro dadoFinanceiro);
        Task AtualizarVinculo(int empresaId, int entradaDadoId, ICollection<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto);
        Task Excluir(DadoFinanceiro dadoFinanceiro);
        Task Excluir(ICollection<DadoFinanceiro> dadosFinanceiro);
        /// <summary>
        /// Takes ICollection&lt;int?&gt; and ICollection&lt;string&gt;, while the tag-based
        /// BuscarPor takes List&lt;int?&gt; and List&lt;string&gt;; a List satisfies both, so one
        /// pair of lists can feed either call.
        /// </summary>
        Task Excluir(int empresaId, ICollection<int?> tagsId, ICollection<string> tags);

        Task<bool> Existe(int empresaId, int entradaDadoId);

        Task<List<string>> BuscarLojasConsolidadasPor(int empresaId, int demonstrativoFinanceiroId);
        Task<DadoFinanceiro> BuscarPor(int empresaId, int entradaDadoId, int item);
        Task<ICollection<DadoFinanceiro>> BuscarPor(int empresaId, int entradaDadoId, bool dadoPlanilha, bool dadoDigitado);
        Task<ICollection<DadoFinanceiro>> BuscarPor(int empresaId, List<int?> tagId, List<string> tag);
        Task<ICollection<OcorrenciaCorrigirOutputDTO>> BuscarCorrigirPor(int empresaId);
        /// <summary>
        /// With two ints this overload returns output DTOs, whereas adding the item number selects
        /// the single-entity lookup.
        /// </summary>
        Task<ICollection<DadoFinanceiroOutputDTO>> BuscarPor(int empresaId, int entradaDadoId);
        Task<ICollection<DadoFinanceiroOutputDTO>> BuscarItemPor(int empresaId, int demonstrativoFinanceiroId, int planoContaId);
    }
}
