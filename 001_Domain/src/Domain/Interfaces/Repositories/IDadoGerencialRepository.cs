/*
 * Persistence contract for DadoGerencial rows with the same shape as the DadoFinanceiro one. Rows
 * are addressed by empresaId, entradaDadoId and an item number that GerarProximoItem returns as an
 * int for the first two keys. Inserts and deletes come as single and collection overloads, plus a
 * removal by tags. Reads return entities or output DTOs, and consolidated-loja and item queries
 * are keyed by a demonstrativoGerencialId.
 */
using Pelrifen.Domain.Dtos;
using Pelrifen.Domain.Entities;

namespace Pelrifen.Domain.Interfaces.Repositories
{
    public interface IDadoGerencialRepository
    {
        Task<int> GerarProximoItem(int empresaId, int entradaDadoId);

        Task Incluir(DadoGerencial dadoGerencial);
        Task Incluir(ICollection<DadoGerencial> dadosGerenciais);
        Task Alterar(DadoGerencial dadoGerencial);
        Task AtualizarVinculo(int empresaId, int entradaDadoId, ICollection<OcorrenciaCorrigirOutputDTO> ocorrenciaCorrigirDto);
        Task Excluir(DadoGerencial dadoGerencial);
        Task Excluir(ICollection<DadoGerencial> dadosGerencial);
        /// <summary>
        /// Takes ICollection&lt;int?&gt; and ICollection&lt;string&gt;, while the tag-based
        /// BuscarPor takes List&lt;int?&gt; and List&lt;string&gt;; a List satisfies both, so one
        /// pair of lists can feed either call.
        /// </summary>
        Task Excluir(int empresaId, ICollection<int?> tagsId, ICollection<string> tags);

        Task<bool> Existe(int empresaId, int entradaDadoId);

        Task<List<string>> BuscarLojasConsolidadasPor(int empresaId, int demonstrativoGerencialId);
        Task<DadoGerencial> BuscarPor(int empresaId, int entradaDadoId, int item);
        Task<ICollection<DadoGerencial>> BuscarPor(int empresaId, int entradaDadoId, bool dadoPlanilha, bool dadoDigitado);
        Task<ICollection<DadoGerencial>> BuscarPor(int empresaId, List<int?> tagId, List<string> tag);
        Task<ICollection<OcorrenciaCorrigirOutputDTO>> BuscarCorrigirPor(int empresaId);
        /// <summary>
        /// With two ints this overload returns output DTOs, whereas adding the item number selects
        /// the single-entity lookup.
        /// </summary>
        Task<ICollection<DadoGerencialOutputDTO>> BuscarPor(int empresaId, int entradaDadoId);
        Task<ICollection<DadoGerencialOutputDTO>> BuscarItemPor(int empresaId, int demonstrativoGerencialId, int planoContaId);
    }
}
